/*
 * Static factories that build Task objects for story quests, sales and holiday actions, and the
 * map quest. Most calls construct the task, and some then call ResetStates and InsertState to
 * supply their own step list. Steps are given behaviour through AddGameAction or AddAction, and
 * rendering switches are set for a station, resource, decoration or special contract. Headers and
 * step texts are formatted from localized templates with station names or decoration titles.
 * TaskDialogSignals reformats the same templates and acts on the same quest strings.
 * GetBuildRoadTask, GetPassengerTransportTask and GetUpgradeRoadTask return null when a station
 * they name is missing, so callers must check.
 */
using System;
using UnityEngine;

public class TaskInitializer
{
	#region QUESTS
	/// <summary>
	/// If the station is missing, the task is still returned, with the constructor's default header
	/// instead of a formatted one.
	/// </summary>
	public static Task GetConnectStationTask(string quest, int stationId, string railWay)
	{
		Task task = new Task(quest, 1, 600, 800, 0, "GUI/task/udobit");
		task.ResetStates();
		task.InsertState(1, Initializer.Localize("connectStation"), "GUI/task/wwwws");
		task.stationId = stationId;
		task.stateIndexToRenderStation = 0;
		task.needSpecialDrawing = true;
		// The railway string is the only argument of this game action.
		task.AddGameAction(0, 2, new object[]
		{
			railWay
		});
		Station station = AllStationsInfo.getStation(stationId);
		if (station != null)
		{
			task.HeaderText = string.Format(Initializer.Localize(task.quest), station.getName());
		}
		return task;
	}

	public static Task GetSellSpecificResourceTask(string quest, int stationId, int numToComplete, int resId)
	{
		// Zero is raised to one, so the header reads at least "1". For example, 0 becomes 1 with
		// header count "1", and 7 stays 7 with "7".
		if (numToComplete == 0)
		{
			numToComplete = 1;
		}
		float headerCount = numToComplete;
		numToComplete = (int)(numToComplete * 1f);
		// resId is passed to the constructor and also to the game action along with the station.
		Task task = new Task(quest, numToComplete, 600, 800, 0, "GUI/task/wwwws", resId);
		task.stationId = stationId;
		task.AddGameAction(0, 11, new object[]
		{
			stationId,
			resId
		});
		task.stateIndexToRenderComposition = 0;
		task.needSpecialDrawing = true;
		string countText = ((int)Math.Ceiling(headerCount)).ToString();
		task.HeaderText = string.Format(Initializer.Localize(task.quest), countText);
		return task;
	}

	/// <summary>
	/// stationId and baseStationId are kept separately. The texts name the base station, which
	/// TaskDialogSignals.OnUpdateStrings also reads when it rebuilds them.
	/// </summary>
	public static Task GetBuildRoadTask(string quest, int stationId, int baseStationId, string railWay)
	{
		Task task = new Task(quest, 1, 600, 800, 0, "GUI/task/udobit");
		task.ResetStates();
		task.InsertState(1, Initializer.Localize("connectStation"), "GUI/task/wwwws");
		task.InsertState(1, Initializer.Localize("setTrainTaskInfo"), "GUI/task/ikparavoz");
		task.stationId = stationId;
		task.baseStationId = baseStationId;
		task.needSpecialDrawing = true;
		// Both game actions carry the same railway string, at indices 0 and 1. The railway is also
		// kept in task.railWay.
		task.AddGameAction(0, 2, new object[]
		{
			railWay
		});
		task.AddGameAction(1, 4, new object[]
		{
			railWay
		});
		task.stateIndexToRenderStation = 0;
		task.railWay = railWay;
		Station station = AllStationsInfo.getStation(task.baseStationId);
		// A missing base station discards the fully built task and returns null.
		if (station == null)
		{
			return null;
		}
		task.HeaderText = string.Format(Initializer.Localize(task.quest), station.getName());
		task.stateText[0] = string.Format(Initializer.Localize(task.quest + "Tutor_0"), station.getName());
		return task;
	}

