/*
 * Keeps a static registry of achievement packs, each holding a bronze, silver and gold tier, and
 * routes game events to them by string id. Init fills the registry once and, while the stored
 * checkedPastProgress flag reads 0, asks every pack to rebuild its tiers from current game state
 * through CheckPack. The IncreaseAchievementByType overloads find a pack through a one-entry cache
 * and call its virtual Increase, which subclasses override to filter or reinterpret the value
 * before it reaches the tiers. The single-value overloads then push the count of achieved but
 * unrewarded tiers to the task button badge. Release empties the registry so that Init can rebuild
 * it.
 */
using UnityEngine;
using System.Collections.Generic;

//class represents all achievements for game
//this class can recognize achievements change (for example, number of active Trains)
//and increase totalProgress
public class Achievements
{
    /// <summary>
    /// Keyed by each pack's id, which is also the type string callers pass. Init treats an empty
    /// dictionary as the sign that packs still have to be registered.
    /// </summary>
    private static Dictionary<string,AchievementPack> achivs = new Dictionary<string, AchievementPack>();
    /// <summary>
    /// One-entry cache of the last looked-up pack. Release clears both achivs and this field.
    /// </summary>
    private static AchievementPack cachedPack = null;

    /// <summary>
    /// Returns the field itself rather than a copy, so a caller's changes affect every later
    /// lookup.
    /// </summary>
    public static Dictionary<string,AchievementPack> GetAchievements()
    {
        return achivs;
    }

    public static void Init()
    {
        // Runs on every call, even when the registry is already filled and the rest of Init is
        // skipped.
        AchievementsData.Init();

        // Dictionary.Add throws on an existing key, so a repeated Init without Release has to stop
        // here.
        if(achivs.Count!=0)
        {
            return;
        }

        achivs.Add("collector",new CollectionerPack("collector",1,"icon_trofey_bronze_collector",5,"icon_trofey_silver_collector",10,"icon_trofey_gold_collector"));
        achivs.Add("fabriclevelup",new FabricPack("fabriclevelup",1,"Achieve_fabriclevelup_icon",3,"Achieve_fabriclevelup_icon",7,"Achieve_fabriclevelup_icon"));
        achivs.Add("citylevelup",new CityPack("citylevelup",1,"Achieve_citylevelup_icon",3,"Achieve_citylevelup_icon",7,"Achieve_citylevelup_icon"));
        achivs.Add("bridgebuilder",new BridgeBuilderPack("bridgebuilder",1,"icon_trofey_bronze_bridge",5,"icon_trofey_silver_bridge",10,"icon_trofey_gold_bridge"));
        achivs.Add("tunnelbuilder",new TunnelBuilderPack("tunnelbuilder",1,"icon_trofey_bronze_tunnel",2,"icon_trofey_silver_tunel",3,"icon_trofey_gold_tunel"));
        achivs.Add("skylord", new BuyAirshipPack("skylord", 1, "Achieve_skylord_icon", 3, "Achieve_skylord_icon", 7, "Achieve_skylord_icon"));
        achivs.Add("treasurehunter", new TreasurerHunterPack());
        // Plain packs have no CheckPack override and move only through Increase. The
        // seven-argument constructor chains their tiers: birdcatcher passes 50 to silver's
        // SetDefaultProgress and 100 to gold's.
        achivs.Add("birdcatcher", new Achievements.AchievementPack("birdcatcher", 50, "icon_trofey_bronze_hunter", 100, "icon_trofey_silver_hunter", 500, "icon_trofey_gold_hunter"));
        achivs.Add("photomaker", new Achievements.AchievementPack("photomaker", 5, "icon_trofey_bronze_photo", 10, "icon_trofey_silver_photo", 30, "icon_trofey_gold_photo"));
        achivs.Add("chief", new Achievements.AchievementPack("chief", 30, "icon_trofey_bronze_chief", 100, "icon_trofey_silver_chief", 200, "icon_trofey_gold_chief"));
        achivs.Add("sherif", new Achievements.AchievementPack("sherif", 10, "icon_trofey_bronze_sherif", 30, "icon_trofey_silver_sherif", 90, "icon_trofey_gold_sherif"));
        achivs.Add("aviator", new Achievements.AchievementPack("aviator", 5, "icon_trofey_bronze_aviator", 10, "icon_trofey_silver_aviator", 40, "icon_trofey_gold_aviator"));
        achivs.Add("friendinvite", new Achievements.AchievementPack("friendinvite", 5, "icon_trofey_bronze_friend", 10, "icon_trofey_silver_friend", 30, "icon_trofey_gold_friend"));
        achivs.Add("generousfriend", new Achievements.AchievementPack("generousfriend", 5, "icon_trofey_bronze_generosfriend", 30, "icon_trofey_silver_generosfriend", 70, "icon_trofey_gold_generosfriend"));
        achivs.Add("tycoon", new TycoonPack());
        achivs.Add("millionaire", new SilverCoinsCollectorPack());
        achivs.Add("scrooge", new GoldCoinsCollectorPack());
        achivs.Add("roadbuilder", new RoadBuilderPack());
        achivs.Add("modernizer", new ModernizerPack());
        achivs.Add("architect", new ArchitectPack());

        string key = string.Empty;
        key = "checkedPastProgress";
        // The flag is read with 0 as the fallback and written before the scan starts, so the
        // past-progress scan runs only while the stored value is 0.
        if (AchievementsData.LoadDouble(key, 0) == 0f)
        {
            AchievementsData.SaveDouble(key, 1f);
            CheckForPastProgress();
        }
    }

