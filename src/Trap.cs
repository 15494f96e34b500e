/// <summary>
/// Trap kinds: four spike directions and two flames, with None as 0.
/// </summary>
public enum Trap {
	None,
	SpikesNorth,
	SpikesEast,
	SpikesSouth,
	SpikesWest,
	FlamesInner,
	FlamesOuter
}
