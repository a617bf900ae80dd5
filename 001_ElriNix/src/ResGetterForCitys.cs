/*
 * Converts the time trains have run into resources for cities and factories. InitAllResources
 * visits every connected city once and asks updateResCount how much each train-served neighbouring
 * station produced since the train's conv_time. It sells any share produced inside the treasurer
 * window, resets conv_time and saves the train, then adds the totals to the city scaled to its
 * storage limit. updateResCount holds the shared production formula. countResForFullTime,
 * countResForTime and countResForTimeForQuest reuse its base for estimates, the last two from
 * player level instead of a real railway; every result is floored so that amount times
 * CAPACITY_CONST is at least 1.
 */
using UnityEngine;

public class ResGetterForCitys : MonoBehaviour
{
	/// <summary>
	/// One city's pending intake from one railway, as resource type and amount, kept so the whole
	/// batch can be scaled before anything is added.
	/// </summary>
	private struct ResData {
		public int conRes;
		public float count;
		public ResData(int _conRes, float _count)
		{
			conRes = _conRes;
			count = _count;
		}
	}

	public static void InitAllResources()//вызывается один раз при загрузке карты
	{
		for (int i = 0; i < AllStationsInfo.citys.Count; i++)
		{ 
			Station cityStation = (Station)AllStationsInfo.citys[i];
	        if (!cityStation.isConnected)
	            continue;
			System.Collections.ArrayList cityData = new System.Collections.ArrayList();
			float currCountSumRes = 0;
			for (int k = 0; k < cityStation.railWays.Count; k++)
			{
				RailWay railway = (RailWay)cityStation.railWays[k];
				Station neighbour;
				if (railway.station1.idOnServer != cityStation.idOnServer)
				{
					neighbour = railway.station1;
				}
				else
				{
					neighbour = railway.station2;
				}
				Train train = railway.GetTrain();
				if (train != null)
				{
					int convers_res = neighbour.convers_resource;
					float resCount = 0;
					// For resource types below 5 the output is shared among cities. resCount
					// counts the neighbour's railways whose far end is a city, whether or not they
					// carry a train, and the amount is later divided by it.
					if(convers_res<5)
					{
						for (int kk = 0; kk < neighbour.railWays.Count; kk++)
						{
							RailWay railw = (RailWay)neighbour.railWays[kk];
							Station n;
							if (railw.station1.idOnServer != neighbour.idOnServer)
							{
								n = railw.station1;
							}
							else
							{
								n = railw.station2;
							}
							if (n.isCity)
								resCount += 1;
						}
					}			
					if (railway.withObstacle && convers_res > 0)//если разбойники, то они отбирают все деньги
					{
						BanditScript banditScript = railway.obstacle.GetComponent<BanditScript>();
						if (banditScript != null)
							banditScript.AddMoney(railway.train);
					}
					else if (convers_res > 0)
					{
						float cur_res = 0;
						double time = train.conv_time;
						// TRESURER_TIME is in minutes and station times are in milliseconds. When
						// the treasurer window ends after conv_time, output from conv_time to the
						// earlier of now and the window end is sold at once with sellRes, and only
						// the rest counts as stock. If the window reaches now, the second call
						// sees zero elapsed time and returns 0.
						if (cityStation.treasurer + 60000 * System.Convert.ToInt32(Core.getConstant("TRESURER_TIME")) > train.conv_time)
						{
							double tmp = System.Math.Min(Core.getTime(), cityStation.treasurer + 60000 * System.Convert.ToInt32(Core.getConstant("TRESURER_TIME")));
							cur_res = updateResCount(cityStation, neighbour, railway, neighbour.convers_resource, tmp, time, false);
							cityStation.sellRes(neighbour.convers_resource, cur_res, false);
							ESDebug.Log("1 conv_time:" + train.conv_time + "NameStation:" + cityStation.getName());
							time = tmp;
						}
						cur_res = updateResCount(cityStation, neighbour, railway, neighbour.convers_resource, Core.getTime(), time, false);
						if (convers_res < 5 && resCount != 0)
						{
							cur_res /= resCount;
						}
						// Resetting conv_time and saving the train stops the same span from being
						// counted again on the next load.
						train.conv_time = Core.getTime();
						train.saveTrainState();
						cityData.Add(new ResData(convers_res, cur_res));
						currCountSumRes += cur_res;
					}
				}
			}
			// Over capacity, every entry is scaled by capacity over total, which keeps the mix:
			// capacity 100 with entries 80 and 120 adds 40 and 60.
			float maxStorageCapacity = cityStation.getMaxCountRes();
			if (currCountSumRes > maxStorageCapacity)
			{
				for (int k = 0; k < cityData.Count; k++)
				{
					cityStation.addRes(((ResData)cityData[k]).conRes, ((ResData)cityData[k]).count * maxStorageCapacity / currCountSumRes);
				}
			}else
			{
				for (int k = 0; k < cityData.Count; k++)
				{
					cityStation.addRes(((ResData)cityData[k]).conRes, ((ResData)cityData[k]).count);
				}
			}

		}

		// Factories that are not working get convers_resource 0, and every factory is saved either
		// way.
		for (int i = 0; i < AllStationsInfo.fabrics.Count; i++)
		{
			Station fabric = (Station)AllStationsInfo.fabrics[i];
			if (!fabric.isWorking)
				fabric.convers_resource = 0;
			fabric.saveStationState();
		}
		Station.isResGetterForCityAllredyWorked = true;
	}
	