    /// <summary>
    /// Flattens the packs into one list with three entries per pack, in bronze, silver, gold order.
    /// After Init has registered its 20 packs, the list holds 60 entries.
    /// </summary>
    public static List<Achievement> GetList()
    {
        List<Achievement> list = new List<Achievement>();

        foreach (KeyValuePair<string,AchievementPack> pack in achivs)
        {
            list.AddRange(pack.Value.GetAchievementsList());
        }

        return list;
    }

	public static void Release() 
	{
        // Clearing achivs lets the next Init register the packs again. Dropping cachedPack keeps a
        // lookup from returning a pack that is no longer registered.
        AchievementsData.Release();
        achivs.Clear();
        cachedPack = null;
	}

    public static void IncreaseAchievementByType(string type)
    {
        // Counts one unit by way of the int overload.
        IncreaseAchievementByType(type, 1);
        increaseNotifBadge();
    }

    /// <summary>
    /// A single int argument binds to the pack's Increase(double), so subclass overrides of that
    /// method apply. An unknown type changes nothing, but the badge is still refreshed.
    /// </summary>
    public static void IncreaseAchievementByType(string type, int val)
    {
        AchievementPack pack = GetPackByType(type);

        if (pack != null)
        {
            pack.Increase(val);
        }

        increaseNotifBadge();
    }

    /// <summary>
    /// Takes the same path as the int overload. The coin packs read this value as an absolute
    /// amount rather than a step.
    /// </summary>
    public static void IncreaseAchievementByType(string type, double val)
    {
        AchievementPack pack = GetPackByType(type);

        if (pack != null)
        {
            pack.Increase(val);
        }

        increaseNotifBadge();
    }

    /// <summary>
    /// Calls DoIncrease directly, so subclass filters such as TycoonPack's train-id check are
    /// bypassed. The badge is not refreshed.
    /// </summary>
    public static void TestAchievementByType(string type, int val)
	{
		AchievementPack pack = GetPackByType (type);
		
		if (pack != null)
		{
			pack.DoIncrease (val);
		}
	}

	/// <summary>
	/// Counts tiers that are achieved but whose reward is not yet earned, and shows that number on
	/// the task button. For example, if one pack has bronze and silver achieved and only bronze's
	/// reward has been taken, the badge reads 1.
	/// </summary>
	public static void increaseNotifBadge(){
		int i = 0;
		List<Achievement>  allAchivs = GetList ();
		for (int k = 0; k < allAchivs.Count; k++) 
		{
			if( allAchivs[k].IsAchieved() && !allAchivs[k].EarnReward)
			{
				i++;
			}
		}
		TaskBtnHandler.Instance.IconBadgeAchiveNotificatin(i.ToString());
	}

