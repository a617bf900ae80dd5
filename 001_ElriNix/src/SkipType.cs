/*
 * Global enum of sixteen skip kinds besides Skip, which is 0. The other kinds count up from 1 in
 * the order listed.
 */
using System;

using UnityEngine;

using Random = UnityEngine.Random;

public enum SkipType
{ 
     Skip = 0,
     GoodsUnlock,
     CityUpgrade,
     RoadBuild,
     RoadUpgrade,
     UnlockTrain,
     UnlockRoad,
     UnlockTerritory,
     BuyTrains,
     BuyDecor,
     BuyUseBoost,
     LaunchContract,
     SellResource,
     CatchBirds,
     FullCityUpgrade,
     FullFabricUpgrade,
     BuyAndPutTrain
}