	public static float updateResCount(Station stationNear, Station stationFar, RailWay railWay, int convers_resource, double cur_time, double conv_time)
	{
	    return updateResCount(stationNear, stationFar, railWay, convers_resource, cur_time, conv_time, true);
	}

    /// <summary>
    /// Computes production for one railway since conv_time, in minutes. It does so only when the
    /// shop "trade" table has the key convers_resource-1, the railway has a train and conv_time is
    /// positive; otherwise it returns 0. The result is added to stationNear only when addRes is
    /// true.
    /// </summary>
    public static float updateResCount(Station stationNear, Station stationFar, RailWay railWay, int convers_resource, double cur_time, double conv_time, bool addRes)
	{
	    System.Collections.Hashtable sec = (System.Collections.Hashtable)Core.getShopInfo()["trade"];
        if (sec.Contains(convers_resource - 1) && railWay.GetTrain() != null && conv_time > 0)
        {
            FullResInfo frInfo = new FullResInfo(convers_resource, stationFar);
            float boostTrainSpeed = Train.getBoostCoef(railWay.GetTrain().getTrainType()) * railWay.GetTrain().getTrainSpeed();
            float boostRailWay = RailWay.getBoostCoef(railWay.level);
            int railsCount = railWay.rails.Count;
            //time -> minutes
			
			double time;
            // For a non-city far station, time is cut at the end of its conversion cycle. Example:
            // with convTime 30, convers_start 0, conv_time at 20 min and now at 40 min, 30 is not
            // above 40, so time is 30 - 20 = 10 minutes. Negative time becomes 0, which returns 0.
            if (!stationFar.isCity)
            {
                if (frInfo.convTime > (cur_time - stationFar.convers_start) / (60 * 1000))
                {
                    time = (cur_time - conv_time) / (60 * 1000);
                }
                else
                {
                    time = frInfo.convTime - (conv_time - stationFar.convers_start) / (60 * 1000);
                }
            }
            else
            {
                time = (cur_time - conv_time) / (60 * 1000);
            }
            if (time < 0) time = 0;
            if (time == 0)
                return 0;
            // The amount grows with the boost factor, the train type boost times speed, the
            // railway level boost and the share of a cycle elapsed, times the resource cost. It is
            // then divided by the railway's rail count.
            float addtmp = (float)(BoostController.getCurrentExpMonFactor() * 0.13f * boostTrainSpeed * boostRailWay * (time / frInfo.convTime) * frInfo.cost / railsCount);
			if (DataServerCS.isCollectionUsed(4))
			{
			    if (convers_resource > 5) addtmp *= 1.2f;
			} 
			if (DataServerCS.isCollectionUsed(12))
			{
			    if (stationFar.libraryItemName == "Agfarm") addtmp *= 1.6f;
			} 
			// Troll bonuses multiply, so silver and gold together give six times. After them, any
			// amount of 1 or less is raised to 2.
			if (railWay.withObstacle && railWay.obstacle.GetComponent<Obstacle>().type == ObstacleType.troll) {
				TrollScript script = railWay.obstacle.GetComponent<TrollScript>();
				if (script.silverBonus)
					addtmp *= 2;
				if (script.goldBonus)
					addtmp *= 3;
				if (addtmp <= 1)
					addtmp = 2;
			}

			// This is the floor; with CAPACITY_CONST 10, an amount of 0.05 becomes 0.1.
			if (addtmp * Core.getConstant("CAPACITY_CONST") < 1)
			{
				addtmp = 1 / Core.getConstant("CAPACITY_CONST");
			}

			if (addRes) stationNear.addRes(convers_resource, addtmp);
			return addtmp;
        }
		return 0;
	}