    /// <summary>
    /// Forwards to a two-argument hook that the base pack leaves empty, so only a pack overriding
    /// it reacts. No badge refresh follows.
    /// </summary>
    public static void IncreaseAchievementByType(string type, int val,string specialVal)
    {
        AchievementPack pack = GetPackByType(type);

        if (pack != null)
        {
            pack.Increase(val,specialVal);
        }
    }

    public static void IncreaseAchievementByType(string type, int val, int specialVal)
    {
        AchievementPack pack = GetPackByType(type);

        if (pack != null)
        {
            pack.Increase(val, specialVal);
        }
    }

    /// <summary>
    /// A cache hit needs the cached id to equal type. On a miss, TryGetValue is used and only a
    /// pack that was found is cached, so an unknown type returns null and leaves the cache
    /// unchanged.
    /// </summary>
    private static AchievementPack GetPackByType(string type)
    {
        if (cachedPack != null && cachedPack.GetId() == type)
        {
            return cachedPack;
        }

        AchievementPack pack;

        if (achivs.TryGetValue(type, out pack))
        {
            cachedPack = pack;
            return pack;
        }

        return null;
    }

    /// <summary>
    /// Packs without a CheckPack override keep whatever progress their tiers already hold.
    /// </summary>
    private static void CheckForPastProgress()
    {
        foreach (AchievementPack pack in achivs.Values)
        {
            pack.CheckPack();
        }
    }

    public static void Log()
    {
        foreach (AchievementPack pack in achivs.Values)
        {
            pack.Log();
        }
    }

    /// <summary>
    /// Holds three tiers that share one id. By default only the lowest tier not yet achieved takes
    /// new progress. Subclasses assign the id and tiers in their own constructors and override
    /// Increase and CheckPack.
    /// </summary>
    public class AchievementPack
    {
        /// <summary>
        /// Used by subclasses, which assign id and the tiers themselves; the tier fields stay null
        /// until they do.
        /// </summary>
        public AchievementPack()
        { 
        }

        /// <summary>
        /// Sets the chained defaults explicitly from the totals. SetBaseValues then repeats the
        /// same chaining when singleScale is true.
        /// </summary>
        public AchievementPack(string type,int totalBronze,string picBronze,
            int totalSilver,string picSilver, int totalGold,string picGold,bool singleScale)
        {
            id = type;
            bronze = new Achievement(type, "Bronze", totalBronze, picBronze, 0.3f);
            silver = new Achievement(type, "Silver", totalSilver, picSilver, 0.3f);
            gold = new Achievement(type, "Gold", totalGold, picGold, 0.3f);

            silver.SetDefaultProgress(totalBronze);
            gold.SetDefaultProgress(totalSilver);

            hasSingleScale = singleScale;

            SetBaseValues();
        }

        /// <summary>
        /// hasSingleScale keeps its default of true here, so SetBaseValues chains silver to
        /// bronze's total and gold to silver's.
        /// </summary>
        public AchievementPack(string type, int totalBronze, string picBronze,
           int totalSilver, string picSilver, int totalGold, string picGold)
        {
            id = type;
            bronze = new Achievement(type, "Bronze", totalBronze, picBronze, 0.3f);
            silver = new Achievement(type, "Silver", totalSilver, picSilver, 0.3f);
            gold = new Achievement(type, "Gold", totalGold, picGold, 0.3f);

            SetBaseValues();
        }

        public string GetId()
        { 
            return id;
        }

        /// <summary>
        /// Must run after the three tiers exist, since it reads their TotalProgress. The coin,
        /// modernizer and treasure-hunter packs never call it, so their tiers start unchained.
        /// </summary>
        protected void SetBaseValues()
        {
            if (hasSingleScale)
            {
                silver.SetDefaultProgress(bronze.TotalProgress);
                gold.SetDefaultProgress(silver.TotalProgress);
            }
        }

