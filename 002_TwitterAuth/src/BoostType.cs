/// <summary>
/// Lists seven boost kinds, numbered 0 to 6; no_boost is the last.
/// </summary>
public enum BoostType
{
	spade,
	shovel,
	oil_can,
	big_can,
	brown_coal,
	hard_coal,
	no_boost
}
