/*
 * Holds the six purchasable boosts and a no_boost placeholder as static state, and keeps three
 * active slots in useBoosts: slot 0 for the spade/shovel pair, slot 1 for oil can/big can, and
 * slot 2 for the coals. Initialize must run first. It reads tuning constants, builds the boosts,
 * loads start times and daily counters from Core.userInfo, and fills the slots. After that,
 * needStop runs while startListen is set. It ends boosts whose time has run out by telling
 * DataServerCS and putting no_boost in the slot, and every ten seconds it may start a silver boost
 * granted by collection 18. The factor getters combine the slots into experience and money
 * multipliers.
 */
using UnityEngine;
using System.Collections;

public class BoostController
{
	public static Boost spade;
	public static Boost shovel;
	public static Boost oil_can;
	public static Boost big_can;
	public static Boost brown_coal;
	public static Boost hard_coal;
	public static Boost no_boost;

	/// <summary>
	/// Holds the six real boosts and is used for reading per-type data; no_boost is kept out.
	/// </summary>
	private static ArrayList allBoosts = new ArrayList();
	/// <summary>
	/// Holds the three silver boosts in slot order; checkDailyBoosts reads them by positions 0, 1
	/// and 2, so the list needs at least three entries.
	/// </summary>
	private static ArrayList silverBoosts = new ArrayList();
	/// <summary>
	/// Holds the active boost for each slot, filled by setStartTimes; an idle slot holds no_boost
	/// rather than null, because needStop, the factor getters and the GUI read these entries
	/// without a null check.
	/// </summary>
	public static Boost[] useBoosts = new Boost[3];

    /// <summary>
    /// A name's position in these arrays is what GetBoostIndex returns; the strings must equal the
    /// Boost names given in SetDefaultBoostParams.
    /// </summary>
    public static readonly string[] SilverBoosts = new string[] {"Spade","Oil Can","Brown Coal"};
    public static readonly string[] GoldBoosts = new string[] {"Shovel","Big Can","Hard-Coal"};

	public static string boostUsedType
	{
		get
		{
			return _boostUsedType;
		}
		set
		{
			_boostUsedType = value;
		}
	}

	/// <summary>
	/// Set true by Initialize and by an in-game collection start; while it is false, neither
	/// UpdateBoosts nor the GUI Update calls needStop.
	/// </summary>
	private static bool _startListen = false;

	public static bool startListen
	{
		get
		{
			return _startListen;
		}
		set
		{
			_startListen = value;
		}
	}
	private static string _boostUsedType;

	/// <summary>
	/// Seconds that must pass after a silver boost's dailyStartTime before its daily counter is
	/// reset; loaded from TIME_BETWEEN_DAILY_BOOSTS.
	/// </summary>
	private static int timeBetweenDailyBoosts = 0;
	
	/// <summary>
	/// True while a boost started by collection 18 occupies collectionSlot; it blocks the periodic
	/// collection check in needStop and is cleared when that slot's boost expires.
	/// </summary>
	private static bool collectionUsed = false;

	private static int collectionSlot = -1;

	/// <summary>
	/// Core.getTime value, in milliseconds, of the last collection check in needStop.
	/// </summary>
	private static double CheckCollectionTime = 0;

	/// <summary>
	/// Callback that receives a slot index and the silver boost for that slot, as chosen by
	/// ChangeUseTimeByCollection.
	/// </summary>
	delegate void CollectionStart(int a, Boost boost);

    public static int GetBoostIndex(string boost)
    {
        // Silver names map to 0..2 and gold names to 50..52, so "Big Can" gives 50 + 1 = 51; a
        // name in neither array returns 0, the same value as "Spade".
        int res = System.Array.IndexOf(SilverBoosts,boost);
        if (res != -1)
        {
            return res;
        }
        res = System.Array.IndexOf(GoldBoosts,boost);
        if (res != -1)
        {
            return 50 + res;
        }
        return 0;
    }

    public static Boost GetBoostByName(string boostName)
    {
        // Compares the name with each real boost in turn; no_boost and unknown names give null,
        // and the boosts must already be built by Initialize.
        if (spade.name == boostName)
        {
            return spade;
        }
        if (shovel.name == boostName)
        {
            return shovel;
        }
        if (oil_can.name == boostName)
        {
            return oil_can;
        }
        if (big_can.name == boostName)
        {
            return big_can;
        }
        if (brown_coal.name == boostName)
        {
            return brown_coal;
        }
        if (hard_coal.name == boostName)
        {
            return hard_coal;
        }
        return null;
    }
	