        /// <summary>
        /// Gives the whole val to the lowest unachieved tier only. When that tier's
        /// IncreaseProgress reports true and the scale is single, the next tier's progress is set
        /// to the same value. Example: birdcatcher bronze at 49 plus 1 gives 50, and on true silver
        /// is also set to 50. Once gold is achieved the call does nothing.
        /// </summary>
        public void DoIncrease(double val)
        {
            if (!bronze.IsAchieved())
            {
                if (bronze.IncreaseProgress(val))
                {
                    if (hasSingleScale)
                    {
                        silver.SetProgress(bronze.Progress);
                    }
                }
            }
            else if (!silver.IsAchieved())
            {
                if (silver.IncreaseProgress(val))
                {
                    if (hasSingleScale)
                    {
                        gold.SetProgress(silver.Progress);
                    }
                }
            }
            else if (!gold.IsAchieved())
            {
                gold.IncreaseProgress(val); 
            }
        }

        /// <summary>
        /// The entry point used by IncreaseAchievementByType. Subclasses override it to filter or
        /// reinterpret val before calling DoIncrease or changing tiers directly.
        /// </summary>
        public virtual void Increase(double val)
        {
            DoIncrease(val);
        }

        public List<Achievement> GetAchievementsList()
        {
            List<Achievement> list = new List<Achievement>();

            list.Add(bronze);
            list.Add(silver);
            list.Add(gold);
            
            return list;
        }

        /// <summary>
        /// Empty hooks. A pack that needs a second argument must override the matching overload.
        /// </summary>
        public virtual void Increase(int val,bool specificValue)
        {
            
        }

        public virtual void Increase(int val,string specialValue)
        {
        }

        public virtual void Increase(int val, int specialValue)
        {
        }

        /// <summary>
        /// Called from CheckForPastProgress, and by ModernizerPack from its Increase. Overrides
        /// count game objects and feed the count into the tiers through CheckAchievement.
        /// </summary>
        public virtual void CheckPack() 
        { 
        }

        /// <summary>
        /// Copies a count into one tier, capped at its target, passing false as SetProgress's
        /// second argument. It returns false only when the count falls short of an unachieved tier,
        /// which tells callers to stop so higher tiers stay untouched. Example with targets 1, 3
        /// and 7 and a count of 4: bronze is set to 1, silver to 3, gold to 4, and the loop ends.
        /// </summary>
        protected bool CheckAchievement(Achievement achiev,int totalCount)
        {
            if (!achiev.IsAchieved())
            { 
                if (totalCount >= achiev.TotalProgress)
                {
                    achiev.SetProgress(achiev.TotalProgress,false);
                }
                else
                {
                    achiev.SetProgress(totalCount,false);
                    return false;
                }
            }

            return true;
        }

        public Achievement GetBronzeAchievement()
        {
            return bronze;
        }

        public Achievement GetSilverAchievement()
        {
            return silver;
        }

        public Achievement GetGoldAchievement()
        {
            return gold;
        }

        public void Log()
        {
            List<Achievement> achiveList = GetAchievementsList();

            foreach (Achievement achiev in achiveList)
            {
                achiev.Log();
            }
        }
        /// <summary>
        /// Kept in ascending order; GetAchievementsList and the CheckPack loops rely on the bronze,
        /// silver, gold order.
        /// </summary>
        protected Achievement bronze;
        protected Achievement silver;
        protected Achievement gold;

        protected string id;

        /// <summary>
        /// Defaults to true, so the seven-argument and subclass constructors chain their tiers
        /// unless the eight-argument constructor passes false.
        /// </summary>
        protected bool hasSingleScale = true;
    }

    /// <summary>
    /// Has no CheckPack override. It differs from the base seven-argument constructor only in the
    /// last Achievement argument of each tier.
    /// </summary>
    private class CollectionerPack : AchievementPack
    {
        public CollectionerPack(string type, int totalBronze, string picBronze,
           int totalSilver, string picSilver, int totalGold, string picGold)
        {
            id = type;
            bronze = new Achievement(type, "Bronze", totalBronze, picBronze, 0.2f);
            silver = new Achievement(type, "Silver", totalSilver, picSilver, 0.3f);
            gold = new Achievement(type, "Gold", totalGold, picGold, 0.4f);

            SetBaseValues();
        }
    }

