/// <summary>
/// Five creature kinds; Snake is value 0 and so the default.
/// </summary>
public enum CreatureType {
	Snake,
	Scorpion,
	Geemy1,
	Geemy2,
	Geemy3
}
