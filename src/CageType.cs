/// <summary>
/// The two cage kinds, WoodCage and GoldCage, used by CageParams.type.
/// </summary>
public enum CageType {
	WoodCage,
	GoldCage
}