    //achievement - build fabric level 5
    private class FabricPack : AchievementPack
    {
        public FabricPack(string type, int totalBronze, string picBronze,
          int totalSilver, string picSilver, int totalGold, string picGold)
        {
            id = type;
            bronze = new Achievement(type, "Bronze", totalBronze, picBronze, 0.2f);
            silver = new Achievement(type, "Silver", totalSilver, picSilver, 0.3f);
            gold = new Achievement(type, "Gold", totalGold, picGold, 0.4f);

            SetBaseValues();
        }

        /// <summary>
        /// Counts only fabrics whose detailed level is exactly 5, then fills the tiers in order.
        /// Example with targets 1, 3 and 7: two such fabrics set bronze to 1 and silver to 2, and
        /// gold is left alone.
        /// </summary>
        public override void CheckPack()
        {
            int totalCount = 0;
            List<Station> fabrics = AllStationsInfo.getAllFabrics();

            foreach (Station fabric in fabrics)
            {
                if (fabric.getDetailedLevel() == 5)
                {
                    ++totalCount;
                }
            }

            List<Achievement> list = GetAchievementsList();

            for (int i = 0; i < list.Count; ++i)
            {
                if (!CheckAchievement(list[i],totalCount))
                {
                    return;
                }
            }
        }
    }

    //achievement - build connected city level 7
    private class CityPack : AchievementPack
    {
        public CityPack(string type, int totalBronze, string picBronze,
           int totalSilver, string picSilver, int totalGold, string picGold)
        {
            id = type;
            bronze = new Achievement(type, "Bronze", totalBronze, picBronze, 0.2f);
            silver = new Achievement(type, "Silver", totalSilver, picSilver, 0.3f);
            gold = new Achievement(type, "Gold", totalGold, picGold, 0.4f);

            SetBaseValues();
        }

        /// <summary>
        /// Counts connected cities at detailed level exactly 7; cities that are not connected are
        /// never counted.
        /// </summary>
        public override void CheckPack()
        {
            int totalCount = 0;
            List<Station> cities = AllStationsInfo.getConnectedCities();

            foreach (Station city in cities)
            {
                if (city.getDetailedLevel() == 7)
                {
                    ++totalCount;
                }
            }

            List<Achievement> list = GetAchievementsList();

            for (int i = 0; i < list.Count; ++i)
            {
                if (!CheckAchievement(list[i],totalCount))
                {
                    return;
                }
            }
        }
    }

    //achievement - buy airship for city
    private class BuyAirshipPack : AchievementPack
    {
        public BuyAirshipPack(string type, int totalBronze, string picBronze,
          int totalSilver, string picSilver, int totalGold, string picGold)
        {
            id = type;
            bronze = new Achievement(type, "Bronze", totalBronze, picBronze, 0.2f);
            silver = new Achievement(type, "Silver", totalSilver, picSilver, 0.3f);
            gold = new Achievement(type, "Gold", totalGold, picGold, 0.4f);

            SetBaseValues();
        }

        /// <summary>
        /// Counts connected cities for which DoHaveAirship is true, one per such city.
        /// </summary>
        public override void CheckPack()
        {
            int totalCount = 0;
            List<Station> cities = AllStationsInfo.getConnectedCities();

            foreach (Station city in cities)
            {
                if (city.DoHaveAirship())
                {
                    ++totalCount;
                }
            }

            List<Achievement> list = GetAchievementsList();

            for (int i = 0; i < list.Count; ++i)
            {
                if (!CheckAchievement(list[i],totalCount))
                {
                    return;
                }
            }
        }
    }

    //achievents build bridge
    private class BridgeBuilderPack : AchievementPack
    {
        public BridgeBuilderPack(string type, int totalBronze, string picBronze,
         int totalSilver, string picSilver, int totalGold, string picGold)
        {
            id = type;
            bronze = new Achievement(type, "Bronze", totalBronze, picBronze, 0.2f);
            silver = new Achievement(type, "Silver", totalSilver, picSilver, 0.3f);
            gold = new Achievement(type, "Gold", totalGold, picGold, 0.4f);

            SetBaseValues();
        }

