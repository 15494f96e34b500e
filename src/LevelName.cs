/// <summary>
/// Level names; None is value 0, the default of a field.
/// </summary>
public enum LevelName {
	None,
	SnakeSmash,
	CrateEscape,
	BungeeBlast,
	WheelOfMisfortune
}