	public static Task GetUnlockGoodsTask(string quest, int stationId, int resId)
	{
		Task task = new Task(quest, 1, 600, 800, 0, "GUI/task/udobit", resId);
		task.stationId = stationId;
		task.AddGameAction(0, 12, new object[]
		{
			stationId,
			resId
		});
		task.stateIndexToRenderResource = 0;
		task.needSpecialDrawing = true;
		return task;
	}

	public static Task GetPassengerTransportTask()
	{
		// The railway "railview-2-5" joins the two stations named in the header: station 5 as {0}
		// and station 2 as {1}. stationId is 5 so that OnUpdateStrings can rebuild the same pair.
		Task task = new Task("passengerTransport", 1, 150, 400, 0, "GUI/task/udobit");
		task.ResetStates();
		task.InsertState(1, Initializer.Localize("connectStation"), "GUI/task/udobit");
		task.InsertState(1, Initializer.Localize("setTrain"), "GUI/task/ikparavoz");
		task.AddGameAction(0, 2, new object[]
		{
			"railviews/railview-2-5"
		});
		task.AddGameAction(1, 4, new object[]
		{
			"railviews/railview-2-5"
		});
		task.stationId = 5;
		task.needSpecialDrawing = true;
		task.needSpecialDrawingForStation = true;
		task.stateIndexToRenderStation = 0;
		int firstStationId = 5;
		int secondStationId = 2;
		Station firstStation = AllStationsInfo.getStation(firstStationId);
		Station secondStation = AllStationsInfo.getStation(secondStationId);
		// Returns null when either station is missing.
		if (firstStation == null || secondStation == null)
		{
			return null;
		}
		task.HeaderText = string.Format(Initializer.Localize(task.quest), firstStation.getName(), secondStation.getName());
		task.stateText[0] = string.Format(Initializer.Localize(task.quest + "Tutor_0"), firstStation.getName());
		return task;
	}

	public static Task GetImproveFabricTask()
	{
		// The button handler opens the most improved fabric or city rather than this stationId.
		Task task = new Task("improveFabric", 1, 3000, 2000, 24, "GUI/task/furniture_fab");
		task.stationId = 3;
		task.needSpecialDrawing = true;
		task.needSpecialDrawingForStation = true;
		task.stateIndexToRenderStation = 0;
		return task;
	}

	public static Task GetImproveCityTask()
	{
		Task task = new Task("improveCity", 1, 5000, 3000, 22, "GUI/task/city");
		task.stationId = 2;
		task.needSpecialDrawing = true;
		task.needSpecialDrawingForStation = true;
		task.stateIndexToRenderStation = 0;
		return task;
	}

	public static Task GetSetConverseTask()
	{
		// The last constructor argument is passed in the same position as the resId of the
		// resource tasks.
		Task task = new Task("setConverse", 1, 50, 100, 0, "GUI/task/udobit", 83);
		task.stationId = 3;
		task.needSpecialDrawing = true;
		task.needSpecialDrawingForStation = true;
		task.stateIndexToRenderStation = 0;
		return task;
	}

	public static Task GetSellResourceTask()
	{
		Task task = new Task("sellResource", 1, 50, 100, 0, "GUI/task/udobit");
		task.stationId = 2;
		task.stateIndexToRenderStation = 0;
		task.needSpecialDrawing = true;
		return task;
	}