        /// <summary>
        /// Reads the count from GetBuildedBridgesObjCount with argument 0; TunnelBuilderPack calls
        /// the same method with 1.
        /// </summary>
        public override void CheckPack()
        {
            int count = GameInfo.GetBuildedBridgesObjCount(0);
            
            List<Achievement> list = GetAchievementsList();

            for (int i = 0; i < list.Count; ++i)
            {
                if (!CheckAchievement(list[i], count))
                {
                    return;
                }
            }
        }
    }

    //achievents build tunnel
    private class TunnelBuilderPack : AchievementPack
    {
        public TunnelBuilderPack(string type, int totalBronze, string picBronze,
        int totalSilver, string picSilver, int totalGold, string picGold)
        {
            id = type;
            bronze = new Achievement(type, "Bronze", totalBronze, picBronze, 0.2f);
            silver = new Achievement(type, "Silver", totalSilver, picSilver, 0.3f);
            gold = new Achievement(type, "Gold", totalGold, picGold, 0.4f);

            SetBaseValues();
        }

        public override void CheckPack()
        {
            // Same loop as BridgeBuilderPack, but with argument 1.
            int count = GameInfo.GetBuildedBridgesObjCount(1);

            List<Achievement> list = GetAchievementsList();

            for (int i = 0; i < list.Count; ++i)
            {
                if (!CheckAchievement(list[i], count))
                {
                    return;
                }
            }
        }
    }

    //achievement - build any rails to higher level
    private class ModernizerPack : AchievementPack
    {
        public ModernizerPack()
        {
            id = "modernizer";
            bronze = new Achievement(id, "Bronze", 1, string.Empty, 0.2f);
            silver = new Achievement(id, "Silver", 8, string.Empty, 0.3f);
            gold = new Achievement(id, "Gold", 32, string.Empty, 0.5f);
        }

        /// <summary>
        /// Treats the value as a rail level. Each tier only counts calls that reach its minimum
        /// level (2 for bronze, 3 for silver, 4 for gold) and adds 1 per qualifying call. When
        /// bronze or silver reports true, CheckPack recounts every railway, so the next tier starts
        /// from the actual number of rails at its level. Example: a call with 3 adds 1 to bronze if
        /// bronze is open, or to silver if silver is open.
        /// </summary>
        public override void Increase(double specificValue)
        {
            if (!bronze.IsAchieved())
            {
                if (specificValue >= 2)
                {
                    if (bronze.IncreaseProgress(1))
                    {
                        CheckPack();
                    }
                }
            }
            else if (!silver.IsAchieved())
            {
                if (specificValue >= 3)
                {
                    if (silver.IncreaseProgress(1))
                    {
                        CheckPack();
                    }
                }
            }
            else if (!gold.IsAchieved())
            {
                if (specificValue >= 4)
                {
                    gold.IncreaseProgress(1);
                }
            }
        }

        /// <summary>
        /// The thresholds are cumulative, so a level 4 rail counts toward all three tiers. Example:
        /// rails at levels 2, 3 and 4 give counts of 3, 2 and 1.
        /// </summary>
        public override void CheckPack()
        {
            List<RailWay> railways = GameInfo.GetAllRailways();

            int bronzeCount = 0;
            int silverCount = 0;
            int goldCount = 0;

            foreach (RailWay rail in railways)
            {
                if (rail.level >= 2)
                {
                    ++bronzeCount;
                }

                if (rail.level >= 3)
                {
                    ++silverCount;
                }

                if (rail.level >= 4)
                {
                    ++goldCount;
                }
            }

            if (!CheckAchievement(bronze, bronzeCount))
            {
                return;
            }
            else if (!CheckAchievement(silver, silverCount))
            {
                return;
            }
            else if (!CheckAchievement(gold, goldCount))
            {
                return;
            }
        }
    }