	public static bool IsSilverBoost(string boost)
	{
		return !(System.Array.IndexOf(SilverBoosts,boost) == -1);
	}
	
	public static bool IsGoldBoost(string boost)
	{
		return !(System.Array.IndexOf(GoldBoosts,boost) == -1);
	}

    public static void UpdateBoosts()
    {
        if (_startListen)
        {
            needStop();
        }        
    }

    /// <summary>
    /// Checks the isUsing flag of all six real boosts, not the contents of the slots.
    /// </summary>
    public static bool IsAnyBoostUsed()
    {
        return spade.isUsing || shovel.isUsing || oil_can.isUsing || big_can.isUsing || brown_coal.isUsing || hard_coal.isUsing;

    }

    private static void checkDailyBoosts(ArrayList silverBoosts0)
    {
        // Builds one flag per silver boost, in list order, for
        // DataServerCS.resetBoostsDailyStartTimes. A flag is true when the boost has a daily start
        // and more than timeBetweenDailyBoosts seconds have passed since it; for example, start
        // 1000, now 90000 and gap 86400 give 89000 > 86400, so true. A dailyStartTime of 0 always
        // gives false.
        ArrayList flags = new ArrayList();

        // Core.getTime is divided by 1000 so it can be compared in seconds with the stored start
        // times.
        double curUTime = Core.getTime() / 1000;

        if ((((Boost)silverBoosts0[0]).dailyStartTime != 0) && ((int)curUTime - ((Boost)silverBoosts0[0]).dailyStartTime > timeBetweenDailyBoosts))
        {
            flags.Add(true);
        }
        else
        {
            flags.Add(false);
        }
        if ((((Boost)silverBoosts0[1]).dailyStartTime != 0) && ((int)curUTime - ((Boost)silverBoosts0[1]).dailyStartTime > timeBetweenDailyBoosts))
        {
            flags.Add(true);
        }
        else
        {
            flags.Add(false);
        }
        if ((((Boost)silverBoosts0[2]).dailyStartTime != 0) && ((int)curUTime - ((Boost)silverBoosts0[2]).dailyStartTime > timeBetweenDailyBoosts))
        {
            flags.Add(true);
        }
        else
        {
            flags.Add(false);
        }

        DataServerCS.resetBoostsDailyStartTimes(flags);
    }

    private static void SetDefaultBoostParams()
    {
        // Use time and factor come from server constants; factors are given in percent, so a
        // constant of 25 becomes 0.25. Each silver boost is paired with its gold counterpart so
        // NowUsing can pick whichever of the two is running.
        spade = new Boost(BoostType.spade, "Spade", (int)Core.getConstant("SPADE_USE_TIME"), (Core.getConstant("SPADE_FACTOR") / 100.0f), new Vector2(380, 160), 5, 0, true, false, true);
        shovel = new Boost(BoostType.shovel, "Shovel", (int)Core.getConstant("SHOVEL_USE_TIME"), (Core.getConstant("SHOVEL_FACTOR") / 100.0f), new Vector2(510, 160), 2, 0, true, false, false);
        Boost.SetPairs(spade, shovel);
        oil_can = new Boost(BoostType.oil_can, "Oil Can", (int)Core.getConstant("OIL_CAN_USE_TIME"), (Core.getConstant("OIL_CAN_FACTOR") / 100.0f), new Vector2(380, 300), 10, 0, false, true, true);
        big_can = new Boost(BoostType.big_can, "Big Can", (int)Core.getConstant("BIG_CAN_USE_TIME"), (Core.getConstant("BIG_CAN_FACTOR") / 100.0f), new Vector2(510, 300), 3, 0, false, true, false);
        Boost.SetPairs(oil_can, big_can);
        brown_coal = new Boost(BoostType.brown_coal, "Brown Coal", (int)Core.getConstant("BROWN_COAL_USE_TIME"), (Core.getConstant("BROWN_COAL_FACTOR") / 100.0f), new Vector2(380, 440), 15, 0, true, true, true);
        hard_coal = new Boost(BoostType.hard_coal, "Hard-Coal", (int)Core.getConstant("HARD_COAL_USE_TIME"), (Core.getConstant("HARD_COAL_FACTOR") / 100.0f), new Vector2(510, 440), 4, 0, true, true, false);
        Boost.SetPairs(brown_coal, hard_coal);
        // Placeholder for an empty slot, with zero use time and factor 1.
        no_boost = new Boost(BoostType.no_boost, "no_boost", 0, 1, Vector2.zero, 0, 0, false, false, false);

        allBoosts.Add(spade);
        allBoosts.Add(shovel);
        allBoosts.Add(oil_can);
        allBoosts.Add(big_can);
        allBoosts.Add(brown_coal);
        allBoosts.Add(hard_coal);

        // The order here fixes the slot order: spade, oil can, brown coal.
        silverBoosts.Add(spade);
        silverBoosts.Add(oil_can);
        silverBoosts.Add(brown_coal);

    }

