/*
 * Builds the game's daily, promo and scripted quests as Task objects, with one static builder per
 * quest kind. A builder takes an id from QuestCreator.GetFreeId and returns null when it can't get
 * one or can't find a target such as a station, resource, rail, boost or route. Where needed it
 * sizes the goal from the player level or the game state, then fills the header, title and step
 * texts, mostly as JSON tables of localization keys. Each finished builder calls InsertStates and
 * then OnTaskCreated; InsertStates switches on the DailyId the builder set to attach per-step game
 * actions and gold skip costs. Some builders also write shared state: QuestCreator.usedResources,
 * TaskData, PlayerPrefs, station flags or the last character city.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every member is static and the class has no fields, so the state it reads and changes lives in
/// QuestCreator, GameInfo, AllStationsInfo, TaskData, PlayerPrefs and the station objects it marks.
/// </summary>
public class QuestInitalizer {
    /// <summary>
    /// Builds a task from step data supplied by the caller instead of from game state. states must
    /// hold one to three entries, or null is returned after a log line. specificVals and objNames
    /// are read at indexes 0 to 2, so each needs at least three entries, and localValsToComplete
    /// must be non-null. InsertStates has no ScenarioQuest branch, so it only copies the title into
    /// titleDone.
    /// </summary>
    public static Task GetScenarioTask(string header, string headerDone, string title, string titleDone, List<int> states, List<string> stateText, List<string> pics, List<int> localValsToComplete, List<int> specificVals, List<string> objNames, List<int> picTypes, string mainPic) {
        string freeId = GetFreeId();

        // Without an id no task is built, and nothing has been changed yet at this point.
        if(string.IsNullOrEmpty(freeId)) {
            return null;
        }

        // Zero steps or more than three are rejected: a states list of [1, 2, 3, 4] returns null,
        // and so does a null list.
        if(states == null || states.Count < 1 || states.Count > 3) {
            ESDebug.Log("QuestInitializer : wrong task states num");
            return null;
        }

        string taskID = "ScenarioQuest";
        // The constructor gets a target of 1, zero rewards and the main picture. ResetStates runs
        // before SetStates fills the steps from the caller's lists.
        Task tsk = new Task(freeId, 1, 0, 0, 0, mainPic, -1);
        tsk.ResetStates();
        tsk.IsDaily = true;
        tsk.DailyId = taskID;

        // With no main picture the task is flagged for special drawing instead.
        if(string.IsNullOrEmpty(mainPic)) {
            tsk.needSpecialDrawing = true;
        }

        // Every step starts with zero progress, one zero per target: targets [5, 3] give current
        // values [0, 0].
        List<int> localCurrentVals = new List<int>();

        foreach(int val in localValsToComplete) {
            localCurrentVals.Add(0);
        }

        tsk.SetStates(states.Count, localValsToComplete, localCurrentVals, stateText, pics, states, picTypes);
        // Exactly three slots are copied. A shorter list throws, and extra entries in a longer one
        // are ignored.
        tsk.specificValue = specificVals[0];
        tsk.specificValue_2 = specificVals[1];
        tsk.specificValue_3 = specificVals[2];
        tsk.objName = objNames[0];
        tsk.objName_2 = objNames[1];
        tsk.objName_3 = objNames[2];
        tsk.HeaderText = header;
        tsk.HeaderDoneText = headerDone;
        tsk.title = title;
        tsk.titleDone = titleDone;

        QuestInitalizer.InsertStates(tsk);

        OnTaskCreated(tsk);

        return tsk;
    }

    /// <summary>
    /// Builds a one-step task to place the decoration GameInfo picks; a decoration id of -1 logs
    /// and aborts. valRewardLoot and valRewardSilver are fixed at 1000 and 2000 instead of scaling
    /// with the level as in other builders.
    /// </summary>
    public static Task GetDecorationTask() {
        string freeId = GetFreeId();
        if(string.IsNullOrEmpty(freeId)) {
            ESDebug.LogWarning("QuestCreator : Unable to generate quest id");
            return null;
        }

		string taskID = "decorationSet";
		int valToComplete = 1;
		int reward = 1;
        int decorationId = GameInfo.GetDecorationToSet();
		
		if(decorationId == -1) {
            ESDebug.Log("QuestCreator : GetDecorationTask : Unable to generate decoration id");
			return null;
		}

		int valRewardLoot = 1000;
		int valRewardSilver = 2000;

		string pic = "GUI/buttons/menu/ikucraiiienie";

		// Constructor arguments in order: id, target 1, valRewardLoot, valRewardSilver, reward and
		// picture.
		Task tsk = new Task(freeId, valToComplete, valRewardLoot, valRewardSilver, reward, pic);
		tsk.IsDaily = true;
		tsk.DailyId = taskID;
		tsk.decorId = decorationId;
		// Step 0 renders the decoration. InsertStates sets the same index again, adds the drawing
		// flags, the SET_DECORATION action for decorId and a skip costing 1 gold.
		tsk.stateIndexToRenderDecoration = 0;
		
		// The decoration title is looked up by id and wrapped in single quotes as the only piece
		// of the step text.
		string decoName = Decorations.titles[decorationId];

		// Texts are stored as JSON tables, not finished text. The key under "string" is a
		// localization key; builders such as the Thanksgiving ones pass the same kind of keys to
		// @_ and store the result directly.
		Hashtable state = new Hashtable();
        state["string"] = "setDecorationTutor_0";

        ArrayList parametrs = new ArrayList();
        parametrs.Add("\'" + decoName + "\'");
        state["parametrs"] = parametrs;

        Hashtable headTimer = new Hashtable();
        headTimer["string"] = "timeToDecorate";

        Hashtable headStart = new Hashtable();
        headStart["string"] = "decorationEstablished";

		tsk.HeaderText = JSON.JsonEncode(headTimer);
		tsk.HeaderDoneText = JSON.JsonEncode(headStart);
		// Writing stateText[0] needs the constructor to have created a first step, since no
		// ResetStates or InsertState runs here.
		tsk.stateText[0] = JSON.JsonEncode(state);
		tsk.title = "decorationDailyTitle";
		tsk.titleDone = "decorationDailyTitleDone";
        tsk.objName = "new";
		
		QuestInitalizer.InsertStates(tsk);
		OnTaskCreated(tsk); 

		return tsk;
	}

	/// <summary>
	/// Builds a task to unlock one locked resource; -1 from GetRandomLockedResource aborts. The
	/// resource index goes in the constructor's last slot and is recorded in
	/// QuestCreator.usedResources once every check has passed.
	/// </summary>
	public static Task GetUnlockGoodsTask() {
		string freeId = GetFreeId();
		if(string.IsNullOrEmpty(freeId)) {
			return null;
		}

		string taskID = "unlockGoods";
		int valToComplete = 1;
		int reward = 1;
		int resId = GameInfo.GetRandomLockedResource(true);
        // If no station was used last, the id stays -1 and the tutor fields below are left unset.
        int staionId = GameInfo.getLastUsedStation() != null ? GameInfo.getLastUsedStation().getServerId() : -1;
		
		if(resId == -1) {
            ESDebug.LogWarning("QuestCreator : GetUnlockGoodsTask : Unable to generate resource id");
			return null;
		}
		
		string pic = "GUI/task/launch";

		// Target 1, zero loot and silver, reward 1, the picture, and the resource index last.
		Task tsk = new Task(freeId, valToComplete, 0, 0, reward, pic, resId);
		tsk.IsDaily = true;
		tsk.DailyId = taskID;
		tsk.needSpecialDrawing = true;
				
		// The quote mark put around names is a double quote for the "ru" locale and a single quote
		// otherwise; several builders below repeat this choice.
		string cogitone = "\'";
		if(Initializer.locale == "ru") {
			cogitone = "\"";
		}

		// Title keys are one-based: resource index 4 gives "goodTitle5".
		string goodTitle = "goodTitle" + (resId + 1).ToString();

        Hashtable state = new Hashtable();
        state["string"] = "unlockGoodsDailyState";
        ArrayList paramsState = new ArrayList();
        // The space sits inside the first piece, before the opening quote.
        paramsState.Add(" " + cogitone);
        paramsState.Add(goodTitle);
        paramsState.Add(cogitone);
        state["addstring"] = paramsState;

        // The header reuses the step's key and pieces, so both show the same text.
        Hashtable head = new Hashtable();
        head["string"] = "unlockGoodsDailyState";
        ArrayList paramsHead = new ArrayList();
        paramsHead.Add(" " + cogitone);
        paramsHead.Add(goodTitle);
        paramsHead.Add(cogitone);
        head["addstring"] = paramsHead;

        Hashtable headD = new Hashtable();
        headD["string"] = "unlockGoodsDailyDone";

        tsk.HeaderText = JSON.JsonEncode(head);
        tsk.HeaderDoneText = JSON.JsonEncode(headD);
        tsk.stateText[0] = JSON.JsonEncode(state);
		tsk.title = "unlockGoodsDailyTitle";
		tsk.titleDone = "unlockGoodsDailyTitleDone";

        // Only with a known station is the step tied to it. InsertStates looks this stationId up
        // to read the GoodsUnlock skip cost and adds no skip when the station is not found.
        if (GameInfo.getLastUsedStation() != null) { // add tutor
            tsk.stateIndexToRenderComposition = 0;
            tsk.stationId = staionId;
        }

		// Recording happens after the last abort point, so a build that returns null leaves
		// usedResources unchanged.
		QuestCreator.usedResources.Add(resId);
		
		// InsertStates adds OPEN_FACTORY_SELL_RESOURCE with stationId and specificValue on step 0.
		QuestInitalizer.InsertStates(tsk);
		OnTaskCreated(tsk);

		return tsk;
	}


    /// <summary>
    /// Asks the player to connect closed stations, with the target clamped to one to three.
    /// </summary>
    public static Task GetConnectStationsTask() {
        string freeId = GetFreeId();
        if(string.IsNullOrEmpty(freeId)) {
            return null;
        }

        string taskID = "connectStations";
        int valToComplete = 1;

        // Example: 5 closed stations give a target of 3, 2 give 2, and 0 or 1 give 1. A null list
        // leaves the target at 1 and unconnectedStationsCount untouched.
        List<Station> stations = GameInfo.GetClosedStations();
        if(stations != null) {
            QuestCreator.unconnectedStationsCount = stations.Count;
            valToComplete = QuestCreator.unconnectedStationsCount;

            if(QuestCreator.unconnectedStationsCount >= 3) {
                valToComplete = 3;
            } else if(QuestCreator.unconnectedStationsCount >= 2) {
                valToComplete = 2;
            } else {
                valToComplete = 1;
            }
        }

        int reward = 1;

        string pic = "GUI/task/udobit";
        Task tsk = new Task(freeId, valToComplete, 0, 0, reward, pic);
        tsk.IsDaily = true;
        tsk.DailyId = taskID;

        // The singular noun key is used only when the target is exactly 1.
        string taskName = "stations";
        if(valToComplete == 1) {
            taskName = "station";
        }

        Hashtable state = new Hashtable();
        ArrayList paramsState = new ArrayList();
        state["string"] = "Connect";
        paramsState.Add(taskName);
        state["addstring"] = paramsState;

        Hashtable head = new Hashtable();
        ArrayList paramsHead = new ArrayList();
        head["string"] = "timeExpandRailwayNetwork";
        // The header gets the number and the matching noun key as its two parameters.
        paramsHead.Add(valToComplete);
        paramsHead.Add(taskName);
        head["parametrs"] = paramsHead;

        Hashtable headD = new Hashtable();
        headD["string"] = "connectionEstablished";

        tsk.HeaderText = JSON.JsonEncode(head);
        tsk.HeaderDoneText = JSON.JsonEncode(headD);
        tsk.stateText[0] = JSON.JsonEncode(state);
        tsk.title = "stationConnect";
        tsk.titleDone = "stationConnectDone";

        // InsertStates overwrites stationId with the fixed value 2 and adds BUILD_NEW_ROAD with
        // the station drawing flags.
        InsertStates(tsk);
        OnTaskCreated(tsk);

        return tsk;
    }

    /// <summary>
    /// Builds a map unlock task whose two values scale with the truncated square root of the level.
    /// Level 10 has root 3.16, cut to 3, giving 1350 and 1650; levels 1 to 3 give 450 and 550, and
    /// level 0 gives 0 and 0.
    /// </summary>
    public static Task GetUnlockTerritoryTask() {
		string freeId = GetFreeId();
		if(string.IsNullOrEmpty(freeId)) {
			return null;
		}
		
		string taskID = "unlockMap";

        // The cast truncates the root before multiplying, so the values step up only at square
        // levels: levels 4 to 8 all give 900.
        int valToComplete = 450 * (int)Math.Sqrt(Core.getLevel());
        int valRewardLoot = 550 * (int)Math.Sqrt(Core.getLevel());

        int valReward = 1;

        string pic = "GUI/task/increase";

		// Here the constructor's target is 1 and the two scaled values fill the next two slots.
		Task tsk = new Task(freeId, 1, valToComplete, valRewardLoot, valReward, pic);
		tsk.IsDaily = true;
		tsk.DailyId = taskID;
		
		Hashtable state = new Hashtable();
		state["string"] = "unlockNewTerritories";

		Hashtable head = new Hashtable();
		head["string"] = "unlockNewTerritoriesToExpandInfluence";

		Hashtable headD = new Hashtable();
		headD["string"] = "mapExpanded";

		tsk.HeaderText = JSON.JsonEncode(head);
		tsk.HeaderDoneText = JSON.JsonEncode(headD);
        tsk.stateText[0] = JSON.JsonEncode(state);
        tsk.title = "mapExpandTitle";
		tsk.titleDone = "mapExpandTitleDone";

		// Records in TaskData that a map unlock task exists. InsertStates then reads the first
		// locked territory's "votes" price as the skip cost.
		TaskData.SetInt("UnlockMapTask", 1);

		QuestInitalizer.InsertStates(tsk);
		OnTaskCreated(tsk);
		
		return tsk;
	}

	/// <summary>
	/// Builds one step of a four-step promo chain chosen by
	/// PromoActions.GetIndependentDayActionStep. Any other step value returns null before an id is
	/// taken. Each step names a sold station and a value that goes, minus 1, in the constructor's
	/// last slot; step 3 adds a second state.
	/// </summary>
	public static Task GetCustomResourceForIndependenceDayTask() {
		ESDebug.Log("GetCustomResourceTask : Started");
		int stepNum = PromoActions.GetIndependentDayActionStep();
		
		// Station 2 is the base station named in the header at every step.
		Station baseStation = AllStationsInfo.getStation(2);
		Station soldStation = null;

		int sellValue = 0;
		bool hasBaseRes = false;
		// Step table: 0 uses station 3 and 82, 1 uses station 1 and 44, 2 uses station 0 and 32, 3
		// uses station 4 and 12 and sets hasBaseRes.
		if(stepNum == 0) {
			soldStation = AllStationsInfo.getStation(3);
			sellValue = 82;
		} else if (stepNum == 1) {
			soldStation = AllStationsInfo.getStation(1);
			sellValue = 44;
		} else if (stepNum == 2) {
			soldStation = AllStationsInfo.getStation(0);
			sellValue = 32;
		} else if (stepNum == 3) {
			soldStation = AllStationsInfo.getStation(4);
			sellValue = 12;
			hasBaseRes = true;
		} else {
			ESDebug.Log("Wrong step number");
			return null;
		}

		string title = "IndependentSellResourceTitle_" + stepNum;
		string headerDone = "IndependentSellResourceHeaderDone_" + stepNum;
        string header = "IndependentSellResourceHeader_" + stepNum;
		
		string freeId = GetFreeId();
		if(string.IsNullOrEmpty(freeId)) {
			ESDebug.LogWarning("QuestCreator : Unable to generate quest id");
			return null;
		}

		string taskID = "CustomSellResourceIndependenceQuest";
		int reward = 1;

		// The stored value is sellValue - 1 and goodTitle adds 1 back: step 0 stores 81 and names
		// "goodTitle82".
		int valToComplete =  sellValue - 1;

		// Counts the delivery cities of every fabric with the same name as the sold station. The
		// inner loop adds one per city, which is the same as adding cities.Count. A count of 0 is
		// raised to 1 so this factor never zeroes the amount.
		int citiesCount = 0;
		List<Station> fabrics = new List<Station>();
		string stationName = soldStation.getName();
		List<Station> fabs = AllStationsInfo.getFabrics(true);
		for(int i = 0; i < fabs.Count; i++) {
			if(fabs[i].getName() == stationName) {
				fabrics.Add(fabs[i]);
			}
		}

		for(int i = 0; i < fabrics.Count; i++) {
			List<Station> cities = AllStationsInfo.getDeliveryCities(fabrics[i]);
			if(cities != null && cities.Count > 0) {				
				for(int j = 0; j < cities.Count; j++) {
					citiesCount++;
				}
			}
		}
		
		if(citiesCount == 0) {
			citiesCount = 1;
		}
		
		// Amount: 0.3 × level² × cities, truncated, halved, multiplied by 3.5, with a minimum of
		// 10. Level 10 with 3 cities gives 90, then 45, then 157. Level 2 with 1 city gives 1,
		// then 0, then 0, raised to 10.
		int resToBuy = (int)(0.3f*Math.Pow( Core.getLevel(), 2 ) * citiesCount);
                 
        resToBuy = (int)(resToBuy * 0.5f);
		
		if (resToBuy < 0){
			resToBuy = 2;
		}

        resToBuy = (int)(resToBuy * 3.5f);
		
		if(resToBuy < 10) {
			resToBuy = 10;
		}

        // The amount is already whole, so the Ceiling below leaves it as it is: 157 is shown as
        // "157".
        float valToCompleteRes = resToBuy;
        resToBuy = (int)(resToBuy * 1f);

		
		string pic = "GUI/task/udobit";
		// The amount is the constructor's second argument, and the step-table value minus 1 is its
		// last.
		Task tsk = new Task(freeId, resToBuy, 0, 0, reward, pic, valToComplete);

		string valComplete = ((int)Math.Ceiling(valToCompleteRes)).ToString();

		tsk.IsDaily = true;
		tsk.DailyId = taskID;
		// Step 0 renders the station composition of the sold station set just below.
		tsk.stateIndexToRenderComposition = 0;
		tsk.stationId = soldStation.getServerId();

		string goodTitle = "goodTitle" + (valToComplete + 1).ToString();
		string cogitone = "\'";
		if(Initializer.locale == "ru") {
			cogitone = "\"";
		}
		
		Hashtable head = new Hashtable();
        ArrayList parametrsHead = new ArrayList();
        head["string"] = header;
		parametrsHead.Add(valComplete);
		parametrsHead.Add(goodTitle);
		parametrsHead.Add(baseStation.getName());

        head["parametrs"] = parametrsHead;

        Hashtable headD = new Hashtable();
        headD["string"] = headerDone;
				
		tsk.title = title;

		// The title doubles as the done title; InsertStates makes the same copy anyway.
		tsk.titleDone = tsk.title;
		
		Hashtable state = new Hashtable();
        ArrayList paramsState = new ArrayList();
        state["string"] = "questSell";
		paramsState.Add(cogitone);
		paramsState.Add(goodTitle);
		paramsState.Add(cogitone);
		state["addstring"] = paramsState;

		Hashtable state2 = new Hashtable();
		state2["string"] = "IndependentSellResourceStepTwo";

		tsk.HeaderText = JSON.JsonEncode(head);
		tsk.HeaderDoneText = JSON.JsonEncode(headD);
		// Steps 0 to 2 keep the constructor's single step. Step 3 replaces it with a sell step of
		// resToBuy and a one-count second step and marks step 0 to render the resource.
		// InsertStates adds the second action and free steps only when stateNum exceeds 1.
		if(!hasBaseRes) {
			tsk.stateText[0] = JSON.JsonEncode(state);
		} else {
			tsk.ResetStates();
			tsk.InsertState(resToBuy, JSON.JsonEncode(state),"GUI/task/udobit");
			tsk.InsertState(1, JSON.JsonEncode(state2),"GUI/task/udobit");
			tsk.stateIndexToRenderResource = 0;
		}

		QuestInitalizer.InsertStates(tsk);
		OnTaskCreated(tsk);
		
		return tsk;
	}

	/// <summary>
	/// Builds a sell-in-city promo step from PromoActions.GetElvisDayStep. Step 0 asks for one
	/// resource, steps 1 and 2 ask for two resources with city counts 2 and 4, and step 3 or more
	/// returns null. The stored step advances and the city is recorded before the rail lookup, so a
	/// later null return still leaves the promo moved on.
	/// </summary>
	public static Task GetCustomResourceTask() {
		ESDebug.Log("GetCustomResourceTask : Started");
		int citiesCount = 0;
		bool hasSpecial = false;
		string taskID = "customSellSpecResource";
		
		string freeId = GetFreeId();
		if(string.IsNullOrEmpty(freeId)) {
			ESDebug.LogWarning("QuestCreator : Unable to generate quest id");
			return null;
		}

		int stepNum = PromoActions.GetElvisDayStep();
		if(stepNum >= 3) {
			ESDebug.Log("Wrong step number");
			return null;
		}
		if(stepNum == 1) {
			hasSpecial = true;
			citiesCount = 2;
		} else if (stepNum == 2) {
			hasSpecial = true;
			citiesCount = 4;
		}
		// Asks for 2 resources when hasSpecial, otherwise 1. Entry 0 is always used; entry 1 is
		// read only while hasSpecial stays true.
		List<CityResource> cities = GameInfo.GetCityAndResourceForElvisAction(citiesCount, hasSpecial ? 2 : 1);
		
		if(cities.Count == 0) {
			ESDebug.Log("Wrong cities count");
			return null;
		}

		// With a single entry returned, a special step falls back to the one-resource layout, so
		// cities[1] is never read.
		if (hasSpecial && cities.Count == 1) {
			hasSpecial = false;
		}
		
		if(cities == null) {
			ESDebug.Log("Invalid city resource");
			return null;
		}

		// The next step is saved before the task is complete; a null return from the rail check
		// below does not roll it back.
		PromoActions.SetElvisDayStep(stepNum + 1);
		PromoActions.OnAddCityUsed(cities[0].City.idOnServer);

        // Time argument for the amount: 24 at step 0, 120 at step 1, 240 at step 2.
        int minms = 24;

        if(stepNum == 1) {
            minms = 120;
        } else if(stepNum == 2) {
            minms = 240;
        }

        // Picks the fabric's rail that touches the chosen city. If several do, the last one in
        // railWays wins; if none does, the task is dropped.
        RailWay firstRail = null;
        foreach(RailWay rw in cities[0].Fabric.railWays) {
            if(rw.station1.idOnServer == cities[0].City.idOnServer || rw.station2.idOnServer == cities[0].City.idOnServer) {
                firstRail = rw;
            }
        }

        if(firstRail == null) {
            return null;
        }

		// The quest estimate for the first resource, truncated to get the target: 57.9 gives 57.
		float resCost = ResGetterForCitys.countResForTimeForQuest(cities[0].Fabric, firstRail, cities[0].inf.typeID, minms);
        int inGame = (int)(resCost * 1f);

		// With a special step the constructor target is 1, and both real targets come from the two
		// InsertState calls below, each set to the same inGame amount.
		Task tsk = new Task(freeId, hasSpecial ? 1 : inGame, 0, 0, 0, "GUI/task/udobit", -1);
		tsk.IsDaily = true;
		tsk.DailyId = taskID;
		
		// typeID is used as it is here, while specificValue below stores typeID - 1.
		string state = "goodTitle" + cities[0].inf.typeID.ToString();
        string stateSpecial = string.Empty;
        if (hasSpecial) {
            stateSpecial = "goodTitle" + cities[1].inf.typeID.ToString();
        }
		string taskTitle = "ElvisSellResourceTitle_" + stepNum;
		string headerDone = "ElvisSellResourceHeaderDone_" + stepNum;
        // The header's suffix is the step only for special tasks; a step that fell back to one
        // resource uses suffix 0, while the title and done header still use the step.
        string header = "ElvisSellResourceHeader_" + (hasSpecial ? stepNum : 0);
		
		Hashtable head = new Hashtable();
        ArrayList parametrsHead = new ArrayList();
        head["string"] = header;
		if(!hasSpecial) {
			parametrsHead.Add(state);
			parametrsHead.Add(cities[0].City.getName());
		} else {
			parametrsHead.Add(state);
			
			parametrsHead.Add(stateSpecial);
			parametrsHead.Add(cities[0].City.getName());
		}
        head["parametrs"] = parametrsHead;

        Hashtable headD = new Hashtable();
        headD["string"] = headerDone;
		
		Hashtable stater = new Hashtable();
		Hashtable stateSpecialr = new Hashtable();

        ArrayList paramsState = new ArrayList();
        ArrayList paramsStateSpecial = new ArrayList();

		if(!hasSpecial) {
			stater["string"] = "questSellInCity";
			paramsState.Add(state);
			paramsState.Add(cities[0].City.getName());
			stater["parametrs"] = paramsState;
		} else {
			stater["string"] = "questSellInCity";
			paramsState.Add(state);
			paramsState.Add(cities[0].City.getName());
			stater["parametrs"] = paramsState;

			stateSpecialr["string"] = "questSellInCity";
			paramsStateSpecial.Add(stateSpecial);
			paramsStateSpecial.Add(cities[0].City.getName());
			stateSpecialr["parametrs"] = paramsStateSpecial;
		}

		tsk.HeaderText = JSON.JsonEncode(head);
		tsk.HeaderDoneText = JSON.JsonEncode(headD);
		tsk.title = taskTitle;
		tsk.titleDone = tsk.title;

		// Fields read by InsertStates' OPEN_STATION_FOR_SELL actions: stationId and specificValue
		// for the first resource, specificValue_3 and specificValue_2 for the second, and
		// baseStationId for the city in both.
		tsk.baseStationId = cities[0].City.idOnServer;
		
		tsk.specificValue = cities[0].inf.typeID - 1;
		tsk.stationId = cities[0].Fabric.idOnServer;

		if(hasSpecial) {
			tsk.specificValue_2 = cities[1].inf.typeID - 1;
			tsk.specificValue_3 = cities[1].Fabric.idOnServer;
		}

		if(!hasSpecial) {
			tsk.stateText[0] = JSON.JsonEncode(stater);
		} else {
			tsk.ResetStates();
			tsk.InsertState(inGame, JSON.JsonEncode(stater),"GUI/task/udobit");
			tsk.InsertState(inGame, JSON.JsonEncode(stateSpecialr),"GUI/task/udobit");
		}

		QuestInitalizer.InsertStates(tsk);
		OnTaskCreated(tsk);

		return tsk;
	}

	/// <summary>
	/// Builds a sell-resource task for a random resource; typeID -1 aborts. The amount scales with
	/// the level squared, with the delivery cities of the last used station's same-named fabrics
	/// and with the resource's pos.
	/// </summary>
	public static Task GetResourceTask() {
		ESDebug.Log("GetResourceTask : Started");
		string freeId = GetFreeId();
		if(string.IsNullOrEmpty(freeId)) {
			ESDebug.LogWarning("QuestCreator : Unable to generate quest id");
			return null;
		}

		string taskID = "sellSpecificResource";
		int reward = 1;
		ResourseInfo ri = GameInfo.GetRandomResource();
		
		if(ri.typeID == -1) {
			return null;
		}

		// typeID is one-based and the task stores the zero-based index; goodTitle adds 1 back, so
		// typeID 5 gives index 4 and "goodTitle5".
		int resId = ri.typeID - 1;
		int resPos = ri.pos;

		// Without a last used station the count stays 0 and is raised to 1 below.
		int citiesCount = 0;
		if (GameInfo.getLastUsedStation() != null ){
			List<Station> fabrics = new List<Station>();
			
			string stationName = GameInfo.getLastUsedStation().getName();
			
			List<Station> fabs = AllStationsInfo.getFabrics(true);
			
			for(int i = 0; i < fabs.Count; i++) {
				if(fabs[i].getName() == stationName) {
					fabrics.Add(fabs[i]);
				}
			}
			
			for(int i = 0; i < fabrics.Count; i++) {
				List<Station> cities = AllStationsInfo.getDeliveryCities(fabrics[i]);
				if(cities != null && cities.Count > 0) {				
					for(int j = 0; j < cities.Count; j++) {
						citiesCount++;
					}
				}
			}
		}
		
		if(citiesCount == 0) {
			citiesCount = 1;
		}
		
		// 0.3 × level² × cities, truncated, then scaled by pos 0 to 4 with 0.5, 0.8, 1, 1.2 or
		// 1.5; any other pos keeps the base. Level 10, 3 cities and pos 1 give 90, then 72. The
		// minimum is 2.
		int countRes = (int)(0.3f*Math.Pow( Core.getLevel(), 2 ) * citiesCount);
		
		if (resPos == 0) {
			countRes = (int)(countRes * 0.5f);
		} else if (resPos == 1) {
			countRes = (int)(countRes * 0.8f);
		} else if (resPos == 2) {
			countRes = (int)(countRes * 1f);
		} else if (resPos == 3) {
			countRes = (int)(countRes * 1.2f);
		} else if (resPos == 4) {
			countRes = (int)(countRes * 1.5f);
		}

		if (countRes < 2){
			countRes = 2;
		}

        float valToCompleteRes = countRes;
        countRes = (int)(countRes * 1f);

        string pic = "GUI/task/wwwwx";
		// Target countRes, reward 1, and the zero-based resource index in the last slot.
		Task tsk = new Task(freeId, countRes, 0, 0, reward, pic, resId);

		string valComplete = ((int)Math.Ceiling(valToCompleteRes)).ToString();

		tsk.IsDaily = true;
		tsk.DailyId = taskID;
        tsk.needSpecialDrawing = true;

		// The tutor fields need a last used station. InsertStates adds CLEAR_CITY on step 0 with
		// stationId and specificValue, plus a SellResource skip costing 2 gold.
		if(GameInfo.getLastUsedStation() != null ) { // add tutor
			tsk.stateIndexToRenderComposition = 0;
			tsk.stationId = GameInfo.getLastUsedStation().getServerId();
		}

		string goodTitle = "goodTitle" + (resId + 1).ToString();
		
		string cogitone = "\'";
		if (Initializer.locale == "ru") {
			cogitone = "\"";
		}

		Hashtable state = new Hashtable ();
		ArrayList paramsState = new ArrayList ();
		state["string"] = "questSell";
		paramsState.Add(cogitone);
		paramsState.Add(goodTitle);
		paramsState.Add(cogitone);
        state["addstring"] = paramsState;

        // After the "questSellOrder" key the header has nine pieces: the quoted good with ". ",
        // "questSell", the amount, "questSellOf", then the quoted good again with ".".
        Hashtable head = new Hashtable ();
		ArrayList paramsHead = new ArrayList (); 
		head["string"] = "questSellOrder";
		paramsHead.Add(cogitone);
		paramsHead.Add(goodTitle);
		paramsHead.Add(cogitone + ". ");
		paramsHead.Add("questSell");
		paramsHead.Add(valComplete);
		paramsHead.Add("questSellOf");
		paramsHead.Add(cogitone);
		paramsHead.Add(goodTitle);
		paramsHead.Add(cogitone + ".");
        head["addstring"] = paramsHead;

        Hashtable headD = new Hashtable();
        headD["string"] = "questSellOrderDone";

        tsk.HeaderText = JSON.JsonEncode(head);
        tsk.HeaderDoneText = JSON.JsonEncode(headD);
        tsk.stateText[0] = JSON.JsonEncode(state);
        tsk.title = "sellResourceDailyTitle";
		tsk.titleDone = tsk.title;

		// Recorded after every abort point, so failed builds leave usedResources unchanged.
		QuestCreator.usedResources.Add(resId);
		
		QuestInitalizer.InsertStates(tsk);
		OnTaskCreated(tsk);

		return tsk;
	}

	/// <summary>
	/// Builds a two-step task: a one-count tutor step, then a sell step. The sell amount uses the
	/// GetResourceTask formula, but the city count starts at 1 and the result is halved.
	/// </summary>
	public static Task GetLaunchAndSellResourceTask() {
		ESDebug.Log("GetLaunchAndSellResourceTask : Started");
		string freeId = GetFreeId();
		if(string.IsNullOrEmpty(freeId)) {
			ESDebug.LogWarning("QuestCreator : Unable to generate quest id");
			return null;
		}

		string taskID = "SellExpressResources";
		int reward = 1;
		// The resource comes from GetNearCityResource instead of a random pick; typeID -1 aborts.
		ResourseInfo ri = GameInfo.GetNearCityResource();

		if(ri.typeID == -1) {
			return null;
		}

		int resId = ri.typeID - 1;
		int resPos = ri.pos;

		// Counting starts at 1, so the delivery cities are added on top: 3 cities give 4, and no
		// station gives 1.
		int citiesCount = 1;
		if(GameInfo.getLastUsedStation() != null ) {			
			List<Station> fabrics = new List<Station>();
			
			string stationName = GameInfo.getLastUsedStation().getName();
			
			List<Station> fabs = AllStationsInfo.getFabrics(true);
			
			for(int i = 0; i < fabs.Count; i++) {
				if(fabs[i].getName() == stationName) {
					fabrics.Add(fabs[i]);
				}
			}
			
			for(int i = 0; i < fabrics.Count; i++) {
				List<Station> cities = AllStationsInfo.getDeliveryCities(fabrics[i]);
				if(cities != null && cities.Count > 0) {				
					for(int j = 0; j < cities.Count; j++) {
						citiesCount++;
					}
				}
			}
		}
		
		int countRes = (int)(0.3f*Math.Pow( Core.getLevel(), 2 ) * citiesCount);
		
		if (resPos == 0) {
			countRes = (int)(countRes * 0.5f);
		} else if (resPos == 1) {
			countRes = (int)(countRes * 0.8f);
		} else if (resPos == 2) {
			countRes = (int)(countRes * 1f);
		} else if (resPos == 3) {
			countRes = (int)(countRes * 1.2f);
		} else if (resPos == 4) {
			countRes = (int)(countRes * 1.5f);
		}
		
        // Extra halving; a result of 0 becomes 2 while 1 is kept. Level 5, no station and pos 2
        // give 7, 7, then 3.
        countRes = (int)(countRes * 0.5f);
		if (countRes == 0){
			countRes = 2;
		}

        float valToCompleteRes = countRes;
        countRes = (int)(countRes * 1f);

		// The index is raised here, so goodTitle ends two above the zero-based index and
		// goodSpecial one above: typeID 5 gives 4, then 5, "goodTitle6" and "goodTitle5".
		resId++;
		// Target 1 and no picture; the real targets come from the InsertState calls below.
		Task tsk = new Task(freeId, 1, 0, 0, reward, string.Empty, resId);

		string valComplete = ((int)Math.Ceiling(valToCompleteRes)).ToString();

		tsk.IsDaily = true;
		tsk.DailyId = taskID;
        tsk.needSpecialDrawing = true;

		if(GameInfo.getLastUsedStation() != null) { // add tutor
			tsk.stationId = GameInfo.getLastUsedStation().getServerId();
		}
		
		string goodTitle = "goodTitle" + (resId + 1).ToString();
		string goodSpecial = "goodTitle" + (resId).ToString();

		Hashtable stater = new Hashtable ();
        stater["string"] = taskID + "Tutor_0";

        Hashtable state = new Hashtable ();
        ArrayList paramsState = new ArrayList();
        state["string"] = "questSell";
        paramsState.Add(goodTitle);
        state["addstring"] = paramsState;

        Hashtable head = new Hashtable();
        ArrayList paramsHead = new ArrayList();
        head["string"] = "sellSpecialResource";
        paramsHead.Add(valComplete);
        paramsHead.Add(goodTitle);
        paramsHead.Add(goodSpecial);
        head["parametrs"] = paramsHead;

        Hashtable headD = new Hashtable();
        headD["string"] = "questSellOrderDone";

        // ResetStates discards the constructor's step. The two InsertState calls give targets 1
        // and countRes, matching InsertStates' SELL_RESOURCE on step 0 and CLEAR_CITY on step 1.
        tsk.ResetStates();

        tsk.HeaderText = JSON.JsonEncode(head);
        tsk.HeaderDoneText = JSON.JsonEncode(headD);
        tsk.title = "sellSpecialResource_Title";
        tsk.titleDone = tsk.title;
        tsk.InsertState(1, JSON.JsonEncode(stater), string.Empty);
        tsk.InsertState(countRes, JSON.JsonEncode(state), string.Empty);

        QuestInitalizer.InsertStates(tsk);
		OnTaskCreated(tsk);

		return tsk;
	}

	/// <summary>
	/// Builds a two-step promo sell task for a given resource and station. The amount is the
	/// ResGetterForCitys estimate multiplied by the delivery cities of every fabric named like that
	/// station.
	/// </summary>
	public static Task GetSellSpecialResourceGrandparentsTask(int resId, int baseResId, int stationId, float timeRequired, string loot) {
		ESDebug.Log("GetSellSpecialResourceGrandparentsTask : Started");

		string freeId = GetFreeId();
		if(string.IsNullOrEmpty(freeId)) {
			ESDebug.LogWarning("QuestCreator : Unable to generate quest id");
			return null;
		}

		string taskID = "PromoActionSellSpecialResource";

		Station station = AllStationsInfo.getStation(stationId);
		// A null rail is passed, unlike GetCustomResourceTask, which passes a rail touching the
		// city.
		float resCost = ResGetterForCitys.countResForTimeForQuest(station, null, resId, timeRequired);
        List<Station> fabrics = new List<Station>();

		string stationName = station.getName();

        int citiesCount = 0;
        List<Station> fabs = AllStationsInfo.getFabrics(true);

        // Two fabrics sharing the name, with 2 and 3 delivery cities, give 5, so an estimate of
        // 12.5 becomes 62.5 and inGame becomes 62.
        for (int i = 0; i < fabs.Count; i++) {
            if (fabs[i].getName() == stationName) {
                fabrics.Add(fabs[i]);
            }
        }

        for (int i = 0; i < fabrics.Count; i++) {
            List<Station> cities = AllStationsInfo.getDeliveryCities(fabrics[i]);
            if (cities != null && cities.Count > 0) {
                for (int j = 0; j < cities.Count; j++) {
                    citiesCount++;
                }
            }
        }

        if (citiesCount == 0) {
            citiesCount = 1;
        }

        resCost *= citiesCount;

        int inGame = (int)(resCost * 1f);

		// Target 1, reward 1, no picture, and the given resource index last; the step targets come
		// from InsertState below.
		Task tsk = new Task(freeId, 1, 0, 0, 1, string.Empty, resId);

		string valComplete = inGame.ToString();

		tsk.IsDaily = true;
		tsk.DailyId = taskID;
        tsk.needSpecialDrawing = true;
        tsk.stationId = stationId;

		// resName is one above resId and resNameSpec one above baseResId: resId 4 gives
		// "goodTitle5".
		string resName = "goodTitle" + (resId + 1).ToString();
		string resNameSpec = "goodTitle" + (baseResId + 1).ToString();

		string cogitone = "\'";
		if (Initializer.locale == "ru") {
			cogitone = "\"";
		}

		tsk.ResetStates();

        Hashtable state = new Hashtable();
        state["string"] = taskID + "Tutor_0";

        Hashtable stateTutor2 = new Hashtable();
        ArrayList paramsTutor2 = new ArrayList();
        stateTutor2["string"] = "questSell";
        paramsTutor2.Add(resName);

        stateTutor2["addstring"] = paramsTutor2;

        Hashtable head = new Hashtable();
        ArrayList paramsHead = new ArrayList();
        head["string"] = "sellSpecialResource";
        paramsHead.Add(valComplete);
        paramsHead.Add(resName);
        paramsHead.Add(resNameSpec);
        head["parametrs"] = paramsHead;

        Hashtable headD = new Hashtable();
        headD["string"] = "questSellOrderDone";

        tsk.HeaderText = JSON.JsonEncode(head);
        tsk.HeaderDoneText = JSON.JsonEncode(headD);
        // A one-count tutor step, then the sell step with target inGame; InsertStates attaches
        // SELL_RESOURCE and CLEAR_CITY to them in that order.
        tsk.InsertState(1, JSON.JsonEncode(state), string.Empty);
        tsk.InsertState(inGame, JSON.JsonEncode(stateTutor2), string.Empty);
        tsk.title = "sellSpecialResource_Title";
        tsk.titleDone = tsk.title;

        // objName carries the loot name; InsertStates sets the skip cost to 10 for "loot3" and 3
        // for any other name.
        tsk.objName = loot;
		
		QuestInitalizer.InsertStates(tsk);
		OnTaskCreated(tsk);

		return tsk;
	}

	/// <summary>
	/// Single-step version: the scaled amount becomes the constructor target, and the header is the
	/// long order text built from JSON pieces.
	/// </summary>
	public static Task GetGrandparentsSellResourceTask(int resId, int stationId, float timeRequired, string loot) {
		ESDebug.Log("GetGrandparentsSellResourceTask : Started");
		string freeId = GetFreeId();
		if(string.IsNullOrEmpty(freeId)) {
			ESDebug.LogWarning("QuestCreator : Unable to generate quest id");
			return null;
		}
		string taskID = "PromoActionSellResource";

		Station station = AllStationsInfo.getStation(stationId);
		float resCost = ResGetterForCitys.countResForTimeForQuest(station, null, resId, timeRequired);
        List<Station> fabrics = new List<Station>();

        string stationName = station.getName();

        int citiesCount = 0;
        List<Station> fabs = AllStationsInfo.getFabrics(true);

        for (int i = 0; i < fabs.Count; i++) {
            if (fabs[i].getName() == stationName) {
                fabrics.Add(fabs[i]);
            }
        }

        for (int i = 0; i < fabrics.Count; i++) {
            List<Station> cities = AllStationsInfo.getDeliveryCities(fabrics[i]);
            if (cities != null && cities.Count > 0) {
                for (int j = 0; j < cities.Count; j++) {
                    citiesCount++;
                }
            }
        }

        if (citiesCount == 0) {
            citiesCount = 1;
        }

        resCost *= citiesCount;

        int inGame = (int)(resCost * 1f);

		// Target inGame, reward 1, the sell picture, and the resource index last.
		Task tsk = new Task(freeId, inGame, 0, 0, 1, "GUI/task/wwwwx", resId);

		string valComplete = inGame.ToString();

		tsk.IsDaily = true;
		tsk.DailyId = taskID;
        tsk.needSpecialDrawing = true;
        tsk.stateIndexToRenderComposition = 0;
		tsk.stationId = stationId;

		string resName = "goodTitle" + (resId + 1).ToString();

		string cogitone = "\'";
		if (Initializer.locale == "ru") {
			cogitone = "\"";
		}

        Hashtable state = new Hashtable();
        ArrayList paramsState = new ArrayList();
        state["string"] = "questSell";
        paramsState.Add(cogitone);
        paramsState.Add(resName);
        paramsState.Add(cogitone);
        state["addstring"] = paramsState;

        Hashtable stateTutor1 = new Hashtable();
        ArrayList paramsTutor1 = new ArrayList ();
        stateTutor1["string"] = "questSellOrder";
        paramsTutor1.Add(cogitone);
        paramsTutor1.Add(resName);
        paramsTutor1.Add(cogitone);
        paramsTutor1.Add(". ");
        paramsTutor1.Add("questSell");
        paramsTutor1.Add(valComplete);
        paramsTutor1.Add("questSellOf");
        paramsTutor1.Add(cogitone);
        paramsTutor1.Add(resName);
        paramsTutor1.Add(cogitone);
        paramsTutor1.Add(".");
        stateTutor1["addstring"] = paramsTutor1;

        Hashtable head = new Hashtable();
        head["string"] = "questSellOrderDone";

        // The order text, built in stateTutor1, becomes the header, and the table named head holds
        // the done text "questSellOrderDone".
        tsk.HeaderText = JSON.JsonEncode(stateTutor1);
        tsk.HeaderDoneText = JSON.JsonEncode(head);
        tsk.stateText[0] = JSON.JsonEncode(state);
        tsk.title = "sellResourceDailyTitle";
        tsk.titleDone = tsk.title;
        // InsertStates adds OPEN_STATION_FOR_SELL and a fixed SellResource skip of 3 for this id;
        // the loot name is stored but not used there.
        tsk.objName = loot;

		QuestInitalizer.InsertStates(tsk);
		OnTaskCreated(tsk);

		return tsk;
	}

	public static Task GetSellSpecialResourceThanksgivingTask(int resId, int baseResId, int stationId, float timeRequired, string loot) {
		ESDebug.Log("GetSellSpecialResourceThanksgivingTask : Started");

		string freeId = GetFreeId();
		if(string.IsNullOrEmpty(freeId)) {
			ESDebug.LogWarning("QuestCreator : Unable to generate quest id");
			return null;
		}

		string taskID = "PromoActionSellSpecialResource";

		Station station = AllStationsInfo.getStation(stationId);
		float resCost = ResGetterForCitys.countResForTimeForQuest(station, null, resId, timeRequired);
        List<Station> fabrics = new List<Station>();

        string stationName = station.getName();

        int citiesCount = 0;
        List<Station> fabs = AllStationsInfo.getFabrics(true);

        for (int i = 0; i < fabs.Count; i++) {
            if (fabs[i].getName() == stationName) {
                fabrics.Add(fabs[i]);
            }
        }

        for (int i = 0; i < fabrics.Count; i++) {
            List<Station> cities = AllStationsInfo.getDeliveryCities(fabrics[i]);
            if (cities != null && cities.Count > 0) {
                for (int j = 0; j < cities.Count; j++) {
                    citiesCount++;
                }
            }
        }

        if (citiesCount == 0) {
            citiesCount = 1;
        }

        resCost *= citiesCount;

        int inGame = (int)(resCost * 1f);

		Task tsk = new Task(freeId, 1, 0, 0, 1, string.Empty, resId);

		// The shown number is the ceiling minus 1: an estimate of 40.3 shows 40, and exactly 40
		// shows 39. inGame, the real target, truncates instead and is 40 in both cases.
		string valComplete = ((int)Math.Ceiling(resCost) - 1).ToString();

		tsk.IsDaily = true;
		tsk.DailyId = taskID;
        tsk.needSpecialDrawing = true;
        tsk.stationId = stationId;

		string cogitone = "\'";
		if (Initializer.locale == "ru") {
			cogitone = "\"";
		}

		// Names are localized and quoted once here, then reused in the header and the sell step.
		string resName = cogitone + @_("goodTitle" + (resId + 1).ToString()) + cogitone;
		string resNameSpec = cogitone + @_("goodTitle" + (baseResId + 1).ToString()) + cogitone;

		tsk.ResetStates();

        // The localized "sellSpecialResource" text gets the amount, the name and the base name as
        // format arguments 0, 1 and 2.
        tsk.HeaderText = string.Format(@_("sellSpecialResource"), valComplete, resName, resNameSpec);
        tsk.HeaderDoneText = @_("questSellOrderDone");
        tsk.title = "sellSpecialResource_Title";
        tsk.titleDone = tsk.title;
        // Step texts are finished strings too, unlike the JSON tables other builders pass to
        // InsertState.
        tsk.InsertState(1, @_(taskID + "Tutor_0"), string.Empty);
        tsk.InsertState(inGame, @_("questSell") + resName, string.Empty);
        tsk.objName = loot;
		
		QuestInitalizer.InsertStates(tsk);
		OnTaskCreated(tsk);

		return tsk;
	}

	/// <summary>
	/// Single-step version of the Thanksgiving task, with the target passed to the constructor and
	/// texts localized at creation.
	/// </summary>
	public static Task GetThanksgivingSellResourceTask(int resId, int stationId, float timeRequired, string loot) {
		ESDebug.Log("GetThanksgivingSellResourceTask : Started");

		string freeId = GetFreeId();
		if(string.IsNullOrEmpty(freeId)) {
			ESDebug.LogWarning("QuestCreator : Unable to generate quest id");
			return null;
		}

		string taskID = "PromoActionSellResource";

		Station station = AllStationsInfo.getStation(stationId);
		float resCost = ResGetterForCitys.countResForTimeForQuest(station, null, resId, timeRequired);
        List<Station> fabrics = new List<Station>();

        string stationName = station.getName();

        int citiesCount = 0;
        List<Station> fabs = AllStationsInfo.getFabrics(true);

        for (int i = 0; i < fabs.Count; i++) {
            if (fabs[i].getName() == stationName) {
                fabrics.Add(fabs[i]);
            }
        }

        for (int i = 0; i < fabrics.Count; i++) {
            List<Station> cities = AllStationsInfo.getDeliveryCities(fabrics[i]);
            if (cities != null && cities.Count > 0) {
                for (int j = 0; j < cities.Count; j++) {
                    citiesCount++;
                }
            }
        }

        if (citiesCount == 0) {
            citiesCount = 1;
        }

        resCost *= citiesCount;

        int inGame = (int)(resCost * 1f);

		// Target inGame, reward 1, the sell picture, and the resource index last.
		Task tsk = new Task(freeId, inGame, 0, 0, 1, "GUI/task/wwwwx", resId);

		string valComplete = ((int)Math.Ceiling(resCost) - 1).ToString();

		tsk.IsDaily = true;
		tsk.DailyId = taskID;
        tsk.needSpecialDrawing = true;
        tsk.stateIndexToRenderComposition = 0;
		tsk.stationId = stationId;

		string resName = @_("goodTitle" + (resId + 1).ToString());

		string cogitone = "\'";
		if (Initializer.locale == "ru") {
			cogitone = "\"";
		}

        // Built by concatenation instead of a format string, in the same order as the JSON pieces
        // in GetResourceTask's header.
        tsk.HeaderText = @_("questSellOrder") + cogitone + resName + cogitone + ". " + @_("questSell") + valComplete + @_("questSellOf") + cogitone + resName + cogitone + ".";
        tsk.HeaderDoneText = @_("questSellOrderDone");
        tsk.stateText[0] = @_("questSell") + cogitone + resName + cogitone;
        tsk.title = "sellResourceDailyTitle";
        tsk.titleDone = tsk.title;
        tsk.objName = loot;

		QuestInitalizer.InsertStates(tsk);
		OnTaskCreated(tsk);

		return tsk;
	}

    /// <summary>
    /// Builds a one-step upgrade task for the building GameInfo picks; stationID -1 aborts. The
    /// building type picks the picture and name key for store, academy or town hall, and the shop
    /// values are the default.
    /// </summary>
    public static Task GetImproveObjectTask() {
		string freeId = GetFreeId();
		if(string.IsNullOrEmpty(freeId)) {
			ESDebug.LogWarning("QuestCreator : Unable to generate quest id");
			return null;
		}

		string taskID = "improveObject";
		int valToComplete = 1;
		StationBuilding stationBuilding = GameInfo.GetStationBuildingToUpgrade();
		
		if(stationBuilding.stationID == -1) {
			return null;
		}

		int stationID = stationBuilding.stationID;
		string pic = "GUI/task/shop_upgrade";
		string objName = "shopsQuest";
		if (stationBuilding.buildType == Station.BuildType.STORE){
			pic = "GUI/task/store_upgrade";
			objName = "depotsQuest";
		} else if (stationBuilding.buildType == Station.BuildType.ACADEMY){
			pic = "GUI/task/academy_upgrade";
			objName = "academyQuest";
		} else if (stationBuilding.buildType == Station.BuildType.TOWNHALL){
			pic = "GUI/task/townhall_upgrade";
			objName = "townhallQuest";
		}
		
		Task tsk = new Task(freeId, valToComplete, 0, 0, 0, pic);
		// objName keeps the localized name, while the step text gets the unlocalized key as a
		// piece.
		tsk.objName = @_(objName);
		tsk.IsDaily = true;
		tsk.DailyId = taskID; 
		tsk.stationId = stationID;
		// InsertStates builds a StationBuilding from stationId and buildType for UPGRADE_ACADEMY
		// and reads the skip cost from them.
		tsk.buildType = stationBuilding.buildType;
		
		// Checked after the task is built; a missing station returns null before InsertStates or
		// OnTaskCreated runs.
		Station station = AllStationsInfo.getStation(stationID);
		if(station == null) {
			return null;
		}

        Hashtable state = new Hashtable ();
        ArrayList paramsState = new ArrayList();
        state["string"] = "improveObjectTaskStateText";
        paramsState.Add(objName);
        paramsState.Add("\n");
        paramsState.Add("inWord");
        paramsState.Add(station.getName());
        state["addstring"] = paramsState;

        Hashtable head = new Hashtable();
        head["string"] = "improveObjectTaskHeaderText";


        Hashtable headD = new Hashtable();
        headD["string"] = "improveObjectTaskHeaderDoneText";


        tsk.HeaderText = JSON.JsonEncode(head);
        tsk.HeaderDoneText = JSON.JsonEncode(headD);

        tsk.stateText[0] = JSON.JsonEncode(state);
        tsk.title = "improveObjectTaskStateTextTitle";
        tsk.titleDone = "improveObjectTaskStateTextTitle";
		
		QuestInitalizer.InsertStates(tsk);
		OnTaskCreated(tsk);

		return tsk;
	}

	/// <summary>
	/// Builds a special-contract task for a resource at the last used station. Either a resource id
	/// of -1 or no last used station aborts.
	/// </summary>
	public static Task GetContractTask() {
		string freeId = GetFreeId();
		if(string.IsNullOrEmpty(freeId)) {
			return null;
		}
		
		string taskID = "launchContract";

        // Both values scale with the truncated root of the level: level 16 gives 800 and 1000,
        // level 15 gives 600 and 750.
        int valToComplete = 200 * (int)Math.Sqrt(Core.getLevel());
        int valRewardLoot = 250 * (int)Math.Sqrt(Core.getLevel());
		int valReward = 1;
        int resId = GameInfo.GetRandomResourceEmergencyTask();
        if(resId == -1) {
            ESDebug.LogWarning("QuestCreator : GetContractTask was unable to generate resource id");
            return null;
        }

        if (GameInfo.getLastUsedStation() == null) {
            ESDebug.LogWarning("QuestCreator : GetContractTask was unable to get the station id");
            return null;
        }
        int stationId = GameInfo.getLastUsedStation().idOnServer;

        // The index is raised before use: 3 becomes 4, the constructor gets 4, "goodTitle5" and
        // "goodTitle4" name the goods, and 4 goes into usedResources.
        resId++;
        string pic = "GUI/task/launch";
		
		// Target 1, the two scaled values, reward 1, the picture, and the raised index last.
		Task tsk = new Task(freeId, 1, valToComplete, valRewardLoot, valReward, pic, resId);
		tsk.IsDaily = true;
		tsk.DailyId = taskID;
		tsk.stationId = stationId;
        tsk.needSpecialDrawing = true;

        string cogitone = "\'";
		if(Initializer.locale == "ru") {
			cogitone = "\"";
		}

		string goodTitle = "goodTitle" + (resId + 1).ToString();
        string goodSpecial = "goodTitle" + (resId).ToString();

        Hashtable state = new Hashtable();
        ArrayList paramsState = new ArrayList();
        state["string"] = "launchSpecialContract";
        paramsState.Add(goodTitle);
        state["parametrs"] = paramsState;
                 		
        Hashtable head = new Hashtable();
        ArrayList paramsHead = new ArrayList();
        head["string"] = "launchSpecialContract";
		paramsHead.Add(goodTitle);
		paramsHead.Add(goodSpecial);
        head["parametrs"] = paramsHead;

        Hashtable headD = new Hashtable();
        headD["string"] = "launchSpecialContractDone";

        tsk.HeaderText = JSON.JsonEncode(head);
        tsk.HeaderDoneText = JSON.JsonEncode(headD);
        tsk.stateText[0] = JSON.JsonEncode(state);
        tsk.title = "launchSpecialContractTitle";
		tsk.titleDone = "launchSpecialContractTitleDone";

        // stationId is set again from getServerId, replacing the idOnServer value above.
        // InsertStates passes it to SELL_RESOURCE and sets a global flag so special contracts can
        // be seen.
        if (GameInfo.getLastUsedStation() != null) { // add tutor
            tsk.stateIndexToRenderSpecialContract = 0;
            tsk.stationId = GameInfo.getLastUsedStation().getServerId();
        }
		
		QuestCreator.usedResources.Add(resId);
		
		QuestInitalizer.InsertStates(tsk);
		OnTaskCreated(tsk);

		return tsk;
	}

	/// <summary>
	/// Builds a bird-catching task whose count scales with the level.
	/// </summary>
	public static Task GetCatchBirdsTask() {
		string freeId = GetFreeId();
		if(string.IsNullOrEmpty(freeId)) {
			return null;
		}
		
		string taskID = "catchBirds";

        int valToComplete = 140 * (int)Math.Sqrt(Core.getLevel());
        int valRewardLoot = 240 * (int)Math.Sqrt(Core.getLevel());
		// The bird count truncates after multiplying: level 10 gives 2 × 3.16 = 6.32, so 6. Until
		// birds are introduced the count is 1, and InsertStates adds OPEN_QUEST instead of a
		// CatchBirds skip.
		int valToCompleteRes = (int)(2 * Math.Sqrt(Core.getLevel()));
        if(!QuestCreator.birdsIntroduced) {
            valToCompleteRes = 1;
        }

        int valReward = 1;
		
		string pic = "GUI/task/bird";
		// Constructor: bird count as target, then the two root-scaled values, reward 1 and the
		// picture.
		Task tsk = new Task(freeId, valToCompleteRes, valToComplete, valRewardLoot, valReward, pic);
		tsk.IsDaily = true;
		tsk.DailyId = taskID;

		// Values above 10 are reduced to their last digit, and only a result of 1 takes the
		// singular key: 1, 11 and 21 are singular; 6, 10 and 12 get the plural key, and so does 3
		// or 4.
		int valGet = valToCompleteRes;
		if(valGet > 10) {
			valGet %= 10;
		}
		
		string headAdd = "questWordBirds";
		if(valGet == 1) {
			headAdd = "questWordBird";
		}
		if (valGet > 2 && valGet < 5) {
			headAdd = "questWordBirds";
		}

        Hashtable state = new Hashtable();
        ArrayList paramsState = new ArrayList();
        state["string"] = "catchBirdStateText";
        paramsState.Add(" ");
        paramsState.Add(valToCompleteRes);
        paramsState.Add(" ");
        paramsState.Add(headAdd);
        state["addstring"] = paramsState;

        Hashtable head = new Hashtable();
        ArrayList paramsHead = new ArrayList();
        head["string"] = "timeToTestBirdsCatching";
        paramsHead.Add(valToCompleteRes);
        paramsHead.Add(headAdd);
        head["parametrs"] = paramsHead;

        Hashtable headD = new Hashtable();
        headD["string"] = "youAreGoodBirdCatcher";

        tsk.HeaderText = JSON.JsonEncode(head);
        tsk.HeaderDoneText = JSON.JsonEncode(headD);
        tsk.stateText[0] = JSON.JsonEncode(state);
        tsk.title = "birdCatcher";
		tsk.titleDone = "wellDone";
		
		QuestInitalizer.InsertStates(tsk);
		OnTaskCreated(tsk);

		return tsk;
	}

	/// <summary>
	/// Builds a train unlock task for the first locked train.
	/// </summary>
	public static Task GetUnlockTrainTask() {
		string freeId = GetFreeId();
		if(string.IsNullOrEmpty(freeId)) {
			return null;
		}

		// GetFirstLockedTrain returns -1 when no train is locked; after +1 that is 0, the abort
		// case. Position 2 gives id 3, used in the picture path and the "train3Title" key.
		int trainId = RailwayInfo.GetFirstLockedTrain() + 1;
		if(trainId == 0) {
			return null;
		}
		
		string taskID = "unlockTrain";

		string pic = "GUI/trains/parr" + trainId;
		Task tsk = new Task(freeId, 1, 0, 0, 1, pic);
		tsk.IsDaily = true;
		tsk.DailyId = taskID;
		
		string cogitone = "\'";
		if(Initializer.locale == "ru") {
			cogitone = "\"";
		}

		Hashtable state = new Hashtable();
        ArrayList paramsState = new ArrayList();
        state["string"] = "unlockTrainStateText";
        paramsState.Add("\n");
        paramsState.Add(cogitone);
        paramsState.Add("train" + trainId + "Title");
        paramsState.Add(cogitone);
        paramsState.Add("unlockTrainStateText_2");
        state["addstring"] = paramsState;

        Hashtable head = new Hashtable();
        ArrayList paramsHead = new ArrayList();
        head["string"] = "unlockTrainHeaderText";

        Hashtable headD = new Hashtable();
        headD["string"] = "unlockTrainHeaderDoneText";

        tsk.HeaderText = JSON.JsonEncode(head);
        tsk.HeaderDoneText = JSON.JsonEncode(headD);
        tsk.stateText[0] = JSON.JsonEncode(state);
        tsk.title = "unlockTrainTitle";
		tsk.titleDone = "unlockTrainTitleDone";
		
		QuestInitalizer.InsertStates(tsk);
		OnTaskCreated(tsk);

		return tsk;
	}

	/// <summary>
	/// Builds a rail unlock task for the first locked rail.
	/// </summary>
	public static Task GetUnlockRailsTask() {
		string freeId = GetFreeId();
		if(string.IsNullOrEmpty(freeId)) {
			return null;
		}

		int railId = RailwayInfo.GetFirstLockedRail();
		if(railId == -1) {
			return null;
		}
		// The position maps through RailWay.getRailIdForPos and gets +1 for the picture and
		// "railTitle" key. InsertStates reads the gold price again from the first locked rail.
		railId = RailWay.getRailIdForPos(railId) + 1;
		
		string taskID = "unlockRails";

		string pic = "GUI/unlock_rails_dialog/railtype" + railId;
		Task tsk = new Task(freeId, 1, 0, 0, 1, pic);
		tsk.IsDaily = true;
		tsk.DailyId = taskID;

        Hashtable state = new Hashtable();
        ArrayList paramsState = new ArrayList();
        state["string"] = "unlockRailsStateText";
        paramsState.Add("\n");
        paramsState.Add("\'");
        paramsState.Add("railTitle" + railId);
        paramsState.Add("\'");
        state["addstring"] = paramsState;

        Hashtable head = new Hashtable();
        ArrayList paramsHead = new ArrayList();
        head["string"] = "unlockRailsHeaderText";

        Hashtable headD = new Hashtable();
        headD["string"] = "unlockRailsHeaderDoneText";

        tsk.HeaderText = JSON.JsonEncode(head);
        tsk.HeaderDoneText = JSON.JsonEncode(headD);
        tsk.stateText[0] = JSON.JsonEncode(state);
        tsk.title = "unlockRailsTitleText";
		tsk.titleDone = "unlockRailsTitleDoneText";

		QuestInitalizer.InsertStates(tsk);
		OnTaskCreated(tsk);

		return tsk;
	}

	/// <summary>
	/// Two one-count steps for a station that has no airship; InsertStates attaches
	/// OPEN_STATION_FOR_AIRSHIP for that station to both.
	/// </summary>
	public static Task GetAirshipTask() {
        string freeId = GetFreeId();
        if(string.IsNullOrEmpty(freeId)) {
            return null;
        }

        string taskID = "sendAirshipTask";
        string pic = "GUI/Airship/derejabl1";
        // -1 means no station without an airship; the builder returns null.
        int stationId = GameInfo.GetStationWithNoAirship();
        if(stationId == -1) {
            return null;
        }
        // The task is built before the station is looked up; a missing station returns null before
        // InsertStates runs.
        Task tsk = new Task(freeId, 1, 0, 0, 1, pic);
        tsk.IsDaily = true;
        tsk.DailyId = taskID;

        Station stat = AllStationsInfo.getStation(stationId);
        if(stat == null) {
            return null;
        }

        Hashtable state = new Hashtable();
        ArrayList paramsState = new ArrayList();
        state["string"] = "sendAirshipTaskTutor_0";
        paramsState.Add(stat.getName());
        state["addstring"] = paramsState;

        Hashtable state2 = new Hashtable();
        ArrayList paramsState2 = new ArrayList();
        state2["string"] = "sendAirshipTaskTutor_1";
        paramsState2.Add(stat.getName());
        state2["addstring"] = paramsState2;

        Hashtable head = new Hashtable();
        ArrayList paramsHead = new ArrayList();
        head["string"] = "sendAirshipTask";
        paramsHead.Add(stat.getName());
        head["addstring"] = paramsHead;

        Hashtable headD = new Hashtable();
        headD["string"] = "sendAirshipTask_Done";

        tsk.HeaderText = JSON.JsonEncode(head);
        tsk.HeaderDoneText = JSON.JsonEncode(headD);
        tsk.title = "sendAirshipTask_Title";
        tsk.titleDone = "sendAirshipTask_TitleDone";

        tsk.stationId = stationId;

        tsk.ResetStates();
        tsk.InsertState(1, JSON.JsonEncode(state), "GUI/Airship/derejabl1");
        tsk.InsertState(1, JSON.JsonEncode(state2), "GUI/task/silver_coin");

        QuestInitalizer.InsertStates(tsk);
        OnTaskCreated(tsk);

        return tsk;
    }

	/// <summary>
	/// Builds a full fabric upgrade task. The title and done title are JSON tables too and carry
	/// the fabric's type name.
	/// </summary>
	public static Task GetFullyImproveFabricTask() {
		string freeId = GetFreeId();
		if(string.IsNullOrEmpty(freeId)) {
			ESDebug.LogWarning("QuestCreator : Unable to generate quest id");
			return null;
		}

		string taskID = "fullyImproveFabric";
		// -1 logs an error and aborts.
		int stationID = GameInfo.GetFabricForFullUpgrade();

		if(stationID == -1) {
			ESDebug.LogError("Error getting the station id for fullyImproveFabric");
			return null;
		}

		string pic = "GUI/task/udobit";
		Task tsk = new Task(freeId, 1, 0, 0, 0, pic);
		tsk.IsDaily = true;
		tsk.DailyId = taskID; 
		tsk.stationId = stationID;

		Station station = AllStationsInfo.getStation(stationID);
		
		if(station == null) {
			return null;
		}

        Hashtable state = new Hashtable();
        ArrayList paramsState = new ArrayList();
        state["string"] = "upgradeFabricsLastStateText";
        paramsState.Add(station.getTypeName());
        state["addstring"] = paramsState;

        Hashtable head = new Hashtable();
        head["string"] = "upgradeFabricsLastHeaderText";


        Hashtable headD = new Hashtable();
        headD["string"] = "upgradeFabricsLastHeaderDoneText";

        Hashtable titleState = new Hashtable();
        ArrayList paramsTitle = new ArrayList();
        titleState["string"] = "upgradeFabricsLastTitleText";
        paramsTitle.Add(station.getTypeName());
        titleState["addstring"] = paramsTitle;

        Hashtable titleStateD = new Hashtable();
        ArrayList paramsTitleD = new ArrayList();
        titleStateD["string"] = "upgradeFabricsLastTitleDoneText";
        paramsTitleD.Add(station.getTypeName());
        titleStateD["addstring"] = paramsTitleD;

        tsk.HeaderText = JSON.JsonEncode(head);
        tsk.HeaderDoneText = JSON.JsonEncode(headD);
        tsk.stateText[0] = JSON.JsonEncode(state);
        // InsertStates copies title over titleDone, so only the title table remains on the
        // finished task.
        tsk.title = JSON.JsonEncode(titleState);
        tsk.titleDone = JSON.JsonEncode(titleStateD);

        QuestInitalizer.InsertStates(tsk);
		OnTaskCreated(tsk);

		return tsk;
	}

	/// <summary>
	/// Same layout as the fabric version, for a city, using the station's name instead of its type
	/// name.
	/// </summary>
	public static Task GetFullyImproveCityTask() {
		string freeId = GetFreeId();
		if(string.IsNullOrEmpty(freeId)) {
			ESDebug.LogWarning("QuestCreator : Unable to generate quest id");
			return null;
		}

		string taskID = "fullyImproveCity";
		// -1 logs an error and aborts.
		int stationID = GameInfo.GetCityForFullUpgrade();
		
		if(stationID == -1) {
			ESDebug.LogError("Error getting the station id for fullyImproveCity");
			return null;
		}

		string pic = "GUI/task/udobit";
		Task tsk = new Task(freeId, 1, 0, 0, 0, pic);
		tsk.IsDaily = true;
		tsk.DailyId = taskID;
		tsk.stationId = stationID;

		Station station = AllStationsInfo.getStation(stationID);
		
		if(station == null) {
			return null;
		}

        Hashtable state = new Hashtable();
        ArrayList paramsState = new ArrayList();
        state["string"] = "upgradeCitiesLastStateText";
        paramsState.Add(station.getName());
        state["addstring"] = paramsState;

        Hashtable head = new Hashtable();
        head["string"] = "upgradeCitiesLastHeaderText";


        Hashtable headD = new Hashtable();
        headD["string"] = "upgradeCitiesLastHeaderDoneText";

        Hashtable titleState = new Hashtable();
        ArrayList paramsTitle = new ArrayList();
        titleState["string"] = "upgradeCitiesLastTitleText";
        paramsTitle.Add(station.getName());
        titleState["addstring"] = paramsTitle;

        Hashtable titleStateD = new Hashtable();
        ArrayList paramsTitleD = new ArrayList();
        titleStateD["string"] = "upgradeCitiesLastTitleDoneText";
        paramsTitleD.Add(station.getName());
        titleStateD["addstring"] = paramsTitleD;

        tsk.HeaderText = JSON.JsonEncode(head);
        tsk.HeaderDoneText = JSON.JsonEncode(headD);
        tsk.stateText[0] = JSON.JsonEncode(state);
        tsk.title = JSON.JsonEncode(titleState);
        tsk.titleDone = JSON.JsonEncode(titleStateD);

		QuestInitalizer.InsertStates(tsk);
		OnTaskCreated(tsk);

		return tsk;
	}

    /// <summary>
    /// Two one-count tutor steps; InsertStates only sets isFreeSteps for this id.
    /// </summary>
    public static Task GetFillProfileTask() {
        string freeId = GetFreeId();
        if(string.IsNullOrEmpty(freeId)) {
            ESDebug.LogWarning("QuestCreator : Unable to generate quest id");
            return null;
        }

        string taskID = "fillProfileQuest";

        Task tsk = new Task(freeId, 1, 0, 0, 0, "GUI/task/helpgirl");
        tsk.ResetStates();

        tsk.IsDaily = true;
        tsk.DailyId = taskID;

        Hashtable stateTutor = new Hashtable();
        stateTutor["string"] = taskID + "Tutor_0";

        Hashtable stateTutorText = new Hashtable();
        stateTutorText["string"] = taskID + "Tutor_1";

        Hashtable head = new Hashtable();
        head["string"] = taskID + "HeaderText";

        Hashtable headDone = new Hashtable();
        headDone["string"] = taskID + "HeaderDoneText";

        tsk.HeaderText = JSON.JsonEncode(head);
        tsk.HeaderDoneText = JSON.JsonEncode(headDone);
        tsk.InsertState(1, JSON.JsonEncode(stateTutor), "GUI/task/helpgirl");
        tsk.InsertState(1, JSON.JsonEncode(stateTutorText), "GUI/task/helpgirl");
        tsk.title = taskID + "TitleText";
        tsk.titleDone = tsk.title;

        QuestInitalizer.InsertStates(tsk);
        OnTaskCreated(tsk);

        return tsk;
    }

    /// <summary>
    /// Needs a boost from GameInfo; its texts are plain keys, not JSON tables.
    /// </summary>
    public static Task GetGroundhogDayQuestTask() {
        string freeId = GetFreeId();
        if(string.IsNullOrEmpty(freeId)) {
            ESDebug.LogWarning("QuestCreator : Unable to generate quest id");
            return null;
        }

        string taskID = "GroundhogDayQuest";

        Boost boost = GameInfo.GetBoostForQuestGroundhog();
        if(boost == null) {
            return null;
        }

        Task tsk = new Task(freeId, 1, 0, 0, 0, "GUI/buttons/menu/cloud_ico");
        tsk.IsDaily = true;
        tsk.DailyId = taskID;

        tsk.HeaderText = taskID + "HeaderText";
        tsk.HeaderDoneText = taskID + "HeaderDoneText";
        tsk.title = taskID + "TitleText";
        tsk.titleDone = tsk.title;
        // InsertStates invokes the boost named here on step 0 and sends an empty message on step
        // 1.
        tsk.objName = boost.name;

        tsk.ResetStates();
        tsk.InsertState(1, taskID + "Tutor_0", "GUI/buttons/menu/ikremont01");
        tsk.InsertState(1, taskID + "Tutor_1", "GUI/buttons/menu/cloud_ico");

        QuestInitalizer.InsertStates(tsk);
        OnTaskCreated(tsk);

        return tsk;
    }

    /// <summary>
    /// Builds a daily with optional city and fabric steps, a bag step, a bird step and possibly an
    /// obstacle or boost step. Scanning cities and fabrics sets their isClearOrStart flags as it
    /// goes, even when null is returned because both lists are empty.
    /// </summary>
    public static Task GetDailySpesialQuestTask() {
        string freeId = GetFreeId();
        if(string.IsNullOrEmpty(freeId)) {
            ESDebug.LogWarning("QuestCreator : Unable to generate quest id");
            return null;
        }

        string taskID = "DailySpesialQuest";

        int valToComplete = 1400 * (int)Math.Sqrt(Core.getLevel());
        int valRewardLoot = 2400 * (int)Math.Sqrt(Core.getLevel());

        Task tsk = new Task(freeId, 1, valRewardLoot, valToComplete, 0, "GUI/task/helpgirl");
        tsk.ResetStates();
        // Set before the states go in: InsertState keeps the texts given here only for a daily task.
        tsk.IsDaily = true;

        ArrayList cityArray = new ArrayList();

        // An open-zone city with resources has both flags cleared and its id stored as a string;
        // one without resources has both set. Cities outside the open zone keep their flags.
        foreach(Station city in AllStationsInfo.citys) {
            if(city.isInOpenZone) {
                ArrayHashtable resInCityAH = city.getResInCity();
                if(resInCityAH.Count > 0) {
                    city.isClearOrStart = false;
                    city.isClearOrStartLast = false;
                    cityArray.Add(city.idOnServer.ToString());
                } else {
                    city.isClearOrStart = true;
                    city.isClearOrStartLast = true;
                }
            }
        }

        ArrayList fabricArray = new ArrayList();

        // An open-zone fabric that is not working is recorded with flags cleared; a working one
        // has both flags set.
        foreach(Station fab in AllStationsInfo.fabrics) {
            if(fab.isInOpenZone) {
                if(!fab.isWorking) {
                    fab.isClearOrStart = false;
                    fab.isClearOrStartLast = false;
                    fabricArray.Add(fab.idOnServer.ToString());
                } else {
                    fab.isClearOrStart = true;
                    fab.isClearOrStartLast = true;
                }
            }
        }

        // With nothing to clear or start the task is dropped, after the flags above have already
        // changed.
        if(cityArray.Count == 0 && fabricArray.Count == 0) {
            return null;
        }

        Hashtable state = new Hashtable();
        ArrayList paramsState = new ArrayList();
        if(cityArray.Count != 0) {
            state["string"] = taskID + "Tutor_0";
            paramsState.Add(cityArray.Count);
            state["parametrs"] = paramsState;
            // The step target is the number of cities, and objName keeps the id list as a JSON
            // array that InsertStates decodes.
            tsk.InsertState(cityArray.Count, JSON.JsonEncode(state), "GUI/buttons/citysStoreIsFull");
            tsk.objName = JSON.JsonEncode(cityArray);
        }

        Hashtable stateFabric = new Hashtable();
        ArrayList paramsStateFabric = new ArrayList();
        if(fabricArray.Count != 0) {
            stateFabric["string"] = taskID + "Tutor_1";
            paramsStateFabric.Add(fabricArray.Count);

            stateFabric["parametrs"] = paramsStateFabric;

            // objName_2 holds the fabric ids in the same form.
            tsk.InsertState(fabricArray.Count, JSON.JsonEncode(stateFabric), "GUI/task/udobit");
            tsk.objName_2 = JSON.JsonEncode(fabricArray);
        }

        // Bag count: the level, capped at 15 once it exceeds 15 + √level, plus a random 0 to
        // √level - 1, halved, with a minimum of 2. Level 25 gives 15 plus 0 to 4, halved to 7 to
        // 9; level 4 gives 4 or 5, halved to 2.
        int val = Core.getLevel();
        int diff = (int)Math.Sqrt(val);
        int bigValLocal = (val > (15 + diff)) ? 15 : val;
        int valToCompleteRes = bigValLocal + UnityEngine.Random.Range(0, diff);
        valToCompleteRes = (int)(valToCompleteRes * 0.5f);
        if(valToCompleteRes <= 1) {
            valToCompleteRes = 2;
        }

        int valGet = valToCompleteRes;
        if(valGet > 10) {
            valGet %= 10;
        }

        string headAdd = "collectBagPostWordSec";
        // After values above 10 are reduced to their last digit, 2 to 4 take "collectBagPostWord"
        // and all others "collectBagPostWordSec"; 12 reduces to 2.
        if(valGet >= 2 && valGet < 5) {
            headAdd = "collectBagPostWord";
        }

        Hashtable stateTutor_2 = new Hashtable();
        ArrayList stateTutor_2_Params = new ArrayList();
        // Range(0, 100) returns 0 to 99, so values above 50 pick Tutor_2 for 49 of the 100 values
        // and Tutor_3 otherwise. InsertStates gives both keys REALLY_OPEN_MAP.
        if(UnityEngine.Random.Range(0, 100) > 50) {
            stateTutor_2["string"] = taskID + "Tutor_2";
            stateTutor_2_Params.Add(headAdd);
            stateTutor_2["addstring"] = stateTutor_2_Params;
            ArrayList paramsStateTutor_2 = new ArrayList();
            paramsStateTutor_2.Add(valToCompleteRes);
            stateTutor_2["parametrs"] = paramsStateTutor_2;
            tsk.InsertState(valToCompleteRes, JSON.JsonEncode(stateTutor_2), "GUI/buttons/citysStoreIsFull");
        } else {
            stateTutor_2["string"] = taskID + "Tutor_3";
            ArrayList stateTutor_2_Params_2 = new ArrayList ();
            stateTutor_2_Params_2.Add(valToCompleteRes);
            stateTutor_2["parametrs"] = stateTutor_2_Params_2;
            tsk.InsertState(valToCompleteRes, JSON.JsonEncode(stateTutor_2), "GUI/task/tootquest");
        }

        // The bird step repeats GetCatchBirdsTask's count and noun rules; InsertStates matches its
        // "catchBirdStateText" key for TEST_BIRD_CATCHING.
        int valToCompleteRes_2 = (int)(2 * Math.Sqrt(Core.getLevel()));
        if(!QuestCreator.birdsIntroduced) {
            valToCompleteRes_2 = 1;
        }

        int valGet_2 = valToCompleteRes_2;
        if(valGet_2 > 10) {
            valGet_2 %= 10;
        }

        string headAdd_2 = "questWordBirds";
        if(valGet_2 == 1) {
            headAdd_2 = "questWordBird";
        }
        if(valGet_2 > 2 && valGet_2 < 5) {
            headAdd_2 = "questWordBirds";
        }

        Hashtable stateTutor_3 = new Hashtable();
        ArrayList paramsStateTutor_3 = new ArrayList();
        stateTutor_3["string"] = "catchBirdStateText";
        paramsStateTutor_3.Add(" ");
        paramsStateTutor_3.Add(valToCompleteRes_2);
        paramsStateTutor_3.Add(" ");
        paramsStateTutor_3.Add(headAdd_2);
        stateTutor_3["addstring"] = paramsStateTutor_3;
        tsk.InsertState(valToCompleteRes_2, JSON.JsonEncode(stateTutor_3), "GUI/task/bird");

        // If each InsertState adds one step after ResetStates, the steps so far number 2 to 4, so
        // this extra step is possible only when the city or fabric step was left out.
        if(tsk.stateNum < 4) {
            if(UnityEngine.Random.Range(0, 100) > 50) {
                RailWay rw;
                ObstacleType ot;
                if(UnityEngine.Random.Range(0, 100) > 50) {
                    ot = ObstacleType.fallenTree;
                } else {
                    ot = ObstacleType.bandit;
                }
                // The obstacle is placed on the map now; a null rail leaves the step out. The step
                // names station1 if it is a city, otherwise station2.
                rw = ObstaclesController.CreateObstacleOnRandomRailWay(ot);

                Hashtable stateTutor = new Hashtable();
                ArrayList stateTutorParams = new ArrayList();
                if(rw != null) {
                    Station st = rw.station1.isCity ? rw.station1 : rw.station2;
                    if(ot == ObstacleType.fallenTree) {
                        stateTutor["string"] = "fallenTreeQuestTutor_0";
                    } else {
                        stateTutor["string"] = "banditsQuestTutor_0";
                    }
                    stateTutorParams.Add(st.getName());

                    stateTutor["parametrs"] = stateTutorParams;
                }

                if(rw != null) {
                    if(ot == ObstacleType.bandit) {
                        tsk.InsertState(1, JSON.JsonEncode(stateTutor), "bandit_icon");
                    } else {
                        tsk.InsertState(1, JSON.JsonEncode(stateTutor), "FallenTree_45");
                    }
                    // objName_3 holds the rail or boost name; InsertStates passes it to
                    // INVOKE_QUEST or INVOKE_BOOST_QUEST depending on the step's key.
                    tsk.objName_3 = rw.name;
                }
            } else {
                // The boost branch: with no boost available, no extra step is added.
                Boost boost = GameInfo.GetSilverBoostForQuest();

                Hashtable stateTutor = new Hashtable();
                ArrayList stateTutorParams = new ArrayList();
                if(boost != null) {
                    stateTutor["string"] = "useBoostsQuestTutor_0";
                    stateTutorParams.Add(boost.name);
                    stateTutor["parametrs"] = stateTutorParams;
                }

                if(boost != null) {
                    tsk.InsertState(1, JSON.JsonEncode(stateTutor), GameInfo.GetBoostTextureName(boost));
                    tsk.objName_3 = boost.name;
                }
            }
        }

        // DailyId is set only here, after all steps; it must equal the name InsertStates checks.
        tsk.DailyId = taskID;

        Hashtable head = new Hashtable();
        head["string"] = taskID + "HeaderText";

        Hashtable headD = new Hashtable();
        headD["string"] = taskID + "HeaderDoneText";

        tsk.HeaderText = JSON.JsonEncode(head);
        tsk.HeaderDoneText = JSON.JsonEncode(headD);
        tsk.title = taskID + "TitleText";
        tsk.titleDone = tsk.title;

        QuestInitalizer.InsertStates(tsk);
        OnTaskCreated(tsk);

        return tsk;
    }

    /// <summary>
    /// Builds a one-step task to use a boost from GameInfo; no boost aborts. The boost name in
    /// objName is what InsertStates invokes, together with a BuyUseBoost skip of 1 gold.
    /// </summary>
    public static Task GetUseBoostsTask() {
        string freeId = GetFreeId();
        if(string.IsNullOrEmpty(freeId)) {
            ESDebug.LogWarning("QuestCreator : Unable to generate quest id");
            return null;
        }

        string taskID = "useBoostsQuest";

        Boost boost = GameInfo.GetSilverBoostForQuest();
        if(boost == null) {
            return null;
        }

        // The boost's own texture is the task picture.
        Task tsk = new Task(freeId, 1, 0, 0, 0, GameInfo.GetBoostTextureName(boost));
        tsk.IsDaily = true;
        tsk.DailyId = taskID;

        Hashtable state = new Hashtable();
        ArrayList stateParams = new ArrayList();
        state["string"] = taskID + "Tutor_0";
        stateParams.Add(boost.name);
        state["parametrs"] = stateParams;

        Hashtable head = new Hashtable();
        head["string"] = taskID + "HeaderText";

        Hashtable headD = new Hashtable();
        headD["string"] = taskID + "HeaderDoneText";

        tsk.HeaderText = JSON.JsonEncode(head);
        tsk.HeaderDoneText = JSON.JsonEncode(headD);
        tsk.stateText[0] = JSON.JsonEncode(state);
        tsk.title = taskID + "TitleText";
        tsk.titleDone = tsk.title;
        tsk.objName = boost.name;
		
		QuestInitalizer.InsertStates(tsk);
		OnTaskCreated(tsk);

		return tsk;
	}

	/// <summary>
	/// Places a fallen tree on a random rail while the task is built; no rail aborts. objName
	/// stores the rail name for INVOKE_QUEST.
	/// </summary>
	public static Task GetFallenTreeTask() {
		string freeId = GetFreeId();
		if(string.IsNullOrEmpty(freeId)) {
			ESDebug.LogWarning("QuestCreator : Unable to generate quest id");
			return null;
		}

		string taskID = "fallenTreeQuest";
		RailWay rw = ObstaclesController.CreateObstacleOnRandomRailWay(ObstacleType.fallenTree);
		
		if(rw == null) {
			return null;
		}

		// The task names station1 if it is a city, otherwise station2.
		Station st = rw.station1.isCity ? rw.station1 : rw.station2;

		Task tsk = new Task(freeId, 1, 0, 0, 0, "FallenTree_45");
		tsk.IsDaily = true;
		tsk.DailyId = taskID;

        Hashtable state = new Hashtable();
        ArrayList paramsState = new ArrayList();
        state["string"] = taskID + "Tutor_0";
        paramsState.Add(st.getName());
        state["parametrs"] = paramsState;
        
        Hashtable head = new Hashtable();
        ArrayList paramsHead = new ArrayList();
        head["string"] = taskID + "HeaderText";
        paramsHead.Add(st.getName());
        head["parametrs"] = paramsHead;

        Hashtable headD = new Hashtable();
        headD["string"] = taskID + "HeaderDoneText";

        tsk.HeaderText = JSON.JsonEncode(head);
        tsk.HeaderDoneText = JSON.JsonEncode(headD);
        tsk.stateText[0] = JSON.JsonEncode(state);
        tsk.title = taskID + "TitleText";
        tsk.titleDone = tsk.title;
		tsk.objName = rw.name;
		
		QuestInitalizer.InsertStates(tsk);
		OnTaskCreated(tsk);

		return tsk;
	}

	/// <summary>
	/// Same layout as the fallen tree task, with the obstacle created by CreateBanditForQuest.
	/// </summary>
	public static Task GetBanditsTask() {
		string freeId = GetFreeId();
		if(string.IsNullOrEmpty(freeId)) {
			ESDebug.LogWarning("QuestCreator : Unable to generate quest id");
			return null;
		}

		string taskID = "banditsQuest";
		RailWay rw = ObstaclesController.CreateBanditForQuest();
		
		if(rw == null) {
			return null;
		}

		Station st = rw.station1.isCity ? rw.station1 : rw.station2;

		Task tsk = new Task(freeId, 1, 0, 0, 0, "bandit_icon");
		tsk.IsDaily = true;
		tsk.DailyId = taskID;

        Hashtable state = new Hashtable();
        ArrayList paramsState = new ArrayList();
        state["string"] = taskID + "Tutor_0";
        paramsState.Add(st.getName());
        state["parametrs"] = paramsState;

        Hashtable head = new Hashtable();
        ArrayList paramsHead = new ArrayList();
        head["string"] = taskID + "HeaderText";
        paramsHead.Add(st.getName());
        head["parametrs"] = paramsHead;

        Hashtable headD = new Hashtable();
        headD["string"] = taskID + "HeaderDoneText";

        
        tsk.HeaderText = JSON.JsonEncode(head);
        tsk.HeaderDoneText = JSON.JsonEncode(headD);
        tsk.stateText[0] = JSON.JsonEncode(state);
        tsk.title = taskID + "TitleText";
        tsk.titleDone = tsk.title;
		tsk.objName = rw.name;
		
		QuestInitalizer.InsertStates(tsk);
		OnTaskCreated(tsk);

		return tsk;
	}

	/// <summary>
	/// Same layout again, for a troll obstacle on a random rail.
	/// </summary>
	public static Task GetTrollTask() {
		string freeId = GetFreeId();
		if(string.IsNullOrEmpty(freeId)) {
			ESDebug.LogWarning("QuestCreator : Unable to generate quest id");
			return null;
		}

		string taskID = "trollQuest";
		RailWay rw = ObstaclesController.CreateObstacleOnRandomRailWay(ObstacleType.troll);
		
		if(rw == null) {
			return null;
		}

		Station st = rw.station1.isCity ? rw.station1 : rw.station2;

		Task tsk = new Task(freeId, 1, 0, 0, 0, "trollmap");
		tsk.IsDaily = true;
		tsk.DailyId = taskID;

        Hashtable state = new Hashtable();
        ArrayList paramsState = new ArrayList();
        state["string"] = taskID + "Tutor_0";
        paramsState.Add(st.getName());
        state["parametrs"] = paramsState;

        Hashtable head = new Hashtable();
        ArrayList paramsHead = new ArrayList();
        head["string"] = taskID + "HeaderText";
        paramsHead.Add(st.getName());
        head["parametrs"] = paramsHead;

        Hashtable headD = new Hashtable();
        headD["string"] = taskID + "HeaderDoneText";

        tsk.HeaderText = JSON.JsonEncode(head);
        tsk.HeaderDoneText = JSON.JsonEncode(headD);
        tsk.stateText[0] = JSON.JsonEncode(state);
        tsk.title = taskID + "TitleText";
        tsk.titleDone = tsk.title;
		tsk.objName = rw.name;
		
		QuestInitalizer.InsertStates(tsk);
		OnTaskCreated(tsk);

		return tsk;
	}

	/// <summary>
	/// Needs no game state; InsertStates adds BUY_GOLD with the id string as its argument.
	/// </summary>
	public static Task GetBuyGoldTask() {
		string freeId = GetFreeId();
		if(string.IsNullOrEmpty(freeId)) {
			ESDebug.LogWarning("QuestCreator : Unable to generate quest id");
			return null;
		}

		string taskID = "buyGoldQuest";

		Task tsk = new Task(freeId, 1, 0, 0, 0, "act_money");
		tsk.IsDaily = true;
		tsk.DailyId = taskID;

        Hashtable state = new Hashtable();
        state["string"] = taskID + "Tutor_0";

        Hashtable head = new Hashtable();
        head["string"] = taskID + "HeaderText";

        Hashtable headD = new Hashtable();
        headD["string"] = taskID + "HeaderDoneText";

        tsk.HeaderText = JSON.JsonEncode(head);
        tsk.HeaderDoneText = JSON.JsonEncode(headD);
        tsk.stateText[0] = JSON.JsonEncode(state);
        tsk.title = taskID + "TitleText";
        tsk.titleDone = tsk.title;
		
		QuestInitalizer.InsertStates(tsk);
		OnTaskCreated(tsk);

		return tsk;
	}

    /// <summary>
    /// Two bag steps whose counts are rolled independently by the daily special's rule. Only the
    /// first count picks the noun key.
    /// </summary>
    public static Task GetHelpFriendsTask() {
        string freeId = GetFreeId();
        if(string.IsNullOrEmpty(freeId)) {
            ESDebug.LogWarning("QuestCreator : Unable to generate quest id");
            return null;
        }

        string taskID = "collectBagsQuest";

        Task tsk = new Task(freeId, 1, 0, 0, 0, "GUI/task/helpgirl");
        tsk.ResetStates();

        tsk.IsDaily = true;
        tsk.DailyId = taskID;

        int val = Core.getLevel();
        int diff = (int)Math.Sqrt(val);
        int bigValLocal = (val > (15 + diff)) ? 15 : val;
        int valToCompleteRes = bigValLocal + UnityEngine.Random.Range(0, diff);
        int valToCompleteRes_2 = bigValLocal + UnityEngine.Random.Range(0, diff);
        valToCompleteRes = (int)(valToCompleteRes * 0.5f);
        valToCompleteRes_2 = (int)(valToCompleteRes_2 * 0.5f);
        if(valToCompleteRes <= 1) {
            valToCompleteRes = 2;
        }
        if(valToCompleteRes_2 <= 1) {
            valToCompleteRes_2 = 2;
        }

        int valGet = valToCompleteRes;
        if(valGet > 10) {
            valGet %= 10;
        }

        string headAdd = "collectBagPostWordSec";
        if(valGet >= 2 && valGet < 5) {
            headAdd = "collectBagPostWord";
        }

        Hashtable state = new Hashtable();
        ArrayList stateParams = new ArrayList();
        ArrayList stateParams2 = new ArrayList();
        state["string"] = taskID + "Tutor_0";
        stateParams.Add(headAdd);
        state["addstring"] = stateParams;
        stateParams2.Add(valToCompleteRes);
        state["parametrs"] = stateParams2;

        Hashtable state_2 = new Hashtable();
        ArrayList stateParams3 = new ArrayList();
        state_2["string"] = taskID + "Tutor_1";
        stateParams3.Add(valToCompleteRes_2);
        state_2["parametrs"] = stateParams3;

        Hashtable head = new Hashtable();
        head["string"] = taskID + "HeaderText";

        Hashtable headD = new Hashtable();
        headD["string"] = taskID + "HeaderDoneText";

        // Step 0 has target valToCompleteRes and step 1 valToCompleteRes_2; InsertStates gives
        // both REALLY_OPEN_MAP, marks the steps free and adds a skip costing 2 gold.
        tsk.InsertState(valToCompleteRes, JSON.JsonEncode(state), "GUI/buttons/citysStoreIsFull");
        tsk.InsertState(valToCompleteRes_2, JSON.JsonEncode(state_2), "GUI/task/tootquest");

        tsk.HeaderText = JSON.JsonEncode(head);
        tsk.HeaderDoneText = JSON.JsonEncode(headD);
        tsk.title = taskID + "TitleText";
        tsk.titleDone = tsk.title;

        QuestInitalizer.InsertStates(tsk);
        OnTaskCreated(tsk);

        return tsk;
    }

    /// <summary>
    /// True only when none of the seven transport or move quest ids is active; every move builder
    /// here checks it, so none of them adds a second such quest.
    /// </summary>
    public static bool CanAddTransportationQuests() {
        return QuestCreator.GetTaskById("TransportationQuest") == null && QuestCreator.GetTaskById("CharacterMoveQuest") == null &&
            QuestCreator.GetTaskById("old_GiftMoveQuest") == null && QuestCreator.GetTaskById("ArtistsMoveQuest") == null &&
            QuestCreator.GetTaskById("ValentineMoveManQuest") == null && QuestCreator.GetTaskById("ValentineMoveWomanQuest") == null &&
            QuestCreator.GetTaskById("VictoryQuest") == null;
    }

    /// <summary>
    /// Removes each active transport quest whose fixed index differs from
    /// Quests.GetTransportQuestType(). The indexes follow the order below, from 0 for
    /// TransportationQuest to 6 for VictoryQuest: type 3 keeps only ArtistsMoveQuest.
    /// </summary>
    public static void CheckTransportationQuests() {
        if(QuestCreator.GetTaskById("TransportationQuest") != null && Quests.GetTransportQuestType() != (0)) {
            GameInfo.OnRemoveDayQuest("TransportationQuest");
        }

        if(QuestCreator.GetTaskById("CharacterMoveQuest") != null && Quests.GetTransportQuestType() != (1)) {
            GameInfo.OnRemoveDayQuest("CharacterMoveQuest");
        }

        if(QuestCreator.GetTaskById("old_GiftMoveQuest") != null && Quests.GetTransportQuestType() != (2)) {
            GameInfo.OnRemoveDayQuest("old_GiftMoveQuest");
        }

        if(QuestCreator.GetTaskById("ArtistsMoveQuest") != null && Quests.GetTransportQuestType() != (3)) {
            GameInfo.OnRemoveDayQuest("ArtistsMoveQuest");
        }

        if(QuestCreator.GetTaskById("ValentineMoveManQuest") != null && Quests.GetTransportQuestType() != (4)) {
            GameInfo.OnRemoveDayQuest("ValentineMoveManQuest");
        }

        if(QuestCreator.GetTaskById("ValentineMoveWomanQuest") != null && Quests.GetTransportQuestType() != (5)) {
            GameInfo.OnRemoveDayQuest("ValentineMoveWomanQuest");
        }

        if(QuestCreator.GetTaskById("VictoryQuest") != null && Quests.GetTransportQuestType() != (6)) {
            GameInfo.OnRemoveDayQuest("VictoryQuest");
        }
    }

    public static Task GetMoveGiftTask(int startCityId) {
        ESDebug.Log("GetMoveGiftTask start");
        string freeId = GetFreeId();
        if(string.IsNullOrEmpty(freeId)) {
            Debug.LogWarning("QuestCreator : Unable to generate quest id");
            return null;
        }

        if(!CanAddTransportationQuests()) {
            return null;
        }

        // Called with 4, true, the start city and true; GetMoveCharacterTask passes 5, the last
        // character city and false.
        List<Station> cities = GameInfo.GetRandomLongestRoadSequence(4, true, startCityId, true);
       
        if(cities == null) {
            Debug.LogError("Unable to get cities for Move character task");
            return null;
        }

        // A route of n cities has n - 1 roads, and that count is the step target: 4 cities give 3.
        int roadsCount = cities.Count - 1;
        ESDebug.Log("roadsCount = " + roadsCount);

        List<int> cityIds = new List<int>();
        foreach(Station st in cities) {
            cityIds.Add(st.idOnServer);
        }

        if(cityIds.Count < 2) {
            Debug.LogError("Unable to get stations for Transport Task");
            return null;
        }

        Station station1 = AllStationsInfo.getStation(cityIds[0]);
        Station station2 = AllStationsInfo.getStation(cityIds[cityIds.Count - 1]);
        ESDebug.Log("s1 = " + cityIds[0] + " : st2 = " + cityIds[cityIds.Count - 1]);
        string taskID = "old_GiftMoveQuest";

        Task tsk = new Task(freeId, 1, 0, 0, 0, "Present");
        tsk.ResetStates();

        tsk.IsDaily = true;
        tsk.DailyId = taskID;

        // More than one road uses a format string with the count; exactly one road uses the "_One"
        // key.
        string stateNumbber = (roadsCount > 1) ? string.Format(@_(taskID + "Tutor_0"), roadsCount) : @_(taskID + "Tutor_0_One");
        
        tsk.InsertState(roadsCount, stateNumbber, "GUI/task/udobit");
        tsk.HeaderText = string.Format(@_(taskID + "HeaderText"), station1.getName(), station2.getName());
        tsk.HeaderDoneText = taskID + "HeaderDoneText";
        tsk.title = taskID + "TitleText";
        tsk.titleDone = tsk.title;

        // Route stops: the first city goes to baseStationId, the last to stationId, and the ones
        // between to decorId, specificValue and specificValue_2. With 4 cities decorId and
        // specificValue get the second and third; with 5 cities specificValue_2 also gets the
        // fourth.
        tsk.baseStationId = cityIds[0];
        tsk.stationId = cityIds[cityIds.Count - 1];
        if(roadsCount > 1) {
            tsk.decorId = cityIds[1];
        }
        if(roadsCount > 2) {
            tsk.specificValue = cityIds[2];
        }
        if(roadsCount > 3) {
            tsk.specificValue_2 = cityIds[3];
        }
        ESDebug.Log("second station = " + tsk.decorId + " : third station = " + tsk.specificValue + " : fourth station = " + tsk.specificValue_2 + " : fifth station = " + tsk.specificValue_3);

        // The route end is saved so GetMoveCharacterTask can start its next route there.
        Quests.SetLastCharacterCity(tsk.stationId);

        QuestInitalizer.InsertStates (tsk);
        OnTaskCreated (tsk);

        return tsk;
    }

    /// <summary>
    /// Same route layout as the gift task, with a random loot name and a stored reward value.
    /// </summary>
    public static Task GetMoveArtistsTask(int startCityId) {
        ESDebug.Log("GetMoveGiftTask start");
        string freeId = GetFreeId();
        if(string.IsNullOrEmpty(freeId)) {
            Debug.LogWarning("QuestCreator : Unable to generate quest id");
            return null;
        }

        if(!CanAddTransportationQuests()) {
            return null;
        }

        List<Station> cities = GameInfo.GetRandomLongestRoadSequence(4, true, startCityId, true);

        if(cities == null) {
            Debug.LogError("Unable to get cities for Move artist task");
            return null;
        }

        int roadsCount = cities.Count - 1;
        ESDebug.Log("roadsCount = " + roadsCount);

        List<int> cityIds = new List<int>();
        foreach(Station st in cities) {
            cityIds.Add(st.idOnServer);
        }

        if(cityIds.Count < 2) {
            Debug.LogError("Unable to get stations for Transport Task");
            return null;
        }

        Station station1 = AllStationsInfo.getStation(cityIds[0]);
        Station station2 = AllStationsInfo.getStation(cityIds[cityIds.Count - 1]);
        ESDebug.Log("s1 = " + cityIds[0] + " : st2 = " + cityIds[cityIds.Count - 1]);
        string taskID = "ArtistsMoveQuest";

        Task tsk = new Task(freeId, 1, 0, 0, 0, "Sun");
        tsk.ResetStates();

        tsk.IsDaily = true;
        tsk.DailyId = taskID;

        string stateNumbber = (roadsCount > 1) ? string.Format(@_(taskID + "Tutor_0"), roadsCount) : @_(taskID + "Tutor_0_One");

        tsk.InsertState(roadsCount, stateNumbber, "GUI/task/udobit");
        tsk.HeaderText = string.Format(@_(taskID + "HeaderText"), station1.getName(), station2.getName());
        tsk.HeaderDoneText = taskID + "HeaderDoneText";
        tsk.title = taskID + "TitleText";
        tsk.titleDone = tsk.title;

        // objName_2 gets "loot1" when the random value is above 0.5, otherwise "loot2".
        if(UnityEngine.Random.Range(0.0f, 1.0f) > 0.5f) {
            tsk.objName_2 = "loot1";
        } else {
            tsk.objName_2 = "loot2";
        }
        // The road count is stored as a string in TaskData: 3 roads store "3".
        TaskData.SetString("ArtistsMoveQuestRewardLoot", (roadsCount * 1).ToString());
		
        
        tsk.baseStationId = cityIds[0];
        tsk.stationId = cityIds[cityIds.Count - 1];
        if(roadsCount > 1) {
            tsk.decorId = cityIds[1];
        }
        if(roadsCount > 2) {
            tsk.specificValue = cityIds[2];
        }
        if(roadsCount > 3) {
            tsk.specificValue_2 = cityIds[3];
        }
        ESDebug.Log("second station = " + tsk.decorId + " : third station = " + tsk.specificValue + " : fourth station = " + tsk.specificValue_2 + " : fifth station = " + tsk.specificValue_3);

        Quests.SetLastCharacterCity(tsk.stationId);

        QuestInitalizer.InsertStates(tsk);
        OnTaskCreated(tsk);

        return tsk;
    }

    /// <summary>
    /// Combines a route from startCityId with a sell step at the given station. InsertStates gives
    /// step 0 OPEN_TRANSPORTATION and step 1 OPEN_STATION_FOR_SELL.
    /// </summary>
    public static Task GetVictoryQuestTask(int startCityId, int resId, int stationId, float timeRequired, string loot) {
        ESDebug.Log("GetVictoryQuestTask start");
        string freeId = GetFreeId();
        if(string.IsNullOrEmpty(freeId)) {
            Debug.LogWarning("QuestCreator : Unable to generate quest id");
            return null;
        }

        if(!CanAddTransportationQuests()) {
            return null;
        }

        // Asks with 2 where the other move builders ask with 4 or 5.
        List<Station> cities = GameInfo.GetRandomLongestRoadSequence(2, true, startCityId, true);

        if(cities == null) {
            Debug.LogError("Unable to get cities for Move artist task");
            return null;
        }

        int roadsCount = cities.Count - 1;
        ESDebug.Log("roadsCount = " + roadsCount);

        List<int> cityIds = new List<int>();
        foreach(Station st in cities) {
            cityIds.Add(st.idOnServer);
        }

        if(cityIds.Count < 2) {
            Debug.LogError("Unable to get stations for Transport Task");
            return null;
        }

        Station station1 = AllStationsInfo.getStation(cityIds[0]);
        Station station2 = AllStationsInfo.getStation(cityIds[cityIds.Count - 1]);
        ESDebug.Log("s1 = " + cityIds[0] + " : st2 = " + cityIds[cityIds.Count - 1]);

        string taskID = "VictoryQuest";

        // stationId names the selling station. stationId is reassigned to the route end below, so
        // the selling station is kept in specificValue_3.
        Station station = AllStationsInfo.getStation(stationId);
        // The estimate is multiplied by the delivery cities of same-named fabrics, as in the promo
        // sell builders: 3 cities turn 20.5 into 61.5, so the target is 61.
        float resCost = ResGetterForCitys.countResForTimeForQuest(station, null, resId, timeRequired);
        List<Station> fabrics = new List<Station>();
        
        string stationName = station.getName();
        
        int citiesCount = 0;
        List<Station> fabs = AllStationsInfo.getFabrics(true);
        
        for(int i = 0; i < fabs.Count; i++) {
            if(fabs[i].getName() == stationName) {
                fabrics.Add(fabs[i]);
            }
        }
        
        for(int i = 0; i < fabrics.Count; i++) {
            List<Station> cities2 = AllStationsInfo.getDeliveryCities(fabrics[i]);
            if(cities2 != null && cities2.Count > 0) {
                for(int j = 0; j < cities2.Count; j++) {
                    citiesCount++;
                }
            }
        }
        
        if(citiesCount == 0) {
            citiesCount = 1;
        }

        resCost *= citiesCount;
        int inGame = (int)(resCost * 1f);
        string valComplete = inGame.ToString();

        string resName = "goodTitle" + (resId + 1).ToString();

        string cogitone = "\'";
        if(Initializer.locale == "ru") {
            cogitone = "\"";
        }
        Hashtable state = new Hashtable();
        ArrayList paramsState = new ArrayList();
        state["string"] = "questSell";
        paramsState.Add(cogitone);
        paramsState.Add(resName);
        paramsState.Add(cogitone);
        state["addstring"] = paramsState;

        Task tsk = new Task(freeId, inGame, 0, 0, 1, "GUI/task/wwwwx", resId);
        tsk.IsDaily = true;
        tsk.DailyId = taskID;
        tsk.needSpecialDrawing = true;
        tsk.stateIndexToRenderComposition = 0;
        tsk.stationId = stationId;

        Hashtable stateRoads = new Hashtable();
        ArrayList paramsRoads = new ArrayList();
        if(roadsCount > 1) {
            stateRoads["string"] = taskID + "Tutor_0";
            paramsRoads.Add(roadsCount);
            stateRoads["parametrs"] = paramsRoads;
        } else {
            stateRoads["string"] = taskID + "Tutor_0_One";
        }

        Hashtable head = new Hashtable();
        ArrayList paramsHead = new ArrayList();
        head["string"] = taskID + "HeaderText";


        Hashtable headD = new Hashtable();
        headD["string"] = taskID + "HeaderDoneText";


        tsk.HeaderText = JSON.JsonEncode(head);
        tsk.HeaderDoneText = JSON.JsonEncode(headD);

        tsk.ResetStates();
        // The road step has target roadsCount and the sell step target inGame, using the
        // resource's picture from RealImageNameOfResourse.
        tsk.InsertState(roadsCount, JSON.JsonEncode(stateRoads), "GUI/task/increase");
        tsk.InsertState(inGame, JSON.JsonEncode(state), AllStationsInfo.RealImageNameOfResourse[resId].ToString());
        tsk.title = taskID + "TitleText";
        tsk.titleDone = tsk.title;

        tsk.objName_2 = "loot1";
        tsk.objName = loot;
        
        tsk.baseStationId = cityIds[0];
        // stationId becomes the route end, where the move steps lead. The sell action in
        // InsertStates takes the selling station from specificValue_3.
        tsk.specificValue_3 = stationId;
        tsk.stationId = cityIds[cityIds.Count - 1];
        if(roadsCount > 1) {
            tsk.decorId = cityIds[1];
        }
        if(roadsCount > 2) {
            tsk.specificValue = cityIds[2];
        }
        if(roadsCount > 3) {
            tsk.specificValue_2 = cityIds[3];
        }
        ESDebug.Log("second station = " + tsk.decorId + " : third station = " + tsk.specificValue + " : fourth station = " + tsk.specificValue_2 + " : fifth station = " + tsk.specificValue_3);

        Quests.SetLastCharacterCity(tsk.stationId);

        QuestInitalizer.InsertStates(tsk);
        OnTaskCreated(tsk);

        return tsk;
    }

    /// <summary>
    /// A coin flip chooses the man or woman quest: Range(0, 100) &lt; 50 covers 50 of the 100
    /// values. The name key gets a random suffix 1 to 4, since the int Range excludes 5.
    /// </summary>
    public static Task GetMoveValentineTask(int startCityId) {
        ESDebug.Log("GetMoveGiftTask start");
        string freeId = GetFreeId();
        if(string.IsNullOrEmpty(freeId)) {
            Debug.LogWarning("QuestCreator : Unable to generate quest id");
            return null;
        }

        if(!CanAddTransportationQuests()) {
            return null;
        }

        List<Station> cities = GameInfo.GetRandomLongestRoadSequence(4, true, startCityId, true);

        if(cities == null) {
            Debug.LogError("Unable to get cities for Move artist task");
            return null;
        }

        int roadsCount = cities.Count - 1;
        ESDebug.Log("roadsCount = " + roadsCount);

        List<int> cityIds = new List<int>();
        foreach(Station st in cities) {
            cityIds.Add(st.idOnServer);
        }

        if(cityIds.Count < 2) {
            Debug.LogError("Unable to get stations for Transport Task");
            return null;
        }

        Station station1 = AllStationsInfo.getStation(cityIds[0]);
        Station station2 = AllStationsInfo.getStation(cityIds[cityIds.Count - 1]);
        ESDebug.Log("s1 = " + cityIds[0] + " : st2 = " + cityIds[cityIds.Count - 1]);

        string taskID = string.Empty;
        string pic = string.Empty;
        string name = string.Empty;
        if(UnityEngine.Random.Range(0, 100) < 50) {
            taskID = "ValentineMoveManQuest";
            pic = "Chibi_boy"; 
            name = "NameM_" + UnityEngine.Random.Range(1, 5);
        } else {
            taskID = "ValentineMoveWomanQuest";
            pic = "Chibi_girl";
            name = "NameW_" + UnityEngine.Random.Range(1, 5);
        }
        Task tsk = new Task(freeId, 1, 0, 0, 0, pic);
        tsk.ResetStates();

        tsk.IsDaily = true;
        tsk.DailyId = taskID;

        Hashtable state = new Hashtable();
        ArrayList paramsState = new ArrayList();
        if(roadsCount > 1) {
            state["string"] = taskID + "Tutor_0";

            paramsState.Add(roadsCount);
            state["parametrs"] = paramsState;
        } else {
            state["string"] = taskID + "Tutor_0_One";
        }

        Hashtable head = new Hashtable();
        ArrayList paramsHead = new ArrayList();
        head["string"] = taskID + "HeaderText";
        // The header names the chosen character key and the last city of the route.
        paramsHead.Add(name);
        paramsHead.Add(station2.getName());
        head["parametrs"] = paramsHead;

        Hashtable headD = new Hashtable();
        headD["string"] = taskID + "HeaderDoneText";


        tsk.HeaderText = JSON.JsonEncode(head);
        tsk.HeaderDoneText = JSON.JsonEncode(headD);
        tsk.InsertState(roadsCount, JSON.JsonEncode(state), pic);
        tsk.title = taskID + "TitleText";
        tsk.titleDone = tsk.title;

        // The woman quest gets loot1 and the man quest loot2.
        if(taskID == "ValentineMoveWomanQuest") {
            tsk.objName_2 = "loot1";
        } else {
            tsk.objName_2 = "loot2";
        }
       
        tsk.baseStationId = cityIds[0];
        tsk.stationId = cityIds[cityIds.Count - 1];
        if(roadsCount > 1) {
            tsk.decorId = cityIds[1];
        }
        if(roadsCount > 2) {
            tsk.specificValue = cityIds[2];
        }
        if(roadsCount > 3) {
            tsk.specificValue_2 = cityIds[3];
        }
        ESDebug.Log("second station = " + tsk.decorId + " : third station = " + tsk.specificValue + " : fourth station = " + tsk.specificValue_2 + " : fifth station = " + tsk.specificValue_3);

        Quests.SetLastCharacterCity(tsk.stationId);

        QuestInitalizer.InsertStates(tsk);
        OnTaskCreated(tsk);

        return tsk;
    }

    /// <summary>
    /// Starts from Quests.GetLastCharacterCity, and the route end is saved again below, so
    /// consecutive character routes chain end to start.
    /// </summary>
    public static Task GetMoveCharacterTask() {
		string freeId = GetFreeId();
		if(string.IsNullOrEmpty(freeId)) {
			ESDebug.LogWarning("QuestCreator : Unable to generate quest id");
			return null;
		}

        if(!CanAddTransportationQuests()) {
            return null;
        }

        List<Station> cities = GameInfo.GetRandomLongestRoadSequence(5, true, Quests.GetLastCharacterCity(), false);

        if(cities == null) {
            ESDebug.LogError("Unable to get cities for Move character task");
            return null;
        }

        int roadsCount = cities.Count - 1;
        ESDebug.Log("roadsCount = " + roadsCount);

        List<int> cityIds = new List<int>();
        foreach(Station st in cities) {
            cityIds.Add(st.idOnServer);
        }

        if(cityIds.Count < 2) {
            ESDebug.LogError("Unable to get stations for Transport Task");
            return null;
        }

        Station station1 = AllStationsInfo.getStation(cityIds[0]);
        Station station2 = AllStationsInfo.getStation(cityIds[cityIds.Count - 1]);
        ESDebug.Log("s1 = " + cityIds[0] + " : st2 = " + cityIds[cityIds.Count - 1]);
        string taskID = "CharacterMoveQuest";

        Task tsk = new Task(freeId, 1, 0, 0, 0, "hat_partygirl");
        tsk.ResetStates();

        tsk.IsDaily = true;
        tsk.DailyId = taskID;

        Hashtable state = new Hashtable();
        ArrayList paramsState = new ArrayList();
        if(roadsCount > 1) {
            state["string"] = taskID + "Tutor_0";
            paramsState.Add(roadsCount);

            state["parametrs"] = paramsState;
        } else {
            state["string"] = taskID + "Tutor_0_One";
        }

        Hashtable head = new Hashtable();
        ArrayList paramsHead = new ArrayList();
        head["string"] = taskID + "HeaderText";
        paramsHead.Add(station1.getName());
        paramsHead.Add(station2.getName());
        head["parametrs"] = paramsHead;

        Hashtable headD = new Hashtable();
        headD["string"] = taskID + "HeaderDoneText";

        tsk.HeaderText = JSON.JsonEncode(head);
        tsk.HeaderDoneText = JSON.JsonEncode(headD);
        tsk.InsertState(roadsCount, JSON.JsonEncode(state), "GUI/task/udobit");
        tsk.title = taskID + "TitleText";
        tsk.titleDone = tsk.title;

        tsk.baseStationId = cityIds[0];
        tsk.stationId = cityIds[cityIds.Count - 1];
        if(roadsCount > 1) {
            tsk.decorId = cityIds[1];
        }
        if(roadsCount > 2) {
            tsk.specificValue = cityIds[2];
        }
        if(roadsCount > 3) {
            tsk.specificValue_2 = cityIds[3];
        }
        ESDebug.Log("second station = " + tsk.decorId + " : third station = " + tsk.specificValue + " : fourth station = " + tsk.specificValue_2 + " : fifth station = " + tsk.specificValue_3);
		
        Quests.SetLastCharacterCity(tsk.stationId);

        QuestInitalizer.InsertStates(tsk);
		OnTaskCreated(tsk);

		return tsk;
	}

	/// <summary>
	/// Asks for a route with no start city (false and -1). It stores stops only up to the third
	/// city: decorId gets the second, and specificValue the third when there are more than two
	/// roads.
	/// </summary>
	public static Task GetSpecialTransportationTask() {
		string freeId = GetFreeId();
		if(string.IsNullOrEmpty(freeId)) {
			ESDebug.LogWarning("QuestCreator : Unable to generate quest id");
			return null;
		}

        if(!CanAddTransportationQuests()) {
            return null;
        }

        List<Station> cities = GameInfo.GetRandomLongestRoadSequence(4, false, -1, false);

		if(cities == null) {
			ESDebug.LogError("Unable to get cities for Transport Task");
			return null;
		}

		int roadsCount = cities.Count - 1;
		ESDebug.Log("roadsCount = " + roadsCount);
		
		List<int> cityIds = new List<int>();
		foreach(Station st in cities) {
            cityIds.Add(st.idOnServer);
		}

		if(cityIds.Count < 2) {
			ESDebug.LogError("Unable to get stations for Transport Task");
			return null;
		}
		
		Station station1 = AllStationsInfo.getStation(cityIds[0]);
		Station station2 = AllStationsInfo.getStation(cityIds[cityIds.Count - 1]);
		ESDebug.Log("s1 = " + cityIds[0] + " : st2 = " + cityIds[cityIds.Count - 1]);
		string taskID = "TransportationQuest";

        Task tsk = new Task(freeId, 1, 0, 0, 0, "SpecialCargo");
        tsk.ResetStates();

		tsk.IsDaily = true;
		tsk.DailyId = taskID; 

        Hashtable state = new Hashtable();
        ArrayList paramsState = new ArrayList();

        if(roadsCount > 1) {
            state["string"] = taskID + "Tutor_0";
            paramsState.Add(roadsCount);

            state["parametrs"] = paramsState;
        } else {
            state["string"] = taskID + "Tutor_0_One";
        }

        Hashtable head = new Hashtable();
        ArrayList paramsHead = new ArrayList();
        head["string"] = taskID + "HeaderText";
        paramsHead.Add(station1.getName());
        paramsHead.Add(station2.getName());
        head["parametrs"] = paramsHead;

        Hashtable headD = new Hashtable();
        headD["string"] = taskID + "HeaderDoneText";

        tsk.HeaderText = JSON.JsonEncode(head);
        tsk.HeaderDoneText = JSON.JsonEncode(headD);
        tsk.InsertState(roadsCount, JSON.JsonEncode(state), "GUI/task/udobit");
        tsk.title = taskID + "TitleText";
        tsk.titleDone = tsk.title;

        tsk.baseStationId = cityIds[0];
        tsk.stationId = cityIds[cityIds.Count - 1];
        if(roadsCount > 1) {
            tsk.decorId = cityIds[1];
            if(roadsCount > 2) {
                tsk.specificValue = cityIds[2];
            }
        }

        ESDebug.Log("second station = " + tsk.decorId + " : third station = " + tsk.specificValue);
        
        QuestInitalizer.InsertStates(tsk);
		OnTaskCreated(tsk);

		return tsk;
	}

    /// <summary>
    /// Chooses among the rails GameInfo returns for the first locked rail: lowest level first, then
    /// the lowest station1.mapId + station2.mapId, then a random pick among ties. A first locked
    /// rail below 1 aborts.
    /// </summary>
    public static Task GetUpgradeSpecificRoadTask() {
        string freeId = GetFreeId();
        if(string.IsNullOrEmpty(freeId)) {
            ESDebug.LogWarning("QuestCreator : Unable to generate quest id");
            return null;
        }

        int railId = RailwayInfo.GetFirstLockedRail();
        if(railId < 1) {
            return null;
        }
        List<RailWay> railways = GameInfo.GetRailwaysForBuild(railId);

        if(railways.Count == 0) {
            return null;
        }

        int lowestValue = railways[0].level;
        for(int i = 0; i < railways.Count; i++) {
            if(railways[i].level < lowestValue) {
                lowestValue = railways[i].level;
            }
        }

        List<RailWay> railways1 = new List<RailWay>();

        for(int i = 0; i < railways.Count; i++) {
            if(lowestValue == railways[i].level) {
                railways1.Add(railways[i]);
            }
        }

        if(railways1.Count == 0) {
            return null;
        }

        // Example: levels 2, 1 and 1 keep the last two; if their mapId sums are 5 and 3, only the
        // rail with sum 3 stays.
        int lowestPosValue = railways1[0].station1.mapId + railways1[0].station2.mapId;
        for (int i = 0; i < railways1.Count; i++) {
            if (railways1[i].station1.mapId + railways1[i].station2.mapId < lowestPosValue) {
                lowestPosValue = railways1[i].station1.mapId + railways1[i].station2.mapId;
            }
        }

        List<RailWay> railways2 = new List<RailWay>();

        for (int i = 0; i < railways1.Count; i++) {
            if (railways1[i].station1.mapId + railways1[i].station2.mapId == lowestPosValue) {
                railways2.Add(railways1[i]);
            }
        }

        if(railways2.Count == 0) {
            return null;
        }

        // Range with int arguments excludes the upper bound, so every index in the list can be
        // picked.
        RailWay rwToUpgrade = railways2[UnityEngine.Random.Range(0, railways2.Count)];

        string taskID = "upgradeRoadQuest";
        Task tsk = new Task(freeId, 1, 0, 0, 0, "GUI/task/improve");
        tsk.IsDaily = true;
        tsk.DailyId = taskID;

        string type = string.Empty;
        // Header suffix from the two ends: both cities give _c_c, station then city _s_c, city
        // then station _c_s; two non-city ends give no suffix.
        if(rwToUpgrade.station1.isCity && rwToUpgrade.station2.isCity) {
            type = "_c_c";
        } else if(!rwToUpgrade.station1.isCity && rwToUpgrade.station2.isCity) {
            type = "_s_c";
        } else if(rwToUpgrade.station1.isCity && !rwToUpgrade.station2.isCity) {
            type = "_c_s";
        }

        Hashtable state = new Hashtable();
        state["string"] = taskID + "Tutor_0";

        Hashtable head = new Hashtable();
        ArrayList headParams = new ArrayList();
        head["string"] = taskID + "HeaderText" + type;
        headParams.Add(rwToUpgrade.station1.getName());
        headParams.Add(rwToUpgrade.station2.getName());
        head["parametrs"] = headParams;

        Hashtable headD = new Hashtable();
        headD["string"] = taskID + "HeaderDoneText";

        tsk.HeaderText = JSON.JsonEncode(head);
        tsk.HeaderDoneText = JSON.JsonEncode(headD);
        tsk.stateText[0] = JSON.JsonEncode(state);
        tsk.title = taskID + "TitleText";
        tsk.titleDone = tsk.title;
        tsk.objName = rwToUpgrade.name;

        // stationId is station2 when station1 is a city, otherwise station1, so two city ends give
        // station2.
        tsk.stationId = (rwToUpgrade.station1.isCity) ? rwToUpgrade.station2.idOnServer : rwToUpgrade.station1.idOnServer;

        QuestInitalizer.InsertStates(tsk);
        OnTaskCreated(tsk);

        return tsk;
    }

    /// <summary>
    /// Picks any rail GameInfo offers for argument 1 at random. Step 0 builds it and step 1 puts a
    /// train on it; InsertStates prices the skips from GetRoadAutoBuildPrice and at 2 gold.
    /// </summary>
    public static Task GetBuildSpecificRoadTask() {
        string freeId = GetFreeId();
        if(string.IsNullOrEmpty(freeId)) {
            ESDebug.LogWarning("QuestCreator : Unable to generate quest id");
            return null;
        }

        List<RailWay> railways = GameInfo.GetRailwaysForBuild(1);

        if(railways.Count == 0) {
            return null;
        }

        RailWay rwToUpgrade = railways[UnityEngine.Random.Range(0, railways.Count)];

        string taskID = "buildRoadQuest";
        Task tsk = new Task(freeId, 1, 0, 0, 0, "GUI/task/rails_panel");
        tsk.ResetStates();
        tsk.IsDaily = true;
        tsk.DailyId = taskID;

        string type = string.Empty;
        if(rwToUpgrade.station1.isCity && rwToUpgrade.station2.isCity) {
            type = "_c_c";
        } else if(!rwToUpgrade.station1.isCity && rwToUpgrade.station2.isCity) {
            type = "_s_c";
        } else if(rwToUpgrade.station1.isCity && !rwToUpgrade.station2.isCity) {
            type = "_c_s";
        }

        Hashtable state = new Hashtable();
        state["string"] = taskID + "Tutor_0";

        Hashtable stateB = new Hashtable();
        stateB["string"] = taskID + "Tutor_1";

        Hashtable head = new Hashtable();
        ArrayList headParams = new ArrayList();
        head["string"] = taskID + "HeaderText" + type;
        headParams.Add(rwToUpgrade.station1.getName());
        headParams.Add(rwToUpgrade.station2.getName());
        head["parametrs"] = headParams;

        Hashtable headD = new Hashtable();
        headD["string"] = taskID + "HeaderDoneText";
        tsk.HeaderText = JSON.JsonEncode(head);
        tsk.HeaderDoneText = JSON.JsonEncode(headD);
        tsk.InsertState(1, JSON.JsonEncode(state), "GUI/task/udobit");
        tsk.InsertState(1, JSON.JsonEncode(stateB), "GUI/task/ikparavoz");
        tsk.title = taskID + "TitleText";
        tsk.titleDone = tsk.title;
        tsk.objName = rwToUpgrade.name;
        
        tsk.stationId = (rwToUpgrade.station1.isCity) ? rwToUpgrade.station2.idOnServer : rwToUpgrade.station1.idOnServer;

        QuestInitalizer.InsertStates(tsk);
        OnTaskCreated(tsk);

        return tsk;
    }

    /// <summary>
    /// Same two-step layout as the build task, for a rail GameInfo offers to connect a station.
    /// </summary>
    public static Task GetConnectSpecificStation() {
        string freeId = GetFreeId();
        if(string.IsNullOrEmpty(freeId)) {
            ESDebug.LogWarning("QuestCreator : Unable to generate quest id");
            return null;
        }

        List<RailWay> railways = GameInfo.GetRailwaysForConnectSpecificStation();

        if(railways.Count == 0) {
            return null;
        }

        RailWay rwToUpgrade = railways[UnityEngine.Random.Range(0, railways.Count)];

        string taskID = "connectStationQuest";
        Task tsk = new Task(freeId, 1, 0, 0, 0, "GUI/task/udobit");
        tsk.ResetStates();
        tsk.IsDaily = true;
        tsk.DailyId = taskID;

        string type = string.Empty;
        if(rwToUpgrade.station1.isCity && rwToUpgrade.station2.isCity) {
            type = "_c_c";
        } else if(!rwToUpgrade.station1.isCity && rwToUpgrade.station2.isCity) {
            type = "_s_c";
        } else if(rwToUpgrade.station1.isCity && !rwToUpgrade.station2.isCity) {
            type = "_c_s";
        }

        Hashtable state = new Hashtable();
        state["string"] = taskID + "Tutor_0";

        Hashtable stateB = new Hashtable();
        stateB["string"] = taskID + "Tutor_0";

        Hashtable head = new Hashtable();
        ArrayList headParams = new ArrayList();
        head["string"] = taskID + "HeaderText" + type;
        headParams.Add(rwToUpgrade.station1.getName());
        headParams.Add(rwToUpgrade.station2.getName());
        head["parametrs"] = headParams;

        Hashtable headD = new Hashtable();
        headD["string"] = taskID + "HeaderDoneText";

        tsk.InsertState(1, JSON.JsonEncode(state), "GUI/task/udobit");
        tsk.InsertState(1, JSON.JsonEncode(stateB), "GUI/task/ikparavoz");
        tsk.HeaderText = JSON.JsonEncode(head);
        tsk.HeaderDoneText = JSON.JsonEncode(headD);
        tsk.title = taskID + "TitleText";
        tsk.titleDone = tsk.title;
        tsk.objName = rwToUpgrade.name;

        // stationId is station1 if it is not connected yet, otherwise station2.
        tsk.stationId = !rwToUpgrade.station1.isConnected ? rwToUpgrade.station1.idOnServer : rwToUpgrade.station2.idOnServer;

        QuestInitalizer.InsertStates(tsk);
        OnTaskCreated(tsk);

        return tsk;
    }

    /// <summary>
    /// Builds a train purchase task for the last unlocked train.
    /// </summary>
    public static Task GetBuyTrainsTask() {
        string freeId = GetFreeId();
        if(string.IsNullOrEmpty(freeId)) {
            ESDebug.LogWarning("QuestCreator : Unable to generate quest id");
            return null;
        }

        List<RailWay> railways = new List<RailWay>();
        railways = GameInfo.GetAllRailways();

        // Rails whose TrainId is below the last unlocked train are counted; with none the task is
        // dropped.
        int maxTrainId = RailwayInfo.GetLastUnlockedTrain();
        int unlockedCount = 0;
        for(int i = 0; i < railways.Count; i++) {            
            if(railways[i].TrainId < maxTrainId) {
                unlockedCount++;
            }
        }

        if(unlockedCount == 0) {
            return null;
        }

        string cogitone = "\'";
        if(Initializer.locale == "ru") {
            cogitone = "\"";
        }

        string taskID = "buyTrainsQuest";
        // The goal is 3 + level / 10 with integer division: level 25 gives 5, which InsertStates
        // also uses as the BuyTrains skip cost.
        int valToCompleteRes = 3 + Core.getLevel()/10;

        Task tsk = new Task(freeId, valToCompleteRes, 0, 0, 0, "GUI/task/ikparavoz");
        tsk.IsDaily = true;
        tsk.DailyId = taskID;

        Hashtable state = new Hashtable();
        state["string"] = taskID + "Tutor_0";

        Hashtable head = new Hashtable();
        ArrayList headParams = new ArrayList();
        head["string"] = taskID + "HeaderText";
        headParams.Add(valToCompleteRes);
        headParams.Add("train" + maxTrainId + "Title");
        head["parametrs"] = headParams;

        Hashtable headD = new Hashtable();
        headD["string"] = taskID + "HeaderDoneText";

        tsk.HeaderText = JSON.JsonEncode(head);
        tsk.HeaderDoneText = JSON.JsonEncode(headD);
        tsk.stateText[0] = JSON.JsonEncode(state);
        tsk.title = taskID + "TitleText";
        tsk.titleDone = tsk.title;
        // The first step's picture is replaced by the train picture, and decorId keeps the train
        // id.
        tsk.pics[0] = "GUI/trains/parr" + maxTrainId;
        tsk.decorId = maxTrainId;

        QuestInitalizer.InsertStates(tsk);
        OnTaskCreated(tsk);

        return tsk;
    }

    /// <summary>
    /// Builds a task for a social network login that is still missing, using the login state
    /// MainSocialController reports.
    /// </summary>
    public static Task GetSocialNetworksActionsTask() {
        string freeId = GetFreeId();

        if(string.IsNullOrEmpty(freeId)) {
            ESDebug.LogWarning("QuestCreator : Unable to generate quest id");
            return null;
        }

        // The three skip counters are reset to 0 first, even when null is returned below.
        PlayerPrefs.SetInt("TWQuestSkipped", 0);
        PlayerPrefs.SetInt("FBQuestSkipped", 0);
        PlayerPrefs.SetInt("VKQuestSkipped", 0);
        
        bool isFacebookLoggedIn = MainSocialController.IsFacebookLoggedIn();
        bool isTwitterLoggedIn = MainSocialController.IsTwitterLoggedIn();
        // VK counts as logged out only when VK should be used and no token is available.
        bool isVkLoggedOut = MainSocialController.ShouldUseVkontakte() && !MainSocialController.IsVkTokenAvailable();

        // Priority: without a Facebook login the picture number is 97, else without a Twitter
        // login 98, else a VK logout gives 99.
        int quest = 97;
        if(!isFacebookLoggedIn) {
            quest = 97;
        } else if(!isTwitterLoggedIn) {
            quest = 98;
        } else if(isVkLoggedOut) {
            quest = 99;
        }

        string pic = "decor_" + quest;

        Task tsk = new Task(freeId, 1, 0, 0, 0, pic);
        string taskID = "SocialQuest";
        tsk.IsDaily = true;
        tsk.DailyId = taskID;
        tsk.title = "SocialQuest_Title";
        // Each missing login also sets its own flag: specificValue_2 for Facebook, specificValue_3
        // for Twitter and specificValue for VK.
        if(!isFacebookLoggedIn) {
            tsk.specificValue_2 = 1;
        }
        if(!isTwitterLoggedIn) {
            tsk.specificValue_3 = 1;
        }
        if(isVkLoggedOut) {
            tsk.specificValue = 1;
        }

        // The check comes after the task is filled in; InsertStates gives SocialQuest isAction and
        // hasTimer.
        if(isFacebookLoggedIn && isTwitterLoggedIn && !isVkLoggedOut) {
            return null;
        }

        QuestInitalizer.InsertStates(tsk);
        OnTaskCreated(tsk);

        return tsk;
    }

    /// <summary>
    /// Opens a one-day discount window of 86400 anchored at the first call, stored under
    /// LastBlackFridayStarQuest. Stored time T: a call at T + 1000 returns start T and finish T +
    /// 86400, and a call at T + 90000 returns null for as long as the key exists.
    /// </summary>
    public static Task GetBlackFridayTask() {
        float at = (float)Core.getServerTime();
        float bt = (float)Core.getServerTime() + 86400;
        if(PlayerPrefs.HasKey("LastBlackFridayStarQuest")) {
            if(Core.getServerTime() - PlayerPrefs.GetFloat("LastBlackFridayStarQuest") < 86400) {
                at = PlayerPrefs.GetFloat("LastBlackFridayStarQuest");
                bt = at + 86400;
            } else {
                return null;
            }
        } else {
            PlayerPrefs.SetFloat("LastBlackFridayStarQuest", (float)Core.getServerTime());
        }

        string freeId = GetFreeId();

        // IsDaily is false, and BlackFriday has no branch in InsertStates, so only the timer and
        // discount fields set here drive it.
        Task tsk = new Task(freeId, 1, 0, 0, 0, "act_money");
        tsk.isAction = false;
        tsk.isDiscountActive = true;
        tsk.IsDaily = false;
        tsk.DailyId = "BlackFriday";


        Hashtable head = new Hashtable();
        head["string"] = "BlackFridaySale";

        Hashtable headD = new Hashtable();
        headD["string"] = "BlackFridaySale";

        tsk.HeaderText = JSON.JsonEncode(head);
        tsk.HeaderDoneText = JSON.JsonEncode(headD);
        tsk.title = "BlackFridaySale_Title";
        tsk.titleDone = tsk.title;
        tsk.hasTimer = true;
        tsk.start = at;
        tsk.finish = bt;

        QuestInitalizer.InsertStates(tsk);
        OnTaskCreated(tsk);

        return tsk;
    }

    /// <summary>
    /// Needs level 7 or more. A window of 3600 starts at the first call: within 3600 of the stored
    /// time the same window is returned, between 3600 and 86400 null, and after 86400 a new window
    /// starts now. Stored T: T + 1000 gives T to T + 3600, T + 5000 null, T + 90000 a new window.
    /// </summary>
    public static Task GetSherifStarTask() {
        string freeId = GetFreeId();
        if(string.IsNullOrEmpty(freeId) || Core.getLevel() < 7) {
            ESDebug.LogWarning("QuestCreator : Unable to generate quest id");
            return null;
        }

        float at = (float)Core.getServerTime();
        float bt = (float)Core.getServerTime() + 3600;
        if(PlayerPrefs.HasKey("LastCreateSherifStarQuest")) {
            if(Core.getServerTime() - PlayerPrefs.GetFloat("LastCreateSherifStarQuest") < 3600) {
                at = PlayerPrefs.GetFloat("LastCreateSherifStarQuest");
                bt = at + 3600;
            } else {
                if(Core.getServerTime() - PlayerPrefs.GetFloat("LastCreateSherifStarQuest") < 86400) {
                    return null;
                }
                PlayerPrefs.SetFloat("LastCreateSherifStarQuest", (float)Core.getServerTime());
            }
        } else {
            PlayerPrefs.SetFloat("LastCreateSherifStarQuest", (float)Core.getServerTime());
        }

        string taskID = "SherifStarQuest";

        Task tsk = new Task(freeId, 1, 0, 0, 0, "sherif");
        // The buy action is added here because InsertStates has no SherifStarQuest branch.
        tsk.AddGameAction(0, TaskController.BUY_SHERIF_STAR, new object[] { });
        tsk.IsDaily = true;
        tsk.DailyId = taskID;
        tsk.hasTimer = true;
        tsk.start = at;
        tsk.finish = bt;

        Hashtable head = new Hashtable();
        head["string"] = "shriffStarBuyText";

        Hashtable headD = new Hashtable();
        headD["string"] = "shriffStarBuyText";

        tsk.HeaderText = JSON.JsonEncode(head);
        tsk.HeaderDoneText = JSON.JsonEncode(headD);
        tsk.title = "shriffStarBuyTitle";
        tsk.titleDone = tsk.title;

        QuestInitalizer.InsertStates(tsk);
        OnTaskCreated(tsk);

        return tsk;
    }

    #region QuestInit
    /// <summary>
    /// Attaches per-step game actions, skip costs and drawing flags according to DailyId. The step
    /// index passed to AddGameAction and AddSkipAction is zero-based and must match the steps the
    /// builder created. An id with no branch, such as ScenarioQuest or BlackFriday, gets only the
    /// titleDone copy.
    /// </summary>
    public static void InsertStates(Task tsk) {
        // Each task leaves here with titleDone equal to title, whatever the builder set before.
        tsk.titleDone = tsk.title;

        if(tsk.DailyId == "unlockMap") {
            tsk.AddGameAction(0, TaskController.OPEN_MAP, new object[] { });
            int mapId = GameInfo.GetFirstLockedTerritoryId();
            // Reads the shop's map table keyed by the territory id as a string; its "votes" string
            // becomes the gold skip cost.
            Hashtable terInf = (Hashtable)((Hashtable)Core.getShopItems("map"))[string.Empty + mapId];
            int maxSkip = Convert.ToInt32((string)terInf["votes"]);
            tsk.AddSkipAction(0, new QuestSkipper(SkipType.UnlockTerritory, maxSkip, true));
        } else if(tsk.DailyId == "launchContract") {
            tsk.AddGameAction(0, TaskController.SELL_RESOURCE, new object[] { tsk.stationId, tsk.specificValue });
            tsk.stateIndexToRenderSpecialContract = 0;
            // Sets a global TaskController flag as well as the task's render index.
            TaskController.canSeeSpecialContracts = 1;
            tsk.AddSkipAction(0, new QuestSkipper(SkipType.LaunchContract, 1, true));
        } else if(tsk.DailyId == "SellExpressResources") {
            tsk.AddGameAction(0, TaskController.SELL_RESOURCE, new object[] { tsk.stationId, tsk.specificValue });
            tsk.AddGameAction(1, TaskController.CLEAR_CITY, new object[] { tsk.stationId, tsk.specificValue });
            tsk.stateIndexToRenderSpecialContract = 0;
            tsk.stateIndexToRenderResource = 1;
            // Both SellExpressResources steps have actions, but the skip costing 2 gold is on step
            // 0 only.
            tsk.AddSkipAction(0, new QuestSkipper(SkipType.Skip, 2, true));
        } else if(tsk.DailyId == "sellSpecificResource") {
            tsk.AddGameAction(0, TaskController.CLEAR_CITY, new object[] { tsk.stationId, tsk.specificValue });
            tsk.AddSkipAction(0, new QuestSkipper(SkipType.SellResource, 2, true));
        } else if(tsk.DailyId == "unlockGoods") {
            tsk.AddGameAction(0, TaskController.OPEN_FACTORY_SELL_RESOURCE, new object[] { tsk.stationId, tsk.specificValue });
            Station stationUnlock = AllStationsInfo.getStation(tsk.stationId);
            if(stationUnlock != null) {
                // The skip cost comes from the station's upgrade table, keyed by station id and
                // then by the index of the first locked resource; with no locked resource (-1) no
                // skip is added.
                Hashtable st_upgr = (Hashtable)((Hashtable)Core.getShopItems("stat_upgr"))[stationUnlock.idOnServer.ToString()];

                int val = stationUnlock.GetFirstLockedResourceIndex();
                if(val != -1) {
                    Hashtable hs = (Hashtable)st_upgr[val.ToString()];
                    tsk.AddSkipAction(0, new QuestSkipper(SkipType.GoodsUnlock, Convert.ToInt32((string)hs["votes"]), true));
                }
            }
        } else if(tsk.DailyId == "SocialQuest") {
            tsk.isAction = true;
            tsk.hasTimer = true;
        } else if(tsk.DailyId == "connectStations") {
            tsk.AddGameAction(0, TaskController.BUILD_NEW_ROAD, new object[] { });
            // stationId is overwritten with 2 here, whatever the builder set.
            tsk.stationId = 2;
            tsk.stateIndexToRenderStation = 0;
            tsk.needSpecialDrawing = true;
            tsk.needSpecialDrawingForStation = true;
        } else if(tsk.DailyId == "fullyImproveCity") {
            tsk.AddGameAction(0, TaskController.UPGRADE_CITY, new object[] { tsk.stationId });
            tsk.stateIndexToRenderStation = 0;
            tsk.needSpecialDrawing = true;
            tsk.needSpecialDrawingForStation = true;
            Station city = AllStationsInfo.getStation(tsk.stationId);
            if(city != null) {
                // A cost of 0 or less adds no skip.
                int val = city.GetFullUpgradeGoldCost();
                if(val > 0) {
                    tsk.AddSkipAction(0, new QuestSkipper(SkipType.FullCityUpgrade, val, true));
                }
            }
        } else if(tsk.DailyId == "fullyImproveFabric") {
            tsk.AddGameAction(0, TaskController.UPGRADE_FACTORY, new object[] { tsk.stationId });
            tsk.stateIndexToRenderStation = 0;
            tsk.needSpecialDrawing = true;
            tsk.needSpecialDrawingForStation = true;
            Station city = AllStationsInfo.getStation(tsk.stationId);
            if(city != null) {
                int val = city.GetFullUpgradeGoldCost();
                if(val > 0) {
                    tsk.AddSkipAction(0, new QuestSkipper(SkipType.FullFabricUpgrade, val, true));
                }
            }
        } else if(tsk.DailyId == "decorationSet") {
            tsk.AddGameAction(0, TaskController.SET_DECORATION, new object[] { tsk.decorId });
            tsk.stateIndexToRenderDecoration = 0;
            tsk.needSpecialDrawing = true;
            tsk.needSpecialDrawingForDecoration = true;
            tsk.AddSkipAction(0, new QuestSkipper(SkipType.BuyDecor, 1, true));
        } else if(tsk.DailyId == "unlockRails") {
            if(RailwayInfo.GetFirstLockedRail() != -1) {
                tsk.AddGameAction(0, TaskController.OPEN_ROADS, new object[] { });
                ArrayList rails = (ArrayList)Core.getShopInfo()["rails"];
                // Rail prices are a zero-based list, so the entry read is the one at the first
                // locked position; its "unlock" string is the gold cost.
                int gotRailForPos = RailwayInfo.GetFirstLockedRail() + 1;
                Hashtable railState = (Hashtable)rails[gotRailForPos - 1];
                int goldToPay = Convert.ToInt32((string)railState["unlock"]);
                tsk.AddSkipAction(0, new QuestSkipper(SkipType.UnlockRoad, goldToPay, true));
            }
        } else if(tsk.DailyId == "unlockTrain") {
            if(RailwayInfo.GetFirstLockedTrain() != -1) {
                tsk.AddGameAction(0, TaskController.OPEN_TRAIN, new object[] { });
                int gotTrainForPos = RailwayInfo.GetFirstLockedTrain() + 1;
                ArrayList trains = (ArrayList)Core.getShopInfo()["trains"];

                // The train price is read only when the list has an entry at the zero-based
                // position.
                if(trains.Count > gotTrainForPos - 1 && gotTrainForPos > 0) {
                    Hashtable trainState = (Hashtable)trains[gotTrainForPos - 1];
                    int goldToPay = Convert.ToInt32((string)trainState["unlock"]);
                    tsk.AddSkipAction(0, new QuestSkipper(SkipType.UnlockTrain, goldToPay, true));
                }
            }

        } else if(tsk.DailyId == "improveObject") {
            StationBuilding building = new StationBuilding();
            building.SetParams(tsk.stationId, tsk.buildType);
            tsk.AddGameAction(0, TaskController.UPGRADE_ACADEMY, new object[] { building });
            Station station = AllStationsInfo.getStation(tsk.stationId);
            if(station != null) {
                // A cost that is not in gold is replaced by a 2-gold skip; a gold cost is used as
                // it is.
                Coins cs = station.GetBuildingCost(tsk.buildType);

                if(!cs.IsGold) {
                    cs.IsGold = true;
                    cs.Amount = 2;
                }
                tsk.AddSkipAction(0, new QuestSkipper(SkipType.CityUpgrade, cs.Amount, cs.IsGold));
            }
        } else if(tsk.DailyId == "sendAirshipTask") {
            tsk.AddGameAction(0, TaskController.OPEN_STATION_FOR_AIRSHIP, new object[] { tsk.stationId });
            tsk.AddGameAction(1, TaskController.OPEN_STATION_FOR_AIRSHIP, new object[] { tsk.stationId });
        } else if(tsk.DailyId == "catchBirds") {
            // Before birds are introduced, step 0 opens the quest instead of offering a skip.
            if(!QuestCreator.birdsIntroduced) {
                tsk.AddGameAction(0, TaskController.OPEN_QUEST, new object[] { });
            } else {
                tsk.AddSkipAction(0, new QuestSkipper(SkipType.CatchBirds, 1, true));
            }
        } else if(tsk.DailyId == "collectBagsQuest") {
            tsk.AddGameAction(0, TaskController.REALLY_OPEN_MAP, new object[] { });
            tsk.AddGameAction(1, TaskController.REALLY_OPEN_MAP, new object[] { });
            tsk.isFreeSteps = true;
            tsk.AddSkipAction(0, new QuestSkipper(SkipType.Skip, 2, true));
        } else if(tsk.DailyId == "DailySpesialQuest") {
            tsk.isFreeSteps = true;
            // objName and objName_2 hold the JSON id arrays from GetDailySpesialQuestTask, and
            // each listed station has its flags cleared again.
            ArrayList objs = JSON.JsonDecode(tsk.objName) as ArrayList;
            if(objs != null) {
                for(int i = 0; i < objs.Count; i++) {
                    Station my_station = AllStationsInfo.getStation(int.Parse(objs[i].ToString()));
                    my_station.isClearOrStart = false;
                    my_station.isClearOrStartLast = false;
                }
            }

            ArrayList objs_2 = JSON.JsonDecode(tsk.objName_2) as ArrayList;
            if(objs_2 != null) {
                for(int i = 0; i < objs_2.Count; i++) {
                    Station my_station = AllStationsInfo.getStation(int.Parse(objs_2[i].ToString()));
                    my_station.isClearOrStart = false;
                    my_station.isClearOrStartLast = false;
                }
            }

            // Actions are attached by reading each step's JSON key, since the optional steps vary
            // in number and order. Every stateText entry must decode to a table with a "string"
            // key.
            for(int i = 0; i < tsk.stateText.Count; i++) {
                Hashtable hashTut = JSON.JsonDecode(tsk.stateText[i]) as Hashtable;
                if(hashTut["string"] as string == "fallenTreeQuestTutor_0" || hashTut["string"] as string == "banditsQuestTutor_0") {
                    tsk.AddGameAction(i, TaskController.INVOKE_QUEST, new object[] { tsk.objName_3 });
                }

                if(hashTut["string"] as string == "DailySpesialQuestTutor_2" || hashTut["string"] as string == "DailySpesialQuestTutor_3") {
                    tsk.AddGameAction(i, TaskController.REALLY_OPEN_MAP, new object[] { });
                }
                if(hashTut["string"] as string == "useBoostsQuestTutor_0") {
                    tsk.AddGameAction(i, TaskController.INVOKE_BOOST_QUEST, new object[] { tsk.objName_3 });
                }

                // The city and fabric steps point UPGRADE_CITY or UPGRADE_FACTORY at the first
                // listed id; an empty list falls back to UPGRADE_CITY with the argument 2.
                if(objs != null && hashTut["string"] as string == "DailySpesialQuestTutor_0") {
                    if(objs.Count != 0) {
                        tsk.AddGameAction(i, TaskController.UPGRADE_CITY, new object[] { int.Parse(objs[0].ToString()) });
                    } else {
                        tsk.AddGameAction(i, TaskController.UPGRADE_CITY, new object[] { 2 });
                    }
                }

                if(objs_2 != null && hashTut["string"] as string == "DailySpesialQuestTutor_1") {
                    if(objs_2.Count != 0) {
                        tsk.AddGameAction(i, TaskController.UPGRADE_FACTORY, new object[] { int.Parse(objs_2[0].ToString()) });
                    } else {
                        tsk.AddGameAction(i, TaskController.UPGRADE_CITY, new object[] { 2 });
                    }
                }

                if(hashTut["string"] as string == "catchBirdStateText") {
                    tsk.AddGameAction(i, TaskController.TEST_BIRD_CATCHING, new object[] { });
                }
            }
        } else if(tsk.DailyId == "fillProfileQuest") {
            tsk.isFreeSteps = true;
        } else if(tsk.DailyId == "useBoostsQuest") {
            tsk.AddGameAction(0, TaskController.INVOKE_BOOST_QUEST, new object[] { tsk.objName });
            tsk.AddSkipAction(0, new QuestSkipper(SkipType.BuyUseBoost, 1, true));
        } else if(tsk.DailyId == "GroundhogDayQuest") {
            tsk.AddGameAction(0, TaskController.INVOKE_BOOST_QUEST, new object[] { tsk.objName });
            tsk.AddGameAction(1, TaskController.SEND_MESSAGE, new object[] { string.Empty });
        } else if(tsk.DailyId == "upgradeRoadQuest") {
            tsk.AddGameAction(0, TaskController.OPEN_RAILROAD_SETTINGS, new object[] { tsk.objName });
            tsk.stateIndexToRenderStation = 0;
            tsk.needSpecialDrawing = true;
            int val = GameInfo.GetRoadAutoBuildPrice(tsk.objName);
            tsk.AddSkipAction(0, new QuestSkipper(SkipType.RoadUpgrade, val, true));
        } else if(tsk.DailyId == "buildRoadQuest") {
            tsk.AddGameAction(0, TaskController.OPEN_RAILROAD_SETTINGS, new object[] { tsk.objName });
            tsk.AddGameAction(1, TaskController.TRACK_CLICKED, new object[] { tsk.objName });
            tsk.stateIndexToRenderStation = 0;
            tsk.needSpecialDrawing = true;
            int val = GameInfo.GetRoadAutoBuildPrice(tsk.objName);
            tsk.AddSkipAction(0, new QuestSkipper(SkipType.RoadBuild, val, true));
            tsk.AddSkipAction(1, new QuestSkipper(SkipType.BuyAndPutTrain, 2, true));
        } else if(tsk.DailyId == "connectStationQuest") {
            tsk.AddGameAction(0, TaskController.OPEN_RAILROAD_SETTINGS, new object[] { tsk.objName });
            tsk.AddGameAction(1, TaskController.TRACK_CLICKED, new object[] { tsk.objName });
            tsk.stateIndexToRenderStation = 0;
            tsk.needSpecialDrawing = true;
            int val = GameInfo.GetRoadAutoBuildPrice(tsk.objName);
            tsk.AddSkipAction(0, new QuestSkipper(SkipType.RoadBuild, val, true));
            tsk.AddSkipAction(1, new QuestSkipper(SkipType.BuyAndPutTrain, 2, true));
        } else if(tsk.DailyId == "buyTrainsQuest") {
            tsk.AddGameAction(0, TaskController.TRACK_CLICKED, new object[] { });
            // The skip cost equals the purchase target, so 5 trains cost 5 gold.
            tsk.AddSkipAction(0, new QuestSkipper(SkipType.BuyTrains, tsk.valToComplete, true));
        } else if(tsk.DailyId == "banditsQuest") {
            tsk.AddGameAction(0, TaskController.INVOKE_QUEST, new object[] { tsk.objName });
        } else if(tsk.DailyId == "fallenTreeQuest") {
            tsk.AddGameAction(0, TaskController.INVOKE_QUEST, new object[] { tsk.objName });
        } else if(tsk.DailyId == "trollQuest") {
            tsk.AddGameAction(0, TaskController.INVOKE_QUEST, new object[] { tsk.objName });
        } else if(tsk.DailyId == "buyGoldQuest") {
            tsk.AddGameAction(0, TaskController.BUY_GOLD, new object[] { "buyGoldQuest" });
        } else if(tsk.DailyId == "TransportationQuest") {
            // Every move quest passes the task itself to OPEN_TRANSPORTATION and renders the
            // station on step 0.
            tsk.AddGameAction(0, TaskController.OPEN_TRANSPORTATION, new object[] { tsk });
            tsk.stateIndexToRenderStation = 0;
        } else if(tsk.DailyId == "old_GiftMoveQuest") {
            tsk.AddGameAction(0, TaskController.OPEN_TRANSPORTATION, new object[] { tsk });
            tsk.stateIndexToRenderStation = 0;
        } else if(tsk.DailyId == "ArtistsMoveQuest") {
            tsk.AddGameAction(0, TaskController.OPEN_TRANSPORTATION, new object[] { tsk });
            tsk.stateIndexToRenderStation = 0;
        } else if(tsk.DailyId == "ValentineMoveManQuest" || tsk.DailyId == "ValentineMoveWomanQuest") {
            tsk.AddGameAction(0, TaskController.OPEN_TRANSPORTATION, new object[] { tsk });
            tsk.stateIndexToRenderStation = 0;
        } else if(tsk.DailyId == "CharacterMoveQuest") {
            tsk.AddGameAction(0, TaskController.OPEN_TRANSPORTATION, new object[] { tsk });
            tsk.stateIndexToRenderStation = 0;
        } else if(tsk.DailyId == "VictoryQuest") {
            tsk.AddGameAction(0, TaskController.OPEN_TRANSPORTATION, new object[] { tsk });
            // Step 1 sells at the station kept in specificValue_3, with specificValue as the
            // second argument.
            tsk.AddGameAction(1, TaskController.OPEN_STATION_FOR_SELL, new object[] { tsk.specificValue_3, tsk.specificValue });
            tsk.hasSpecialBackground = true;
            tsk.needSpecialDrawing = true;
            tsk.stateIndexToRenderStation = 0;
            tsk.isFreeSteps = false;
        } else if(tsk.DailyId == "customSellSpecResource") {
            tsk.AddGameAction(0, TaskController.OPEN_STATION_FOR_SELL, new object[] { tsk.stationId, tsk.specificValue, tsk.baseStationId });
            // A second step exists only in the two-resource case; its sell action reads the second
            // resource's fields and makes the steps free.
            if(tsk.stateNum > 1) {
                tsk.AddGameAction(1, TaskController.OPEN_STATION_FOR_SELL, new object[] { tsk.specificValue_3, tsk.specificValue_2, tsk.baseStationId });
                tsk.isFreeSteps = true;
            }
            tsk.hasSpecialBackground = true;
            tsk.needSpecialDrawing = true;
            // Progress below -1 is raised to about 95 percent of the target, truncated to an int.
            for(int i = 0; i < tsk.localValsToComplete.Count; i++) {
                if(tsk.localCurrentVals[i] < -1) {
                    tsk.localCurrentVals[i] = (int)(tsk.localValsToComplete[i] * 0.95f);
                }
            }
        } else if(tsk.DailyId == "CustomSellResourceIndependenceQuest") {
            tsk.AddGameAction(0, TaskController.CLEAR_CITY, new object[] { tsk.stationId, tsk.specificValue });
            // The fixed Vector3 is passed unchanged to the train suggestion action on step 1.
            if(tsk.stateNum > 1) {
                tsk.AddGameAction(1, TaskController.OPEN_ROADS_AND_SUGGEST_TO_BUY_SPECIAL_TRAIN, new object[] { new Vector3(-0.77f, 0.8f, -4.5f) });
                tsk.isFreeSteps = true;
            }
            // Independence tasks always get a timer, a start dialog and the special background,
            // whether or not the second step exists.
            tsk.hasTimer = true;
            tsk.NeedShowDialogAtStart = true;
            tsk.hasSpecialBackground = true;
            tsk.needSpecialDrawing = true;
        } else if(tsk.DailyId == "PromoActionSellResource") {
            tsk.hasSpecialBackground = true;
            // A SellResource skip costing 3 gold, with no dependence on the loot name.
            tsk.AddGameAction(0, TaskController.OPEN_STATION_FOR_SELL, new object[] { tsk.stationId, tsk.specificValue });
            int skip = 3;
            tsk.AddSkipAction(0, new QuestSkipper(SkipType.SellResource, skip, true));
        } else if(tsk.DailyId == "PromoActionSellSpecialResource") {
            tsk.hasSpecialBackground = true;
            tsk.AddGameAction(0, TaskController.SELL_RESOURCE, new object[] { tsk.stationId, tsk.specificValue });
            tsk.AddGameAction(1, TaskController.CLEAR_CITY, new object[] { tsk.stationId, tsk.specificValue });
            tsk.stateIndexToRenderSpecialContract = 0;
            tsk.stateIndexToRenderResource = 1;
            int skip = 3; // loot1
            // "loot3" raises the cost to 10; "loot2" and any other name cost 3.
            if(tsk.objName == "loot2") {
                skip = 3;
            } else if(tsk.objName == "loot3") {
                skip = 10;
            }
            tsk.AddSkipAction(0, new QuestSkipper(SkipType.Skip, skip, true));
        }
    }
    #endregion

    /// <summary>
    /// Hands the finished task to QuestCreator; each builder calls it right after InsertStates.
    /// </summary>
    private static void OnTaskCreated(Task tsk) {
        QuestCreator.OnTaskCreated(tsk);
    }

    /// <summary>
    /// Ids come from QuestCreator; most builders treat null or empty as no id and return null.
    /// </summary>
    private static string GetFreeId() {
        return QuestCreator.GetFreeId();
    }

    /// <summary>
    /// Looks a key up through Initializer.Localize. Builders that use it store finished text in the
    /// locale active at creation instead of a JSON key table.
    /// </summary>
    private static string @_(string locId) {
        return Initializer.Localize(locId);
    }
}