    //silver coins collector    
    class SilverCoinsCollectorPack : AchievementPack
    {
        /// <summary>
        /// Makes no SetBaseValues call, so the tiers are not chained. Progress is set as an
        /// absolute amount rather than added up.
        /// </summary>
        public SilverCoinsCollectorPack()
        {
            id = "millionaire";
            bronze = new Achievement("millionaire", "Bronze", 1000000, string.Empty, 0.2f);
            silver = new Achievement("millionaire", "Silver", 3000000, string.Empty, 0.3f);
            gold = new Achievement("millionaire", "Gold", 10000000, string.Empty, 0.5f);
        }

        /// <summary>
        /// Overwrites the progress of every tier not yet achieved with val, starting with gold.
        /// Example: 2,500,000 sets gold and silver to that amount, and bronze as well unless it is
        /// already achieved.
        /// </summary>
        private void LocIncrease(double val,bool showDialog)
        {
            int int_val= (int)Core.getMoney();

            if (!gold.IsAchieved())
            {
                gold.SetProgress(val,showDialog);
            }

            if (!silver.IsAchieved())
            {
                silver.SetProgress(val,showDialog);
            } 

            if (!bronze.IsAchieved())
            {
                bronze.SetProgress(val,showDialog);
            }
        }

        public override void Increase(double val)
        {
            LocIncrease(val,true);
        }

        public override void CheckPack()
        {
            // Passes 1 with showDialog false, so the past-progress scan sets every unachieved tier
            // to 1.
            LocIncrease(1,false);
        }
    }

    //gold coins collector
    class GoldCoinsCollectorPack : AchievementPack
    {
        /// <summary>
        /// Uses the same absolute-progress scheme as the silver-coin pack, with targets 50, 70 and
        /// 100.
        /// </summary>
        public GoldCoinsCollectorPack()
        {
            id = "scrooge";
            bronze = new Achievement("scrooge", "Bronze", 50, string.Empty, 0.2f);
            silver = new Achievement("scrooge", "Silver", 70, string.Empty, 0.3f);
            gold = new Achievement("scrooge", "Gold", 100, string.Empty, 0.5f);
        }

        private void LocIncrease(double val,bool showDialog)
        {
            double double_val = Core.getGold();

            if (!gold.IsAchieved())
            {
                gold.SetProgress(val,showDialog);
            }

            if (!silver.IsAchieved())
            {
                silver.SetProgress(val, showDialog);
            }

            if (!bronze.IsAchieved())
            {
                bronze.SetProgress(val, showDialog);
            }
        }

        public override void Increase(double val)
        {
            LocIncrease(val,true);
        }

        public override void CheckPack()
        {
            LocIncrease(1, false);
        }
    }

    //achievement - build decoration
    class ArchitectPack : AchievementPack
    {
        //1 - 5
        //2 - 10
        //3 - 20

        public ArchitectPack()
        {
            id = "architect";
            bronze = new Achievement(id, "Bronze", 5, string.Empty, 0.2f);
            silver = new Achievement(id, "Silver", 10, string.Empty, 0.3f);
            gold = new Achievement(id, "Gold", 20, string.Empty, 0.5f);

            SetBaseValues();
        }

        //specific value - index of decoration
        public override void Increase(double val)
        {
            // val is a decoration index. An index outside 0 to Decorations.limit minus 1 is
            // ignored. An index that IsDecorationPlaced reports as false adds a single step
            // through the base path.
            if (val >= 0 && val < Decorations.limit)
            {
                bool used = GameInfo.IsDecorationPlaced((int)val);

                if (!used)
                {
                    base.Increase(1);
                }
            }
        }

        public override void CheckPack()
        {
            // Rebuilds the tiers from GameInfo's total decoration count.
            int count = GameInfo.GetAllDecorationsCount();

            List<Achievement> list = GetAchievementsList();

            for (int i = 0; i < list.Count; ++i)
            {
                if (!CheckAchievement(list[i], count))
                {
                    return;
                }
            }
        }
    }

    class TycoonPack : AchievementPack 
    {
        public TycoonPack()
        {
            id = "tycoon";
            bronze = new Achievement(id, "Bronze", 1, string.Empty, 0.2f);
            silver = new Achievement(id, "Silver", 5, string.Empty, 0.3f);
            gold = new Achievement(id, "Gold", 10, string.Empty, 0.5f);

            SetBaseValues();
        }