	public static Task GetSetDecorationTask()
	{
		Task task = new Task("setDecoration", 1, 2000, 1200, 0, "GUI/buttons/menu/ikucraiiienie");
		task.ResetStates();
		// decorId is an index into the Decorations tables, looked up from an id, and the button
		// handler indexes counts and votes with it.
		task.decorId = Decorations.GetIndexById(73u);
		task.InsertState(1, string.Format(Initializer.Localize(task.quest + "Tutor_0"), Initializer.Localize("fancyTitle43")), "GUI/buttons/menu/ikucraiiienie");
		task.stateIndexToRenderDecoration = 0;
		task.needSpecialDrawing = true;
		task.needSpecialDrawingForDecoration = true;
		string decorTitle = Decorations.titles[task.decorId];
		task.HeaderText = string.Format(Initializer.Localize(task.quest), decorTitle);
		// The state text is formatted first from the localized "fancyTitle43" title, then
		// overwritten here with the title at decorId. OnUpdateStrings repeats this overwrite.
		task.stateText[0] = string.Format(Initializer.Localize(task.quest + "Tutor_0"), Decorations.titles[task.decorId]);
		return task;
	}

	public static Task GetRepairTask()
	{
		Task task = new Task("repairTrain", 1, 300, 500, 0, "GUI/task/tootquest");
		task.AddGameAction(0, 3, new object[0]);
		return task;
	}

	public static Task GetRunSpecialContract()
	{
		// stationId 4 and the trailing 12 match the station that the runSpecialContract handler
		// opens and the convers_resource value it checks.
		Task task = new Task("runSpecialContract", 1, 600, 800, 0, "GUI/task/wwwws", 12);
		task.stationId = 4;
		task.stateIndexToRenderSpecialContract = 0;
		task.needSpecialDrawing = true;
		return task;
	}

	public static Task GetUpgradeShopTask()
	{
		Task task = new Task("upgradeShop", 1, 300, 500, 0, "GUI/task/shop_upgrade");
		task.AddAction(2, 4, new object[0]);
		return task;
	}

	public static Task GetUpgradeDepotTask()
	{
		Task task = new Task("upgradeDepot", 1, 1500, 1000, 0, "GUI/task/store_upgrade");
		task.AddAction(2, 4, new object[0]);
		return task;
	}

	public static Task GetCollectBagsTask()
	{
		// The button handler drives this quest by the friends panel state, not by its step list.
		Task task = new Task("collectBags", 3, 4000, 2500, 0, "GUI/buttons/citysStoreIsFull");
		return task;
	}

	public static Task GetScroogeTask()
	{
		// The handler for this quest checks for at least 1 gold before opening station 2.
		Task task = new Task("hireScrooge", 1, 2500, 1500, 0, "GUI/shopkeeper/smallscroodge");
		task.ResetStates();
		task.InsertState(1, Initializer.Localize("hireShopkeeper"), "GUI/shopkeeper/smallscroodge");
		return task;
	}

	public static Task GetUseBoostTask()
	{
		// The handler treats LocalStep 0 as buying, which needs 5000 money, and LocalStep 1 as
		// running the boost, matching these two inserted states.
		Task task = new Task("useBoost", 1, 2500, 1500, 6, "GUI/buttons/boosts/shovelSilver");
		task.ResetStates();
		task.InsertState(1, Initializer.Localize("buyBoost"), "GUI/task/silver_coin");
		task.InsertState(1, Initializer.Localize("runBoost"), "GUI/buttons/boosts/shovelSilver");
		return task;
	}

	public static Task GetUpgradeRoadTask()
	{
		Task task = new Task("upgradeRoadToSecondLevel", 1, 2500, 1500, 5, "GUI/task/improve");
		task.ResetStates();
		task.InsertState(1, Initializer.Localize("unlockRoad"), "GUI/task/improve");
		task.InsertState(1, Initializer.Localize("upgradeRoadTaskInfo"), "GUI/task/rails_panel");
		// Besides the game action, two AddAction entries are added. The first carries an index and
		// two localized arrow captions.
		task.AddAction(1, 1, new object[]
		{
			1,
			Initializer.Localize("clickOnTheRail"),
			Initializer.Localize("toUnlockIt")
		});
		task.AddAction(2, 4, new object[0]);
		// This railway is the one the button handler moves the camera to after step 0.
		task.AddGameAction(1, 2, new object[]
		{
			"railviews/railview-2-3"
		});
		Station station = AllStationsInfo.getStation(2);
		// Returns null when station 2 is missing.
		if (station == null)
		{
			return null;
		}
		task.HeaderText = string.Format(Initializer.Localize(task.quest), station.getName());
		return task;
	}
	#endregion

