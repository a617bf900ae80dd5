/// <summary>
/// Defines fourteen distinct integer codes, 0 through 13, each naming one kind of game action; as
/// int constants they compare with plain equality and are copied into calling code at compile time.
/// </summary>
public class ActionType {
	public const int ResourceSold = 0;
	public const int ContractLaunched = 1;
	public const int GoodsUnlocked = 2;
	public const int StationConnected = 3;
	public const int TerritoryUnlocked = 4;
	public const int RailsUnlocked = 5;
	public const int TrainUnlocked = 6;
	public const int TrainRefuel = 7;
	public const int TrainRepair = 8;
	public const int BirdCaught = 9;
	public const int DecorationSetted = 10;
	public const int BagCollected = 11;
	public const int MachinistWokedUp = 12;
	public const int BoostUsed = 13;
}
