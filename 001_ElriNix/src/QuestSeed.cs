/*
 * Gives integer codes to quest kinds, with −1 as Undefined. QuestSeed holds one float constant for
 * each of the 13 defined kinds, paired with QuestType only by name, so a new kind needs an entry
 * in both classes.
 */
using UnityEngine;

public class QuestType
{
	public const int Undefined = -1;
	public const int SellResource = 0;
	public const int LaunchContract = 1;
	public const int UnlockGoods = 2;
	public const int UnlockMap = 3;
	public const int ConnectStations = 4;
	public const int UnlockTrain = 5;
	public const int UnlockRails = 6;
	/// <summary>
	/// Codes 7 to 9 are not assigned.
	/// </summary>
	public const int CatchBrids = 10;
	public const int DecorationSet = 11;
	public const int ImproveObject = 12;
	public const int SendAirship = 13;
	public const int FullyImproveFabric = 14;
	public const int FullyImproveCity = 15;
}

public class QuestSeed
{
	/// <summary>
	/// The seed values range from 35 to 95.
	/// </summary>
	public const float SellResourceSeed = 75f;
	public const float LaunchContractSeed = 50f;
	public const float UnlockGoodsSeed = 45f;
	public const float UnlockMapSeed = 90f;
	public const float ConnectStationsSeed = 75f;
	public const float CatchBirdsSeed = 40f;
	public const float DecorationSetSeed = 35f;
	public const float ImproveObjectSeed = 40f;
	public const float FullyImproveFabricSeed = 90f;
	public const float FullyImproveCitySeed = 90f;
	public const float UnlockTrainSeed = 95f;
	public const float UnlockRailsSeed = 95f;
	public const float SendAirshipSeed = 95f;
}