    public static void Initialize()
    {
        // Order matters: constants are read before the boosts are built, the boosts exist before
        // start times are read, and listening starts only once the slots are filled.
        timeBetweenDailyBoosts = (int)Core.getConstant("TIME_BETWEEN_DAILY_BOOSTS");
        SetDefaultBoostParams();
        setStartTimes();
        UpdateStartTime();
        _startListen = true;
    }

    /// <summary>
    /// Restores only the silver boosts' use time and factor, undoing the use time a collection
    /// start writes into them.
    /// </summary>
    public static void SetDefaultTimeValues()
    {
        spade.useTime = (int)Core.getConstant("SPADE_USE_TIME");
        spade.factor = Core.getConstant("SPADE_FACTOR") / 100.0f;
        oil_can.useTime = (int)Core.getConstant("OIL_CAN_USE_TIME");
        oil_can.factor = Core.getConstant("OIL_CAN_FACTOR") / 100.0f;
        brown_coal.useTime = (int)Core.getConstant("BROWN_COAL_USE_TIME");
        brown_coal.factor = Core.getConstant("BROWN_COAL_FACTOR") / 100.0f;
    }

    public static void CheckForWorkingCollection()
    {
        // Starts a random silver boost only when collection 18 is in use, no collection boost is
        // recorded for the user, and the three slots are not all already silver.
        if (DataServerCS.isCollectionUsed(18))
        {
            int boostCollection = System.Convert.ToInt32(((Hashtable)Core.userInfo["user"])["boostUsedByCollection"]);
            if (!haveSomeSilverBoost() && boostCollection == 0)
            {
                startSomeSilverBoost();
            }
        }
    }

    public static void boostTimeIsUp(Boost boost)
    {
        // A boost has expired when its start time is set and the remaining seconds from
        // getTimeLeftDouble are below zero; the server is then told to switch it to no_boost and
        // the local start time is cleared.
        if ((boost.startTime != 0) && (getTimeLeftDouble(boost.useTime, boost.startTime) < 0))
        {
            DataServerCS.useBoost(new ArrayList(){ "no_boost", boost.name});
            boost.startTime = 0;
        }
    }

    private static Boost NowUsing(Boost a)
    {
        // Returns the silver boost if it has started, otherwise its gold pair if that has started,
        // otherwise no_boost; the silver boost wins when both have start times.
        if (a.startTime != 0)
        {
            return a;
        }
        else if (a.pair.startTime != 0)
        {
            return a.pair;
        }
        else
        {
            return no_boost;
        }
    }