	/// <summary>
	/// Uses the same base formula as updateResCount for devTime minutes, without the boost factor
	/// or the collection and troll bonuses. The railway must have a train.
	/// </summary>
	public static float countResForFullTime(Station factory, RailWay railWay, int convers_resource, float devTime)
	{
		FullResInfo frInfo = new FullResInfo(convers_resource, factory);
		float boostTrainSpeed = Train.getBoostCoef(railWay.GetTrain().getTrainType()) * railWay.GetTrain().getTrainSpeed();
		float boostRailWay = RailWay.getBoostCoef(railWay.level);
		int railsCount = railWay.rails.Count;
		//time -> minutes		

		float addtmp = 0.13f * boostTrainSpeed * boostRailWay*((float)devTime / frInfo.convTime) * frInfo.cost / railsCount;

		if (addtmp * Core.getConstant("CAPACITY_CONST") < 1)
			addtmp = 1 / Core.getConstant("CAPACITY_CONST");

		return addtmp;
	}

	/// <summary>
	/// Estimates output without a real railway. The train boost is 1.5 times the larger of level/8
	/// and the highest train level, and the railway boost is the larger of level/8 and the last
	/// unlocked rail, each at least 1, over 20 rails. Example: level 20 with highest train 3 and no
	/// rails unlocked gives boosts of 4.5 and 2.
	/// </summary>
	public static float countResForTime(Station factory, int convers_resource, float devTime)
	{
		FullResInfo frInfo = new FullResInfo(convers_resource, factory);

		int stationLevel = (Core.getLevel() / 8);
		int train_level = (Core.getLevel() / 8);
		int maxTrainLevel = GameInfo.GetHighestTrainLevel();
		int maxRailwayLevel = RailwayInfo.GetLastUnlockedRail();
		if (maxTrainLevel == 0)
			maxTrainLevel = 1;
		if (maxRailwayLevel == 0)
			maxRailwayLevel = 1;

		float trainLevelBoost = Mathf.Max(train_level, maxTrainLevel) * 1.5f;
		float railwayLevelBoost = Mathf.Max(stationLevel, maxRailwayLevel);
		int railsCount = 20;

		float addtmp = 0.13f * trainLevelBoost * railwayLevelBoost * ((float)devTime / frInfo.convTime) * frInfo.cost / railsCount;

		if (addtmp * Core.getConstant("CAPACITY_CONST") < 1)
			addtmp = 1 / Core.getConstant("CAPACITY_CONST");

		return addtmp;
	}

	/// <summary>
	/// Gives the same value as countResForTime for the same factory, resource and time.
	/// </summary>
	public static float countResForTimeForQuest(Station factory, RailWay railWay, int convers_resource, float devTime)
	{
		FullResInfo frInfo = new FullResInfo(convers_resource, factory);

		int stationLevel = (Core.getLevel() / 8);
		int train_level = (Core.getLevel() / 8);
		int maxTrainLevel = GameInfo.GetHighestTrainLevel();
		int maxRailwayLevel = RailwayInfo.GetLastUnlockedRail();
		if (maxTrainLevel == 0)
			maxTrainLevel = 1;
		if (maxRailwayLevel == 0)
			maxRailwayLevel = 1;

		float trainLevelBoost = Mathf.Max(train_level, maxTrainLevel) * 1.5f;
		float railwayLevelBoost = Mathf.Max(stationLevel, maxRailwayLevel);
		int railsCount = 20;

		float addtmp = 0.13f  * trainLevelBoost * railwayLevelBoost * ((float)devTime / frInfo.convTime) * frInfo.cost / railsCount;

		if (addtmp * Core.getConstant("CAPACITY_CONST") < 1)
			addtmp = 1 / Core.getConstant("CAPACITY_CONST");
		
		return addtmp;
	}
}