	public static Task GetAddTerritoryTask()
	{
		// The trailing 1 is passed in the same constructor position as the resource tasks' resId.
		Task task = new Task("addTerritory", 1, 750, 1300, 0, "GUI/task/increase", 1);
		task.ResetStates();
		task.InsertState(1, Initializer.Localize("expandTerritoryTutor"), "GUI/task/increase");
		task.AddGameAction(0, 6, new object[0]);
		return task;
	}

	#region ACTIONS
	/// <summary>
	/// Sale actions start with a single state whose text is a single space, plus a game action that
	/// carries the dialog name. The quest, picture and dialog name are all chosen by the caller.
	/// </summary>
	public static Task GetActionTask(string quest, string picture, string statePicture, string dialog)
	{
		Task task = new Task(quest, 1, 0, 0, 0, picture);
		task.ResetStates();
		task.InsertState(1, " ", statePicture);
		task.AddGameAction(0, 8, new object[]
		{
			dialog
		});
		task.isAction = true;
		return task;
	}

	/// <summary>
	/// Two placeholder states are inserted so that stateText[0] and stateText[1] exist before they
	/// are formatted below.
	/// </summary>
	public static Task GetSpringActionTask(string quest, string picture, string statePicture, string dialog)
	{
		Task task = new Task(quest, 1, 0, 0, 0, picture);
		task.ResetStates();
		task.InsertState(1, " ", statePicture);
		task.InsertState(1, " ", statePicture);
		task.AddGameAction(0, 8, new object[]
		{
			dialog
		});
		task.isAction = true;

        task.CommentText = Initializer.Localize(quest + "Reward");

        // The two decoration indices select the titles for the two steps. In the button handler,
        // step 0 uses decorId and step 1 uses decorId_2.
        task.decorId = 0;
        task.decorId_2 = 1;

        string firstTitle = Decorations.titles[task.decorId];
        string secondTitle = Decorations.titles[task.decorId_2];

        task.stateText[0] = string.Format(Initializer.Localize(quest + "Tutor_0"), firstTitle);
        task.stateText[1] = string.Format(Initializer.Localize(quest + "Tutor_1"), secondTitle);
		// Unlike the holiday factories, this sale action starts with its discount switched off.
		task.isDiscountActive = false;

		return task;
	}
	#endregion

	#region HOLIDAY SPECIALLY
	/// <summary>
	/// Holiday factories set no states or actions. They mark the task as a discounted action and
	/// ask for its dialog at start.
	/// </summary>
	public static Task GetFoolsDayActionTask(string quest, string picture, string statePicture, string dialog)
	{
		Task task = new Task(quest, 1, 0, 0, 0, picture);
		task.specificValue = 11;
		task.decorId = 26;
		// The first picture path is built from specificValue; with 11 it becomes
		// "GUI/trains/parr11".
		task.pics[0] = "GUI/trains/parr" + task.specificValue;
		task.isAction = true;
		task.isDiscountActive = true;
		task.NeedShowDialogAtStart = true;
		task.LocalStep = 0;

		return task;
	}

	public static Task GetFathersDayActionTask(string quest, string picture, string statePicture, string dialog)
	{
		Task task = new Task(quest, 1, 0, 0, 0, picture);
		task.decorId = 0;
		task.isAction = true;
		task.isDiscountActive = true;
		task.NeedShowDialogAtStart = true;
		task.LocalStep = 0;

		return task;
	}