    //Checks time left for all boosts
    public static void needStop()
    {
		// The collection check is skipped while a collection boost runs, and otherwise happens at
		// most once per 10000 ms.
		double curTime = Core.getTime();
		if (!collectionUsed && ((curTime - CheckCollectionTime) > 10000))
		{
			CheckCollectionTime = curTime;
			CheckForWorkingCollection();
			Train.cached = false;
		}

        // Each slot whose boost has run out is reported to the server and emptied to no_boost, and
        // start times are reloaded from userInfo.
        for (int i = 0; i <= 2; i++)
		{
			if (useBoosts[i].startTime != 0)
			{
				if (getTimeLeftDouble(useBoosts[i].useTime, useBoosts[i].startTime) < 0)
				{
                    ArrayList args = new ArrayList();
                    args.Clear();
					ESDebug.Log("not draw time from boost controller");
					args.Add("no_boost");
					args.Add(useBoosts[i].name);

					DataServerCS.useBoost(args);
					
					// startTime is cleared on the expired boost object before the slot is
					// overwritten, so that object reads as idle afterwards.
					useBoosts[i].startTime = 0;
					useBoosts[i] = no_boost;
					UpdateStartTime();

					// collection
					if (collectionUsed && (i == collectionSlot))
					{
                        ESDebug.Log("5");
                        collectionUsed = false;
						SetDefaultTimeValues();
						DataServerCS.resetBoostUsedByCollection();
					}
				}
			}
		}
    }

    public static bool realBoosts()
    {
        // Treats a null slot as empty, so it can be called before setStartTimes has filled the
        // slots.
        for (int i = 0; i <= 2; i++)
        {
            if((useBoosts[i] != null) && (useBoosts[i].type != BoostType.no_boost))
            {
                return true;
            }
        }
        return false;            
    }

    private static void setPairs(Boost a, Boost b)
	{
        a.pair = b;
        b.pair = a;
	}

    /// <summary>
    /// a is the stored collection value 1..3 and becomes slot index a - 1, so 2 calls start(1,
    /// oil_can); any other value, including 0, starts nothing.
    /// </summary>
    private static void ChangeUseTimeByCollection(int a,CollectionStart start)
    {
        if (a == 1)
        {
            start(a - 1,spade);
        }
        if (a == 2)
        {
            start(a-1,oil_can);
        }
        if (a == 3)
        {
            start(a-1,brown_coal);
        }
    }

	public static void setStartTimes()
	{
		foreach (Boost bst in allBoosts)
		{
			// Start times come from user.boostBuyed, a list indexed by the boost's type value;
			// boostTimeIsUp then ends on the server any boost whose time ran out while the game
			// was closed.
			bst.startTime = System.Convert.ToInt32(((Hashtable)((ArrayList)((Hashtable)Core.userInfo["user"])["boostBuyed"])[(int)bst.type])["startTime"]);
            boostTimeIsUp(bst);        
		}
        // A stored collection boost is restored only while collection 18 is still in use;
        // otherwise the stored value is reset on the server.
        if (DataServerCS.isCollectionUsed(18))
        {
            int boost = System.Convert.ToInt32(((Hashtable)Core.userInfo["user"])["boostUsedByCollection"]);
            if (boost > 0)
            {
                CollectionStart del = new CollectionStart(StartBoostByCollectionAtLoad);
                ChangeUseTimeByCollection(boost, del);
            }
            
        }
        else
        {
            DataServerCS.resetBoostUsedByCollection();
        }

		foreach (Boost bst in silverBoosts)
		{
			bst.dailyStartTime = System.Convert.ToInt32(((Hashtable)((ArrayList)((Hashtable)Core.userInfo["user"])["boostBuyed"])[(int)bst.type])["dailyStartTime"]);
		}
		// Daily start times are read, reset on the server where their period is over, and then
		// read again together with usedToday.
		checkDailyBoosts(silverBoosts);
		foreach (Boost bst in silverBoosts)
		{
			bst.dailyStartTime = System.Convert.ToInt32(((Hashtable)((ArrayList)((Hashtable)Core.userInfo["user"])["boostBuyed"])[(int)bst.type])["dailyStartTime"]);
			bst.usedToday = System.Convert.ToInt32(((Hashtable)((ArrayList)((Hashtable)Core.userInfo["user"])["boostBuyed"])[(int)bst.type])["usedToday"]);
		}

        // A collection start sets the silver boost's startTime, so NowUsing returns that same
        // boost here and it stays in its slot.
        useBoosts[0] = NowUsing(BoostController.spade);
        useBoosts[1] = NowUsing(BoostController.oil_can);
        useBoosts[2] = NowUsing(BoostController.brown_coal);

        // Use is called on every slot, including no_boost placeholders.
        foreach (Boost bst in useBoosts)
        {
            bst.Use();
        }
	}