        //activate in case of buy of extra trains
        public override void Increase(double specificValue)
        {
            // Only the values 4, 7, 10 and 12 count, and each adds one step whatever the value;
            // any other value is ignored.
            if (specificValue == 4 ||
                specificValue == 7 ||
                specificValue == 10 ||
                specificValue == 12)
            {
                base.Increase(1);
            }
        }

        /// <summary>
        /// Sums the totals for ids 4, 7 and 10. Example: 2, 0 and 4 trains give 6, which sets
        /// bronze to 1, silver to 5 and gold to 6.
        /// </summary>
        public override void CheckPack()
        {
            int trains4 = GameInfo.GetTrainTotalCountById(4);
            int trains7 = GameInfo.GetTrainTotalCountById(7);
            int trains10 = GameInfo.GetTrainTotalCountById(10);
       
            int totalCount = trains4 + trains7 + trains10;

            List<Achievement> list = GetAchievementsList();

            for (int i = 0; i < list.Count; ++i)
            {
                if (!CheckAchievement(list[i], totalCount))
                {
                    return;
                }
            }
        }
    }

    //achievement - build road
    private class RoadBuilderPack : AchievementPack
    { 
        public RoadBuilderPack()
        {
            id = "roadbuilder";
            bronze = new Achievement("roadbuilder", "Bronze", 8, string.Empty, 0.2f);
            silver = new Achievement("roadbuilder", "Silver", 16, string.Empty, 0.3f);
            gold = new Achievement("roadbuilder", "Gold", 33, string.Empty, 0.5f);

            SetBaseValues();
        }

        public override void Increase(double val)
        {
            base.Increase(val);
        }

        /// <summary>
        /// Counts RailWay components with a level above 0 on the direct children of the scene
        /// object named RailView. With targets 8, 16 and 33, ten such rails achieve bronze and set
        /// silver to 10. If RailView is not in the scene, the tiers keep their stored progress.
        /// </summary>
        public override void CheckPack()
        {
            int count = 0;
            GameObject go = GameObject.Find("RailView");

            if (go == null)
            {
                return;
            }
            else
            {
                foreach (Transform child in go.transform)
                {
                    RailWay _rail = child.GetComponent<RailWay>();
                    if (_rail.level > 0)
                    {
                        ++count;
                    }
                }
            }

            List<Achievement> list = GetAchievementsList();

            for (int i = 0; i < list.Count; ++i)
            {
                if (!CheckAchievement(list[i], count))
                {
                    return;
                }
            }
        }
    }

    //achievement - open chest - treasurher hunter
    private class TreasurerHunterPack : AchievementPack 
    {
        //specific count of inner chest openings
        private int innerChestCounter = 0;

        /// <summary>
        /// Has no CheckPack override and no SetBaseValues call, so past progress is not scanned and
        /// the tiers are not chained.
        /// </summary>
        public TreasurerHunterPack()
        {
            id = "treasurehunter";
            bronze = new Achievement("treasurehunter", "Bronze", 1, string.Empty, 0.2f);
            silver = new Achievement("treasurehunter", "Silver", 2, string.Empty, 0.3f);
            gold = new Achievement("treasurehunter", "Gold", 4, string.Empty, 0.5f);
        }

        //in that case specific value - level of sunduk
        public override void Increase(double sundukLevel)
        {
            // Only chests at level 2 count. Each one passes 1 to every unachieved tier at once,
            // instead of only to the lowest. Example: the third such chest finds bronze and silver
            // achieved, so only gold gets the step.
            if (sundukLevel == 2)
            {
                ++innerChestCounter;

                if (!bronze.IsAchieved())
                {
                    bronze.IncreaseProgress(1);
                }

                if (!silver.IsAchieved())
                {
                    silver.IncreaseProgress(1);
                }

                if (!gold.IsAchieved())
                {
                    gold.IncreaseProgress(1);
                }
            }
        }
    } 
}
