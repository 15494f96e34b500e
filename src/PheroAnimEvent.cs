/// <summary>
/// Animation events; None is value 0, the default of a field.
/// </summary>
public enum PheroAnimEvent {
	None,
	EndPlatformEntered,
	TeleporterEntered,
	GravityWellEnter,
	GravityWellExit,
	SlingShotStart,
	SlingShotEnd
}