	public static Task GetIndependentDayActionTask(string quest, string picture, string statePicture, string dialog)
	{
        Task task = new Task(quest, 1, 0, 0, 0, picture);
        // decorId holds a Decorations index looked up from an id, not the id itself.
        task.decorId = Decorations.GetIndexById(94u);
		task.isAction = true;
		task.isDiscountActive = true;
		task.NeedShowDialogAtStart = true;
		task.LocalStep = 0;
		task.hasSpecialBackground = true;

		return task;
	}

    public static Task GetHotDogDayActionTask(string quest, string picture, string statePicture, string dialog)
    {
        Task task = new Task(quest, 1, 0, 0, 0, picture);
        task.isAction = true;
        task.isDiscountActive = true;
        task.NeedShowDialogAtStart = true;
        task.decorId = Decorations.GetIndexById(96u);
        task.hasSpecialBackground = true;
        return task;
    }

    public static Task GetElvisDayActionTask(string quest, string picture, string statePicture, string dialog)
    {
        Task task = new Task(quest, 1, 0, 0, 0, picture);
        task.isAction = true;
        task.isDiscountActive = true;
        task.NeedShowDialogAtStart = true;
        
        // Like the other holiday tasks, a special background is requested.
        task.hasSpecialBackground = true;
        return task;
    }

    public static Task GetTimedTask()
    {
        // The quest string is matched by the button handler, which enables chests and starts the
        // timed quest.
        Task task = new Task("timedTaskChest", 1, 0, 0, 0, "GUI/task/sunduk1");

        return task;
    }

    public static Task GetGrandparentsActionTask(string quest, string picture, string statePicture, string dialog)
    {
        Task task = new Task(quest, 1, 0, 0, 0, picture);

        task.isAction = true;
        task.isDiscountActive = true;
        task.NeedShowDialogAtStart = true;
        task.hasSpecialBackground = true;

        return task;
    }

    public static Task GetRedsActionTask(string quest, string picture, string statePicture, string dialog)
    {
        Task task = new Task(quest, 1, 0, 0, 0, picture);

        task.isAction = true;
        task.isDiscountActive = true;
        task.NeedShowDialogAtStart = true;
        task.hasSpecialBackground = true;

        return task;
    }

    public static Task GetBossActionTask(string quest, string picture, string statePicture, string dialog)
    {
        Task task = new Task(quest, 1, 0, 0, 0, picture);

        task.isAction = true;
        task.isDiscountActive = true;
        task.NeedShowDialogAtStart = true;
        task.hasSpecialBackground = true;

        return task;
    }

    public static Task GetHelloweenActionTask(string quest, string picture, string statePicture, string dialog)
    {
        Task task = new Task(quest, 1, 0, 0, 0, picture);

        task.isAction = true;
        task.isDiscountActive = true;
        task.NeedShowDialogAtStart = true;
        task.hasSpecialBackground = true;

        return task;
    }

    public static Task GetNewYearTask(string quest, string picture, string statePicture, string dialog)
    {
        Task task = new Task(quest, 1, 0, 0, 0, picture);

        task.isAction = true;
        task.isDiscountActive = true;
        task.NeedShowDialogAtStart = true;
        task.hasSpecialBackground = true;

        // The title is localized once at creation.
        task.title = Initializer.Localize("NewYearSale_Title");

        return task;
    }

    public static Task GetArtistsMoveTask(string quest, string picture, string statePicture, string dialog)
    {
        Task task = new Task(quest, 1, 0, 0, 0, picture);

        task.isAction = true;
        task.isDiscountActive = true;
        task.NeedShowDialogAtStart = true;
        task.hasSpecialBackground = true;

        task.title = Initializer.Localize("ArtistsMoveDaySale_Title");

        return task;
    }

    public static Task GetValentineMoveTask(string quest, string picture, string statePicture, string dialog)
    {
        Task task = new Task(quest, 1, 0, 0, 0, picture);

        task.isAction = true;
        task.isDiscountActive = true;
        task.NeedShowDialogAtStart = true;
        task.hasSpecialBackground = true;

        task.title = "ValentineMoveDaySale_Title";

        return task;
    }