    private static void StartBoostByCollectionAtLoad(int a, Boost boost)
    {
        // The collection start time is stored in milliseconds under key "18" and converted to
        // seconds; useTime switches to COLLECTION_USE_TIME, which SetDefaultTimeValues later
        // reverts.
        Hashtable tbl = (Hashtable)Core.userInfo["collectionUsedTime"];
        collectionUsed = true;
        collectionSlot = a;
        boost.startTime = (int)(System.Convert.ToDouble(tbl[(18).ToString()])/1000);
        boost.useTime = (int)Core.getConstant("COLLECTION_USE_TIME");
        useBoosts[a] = boost;
		useBoosts[a].Use();
        
    }

    private static void StartBoostByCollectionInGame(int a, Boost boost)
    {
        ArrayList args = new ArrayList();
        args.Clear();
        // Only an empty slot is filled; a slot that already holds this type, or any other real
        // boost, is left as it is.
        if (useBoosts[a].type == boost.type)
        {
            return;
        }
        if (useBoosts[a].type == BoostType.no_boost)
        {
            ESDebug.Log("start spade");
            boost.useTime = (int)Core.getConstant("COLLECTION_USE_TIME");
            useBoosts[a] = boost;
			useBoosts[a].Use();
            args.Clear();
            // The server stores slot + 1, which is the 1..3 form that ChangeUseTimeByCollection
            // reads back at load.
            args.Add(a + 1);
            DataServerCS.setBoostByCollection(args);
            UpdateStartTime();
			startListen = true;
			collectionUsed = true;
			collectionSlot = a;
        }

    }

    //проверяет, заняты ли все три слота обычными бустами
    public static bool haveSomeSilverBoost()
    {
        // Counts slots holding a real boost with silverBoost set; gold boosts and no_boost don't
        // count, so true needs all three slots to be silver.
        int count = 0;
        foreach (Boost boost in useBoosts)
        {
            if (boost.silverBoost && (boost.type != BoostType.no_boost))
            {
                count += 1;
            }
        }
        if (count == 3)
        {
            return true;
        }
        else
        {
            return false;
        }        
    }

    //старт любого из простых бустов
    public static void startSomeSilverBoost()
    {
        ESDebug.Log("START SOME SILVER BOOST");
        ArrayList args = new ArrayList();
        args.Clear();

        // A boost is picked only when no collection boost is recorded.
        int boostCollection = System.Convert.ToInt32(((Hashtable)Core.userInfo["user"])["boostUsedByCollection"]);
        if (boostCollection == 0)
        {
            // The float range truncates to 0, 1, 2 or 3; for example, 2.7 becomes 2, which targets
            // oil_can in slot 1, while 0 matches no case in ChangeUseTimeByCollection and starts
            // nothing.
            boostCollection = (int)Random.Range(0.6f, 3.4f);

            foreach (Boost bst in silverBoosts)
            {
                // If the chosen boost is already in use, this method is called again for another
                // random pick, and the outer call then still goes on with its own pick.
                if (((int)bst.type == boostCollection - 1) && (bst.isUsing))
                {
                    startSomeSilverBoost();
                }
            }
            CollectionStart del = new CollectionStart(StartBoostByCollectionInGame);
            ChangeUseTimeByCollection(boostCollection, del);            
        }
    }

    public static float getCurrentExpFactor()
    {
        // The experience multiplier is 1 plus the factors of slots 0 and 2, so 0.2 and 0.3 give
        // 1.5; an empty slot adds 0.
        float exp1 = (useBoosts[0].type != BoostType.no_boost) ? useBoosts[0].factor : 0.0f;
        float exp3 = (useBoosts[2].type != BoostType.no_boost) ? useBoosts[2].factor : 0.0f;
        float totalFactor = 1.0f + exp1 + exp3;
        return totalFactor;
    }

    public static float getCurrentMonFactor()
    {
        // Money uses slots 1 and 2 in the same way.
        float mon2 = (useBoosts[1].type != BoostType.no_boost) ? useBoosts[1].factor : 0.0f;
        float mon3 = (useBoosts[2].type != BoostType.no_boost) ? useBoosts[2].factor : 0.0f;
        float totalFactor = 1.0f + mon2 + mon3;
        return totalFactor;
    }

