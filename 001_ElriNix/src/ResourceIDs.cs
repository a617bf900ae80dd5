// The game's names for resource type ids (the catalogue's typeID, 5..114) that decorations boost. Only COAL is named
// in the code (GameInfo: 70 Coal); the code holds none of the others, they are fixed here and the catalogue must match.
public enum ResourceIDs
{
	COAL = 70, NICEL = 76, RUDA = 90, GOLD = 92, ALUMINUM = 94,
	EL_RUDA = 16, EL_MARGANEC = 18, EL_NIKEL = 20, EL_CHROME = 22, EL_RARE_EARTH = 36,
	AL_X = 38, AL_Y = 40, AL_P = 42, AL_F = 46, AL_TI = 48,
	TERMO_X = 50, TERMO_Y = 52, TERMO_P = 54, TERMO_F = 62, TERMO_TI = 64
}