    public static Task GetGroundhogDayTask(string quest, string picture, string statePicture, string dialog)
    {
        Task task = new Task(quest, 1, 0, 0, 0, picture);

        task.isAction = true;
        task.isDiscountActive = true;
        task.NeedShowDialogAtStart = true;
        task.hasSpecialBackground = true;

        task.title = Initializer.Localize("GroundhogDaySale_Title");

        return task;
    }

    public static Task GetThanksgivingActionTask(string quest, string picture, string statePicture, string dialog)
    {
        Task task = new Task(quest, 1, 0, 0, 0, picture);

        task.isAction = true;
        task.isDiscountActive = true;
        task.NeedShowDialogAtStart = true;
        task.hasSpecialBackground = true;

        // The check only happens while the Thanksgiving task is being built. The callback fires
        // with false only when neither promo task is found by id.
        Task temp = QuestCreator.GetTaskById("PromoActionSellResource");
        Task temp1 = QuestCreator.GetTaskById("PromoActionSellSpecialResource");

        if (temp == null && temp1 == null)
        {
            GameInfo.OnThanksgivingQuestAdded(false);
        }

        return task;
    }

    public static Task GetFirstSpringDayActionTask(string quest, string picture, string statePicture, string dialog)
    {
        Task task = new Task(quest, 1, 0, 0, 0, picture);

        task.isAction = true;
        task.isDiscountActive = true;
        task.NeedShowDialogAtStart = true;
        task.hasSpecialBackground = true;

        task.title = Initializer.Localize("FirstSpringDaySale_Title");

        return task;
    }

    public static Task GetPatrickDayActionTask(string quest, string picture, string statePicture, string dialog)
    {
        Task task = new Task(quest, 1, 0, 0, 0, picture);

        task.isAction = true;
        task.isDiscountActive = true;
        task.NeedShowDialogAtStart = true;
        task.hasSpecialBackground = true;

        task.title = Initializer.Localize("PatrickDaySale_Title");

        return task;
    }

    public static Task GetAprilFoolsDayActionTask(string quest, string picture, string statePicture, string dialog)
    {
        Task task = new Task(quest, 1, 0, 0, 0, picture);

        task.isAction = true;
        task.isDiscountActive = true;
        task.NeedShowDialogAtStart = true;
        task.hasSpecialBackground = true;

        task.title = Initializer.Localize("AprilFoolsDaySale_Title");

        return task;
    }

    public static Task GetVictoryDayActionTask(string quest, string picture, string statePicture, string dialog)
    {
        Task task = new Task(quest, 1, 0, 0, 0, picture);

        task.isAction = true;
        task.isDiscountActive = true;
        task.NeedShowDialogAtStart = true;
        task.hasSpecialBackground = true;

        task.title = Initializer.Localize("VictoryDaySale_Title");

        return task;
    }

    public static Task GetBlackFridayTask(string quest, string picture, string statePicture, string dialog)
    {
        Task task = new Task(quest, 1, 0, 0, 0, picture);

        task.isAction = true;
        task.isDiscountActive = true;
        task.NeedShowDialogAtStart = true;
        task.hasSpecialBackground = true;

        task.title = Initializer.Localize("BlackFridaySale_Title");

        return task;
    }
    #endregion

    /// <summary>
    /// Marking the task daily with DailyId "mapQuest" makes OnUpdateStrings skip it.
    /// </summary>
    public static Task GetMapTask(string quest)
    {
        Task task = new Task(quest, 1, 5000, 8000, 0, "GUI/task/adv_map");

        // The game action carries "mapQuest" as its only argument.
        task.AddGameAction(0, 2, new object[] { "mapQuest" });
        task.isAction = true;
        task.IsDaily = true;
        task.DailyId = "mapQuest";

        return task;
    }
}