    public static float getCurrentExpMonFactor()
    {
        // Only slot 2 counts here.
        float mon3 = (useBoosts[2].type != BoostType.no_boost) ? useBoosts[2].factor : 0.0f;
        float totalFactor = 1.0f + mon3;
        return totalFactor;
    }

    public static void UpdateCount()
    {
		foreach(Boost bst in allBoosts)
		{
			// Refreshes the owned counts of all six boosts from user.boostBuyed.
			bst.count = System.Convert.ToInt32(((Hashtable)((ArrayList)((Hashtable)Core.userInfo["user"])["boostBuyed"])[(int)bst.type])["count"]);
		} 
    }

    public static void UpdateStartTime()
    {
        foreach (Boost bst in allBoosts)
        {
            // Reads start times only; slots and expiry are not touched.
            bst.startTime = System.Convert.ToInt32(((Hashtable)((ArrayList)((Hashtable)Core.userInfo["user"])["boostBuyed"])[(int)bst.type])["startTime"]);
        }        
    }

    /// <summary>
    /// Brings the silver boosts' daily use counts up to date: whose day is over are reset first,
    /// as in setStartTimes, then start times and counts are read again.
    /// </summary>
    public static void setUsedToday()
    {
        ArrayList boostBuyed = (ArrayList)((Hashtable)Core.userInfo["user"])["boostBuyed"];
        foreach (Boost bst in silverBoosts)
        {
            bst.dailyStartTime = System.Convert.ToInt32(((Hashtable)boostBuyed[(int)bst.type])["dailyStartTime"]);
        }
        checkDailyBoosts(silverBoosts);
        boostBuyed = (ArrayList)((Hashtable)Core.userInfo["user"])["boostBuyed"];
        foreach (Boost bst in silverBoosts)
        {
            bst.dailyStartTime = System.Convert.ToInt32(((Hashtable)boostBuyed[(int)bst.type])["dailyStartTime"]);
            bst.usedToday = System.Convert.ToInt32(((Hashtable)boostBuyed[(int)bst.type])["usedToday"]);
        }
    }


	//время в бусте
    public static string getTimeLeft(int boostTime,int startTime)
    {
        // Remaining time is boostTime minutes times 60 minus the seconds since startTime; for
        // example, 30 minutes started 600 s ago gives 1200 s, shown as "20:00". At an hour or
        // more, or at zero or below, the TimeSpan text such as "01:05:00" is returned instead.
        string timeRes = string.Empty;
        System.TimeSpan t = System.TimeSpan.Zero;
        int hours = (boostTime * 60) - ((int)(Core.getTime() / 1000) - startTime);
        t = System.TimeSpan.FromSeconds(hours);

        timeRes = t.ToString();

        if ((t.Hours == 0) && (hours > 0))
        {
            timeRes = new System.DateTime(t.Ticks).ToString(@"mm:ss");
        }
        return timeRes;
    }
    //время в бусте в double
    public static double getTimeLeftDouble(int boostTime, int startTime)
    {
        // Gives the same seconds value as getTimeLeft without formatting; it turns negative once
        // the boost has run out.
        int hours = (boostTime * 60) - ((int)(Core.getTime() / 1000) - startTime);
        return hours;
    }
    //Текстура буста
    public static UITexture getCurrrentBoostTexture(Boost bst)
    {
        // Maps each real type to its UIDialog texture; no_boost and any other value give null.
        if(bst.type == BoostType.spade)
        {
            return UIDialog.spade;
        }
        else if(bst.type == BoostType.shovel)
        {
            return UIDialog.shovel;
        }
        else if(bst.type == BoostType.oil_can)
        {
            return UIDialog.oil;
        }
        else if(bst.type == BoostType.big_can)
        {
            return UIDialog.can;
        }
        else if(bst.type == BoostType.brown_coal)
        {
            return UIDialog.bur;
        }
        else if(bst.type == BoostType.hard_coal)
        {
            return UIDialog.antracit;
        }
        else if(bst.type == BoostType.no_boost)
        {
            ESDebug.Log("Unknown boost type : unable to get texture for it");
            return null;
        }
        return null;
    }

    public static BoostType GetBoostTypeByIndex(int i)
    {
        // Casts the integer to BoostType without checking that it is a defined value.
        return (BoostType) System.Enum.ToObject(typeof(BoostType),i);
    }

}
