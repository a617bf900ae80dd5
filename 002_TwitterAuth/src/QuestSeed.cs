/*
 * Assigns a float constant from 20 to 100 to each of twenty-five quest types, with no instance
 * state.
 */
using UnityEngine;

public class QuestSeed {
	public QuestSeed() {
	}
	
	/// <summary>
	/// Values repeat across types: 95 is shared by UnlockTrain, UnlockRails, SendAirship and
	/// FillProfile, and 45 by five types, so a value alone does not identify a quest type.
	/// </summary>
	public const float SellResourceSeed = 65f;
	
	public const float LaunchContractSeed = 40f;
	
	public const float UnlockGoodsSeed = 35f;
	
	public const float UnlockMapSeed = 90f;
	
	public const float ConnectStationsSeed = 75f;
	
	public const float CatchBirdsSeed = 20f;
	
	public const float DecorationSetSeed = 35f;
	
	public const float ImproveObjectSeed = 40f;
	
	public const float FullyImproveFabricSeed = 70f;
	
	public const float FullyImproveCitySeed = 70f;
	
	public const float UnlockTrainSeed = 95f;	
	
	public const float UnlockRailsSeed = 95f;
	
	public const float SendAirshipSeed = 95f;
	
	public const float FillProfileSeed = 95f;
	
	public const float HelpFriendsSeed = 20f;
	
	public const float UseBoostsSeed = 35f;	
	
	public const float UpgradeRoadSeed = 30f;
	
	public const float BuildRoadSeed = 45f;
	
	public const float ConnectSpecificStSeed = 50f;
	
	public const float BanditsSeed = 45f;
	
	public const float TrollSeed = 55f;
	
	/// <summary>
	/// FallenTreeSeed has the highest value, 100; CatchBirdsSeed and HelpFriendsSeed share the
	/// lowest, 20.
	/// </summary>
	public const float FallenTreeSeed = 100f;
	
	public const float TransportationSeed = 45f;	
	
	public const float CharacterMoveSeed = 45f;

	public const float ExpressDeliverySeed = 45f;
}
