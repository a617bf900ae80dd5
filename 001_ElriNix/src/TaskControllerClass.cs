/*
 * Runs the game's task flow. While ControllerState is 0 it walks the first requiredTasks entries
 * of the fixed tasks list one at a time through currentTask. In state 1 it keeps currentTasks, the
 * ordered list of active ids, filled up to possibleTaskNumber with fixed, additional and
 * QuestCreator daily tasks. Initialize builds the lists and calls InitController, and the Unity
 * Update loop drains scheduledForRemoval, fires delayed task checks and starts event quests.
 * Additions go through TryAddNextTask, via SwapTasks and CheckPreRequests or by id, and end in
 * AddTaskToCurrent; ids containing "daily" are resolved through QuestCreator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public partial class TaskController : MonoBehaviour
{
	/// <summary>
	/// Delay before Update runs OnForceCheckTasks, in Core.getTime units and counted from
	/// lastTaskTime. UpdateTasks uses it when no slot is free or the after-tutorial state is on.
	/// </summary>
	private const int TIME_BETWEEN_TASKS = 5000;
	/// <summary>
	/// Shorter delay. UpdateTasks uses it when a slot is free outside the after-tutorial state, and
	/// OnTaskAboutToBeClosed uses it so a replacement task follows soon after a close.
	/// </summary>
	private const int TIME_TASK_TO_APPEAR = 1000;
	/// <summary>
	/// Upper bound for possibleTaskNumber, reached once TaskNumber is 35 or more.
	/// </summary>
	public  const int MAX_TASKS_NUMBER = 6;
	public  const int CAPACITY_NORM = 1;
	
	/// <summary>
	/// These 0/1 feature flags live in memory only. SetGameParams derives them from task progress,
	/// OnNewTaskAdded raises some of them to 1 when their task appears, and InitController then
	/// overwrites canUseChests from TaskData.
	/// </summary>
	public static int canBuildBridges;
	public static int canUseBoosts;
	public static int canVisitBot;
	public static int canUseChests;
	
	/// <summary>
	/// Lets Update show the welcome dialog only once after InitController resets it in tutorial
	/// mode.
	/// </summary>
	private static bool isWelcomeDialogShown = false;
	
	/// <summary>
	/// Fixed tasks in offer order. The first requiredTasks entries are the tutorial steps addressed
	/// by currentTask, and the rest feed leftTasks.
	/// </summary>
	public static List<Task> tasks;
	/// <summary>
	/// Additional sale and feature tasks. GetTask searches them after tasks, and SetGameParams
	/// reads addTasks[0] for the bridge flag.
	/// </summary>
	public static List<Task> addTasks;
	/// <summary>
	/// Start of the appear timer checked in Update. IsUpdateNeeded, AddTaskToCurrent and every
	/// button rebuild reset it, so each addition or redraw restarts the wait.
	/// </summary>
	public static double lastTaskTime = 0;
	
	/// <summary>
	/// Per-instance flag so QuestInitalizer.CheckTransportationQuests runs on the first initialised
	/// Update and not again.
	/// </summary>
	private bool isStarted;
	
	/// <summary>
	/// Set by IsUpdateNeeded when a slot is free; Update clears it when it runs the delayed check.
	/// </summary>
	private static bool shouldTaskAppear = false;
	private static int timeTaskToAppear = TIME_BETWEEN_TASKS;
	
	/// <summary>
	/// Index into tasks of the running tutorial step. It is -1 until the welcome dialog closes, 0
	/// to requiredTasks-1 during the tutorial, and requiredTasks afterwards.
	/// </summary>
	public static int currentTask = -1;
	public static bool isTutorialStarted = false;

	private static bool _isAfterTutorialState = false;
	/// <summary>
	/// The setter forwards the value to the PanelObjects object by SendMessage, with
	/// DontRequireReceiver so a missing handler raises no error. A true value also keeps
	/// UpdateTasks on the long delay and skips the discount refresh in StartSale.
	/// </summary>
	public static bool isAfterTutorialState
	{
		get {
			return _isAfterTutorialState;
		}
		set {
			_isAfterTutorialState = value;
			GameObject panelObjects = GameObject.Find("PanelObjects");
			if (panelObjects != null)
			{
				panelObjects.SendMessage("SetTaskControllerAfterTutorialState", value, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	/// <summary>
	/// Number of tutorial tasks at the head of tasks. LoadLeftTasks and GetTaskFromLeft start from
	/// this index, so tutorial entries never enter leftTasks.
	/// </summary>
	private static int requiredTasks = 4;
	/// <summary>
	/// Current cap on slot-taking tasks as counted by GetTaskCount, recomputed from TaskNumber by
	/// SetPossibleTaskNumber.
	/// </summary>
	private static int possibleTaskNumber = MAX_TASKS_NUMBER;
	
	public static bool isInited = false;
	/// <summary>
	/// Set by CheckPreRequests when a task is postponed rather than closed. The next TryAddNextTask
	/// then rebuilds leftTasks, so that task is queued again.
	/// </summary>
	private static bool forceLoadingTasks = false;
	
	/// <summary>
	/// Cached PlayerPrefs value; -1 means not read yet. ReleaseTaskControllerData resets it to -1
	/// after deleting the key, and the next two caches work the same way.
	/// </summary>
	private static int canUnlockNewMapsCash = -1;

	private static int canSeeSpecialContractsCash = -1;

	private static int canBreakTrainsCash = -1;
	/// <summary>
	/// True while a due task check waits for open dialogs. It blocks the timer branch in Update
	/// until OnDialogClosedStatic clears it and runs the check.
	/// </summary>
	private static bool isTaskCheckWaiting = false;
	public static bool ShowActionFireWorks = false;
	/// <summary>
	/// Limits the one-time start work in InitController to the first InitController call of the
	/// process.
	/// </summary>
	public static bool isFirstStart = true;
	public void TestAchievementByType(string achiev)
	{
	}
	
	/// <summary>
	/// Order matters here. AddTaskToCurrent keeps sale and promo entries at the front, the buttons
	/// follow this order, and SaveCurrentTasks stores it slot by slot.
	/// </summary>
	public static List<string> currentTasks = new List<string>();// Дейcтвующие задания.
	/// <summary>
	/// Queue of unfinished fixed task ids after the tutorial, in tasks order. SwapTasks takes from
	/// the front and drops each entry it examines.
	/// </summary>
	private static List<string> leftTasks   = new List<string>();
	
	/// <summary>
	/// Id of the task most recently closed through OnTaskAboutToBeClosed.
	/// </summary>
	public static string lastDoneQuest = String.Empty;
	
	/// <summary>
	/// 0 is the tutorial (IsTutorial), 1 is normal play, and 3 is written by OnVizitFriend. Writing
	/// the field directly, as OnVizitFriend does, skips the setter's panel message, zoom change and
	/// save.
	/// </summary>
	private static int _controllerState;
	public static int ControllerState{
		get {
			return _controllerState;
		}
		
		// Every assignment, including a repeat of the same value, notifies PanelObjects, forbids
		// user zoom in state 0 and allows it otherwise, then persists through SaveControllerState.
		set {
			_controllerState = value;
			if (ControllerState == 0) {
				GameObject panelObjects = GameObject.Find("PanelObjects");
				if (panelObjects != null) 
				{
					panelObjects.SendMessage("SetTaskControllerState", value, SendMessageOptions.DontRequireReceiver);
				}
				CameraController.ForbidUserZoom();
			} else {
				GameObject panelObjects = GameObject.Find("PanelObjects");
				if (panelObjects != null) 
				{
					panelObjects.SendMessage("SetTaskControllerState", value, SendMessageOptions.DontRequireReceiver);
				}
				CameraController.AllowUserZoom();
			}
			
			SaveControllerState();
		}
	}
	
	/// <summary>
	/// The getter returns a cached 0 or 1, and otherwise loads PlayerPrefs (default 0) into the
	/// cache. The setter writes PlayerPrefs only while the stored value is 0 and caches only a 1,
	/// so the flag can rise from 0 to 1 but setting 0 after 1 changes nothing.
	/// </summary>
	public static int canUnlockNewMaps{
		get{
			if ((canUnlockNewMapsCash == 0) || (canUnlockNewMapsCash == 1)){
				return canUnlockNewMapsCash;	
			}else {
				int canNew = PlayerPrefs.GetInt("canUnlockNewMaps", 0);
				canUnlockNewMapsCash = canNew;
				return canUnlockNewMapsCash;
			}
		}
		set{
			if (PlayerPrefs.GetInt("canUnlockNewMaps", 0) == 0){
				PlayerPrefs.SetInt("canUnlockNewMaps", value);
			}
			if (value == 1){
				canUnlockNewMapsCash = 1;
			}

		}
	}

	/// <summary>
	/// Same one-way cache and PlayerPrefs pattern as canUnlockNewMaps, under its own key.
	/// </summary>
	public static int canSeeSpecialContracts{
		get{
			if ((canSeeSpecialContractsCash == 0) || (canSeeSpecialContractsCash == 1)){
				return canSeeSpecialContractsCash;	
			}else {
				int canNew = PlayerPrefs.GetInt("canSeeSpecialContracts", 0);
				canSeeSpecialContractsCash = canNew;
				return canSeeSpecialContractsCash;
			}
		}
		set{
			if (PlayerPrefs.GetInt("canSeeSpecialContracts", 0) == 0){
				PlayerPrefs.SetInt("canSeeSpecialContracts", value);
			}
			if (value == 1){
				canSeeSpecialContractsCash = 1;
			}			
		}
	}
	
	/// <summary>
	/// Same one-way pattern again, for canBreakTrains.
	/// </summary>
	public static int canBreakTrains{
		get{
			if ((canBreakTrainsCash == 0) || (canBreakTrainsCash == 1)){
				return canBreakTrainsCash;	
			}else {
				int canBreak = PlayerPrefs.GetInt("canBreakTrains", 0);
				canBreakTrainsCash = canBreak;
				return canBreakTrainsCash;
			}
		}
		set{
			if (PlayerPrefs.GetInt("canBreakTrains", 0) == 0){
				PlayerPrefs.SetInt("canBreakTrains", value);
			}
			if (value == 1){
				canBreakTrainsCash = 1;
			}
		}
	}
	
	/// <summary>
	/// Count of tasks given or auto-closed so far, stored in TaskData. Each write recomputes
	/// possibleTaskNumber, so TaskNumber++ reads, writes and re-evaluates the cap in one step.
	/// </summary>
	public static int TaskNumber{
		get{
			return TaskData.GetInt("taskNumber", 0);
		}
		set{
			TaskData.SetInt("taskNumber", value);
			SetPossibleTaskNumber();
		}
	}
	
	/// <summary>
	/// Logs the controller's counters and each current task's LocalStep, then asks QuestCreator and
	/// TaskBtnHandler to log theirs.
	/// </summary>
	public static void DebugInfo(){
		ESDebug.Log("MaxTasksToAppear       = " + currentTasks.Count);
		ESDebug.Log("PossibleTaskNumber     = " + possibleTaskNumber);
		ESDebug.Log("Should Task Appear     = " + shouldTaskAppear);
		ESDebug.Log("CanUnlockNewMaps       = " + canUnlockNewMaps);
		ESDebug.Log("CanSeeSpecialContracts = " + canSeeSpecialContracts);
		ESDebug.Log("CanBuildBridges        = " + canBuildBridges);
		ESDebug.Log("CanUseChests       \t= " + canUseChests);
		ESDebug.Log("TaskNumber             = " + TaskNumber);
		for (int i = 0; i < currentTasks.Count; i++){
			ESDebug.Log("Current Task : i = " + i.ToString() + " : " + currentTasks[i]);
			Task currentT = GetTask(currentTasks[i]);
			if (currentT != null){
				ESDebug.Log("Local Step : " + currentT.quest + " : " + currentT.LocalStep);
			}
		}
		
		QuestCreator.DebugInfo();
		
		TaskBtnHandler.Instance.DebugInfo();
		
	}
	
	public static bool IsTutorial()
	{
		return (ControllerState == 0);
	}
	
	/// <summary>
	/// State 3 runs one fix-up and returns: a collectBags task whose get-it-done was clicked at
	/// localState 2 moves to 3, and the arrow moves to the bot stations. Otherwise the stored state
	/// is applied through the property. Any state other than 1 clears the slots and lists but keeps
	/// per-task progress, since complete is false.
	/// </summary>
	public static void Initialize()
	{
		if (ControllerState == 3)
		{
			if (CheckTaskName("collectBags"))
			{
				Task currentTask = GetTask("collectBags");
				if (currentTask != null)
				{
					if (currentTask.isGetItDoneClicked && currentTask.localState == 2)
					{
						currentTask.localState = 3;
						ArrowController.MoveArrowOnBotStations();
					}
				}
			}
			return;
		}
		
		TaskData.InitTaskData();
		PanelObjects.Instance.ReInvokeSheriff();
		Achievements.Init();
		ControllerState = TaskData.GetInt("ControllerState", 0);
		
		if (ControllerState != 1){
			ReleaseTaskControllerData(false);
		}
			
		// Entries 0 to 3 are the tutorial steps in order. From index 4 on, this order is the order
		// leftTasks offers the tasks in, so moving an entry changes both the tutorial and the
		// offer sequence.
		tasks = new List<Task>();
		tasks.Add(new Task("addStation", 1, 50, 100, 0, "GUI/task/rails_panel", 3));
		tasks.Add(new Task("setTrain", 1, 50, 100, 0, "GUI/task/ikparavoz"));
		tasks.Add(TaskInitializer.GetSetConverseTask());
		tasks.Add(TaskInitializer.GetSellResourceTask());
		tasks.Add(TaskInitializer.GetConnectStationTask("connectSpecificStationC", 1, "railviews/railview-1-2"));
		tasks.Add(TaskInitializer.GetMapTask("mapQuest"));
		tasks.Add(TaskInitializer.GetSellSpecificResourceTask("sellSpecificResourceE", 1, 1, 43));
		tasks.Add(TaskInitializer.GetSellSpecificResourceTask("sellSpecificResourceD", 3, 2, 75));
		tasks.Add(TaskInitializer.GetRepairTask());
		tasks.Add(TaskInitializer.GetConnectStationTask("connectSpecificStationB", 0, "railviews/railview-0-2"));
		tasks.Add(TaskInitializer.GetSellSpecificResourceTask("sellSpecificResourceA", 0, 3, 31));
		tasks.Add(TaskInitializer.GetSellSpecificResourceTask("sellSpecificResourceC", 1, 4, 37));
		tasks.Add(TaskInitializer.GetTimedTask());
		tasks.Add(TaskInitializer.GetConnectStationTask("connectSpecificStationA", 4, "railviews/railview-2-4"));
		tasks.Add(TaskInitializer.GetRunSpecialContract());


		
		tasks.Add(TaskInitializer.GetSellSpecificResourceTask("sellSpecificResourceB", 0, 5, 27));

		
		tasks.Add(TaskInitializer.GetCollectBagsTask());
		tasks.Add(TaskInitializer.GetUnlockGoodsTask("unlockSpecificGoodsA", 4, 9));
		tasks.Add(TaskInitializer.GetPassengerTransportTask());
		tasks.Add(TaskInitializer.GetUpgradeShopTask())		;
		tasks.Add(TaskInitializer.GetSellSpecificResourceTask("sellSpecificResourceI", 3, 6, 81));
		tasks.Add(TaskInitializer.GetBuildRoadTask("buildRoadA", 3, 5, "railviews/railview-3-5"));
		tasks.Add(TaskInitializer.GetSellSpecificResourceTask("sellSpecificResourceL", 1, 7, 43));
		tasks.Add(TaskInitializer.GetSellSpecificResourceTask("sellSpecificResourceG", 4, 8, 7));
		tasks.Add(TaskInitializer.GetBuildRoadTask("buildRoadC", 4, 5, "railviews/railview-4-5"));
		tasks.Add(TaskInitializer.GetScroogeTask());
		tasks.Add(TaskInitializer.GetSellSpecificResourceTask("sellSpecificResourceH", 0, 9, 31));
		tasks.Add(TaskInitializer.GetUnlockGoodsTask("unlockSpecificGoodsB", 1, 35));
		tasks.Add(TaskInitializer.GetBuildRoadTask("buildRoadB", 1, 5, "railviews/railview-1-5"));
		tasks.Add(TaskInitializer.GetUpgradeRoadTask());
		
		tasks.Add(TaskInitializer.GetSellSpecificResourceTask("sellSpecificResourceJ", 3, 10, 75));
		tasks.Add(TaskInitializer.GetSellSpecificResourceTask("sellSpecificResourceF", 1, 11, 35));
		tasks.Add(TaskInitializer.GetSetDecorationTask());
		tasks.Add(new Task("sendScreenshot", 1, TIME_TASK_TO_APPEAR, 800, 0, "GUI/buttons/settings/Photo00"));
		tasks.Add(TaskInitializer.GetSellSpecificResourceTask("sellSpecificResourceK", 4, 12, 9));
		tasks.Add(TaskInitializer.GetUpgradeDepotTask());

		
		// Must run before InitController, because SetGameParams reads addTasks[0] and GetTask
		// searches addTasks.
		InitAdditionalTasks();
		
		InitController();
		isInited = true;
		
		CheckRateTheGame();
		
		Profiles.OnStartSession();
		
		Profiles.UpdatePushHistory();
	}

	/// <summary>
	/// RedirectToMarket stores rateTheGame=1 before leaving the app. On the next Initialize, if the
	/// rateTheGame task is still active, the rating is reported and the flag cleared. If the task
	/// is not active, the flag stays set for a later call.
	/// </summary>
	public static void CheckRateTheGame(){
		if (PlayerPrefs.GetInt("rateTheGame", 0) == 1){
			if (CheckTaskName("rateTheGame")){
				
				TaskSignalReceiver.OnGameRated();
				PlayerPrefs.SetInt("rateTheGame", 0);
				PlayerPrefs.Save();
			}
		}else {
			ESDebug.Log("No TASK!!! flag = " + PlayerPrefs.GetInt("rateTheGame", 0));
		}
		
	}
	
	/// <summary>
	/// Two milestone flags are set the first time their conditions hold: WasGameRated once the rate
	/// flag is 0 and the level is above 10, and WasStationConnected once no station is closed. When
	/// all six flags are 1 and mapQuest is active and below its target, it advances one step per
	/// call.
	/// </summary>
	public static void CheckMapQuest(){
		if ((PlayerPrefs.GetInt("rateTheGame", 0) == 0)
		&& (TaskData.GetInt("WasGameRated", 0) != 1)
		&& Core.getLevel() > 10){
			TaskData.SetInt("WasGameRated", 1);
		}
		if ((TaskData.GetInt("WasStationConnected", 0) != 1)
		&& AllStationsInfo.getClosedStations().Count == 0){
			TaskData.SetInt("WasStationConnected", 1);
		}
		
		if ((TaskData.GetInt("WasScreenshotPostedMap", 0) == 1)
		&& (TaskData.GetInt("WasStationConnected", 0) == 1)
		&& (TaskData.GetInt("WasGameRated", 0) == 1)
		&& (TaskData.GetInt("WasFriendInvited", 0) == 1)
		&& (TaskData.GetInt("WasGoldBuyed", 0) == 1)
		&& (TaskData.GetInt("WasChestOpened", 0) == 1)
		&& CheckTaskName("mapQuest")){
			Task mapTask = GetTask("mapQuest");
			if (mapTask.currentValToComplete != -1
			 && mapTask.currentValToComplete < mapTask.valToComplete){
				mapTask.ValueIncreased();
			}
		}
	}
	
	/// <summary>
	/// Order matters only at index 0, which SetGameParams uses for canBuildBridges; GetTask finds
	/// the rest by id.
	/// </summary>
	private static void InitAdditionalTasks()
	{
		addTasks = new List<Task>();
		addTasks.Add(TaskInitializer.GetActionTask("CasualGoldSale", "GUI/buttons/sales/saleGold", "GUI/buttons/sales/saleGold", "DialogMoney"));
		addTasks.Add(TaskInitializer.GetActionTask("ValentineSaleGold", "GUI/buttons/sales/saleValentine", "GUI/buttons/sales/saleValentine", "DialogMoney"));
		addTasks.Add(TaskInitializer.GetSpringActionTask("SpringSale", "GUI/buttons/sales/saleSpring", "GUI/buttons/sales/saleValentine", "DialogMoney"));
		addTasks.Add(TaskInitializer.GetHotDogDayActionTask("HotDogSale", "decor_96", "GUI/buttons/sales/saleGold", "DialogMoney"));
		addTasks.Add(TaskInitializer.GetElvisDayActionTask("NewElvisDaySale", "guitar", "guitar", "DialogMoney"));
		addTasks.Add(TaskInitializer.GetGrandparentsActionTask("NewGrandparentsSale", "decor_102", "saleGold", "DialogMoney"));
		addTasks.Add(TaskInitializer.GetRedsActionTask("NewRedsDaySale", "headwear", "saleGold", "DialogMoney"));
		addTasks.Add(TaskInitializer.GetRedsActionTask("BossDaySale", "BossDay", "saleGold", "DialogMoney"));
		addTasks.Add(TaskInitializer.GetHelloweenActionTask("HalloweenDaySale", "HalloweenIcon", "saleGold", "DialogMoney"));
		addTasks.Add(TaskInitializer.GetThanksgivingActionTask("ThanksgivingDaySale_Old", "thanksgivningIcon", "saleGold", "DialogMoney"));
		addTasks.Add(TaskInitializer.GetNewYearTask("old_NewYearSale", "Present", "saleGold", "DialogMoney"));
		addTasks.Add(TaskInitializer.GetArtistsMoveTask("ArtistsMoveDaySale", "Sun", "saleGold", "DialogMoney"));
		addTasks.Add(TaskInitializer.GetGroundhogDayTask("old_GroundhogDaySale", "groundhogt_on", "saleGold", "DialogMoney"));
		addTasks.Add(TaskInitializer.GetValentineMoveTask("ValentineMoveDaySale", "WingHeart", "saleGold", "DialogMoney"));
		addTasks.Add(TaskInitializer.GetFirstSpringDayActionTask("FirstSpringDaySale", "Snowdrops", "saleGold", "DialogMoney"));
		addTasks.Add(TaskInitializer.GetPatrickDayActionTask("PatrickDaySale","Leprechaun", "saleGold", "DialogMoney"));
		addTasks.Add(TaskInitializer.GetAprilFoolsDayActionTask("AprilFoolsDaySale", "decor_111", "saleGold", "DialogMoney"));
		addTasks.Add(TaskInitializer.GetVictoryDayActionTask("VictoryDaySale1", "decor_112", "saleGold", "DialogMoney"));
		addTasks.Add(TaskInitializer.GetIndependentDayActionTask("NewIndependentDaySale", "decor_94", "saleGold", "DialogMoney"));
		addTasks.Add(TaskInitializer.GetFathersDayActionTask("NewFathersDaySale", "fathersday_icon", "saleGold", "DialogMoney"));
		addTasks.Add(TaskInitializer.GetBlackFridayTask("BlackFriday", "act_money", "saleGold", "DialogMoney"));

		addTasks.Add(TaskInitializer.GetActionTask("saleRails", "GUI/buttons/sales/saleRails", "GUI/panels/BridgeBuild/wood", "DialogMoney"));
		addTasks.Add(TaskInitializer.GetActionTask("saleTrains", "GUI/buttons/sales/saleTrains", "GUI/panels/BridgeBuild/wood", "DialogMoney"));
		addTasks.Add(TaskInitializer.GetActionTask("saleDecorations", "GUI/buttons/sales/saleDecorations", "GUI/panels/BridgeBuild/wood", "DialogMoney"));

		addTasks.Add(TaskInitializer.GetAddTerritoryTask());
		addTasks.Add(new Task("rateTheGame", 1, 800, 600, 0, "GUI/buttons/settings/limited"));
		addTasks.Add(TaskInitializer.GetUseBoostTask());
	}

	/// <summary>
	/// In tutorial mode currentTask is reset to -1 just before the range check, so the button is
	/// hidden and the welcome dialog from Update starts the tutorial. In state 1 the saved game is
	/// rebuilt in order: LoadLeftTasks(true) loads every task's progress, LoadCurrentTasks restores
	/// the slots, QuestCreator starts, and UpdateTasks(true) drops entries that fail their
	/// self-check.
	/// </summary>
	private static void InitController()
	{
		if (IsTutorial())
		{
			currentTask = -1;
			isTutorialStarted = false;
			isWelcomeDialogShown = false;
			if (currentTask >= 0 && currentTask < tasks.Count)
			{
				SetBtnPicture();
			} else {
				DeactivateTaskBtn();
			}
		} else
		{
			if (ControllerState == 1)
			{
				currentTask = requiredTasks;
				isTutorialStarted = true;
				LoadLeftTasks(true);
				LoadCurrentTasks();
				QuestCreator.ManualStart();
				UpdateTasks(true);
			}
		}
		// Feature flags are derived only after currentTasks is restored, since SetGameParams
		// checks it.
		SaveControllerState();
		SetGameParams();
		
		canUseChests = TaskData.GetInt("canUseChests", 0);
		
		TimeQuest.Instance.ManualStart();
		Core.AddMessages((ArrayList)JSON.JsonDecode(TaskData.GetString("messages", String.Empty)));
		// One-time work per process: the change-id dialog, the OnResourceSoldFromScrooge signal,
		// the push icon ("elvis" while NewElvisDaySale is active, "default" otherwise) and the
		// score coroutine hosted by MenuPanel.
		if (isFirstStart)
		{
            isFirstStart = false;
            ShowChangeIdDialog();
			TaskSignalReceiver.OnResourceSoldFromScrooge();
			string iconName = "default";
			if (CheckTaskName("NewElvisDaySale"))
			{
				iconName = "elvis";
			}
			JavaConnector.OnSetPushIcon(iconName);
			MenuPanel.Instance.StartCoroutine(GameInfo.Instance.CalcAllScore());
		}
		// Each event's leftover quest is cleared when its sale is not in currentTasks; the first
		// cleanup runs only when neither of the two listed sales is active.
		if (!TaskController.CheckTaskName("PatrickDaySale")
			&& !TaskController.CheckTaskName("FirstSpringDaySale"))
		{
			GameInfo.OnRemoveThanksgivingSellQuest();
		}
		if (!TaskController.CheckTaskName("old_GroundhogDaySale"))
		{
			GameInfo.OnRemoveGroundhogDayQuest();
		}

		if (!TaskController.CheckTaskName("VictoryDaySale1"))
		{
			GameInfo.OnRemoveVictoryDayQuest();
		}

		if (!TaskController.CheckTaskName("NewIndependentDaySale"))
		{
			GameInfo.OnRemoveIndependentDayQuest();
		}
		if (!TaskController.CheckTaskName("NewElvisDaySale"))
		{
			GameInfo.OnRemoveNewElvisQuest();
		}
	}
	
    /// <summary>
    /// The PlayerPrefs key is set before the tutorial check, so a first run that starts in the
    /// tutorial marks the dialog as shown without displaying it.
    /// </summary>
    public static void ShowChangeIdDialog()
    {
        if (PlayerPrefs.HasKey("isDialogChangeIdShowed"))
        {
            return;
        }
        
        PlayerPrefs.SetInt("isDialogChangeIdShowed", 1);
        if (!TaskController.IsTutorial())
        {
            DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("ChangeIdDialogText"), true);
        }
    }
	
	/// <summary>
	/// The three PlayerPrefs-backed flags are tested only while 0 and can only become 1 here.
	/// canUseBoosts, canVisitBot and canBuildBridges are recomputed on every call as 1 when their
	/// task is done or active, and canUseChests by completion alone. With addTasks empty, bridges
	/// are allowed.
	/// </summary>
	private static void SetGameParams()
	{
		if (canSeeSpecialContracts == 0)
		{
			Task specTask = GetTask("runSpecialContract");
			if (specTask != null)
			{
				if (specTask.IsDone() || currentTasks.Contains("runSpecialContract"))
				{
					canSeeSpecialContracts = 1;
				}
			}
		}
		
		Task boostTask = GetTask("useBoost");
		if (boostTask != null)
		{
			if (boostTask.IsDone() || CheckTaskName("useBoost"))
			{
				canUseBoosts = 1;
			} else{
				canUseBoosts = 0;
			}
		}
		if (canBreakTrains == 0)
		{
			Task breakTask = GetTask("repairTrain");
			if (breakTask != null)
			{
				if (breakTask.IsDone() || CheckTaskName("repairTrain"))
				{
					canBreakTrains = 1;
				}
			}
		}

		
		Task birdTask = GetTask("collectBags");
		if (birdTask != null)
		{
			if (birdTask.IsDone() || CheckTaskName("collectBags"))
			{
				canVisitBot = 1;
			} else {
				canVisitBot = 0;
			}
		}
		
		{
			Task chestTask = GetTask("timedTaskChest");
			if (chestTask != null)
			{
				if (chestTask.IsDone())
				{
					canUseChests = 1;
				} else
				{
					canUseChests = 0;
				}
			}
		}

		if (addTasks.Count > 0)
		{
			if (addTasks[0].IsDone() || CheckTaskName("buildBridge"))
			{
				canBuildBridges = 1;
			} else {
				canBuildBridges = 0;
			}
		} else {
			canBuildBridges = 1;
		}
		
		if (canUnlockNewMaps == 0)
		{
			Task territoryTask = GetTask("addTerritory");
			if (territoryTask.IsDone() || CheckTaskName("addTerritory"))
			{
				canUnlockNewMaps = 1;
			} else {
				canUnlockNewMaps = 0;
			}
		}
	} 
	
	/// <summary>
	/// Static code cannot start coroutines, so the wait for other dialogs runs on
	/// MenuPanel.Instance. In the tutorial the congratulation dialog opens at once.
	/// </summary>
	public static void OnCompletedTaskClicked(Task tsk)
	{
		SoundManagerController.PlaySound(SoundType.onQuest);
		if (!IsTutorial())
		{
			MenuPanel.Instance.StartCoroutine(ShowCompliteTask(tsk));	
		} else {
			SCInvokeCongratulationDialog(tsk);
		}
	}
	
	public static void SCInvokeCongratulationDialog(Task tsk)
	{
		InvokeCongratulationDialog(tsk);
	}
	
	/// <summary>
	/// Refreshes the dialog with ID 31 in the stack with UITaskDialog.GetTask(), but not while it
	/// is animating.
	/// </summary>
	public static void OnUpdateTaskDialog(Task tsk)
	{
		DialogBase dialog = DialogController.GetDialogInStackById(31);
		if (dialog != null)
		{
			ESDebug.Log("OnUpdateTaskDialog dialogCount : " + DialogController.GetDialogCount() + " dialog state = " + UITaskDialog.State + "IsAnimated = " + UITaskDialog.Instance.IsAnimated);
			if (!UITaskDialog.Instance.IsAnimated)
			{
				UITaskDialog.Instance.SetTaskObj(UITaskDialog.GetTask());
			}
		}
	}
	
	/// <summary>
	/// Holds unloading while dialogs are open, then polls every 0.1 s until no dialog is open or
	/// the only one left has ID 31. TaskDoneDialog can then switch that dialog to its completion
	/// state instead of stacking a new one.
	/// </summary>
	public static IEnumerator ShowCompliteTask(Task tsk)
	{
		if (DialogController.GetDialogCount() > 0)
		{
			DialogController.SuppressUnload();
		}
		while((DialogController.GetDialogCount() > 0)
		&& !((DialogController.GetDialogCount() == 1) && (DialogController.TopDialog().ID == 31)))
		{
			yield return new WaitForSeconds(0.1f);
		}
		TaskDoneDialog(tsk);
	}
	
	/// <summary>
	/// The flag is saved before the 0.5 s wait and the redirect, so CheckRateTheGame can consume it
	/// on a later Initialize.
	/// </summary>
	public IEnumerator RedirectToMarket(Task currentTaskObj)
	{
		PlayerPrefs.SetInt("rateTheGame", 1);
		PlayerPrefs.Save();
		yield return new WaitForSeconds(0.5f);
		MainSocialController.RedirectToAndroidMarket();
	}
	
	public IEnumerator RedirectToPolicy()
	{
		yield return new WaitForSeconds(0.5f);
		Application.OpenURL("http://www.publisher.example/legal/privacy");
	}
	
	/// <summary>
	/// Counts one step of the task after a 1 s delay.
	/// </summary>
	public IEnumerator SkipTask(Task currentTaskObj)
	{
		yield return new WaitForSeconds(1f);
		currentTaskObj.ValueIncreased();
	}
	
	/// <summary>
	/// Opens the trains menu unless that state is already showing, then waits 1 s for it before
	/// selecting the train.
	/// </summary>
	public IEnumerator SelectTrain(int id)
	{
		if ((MenuPanel.curState != menuStates.Trains)
			|| (!MenuPanel.IsShowing()))
		{
			MenuPanel.Instance.ActivateState("menuTrainsBtn");
		}
		yield return new WaitForSeconds(1f);
		MenuPanel.Instance.SelectTrain(id);
	}
	
	public IEnumerator SelectDecor(int id)
	{
		if ((MenuPanel.curState != menuStates.Decorations)
			|| (!MenuPanel.IsShowing()))
		{
			MenuPanel.Instance.ActivateState("menuDecorsBtn");
		}
		yield return new WaitForSeconds(1f);
		MenuPanel.Instance.SelectDecor(id);
	}
	
	public void OnSelectDecorWithDelay(int id)
	{
		MenuPanel.Instance.StartCoroutine(SelectDecorWithDelayInternal(id));
	}

	/// <summary>
	/// Waits 2.5 s first, then behaves like SelectDecor.
	/// </summary>
	private IEnumerator SelectDecorWithDelayInternal(int id)
	{
		yield return new WaitForSeconds(2.5f);
		if ((MenuPanel.curState != menuStates.Decorations)
		|| (!MenuPanel.IsShowing()))
		{
			MenuPanel.Instance.ActivateState("menuDecorsBtn");
		}
		yield return new WaitForSeconds(1f);
		MenuPanel.Instance.SelectDecor(id);
	}
	
	/// <summary>
	/// Relies on a scene object named e_screenshot_noanim that carries a ScreenshotDialogActivator,
	/// and performs it after 0.5 s.
	/// </summary>
	public IEnumerator SendScreenshot(Task currentTaskObj)
	{
		yield return new WaitForSeconds(0.5f);
		GameObject screenBtn = GameObject.Find("e_screenshot_noanim");
		
		ScreenshotDialogActivator screenScript = (ScreenshotDialogActivator)screenBtn.GetComponent<ScreenshotDialogActivator>();
		screenScript.Perform();
	}
	
	/// <summary>
	/// In states 1 and 3, a task not in currentTasks is ignored, so repeated calls for one task do
	/// nothing. Otherwise the task is closed and saved before its id leaves currentTasks, and the
	/// slots are saved again. Daily ids are reported to QuestCreator, fixed ids are dropped from
	/// leftTasks, and the appear timer gets the short delay. In the tutorial only the current
	/// task's button is removed.
	/// </summary>
	public static void OnTaskAboutToBeClosed(Task tsk)
	{
		if ((ControllerState == 1) || (ControllerState == 3))
		{
			int ind = currentTasks.IndexOf(tsk.quest);
			if (ind == -1)
			{
				return;
			}
			tsk.CloseTask();
			SaveTask(tsk);
			lastDoneQuest = tsk.quest;
			currentTasks.Remove(tsk.quest);
			MenuPanel.Instance.StartCoroutine(TaskBtnHandler.RemoveTask(tsk));
			if (tsk.hasTimer)
			{
				TaskBtnHandler.Instance.DestroyTimeText();
			}
			SaveCurrentTasks();
			if(IsTaskDaily(tsk.quest))
			{
				QuestCreator.OnDailyTaskCompleted(tsk.quest);
			}
			else if(leftTasks.Contains(tsk.quest))
			{
				leftTasks.Remove(tsk.quest);
			}
			DataServerCSHelper.SaveState(UserDataType.taskDataPeace);
			
			shouldTaskAppear = IsUpdateNeeded();
			timeTaskToAppear = TIME_TASK_TO_APPEAR;
		} else if (ControllerState == 0)
		{
			MenuPanel.Instance.StartCoroutine(TaskBtnHandler.RemoveTask(GetCurrentTask()));
		}
	}
	
	// -------------------------------------------------------------------------
	// NEW STUFF
	// -------------------------------------------------------------------------
	
	public static string GetTaskName()
	{
		if (currentTask > -1 && currentTask < requiredTasks)
		{
			return tasks[currentTask].quest;
		} 
	
		return String.Empty;
	}
	
	/// <summary>
	/// Returns fixed and additional tasks in currentTasks order, skipping daily ids and dropping
	/// ids GetTask cannot find.
	/// </summary>
	public static List<Task> GetCurrentTasksObjects(){
		List<Task> ret = new List<Task>();
		for (int i = 0; i < currentTasks.Count; i++)
		{
			if (!IsTaskDaily(currentTasks[i]))
			{
				Task tsk = GetTask(currentTasks[i]);
				if (tsk != null)
				{
					ret.Add(tsk);
				}
			}
		}
		return ret;
	}
	
	public static bool CheckTaskName(string TaskID){
		if (currentTasks != null)
		{
			return (currentTasks.Contains(TaskID));
		}
		return false;
	}
	
	public static void UpdateTasks()
	{
		UpdateTasks(false);
	}
	
	/// <summary>
	/// IsUpdateNeeded sets shouldTaskAppear and restarts the timer when GetTaskCount leaves a slot
	/// free. The short delay instead depends on the raw currentTasks.Count being below the cap
	/// outside the after-tutorial state. With doSelfCheck, the redraw also removes tasks that fail
	/// Task.SelfCheck.
	/// </summary>
	public static void UpdateTasks(bool doSelfCheck)
	{
		shouldTaskAppear = IsUpdateNeeded();
		timeTaskToAppear = TIME_BETWEEN_TASKS;
		if (currentTasks != null && currentTasks.Count < possibleTaskNumber && !isAfterTutorialState)
		{
			timeTaskToAppear = TIME_TASK_TO_APPEAR;
		}
		SetBtnPicture(doSelfCheck);
	}
	
	/// <summary>
	/// Counts the tasks that take a slot by subtracting nine listed special ids, every sale id and
	/// each customSellSpecResource entry. For example, [mapQuest, customSellSpecResource,
	/// buildRoadA] with no sale among them gives 3 - 1 - 1 = 1.
	/// </summary>
	public static int GetTaskCount()
	{
		int ret = currentTasks.Count;
		if (currentTasks.Contains("timedTaskChest")){
			ret--;	
		}
		if (currentTasks.Contains("buyGoldQuest")){
			ret--;
		}
		if (currentTasks.Contains("mapQuest")){
			ret--;
		}
		if (currentTasks.Contains("DailySpesialQuest")){
			ret--;
		}
		if (currentTasks.Contains("ArtistsMoveQuest")){
			ret--;
		}
		if (currentTasks.Contains("ValentineMoveManQuest")){
			ret--;
		}

		if (currentTasks.Contains("ValentineMoveWomanQuest")){
			ret--;
		}

		if (currentTasks.Contains("VictoryQuest")){
			ret--;
		}

		if (currentTasks.Contains("GroundhogDayQuest")){
			ret--;
		}

		for (int i = 0; i < currentTasks.Count; i++){
			if (Core.IsSale(currentTasks[i])
			|| Core.IsSaleSpring(currentTasks[i])){
				ret--;
			}
			if (currentTasks[i] == "customSellSpecResource")
			{
				ret--;
			}
		}
		return ret;
	}
	
	/// <summary>
	/// Returns true when a slot is free and, as a side effect, restarts the appear timer from now.
	/// </summary>
	public static bool IsUpdateNeeded(){
		if (GetTaskCount() < possibleTaskNumber)
		{
			lastTaskTime = Core.getTime();
			return true;
		}
		return false;
	}
	
	// Quests Coeficient System
	private static void SetProcedureTasksSeed()
	{
		if (TaskNumber < 35)
		{
			QuestCreator.globalSeedCoef = 0.0f;
		} else
		{
			QuestCreator.globalSeedCoef = 1.0f;
		}
	}
	/// <summary>
	/// Maps TaskNumber to the slot cap: up to 5 gives 2, 6 to 24 gives 3, 25 to 34 gives 4, and 35
	/// or more gives MAX_TASKS_NUMBER. For example, 7 fails the first test and meets the second, so
	/// the cap is 3.
	/// </summary>
	private static void SetPossibleTaskNumber()
	{
		if (TaskNumber <= 5)
		{
			possibleTaskNumber = 2;
		} else if (TaskNumber >= 4 && TaskNumber < 12)
		{
			possibleTaskNumber = 3;
		} else if (TaskNumber >= 12 && TaskNumber < 25)
		{
			possibleTaskNumber = 3;
		} else if (TaskNumber >= 25 && TaskNumber < 35)
		{
			possibleTaskNumber = 4;
		} else {
			possibleTaskNumber = MAX_TASKS_NUMBER;
		}
	}
	
	//AddQuests
	private static string TryAddNextTask()
	{
		return TryAddNextTask(String.Empty);
	}
	/// <summary>
	/// With an empty id it fills at most one free slot and returns "dailyOrCommon" or empty. With
	/// an id it skips the cap: a fixed id returns itself when added, and a daily_N id returns
	/// "dailyOrCommon". Slots are saved on every path except the early return.
	/// </summary>
	private static string TryAddNextTask(string addTask)
	{
		// OldCount and the early check use the cap as it was before SetPossibleTaskNumber runs
		// below.
		int OldCount = GetTaskCount();
		if (OldCount >= possibleTaskNumber && string.IsNullOrEmpty(addTask))
		{
			return String.Empty;
		}

		string ret           = String.Empty;
		bool   taskAdded     = false;
		
		// May refill leftTasks: it reloads when the queue is empty or forceLoadingTasks is set.
		LoadLeftTasks(forceLoadingTasks);
		SetProcedureTasksSeed();
		SetPossibleTaskNumber();
		
		if(string.IsNullOrEmpty(addTask))
		{
			// common allows one addition and daily allows one QuestCreator request per call, with
			// leftTasks tried before the daily request. Trace: leftTasks still empty after loading
			// and globalSeedCoef 0, so daily drops to 0 and nothing is added. Since leftTasks is
			// empty, common then drops to 0 and the loop ends with an empty result.
			int daily   = 1;
			int common  = 1;
			while (common > 0 && OldCount < possibleTaskNumber)
			{
				if (leftTasks.Count > 0)
				{
					taskAdded = SwapTasks();
				}
				else if(daily > 0)
				{
					if(QuestCreator.globalSeedCoef > 0.0f)
					{
						string dailyTask = QuestCreator.OnControllerAsksForTask();
						taskAdded = AddTaskToCurrent(dailyTask);
						// A daily task that was created but not added is handed back, so
						// QuestCreator does not keep it.
						if(taskAdded == false)
						{
							QuestCreator.OnRemoveDailyTask(dailyTask);
						}
					}
					else
					{
						taskAdded = false;
					}
					
					daily--;
				}
				else
				{
					taskAdded = false;
				}
				if (taskAdded == true)
				{
					common--;
					OldCount ++;
					// The setter recomputes possibleTaskNumber, and since common is already 0 the
					// loop ends after this addition.
					TaskNumber++;
					ret = "dailyOrCommon";
				}
				else if ((daily == 0) && leftTasks.Count == 0)
				{
					common--;
				}
			}
		}
		else if(IsTaskDaily(addTask) == false)
		{
			ret = TryAddLinearTask(addTask);
		}
		else
		{
			ret = TryAddDailyTask(addTask);
		}
		SaveCurrentTasks();
		return ret;
	}
	
	/// <summary>
	/// Finished tasks are refused. On success the task is marked new and timestamped, and
	/// addTerritory gets fresh rewards. A start dialog is then opened or the open dialog is
	/// switched to the task, and the task is saved. Returns the id, or empty when nothing was
	/// added.
	/// </summary>
	private static string TryAddLinearTask(string addTask)
	{
		string ret = string.Empty;
		Task addTaskObj = GetTask(addTask);
		if (addTaskObj != null){
			if (!addTaskObj.IsDone())
			{
				if (AddTaskToCurrent(addTask))
				{
					addTaskObj.IsNew = true;
					addTaskObj.TimeTaskAppeared = Core.getTime();
					if (addTask == "addTerritory")
					{
						SetRewards(addTaskObj);
					}
					if (addTaskObj.NeedShowDialogAtStart)
					{
						if (!UITaskDialog.isActive)
						{
							ActivateDialog(addTaskObj);
						} else {
							OnSwitchDialogTasksByObj(addTaskObj);
						}
					}
					SaveTask(addTaskObj);
					ret = addTaskObj.quest;
				}
			
			} else {
				ESDebug.Log("An attempt to insert finished task");
			}
		}
		return ret;
	}
	/// <summary>
	/// The id must be "daily_" followed by a QuestType number, so "daily_12" leaves "12". That
	/// number picks the QuestCreator task and is passed on as its quest type. A non-numeric suffix
	/// adds nothing and returns empty, and a failed add hands the created task back.
	/// </summary>
	private static string TryAddDailyTask(string addTask)
	{
		string ret = string.Empty;
		const int DAILY_STR_LEN = 6;
		string idAsStringPart = addTask.Substring(DAILY_STR_LEN);
		int id;
		if(Int32.TryParse(idAsStringPart, out id))
		{
			string dailyTask = QuestCreator.OnControllerAsksForSpecificTask(id);
			if(AddTaskToCurrent(dailyTask, id))
			{
				TaskNumber++;
				ret = "dailyOrCommon";
				Task dailyTaskObj = QuestCreator.GetTask(dailyTask);
				if (dailyTaskObj != null)
				{
					if (dailyTaskObj.NeedShowDialogAtStart)
					{
						if (!UITaskDialog.isActive)
						{
							ActivateDialog(dailyTaskObj);
						} else {
							OnSwitchDialogTasksByObj(dailyTaskObj);
						}
					}
				}
			}
			else
			{
				QuestCreator.OnRemoveDailyTask(dailyTask);
			}
		}
		return ret;
	}
	
	/// <summary>
	/// resId and baseResId are lowered by one before QuestCreator sees them, so 5 becomes 4. Like
	/// the other TryAdd*Task methods it goes straight to AddTaskToCurrent, so possibleTaskNumber
	/// does not limit it. Success counts in TaskNumber, opens or switches the dialog, saves the
	/// slots and redraws; failure hands the task back to QuestCreator.
	/// </summary>
	public static bool TryAddGrandSaleTask(int resId, int baseResId, int stationId, bool isSpecialRes, float minutes, string loot)
	{
		resId--;
		baseResId--;
		string taskName = QuestCreator.CreateGrandparentsSaleTask(resId, baseResId, stationId, isSpecialRes, minutes, loot);
		// isSpecialRes chooses between the two grandparents quest types.
		bool ret = AddTaskToCurrent(taskName, (isSpecialRes == true) ? (int)QuestType.GrandparentsSellSpecialResource : (int)QuestType.GrandparentsSellResource);
		
		if (ret)
		{
			TaskNumber++;
			Task dailyTaskObj = QuestCreator.GetTask(taskName);
			if (dailyTaskObj != null)
			{
				if (dailyTaskObj.NeedShowDialogAtStart)
				{
					if (!UITaskDialog.isActive)
					{
						ActivateDialog(dailyTaskObj);
					} else {
						OnSwitchDialogTasksByObj(dailyTaskObj);
					}
				}
			}
			SaveCurrentTasks();
			UpdateTasks();
			return true;
		}
		else 
		{
			QuestCreator.OnRemoveDailyTask(taskName);
		}
		return false;
	}

	/// <summary>
	/// Transport quest type 2 is set before the task is created; the rest follows the
	/// TryAddGrandSaleTask pattern.
	/// </summary>
	public static bool TryAddGiftMoveTask(int startCityId)
	{
		Quests.SetTransportTaskQuestType(2);
		string taskName = QuestCreator.CreateGiftMoveTask(startCityId);
		bool ret = AddTaskToCurrent(taskName, (int)QuestType.MoveGift);
		
		if (ret)
		{
			TaskNumber++;

			Task dailyTaskObj = QuestCreator.GetTask(taskName);
			if (dailyTaskObj != null)
			{
				if (dailyTaskObj.NeedShowDialogAtStart)
				{
					if (!UITaskDialog.isActive)
					{
						ActivateDialog(dailyTaskObj);
					} else {
						OnSwitchDialogTasksByObj(dailyTaskObj);
					}
				}
			}
			SaveCurrentTasks();
			UpdateTasks();
			return true;
		}
		else
		{
			QuestCreator.OnRemoveDailyTask(taskName);
		}
		return false;
		
	}


	public static bool TryAddVictoryTask(int startCityId, int resId, int stationId, float minutes, string loot)
	{
		string taskName = QuestCreator.CreateVictoryQuestTask(startCityId, resId, stationId, minutes, loot);
		// Here transport type 6 is set after AddTaskToCurrent, whether or not the add succeeded.
		bool ret = AddTaskToCurrent(taskName, (int)QuestType.VictoryQuest);
		Quests.SetTransportTaskQuestType(6);
		if (ret)
		{
			TaskNumber++;

			Task dailyTaskObj = QuestCreator.GetTask(taskName);
			if (dailyTaskObj != null)
			{
				if (dailyTaskObj.NeedShowDialogAtStart)
				{
					if (!UITaskDialog.isActive)
					{
						ActivateDialog(dailyTaskObj);
					} else {
						OnSwitchDialogTasksByObj(dailyTaskObj);
					}
				}
			}
			SaveCurrentTasks();
			UpdateTasks();
			return true;
		}
		else
		{
			QuestCreator.OnRemoveDailyTask(taskName);
		}
		return false;
		
	}
	public static bool TryAddValentineMoveTask(int startCityId)
	{
		string taskName = QuestCreator.CreateValentineMoveTask(startCityId);
		bool ret = AddTaskToCurrent(taskName, (int)QuestType.MoveValentine);
		
		if (ret)
		{
			TaskNumber++;
			
			Task dailyTaskObj = QuestCreator.GetTask(taskName);
			if (dailyTaskObj != null)
			{
				if (dailyTaskObj.NeedShowDialogAtStart)
				{
					if (!UITaskDialog.isActive)
					{
						ActivateDialog(dailyTaskObj);
					} else {
						OnSwitchDialogTasksByObj(dailyTaskObj);
					}
				}
				// The transport type is chosen after a successful add from the created task's
				// DailyId: 4 for ValentineMoveManQuest, 5 otherwise.
				if (dailyTaskObj.DailyId.ToString() == "ValentineMoveManQuest")
				{
					Quests.SetTransportTaskQuestType(4);
				} else {
					Quests.SetTransportTaskQuestType(5);
				}
			}
			SaveCurrentTasks();
			UpdateTasks();
			return true;
		}
		else
		{
			QuestCreator.OnRemoveDailyTask(taskName);
		}
		return false;
	}
	/// <summary>
	/// Sets transport type 3 and stores Core.getTime()/1000 as lastTimeSpectacle before creating
	/// the task, so the timestamp is written even if the add fails.
	/// </summary>
	public static bool TryAddAtristsMoveTask(int startCityId)
	{
		Quests.SetTransportTaskQuestType(3);
		TaskData.SetString("lastTimeSpectacle", (Core.getTime() / 1000).ToString());
		string taskName = QuestCreator.CreateArtistsMoveTask(startCityId);
		bool ret = AddTaskToCurrent(taskName, (int)QuestType.MoveArtists);
	
		if (ret)
		{
			TaskNumber++;

			Task dailyTaskObj = QuestCreator.GetTask(taskName);
			if (dailyTaskObj != null)
			{
				if (dailyTaskObj.NeedShowDialogAtStart)
				{
					if (!UITaskDialog.isActive)
					{
						ActivateDialog(dailyTaskObj);
					} else {
						OnSwitchDialogTasksByObj(dailyTaskObj);
					}
				}
			}
			SaveCurrentTasks();
			UpdateTasks();
			return true;
		}
		else
		{
			QuestCreator.OnRemoveDailyTask(taskName);
		}
		return false;
	}
	/// <summary>
	/// Same pattern with transport type 0.
	/// </summary>
	public static bool TryAddTransportTest()
	{
		Quests.SetTransportTaskQuestType(0);
		string taskName = QuestCreator.CreateTransportTest();
		bool ret = AddTaskToCurrent(taskName, (int)QuestType.Transportation);
		
		if (ret)
		{
			TaskNumber++;
			
			Task dailyTaskObj = QuestCreator.GetTask(taskName);
			if (dailyTaskObj != null)
			{
				if (dailyTaskObj.NeedShowDialogAtStart)
				{
					if (!UITaskDialog.isActive)
					{
						ActivateDialog(dailyTaskObj);
					} else {
						OnSwitchDialogTasksByObj(dailyTaskObj);
					}
				}
			}
			SaveCurrentTasks();
			UpdateTasks();
			return true;
		}
		else
		{
			QuestCreator.OnRemoveDailyTask(taskName);
		}
		return false;
	}
	/// <summary>
	/// Mirrors TryAddGrandSaleTask, including the one-down shift of both resource ids, but with the
	/// thanksgiving quest types.
	/// </summary>
	public static bool TryAddThanksgivingSaleTask(int resId, int baseResId, int stationId, bool isSpecialRes, float minutes, string loot)
	{
		resId--;
		baseResId--;
		string taskName = QuestCreator.CreateThanksgivingSaleTask(resId, baseResId, stationId, isSpecialRes, minutes, loot);
		bool ret = AddTaskToCurrent(taskName, (isSpecialRes == true) ? (int)QuestType.ThanksgivingSellSpecialResource : (int)QuestType.ThanksgivingSellResource);
		
		if (ret)
		{
			TaskNumber++;
			Task dailyTaskObj = QuestCreator.GetTask(taskName);
			if (dailyTaskObj != null)
			{
				if (dailyTaskObj.NeedShowDialogAtStart)
				{
					if (!UITaskDialog.isActive)
					{
						ActivateDialog(dailyTaskObj);
					} else {
						OnSwitchDialogTasksByObj(dailyTaskObj);
					}
				}
			}
			SaveCurrentTasks();
			UpdateTasks();
			return true;
		}
		else 
		{
			QuestCreator.OnRemoveDailyTask(taskName);
		}
		return false;
	}

	/// <summary>
	/// The constant is cast to int and then multiplied by the level, so COEF_MONEY 20 at level 5
	/// gives 100. Before the scene is initialised the level factor is 1. DailySpesialQuest keeps
	/// its own rewards.
	/// </summary>
	public static void SetRewards(Task tsk)
	{
		int levelcoef = 1;
		if (Initializer.isSceneInited)
		{
			levelcoef = Core.getLevel();
		}
		if (tsk.DailyId != "DailySpesialQuest")
		{
			tsk.moneyBonus = (int) Core.getConstant("COEF_MONEY") * levelcoef;
			tsk.expBonus = (int) Core.getConstant("COEF_EXP") * levelcoef;
		}
	}
	
	/// <summary>
	/// Clears IsNew on every current task, resolving daily ids through QuestCreator.
	/// </summary>
	private static void SetTasksOldStatus()
	{
		for (int t = 0; t < currentTasks.Count; t++) {
			if (!IsTaskDaily(currentTasks[t]))
			{
				Task curTask = GetTask(currentTasks[t]);
				if (curTask != null){
					curTask.IsNew = false;
				}
			} else {
				Task curTask = QuestCreator.OnControllerRequiresTask(currentTasks[t]);
				if (curTask != null){
					curTask.IsNew = false;
				}
				
			}
		}
	}
	
	/// <summary>
	/// First drops front entries that are already in currentTasks. Each following front entry is
	/// marked new, checked by CheckPreRequests and added if it passes; it is removed either way. A
	/// postponed task therefore returns only after forceLoadingTasks makes LoadLeftTasks rebuild
	/// the queue. Returns true once one task is added, false when the queue runs out.
	/// </summary>
	private static bool SwapTasks(){
		bool finded = false, done = false;
		//Действия над списками
		while (leftTasks.Count > 0 && !finded) {
			if (currentTasks.Contains(leftTasks[0])) {
				leftTasks.RemoveAt(0);
			} else {
				finded = true;
			}
		}
		if (!finded) {
			return false;	
		}
		while (!done) {
			if (leftTasks.Count == 0) {
				return false;
			}
			Task tsk = GetTask(leftTasks[0]);
			if (tsk != null){
				tsk.IsNew = true;
				tsk.TimeTaskAppeared = Core.getTime();
				done = CheckPreRequests(tsk);
				
				if (done){
					done = AddTaskToCurrent(leftTasks[0]);
				}
				leftTasks.RemoveAt(0);
			}
		}
		return done;
	}

	/// <summary>
	/// Returns true when the task can be offered. False with needCloseTask means the goal is
	/// already met, so the task is closed, saved and counted in TaskNumber. False without it means
	/// the task is not yet possible, for example its station is unconnected; forceLoadingTasks is
	/// then set so the task is queued again later.
	/// </summary>
	private static bool CheckPreRequests(Task tsk)
	{
		bool ret = true;
		bool needCloseTask = false;
		
		if (tsk.quest.Contains("connectSpecificStation")) {
			Station connectStation = AllStationsInfo.getStation(tsk.stationId);
			if (connectStation != null && connectStation.isConnected) {
				ret = false;
				needCloseTask = true;
			}
		} else if (tsk.quest == "passengerTransport"){
			if (RailwayInfo.IsRoadBuildByName("railviews/railview-2-5")){
				ret = false;
				needCloseTask = true;
			}
		} else if ((tsk.quest.Contains("sellSpecificResource"))
		|| (tsk.quest.Contains("runSpecialContract"))) {
			Station stationForSell = AllStationsInfo.getStation(tsk.stationId);
			if (stationForSell != null) {
				// Не добавлять квесты, если станция не подключена
				if (!stationForSell.isConnected) {
					ret = false;
					needCloseTask = false;
				} else {
					#region sell
					// в этой идеологии задание на конкретный ресурс должно добавляться только после того
					// как открыт сам ресурс
					if (tsk.quest.Contains("sellSpecificResource")) {
						ArrayList data = stationForSell.getFabricResources();
						for (int i = 0; i < data.Count; i++) {
							ResourseInfo rs = (ResourseInfo)data[i];
							// typeID is one higher than specificValue for the same resource, so
							// typeID 4 matches specificValue 3. The task waits while that resource
							// is locked at its position.
							if (rs.typeID - 1 == tsk.specificValue) {
								if (!GameInfo.IsUnlocked(stationForSell, rs.pos)) {
									ret = false;
									needCloseTask = false;
								}
							}
						}
					}
					#endregion
					
					#region scroog
					if (tsk.quest.Contains("runSpecialContract")) 
					{
						// Если фабрика закрывается и сейчас на станции отображается спец контракт - его нельзя добавлять
						if (stationForSell.isWorking
						&& stationForSell.convers_resource == 12) 
						{
							ret = false;
							needCloseTask = false;
						}
					}
					#endregion
				}
			} 		
		}else if (tsk.quest == "useBoost") {
			if (BoostController.spade.count > 0) {
				ret = false;
				needCloseTask = true;
			}
		}else if(tsk.quest.Contains("unlockSpecificGoods")) {
			if (GameInfo.IsUnlocked(AllStationsInfo.getStation(tsk.stationId), 2)) {
				ret = false;
				needCloseTask = true;
			} else {
				Station station = AllStationsInfo.getStation(tsk.stationId);
				if (station != null && !station.isConnected)
				{
					ret = false;
					needCloseTask = false;
				}
			}
		}else if((tsk.quest.Contains("buildRoad")) && (tsk.quest != "buildRoads")) {
			if (RailwayInfo.IsRoadBuildByName(tsk.railWay)) {
				ret = false;
				needCloseTask = true;
			} else {
				Station station = AllStationsInfo.getStation(tsk.baseStationId);
				if (station != null && !station.isConnected)
				{
					ret = false;
					needCloseTask = false;
				}
			}
		} else if(tsk.quest == "hireScrooge") {
			// Counted as already met if any connected city has an active treasurer.
			List<Station> sts = AllStationsInfo.getConnectedCities();
			if (sts != null) {
				for (int i = 0; i < sts.Count; i++) {
					if (sts[i] != null) {
						if (sts[i].IsTreasurerActive()) {
							ret = false;
							needCloseTask = true;
						}
					}
				}
			}
		} else if(tsk.quest == "openMap") {
			if (GameInfo.isAllMapOpened()) {
				ret = false;
				needCloseTask = true;
			}
		} else if(tsk.quest == "improveCities") {
			if (AllStationsInfo.getCitiesMinLevel() == 3)
			{	
				ret = false;
				needCloseTask = true;
			}
		} else if(tsk.quest == "setDecoration") {
			if (GameInfo.GetDecorationCountByIndex(tsk.decorId) > 0) {
				ret = false;
				needCloseTask = true;
			}
		} else if(tsk.quest == "upgradeRoadToSecondLevel") {
			if (RailwayInfo.GetLastUnlockedRail() > 1) {
				ret = false;
				needCloseTask = true;
			}
		} else if (tsk.quest == "upgradeDepot") {
			// The depot and shop upgrade tasks read station 2. Each is closed when its level there
			// is already past 1 or an improveObject daily quest exists.
			List<string> dailyQuests = QuestCreator.GetTypes();
			Station depot = AllStationsInfo.getStation(2);
			if ((depot != null && depot.storeLevel != 1)
				|| (dailyQuests.Contains("improveObject")))
			{
				ret = false;
				needCloseTask = true;
			}
		} else if (tsk.quest == "upgradeShop") {
			List<string> dailyQuests = QuestCreator.GetTypes();
			Station depot = AllStationsInfo.getStation(2);
			if ((depot != null && depot.shopLevel != 1)
				|| (dailyQuests.Contains("improveObject")))
			{
				ret = false;
				needCloseTask = true;
			}
		} else if (tsk.quest == "improveFabric") {
			Station fabForQuest = GameInfo.GetFabricMostImproved();
			if (fabForQuest == null){
				ret = false;
				needCloseTask = true;
			}
		} else if (tsk.quest == "improveCity") {
			Station cityForQuest = GameInfo.GetCityMostImproved();
			if (cityForQuest == null){
				ret = false;
				needCloseTask = true;
			}
		}
		// A close counts toward TaskNumber like a given task, so the cap can grow without the task
		// ever being shown.
		if (!ret && needCloseTask) {
			TaskNumber++;
			tsk.CloseTask();
			SaveTask(tsk);
		}
		if (!ret && !needCloseTask)
		{
			forceLoadingTasks = true;
		}
		return ret;
	}
	
	private static bool AddTaskToCurrent(string newTask)
	{
		return AddTaskToCurrent(newTask, -1);
	}
	
	/// <summary>
	/// Rejects empty ids and duplicates with false. Ids containing "Sale" go to index 0. Other ids
	/// go before the first entry that is not a sale, PromoActionSellResource,
	/// PromoActionSellSpecialResource, SocialQuest or VictoryQuest task, or at the end if every
	/// entry is one. For example, setTrain added to [XSale, buildRoadA] lands at index 1. The timer
	/// restarts even for a rejected duplicate.
	/// </summary>
	public static bool AddTaskToCurrent(string newTask, int questType)
	{
		// AddTaskToCurrent
		if(string.IsNullOrEmpty(newTask))
		{
			return false;
		}
		
		lastTaskTime = Core.getTime();
		if (!currentTasks.Contains(newTask)){

			//Add task to Tasks
			int index = 0;
			if (currentTasks.Count > 0 && (newTask.Contains("Sale") == false))
			{
				for (int i = 0; i < currentTasks.Count; i++)
				{
					string dailyId = string.Empty;
					if (IsTaskDaily(currentTasks[i]))
					{
						Task dailyTask = QuestCreator.GetTask(currentTasks[i]);
						if (dailyTask != null)
						{
							dailyId = dailyTask.DailyId;
						}
					}
					if((currentTasks[i].Contains("Sale") == true) || (dailyId == "PromoActionSellResource") || (dailyId == "SocialQuest") || (dailyId == "PromoActionSellSpecialResource") || (dailyId == "VictoryQuest"))
					{
						index = i + 1;
					} 
					else 
					{
						index = i;
						break;
					}
				}
			}
			currentTasks.Insert(index, newTask);
			OnNewTaskAdded(newTask);
			return true;
		} else {
			ESDebug.LogWarning("Such a task already in a container : " + newTask);
			return false;
		}
	}

	/// <summary>
	/// Raises a feature flag as soon as its introducing task appears, and HotDogSale refreshes the
	/// payment discount and rebuilds the panels. Non-daily tasks that are neither actions nor
	/// DailySpesialQuest get level-based rewards and are saved.
	/// </summary>
	private static void OnNewTaskAdded(string newTask)
	{
		if (newTask == "runSpecialContract")
		{
			canSeeSpecialContracts = 1;
		} else if (newTask == "useBoost")
		{
			canUseBoosts = 1;
		} else if (newTask == "repairTrain")
		{
			canBreakTrains = 1;
		} else if (newTask == "collectBags")
		{
			canVisitBot = 1;
		} else if (newTask == "HotDogSale")
		{
			Bank.UpdatePaymentDiscount();
			if (Bank.GetPaymentDiscount() != 0)
			{
				PromoActions.IsTripleDiscount = true;
				PanelObjects.Instance.Rebuild(true, true);
			} else {
				PromoActions.IsTripleDiscount = false;
				PanelObjects.Instance.Rebuild(true, false);
			}
		}
		if (!IsTaskDaily(newTask))
		{
			Task _tsk = GetTask(newTask);
			if (_tsk != null)
			{
				if (!_tsk.isAction
				&& _tsk.DailyId != "DailySpesialQuest")
				{
					SetRewards(_tsk);
					SaveTask(_tsk);
				}
			}
		}
	}
	
	// Value change
	public static void ValIncrease()
	{
		ValIncrease(1);
	}
	
	// Value change
	public static void ValIncrease(int amount)
	{
		if (currentTask != -1)
		{
			tasks[currentTask].currentValToComplete += amount;
			if (tasks[currentTask].currentValToComplete >= tasks[currentTask].valToComplete)
			{
				tasks[currentTask].currentValToComplete = -1;
				tasks[currentTask].IsDoneCash = true;
				OnTutorialTaskCompleted();
				JavaConnector.OnTutorialTaskCompleted(currentTask + 1);
			}
			SaveControllerState();
		}
	}
	
	public static Task GetCurrentTask()
	{
		if (currentTask != -1)
		{
			return tasks[currentTask];
		}
		return null;
	}
	
	/// <summary>
	/// Linear search of tasks, then addTasks; the first match by quest id wins, otherwise null.
	/// Daily ids are in neither list.
	/// </summary>
	public static Task GetTask(string id)
	{
		for (int i = 0; i < tasks.Count; i++)
		{
			if (tasks[i].quest == id)
			{
				return tasks[i];
			}
		}
		for (int i = 0; i < addTasks.Count; i++)
		{
			if (addTasks[i].quest == id)
			{
				return addTasks[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Same search, but starting after the tutorial tasks.
	/// </summary>
	public static Task GetTaskFromLeft(string id)
	{
		for (int i = requiredTasks ; i < tasks.Count; i++)
		{
			if (tasks[i].quest == id)
			{
				return tasks[i];
			}
		}
		for (int i = 0; i < addTasks.Count; i++)
		{
			if (addTasks[i].quest == id)
			{
				return addTasks[i];
			}
		}
		return null;
	}
	
	public static bool HasTaskOfType(string type)
	{
		for (int i = 0; i < currentTasks.Count; i++)
		{
			if (currentTasks[i].Contains(type))
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Inside this method, tasks is the local result list and hides the static field. Matching is
	/// by substring, and daily ids get nothing from GetTaskFromLeft, so they are left out.
	/// </summary>
	public static List<Task> GetTasksOfType(string type)
	{
		List<Task> tasks = new List<Task>();
		for (int i = 0; i < currentTasks.Count; i++)
		{
			if (currentTasks[i].Contains(type))
			{
				Task newTask = GetTaskFromLeft(currentTasks[i]);
				if (newTask != null)
				{
					tasks.Add(newTask);
				}
			}
		}
		return tasks;
	}

	public static int IndexOfTask(string quest)
	{
		return currentTasks.IndexOf(quest);
	}

	/// <summary>
	/// Tutorial only: closes the menu, unlocks the camera and marks button 0 done. It then shows
	/// the finish dialog, or points the arrow at the quests unless the step is sellResource.
	/// </summary>
	static void OnTutorialTaskCompleted()
	{
		if (!IsTutorial())
		{
			return;
		}

		MenuPanel.Instance.HideMenuPanel();
		TaskCamera.SetCameraLocked(false);
		TaskBtnHandler.Instance.OnTaskCompleted(0);
		if (tasks[currentTask].IsDialogOnFinish)
		{
			OnCompletedTaskClicked(tasks[currentTask]);
		} 
		else
		if(GetTaskName() != "sellResource")
		{
			ArrowController.SetArrowOnQuests(true);
		}
	}
	
	/// <summary>
	/// Advances the tutorial. When the index reaches requiredTasks (3 to 4), arrows hide and the
	/// state becomes 1 through the property, which saves it and allows zoom. One task is then
	/// added, with a redraw if one was. Earlier steps count in TaskNumber, are marked new and get
	/// their button.
	/// </summary>
	public static void OnSwitchTutorialTasks()
	{
		currentTask++;
		if (currentTask >= requiredTasks)
		{
			ArrowController.HideArrows();
			ControllerState = 1;
			string added = TryAddNextTask();
			if(string.IsNullOrEmpty(added) == false)
			{
				UpdateTasks();
			}
		} else {
			TaskNumber++;
			GetCurrentTask().IsNew = true;
			GetCurrentTask().TimeTaskAppeared = Core.getTime();
			SetBtnPicture();
		}
	}
	
	static void DeactivateTaskBtn()
	{
		SetBtnActivity(false);
	}
	
	public static void SetBtnPicture()
	{
		SetBtnPicture(false);
	}
	
	public static void SetBtnPicture(bool doSelfCheck)
	{
		MenuPanel.Instance.StartCoroutine(SetBtnPictureInternal(doSelfCheck));
	}
	
	/// <summary>
	/// In the tutorial it shows a single button for tasks[currentTask]. Otherwise it polls every
	/// 0.1 s until TaskBtnHandler.removingIndex is -2, the value Update also waits for. It then
	/// rebuilds the buttons, in currentTasks order, from the tasks that pass InvokeTasksSelfCheck.
	/// </summary>
	public static IEnumerator SetBtnPictureInternal(bool doSelfCheck)
	{
		if (IsTutorial())
		{
			TaskBtnHandler.ClearBtns();
			TaskBtnHandler.SetNumberOfBtns(1);
			tasks[currentTask].IsNew = true;
			lastTaskTime = Core.getTime();
			TaskBtnHandler.SetTask(tasks[currentTask],0);
			SetBtnActivity(true);
		} else {
			while(TaskBtnHandler.removingIndex != -2)
			{
				yield return new WaitForSeconds(0.1f);
			}
			
			TaskBtnHandler.ClearBtns();
			
			lastTaskTime = Core.getTime();
			List<Task> validTasks = InvokeTasksSelfCheck(doSelfCheck);
			for(int j = 0; j < validTasks.Count; j++)
			{
				TaskBtnHandler.SetTask(validTasks[j], j);
			}
		} 
		
		TaskBtnHandler.LoadTaskPics();
	}
	
	/// <summary>
	/// Ids that resolve to no task count as invalid, and SelfCheck runs only on request. Invalid
	/// ids leave currentTasks, daily ones after being handed back to QuestCreator, and the slots
	/// are saved.
	/// </summary>
	private static List<Task> InvokeTasksSelfCheck(bool doSelfCheck)
	{
		List<Task> validTasks = new List<Task>();
		List<string> invalidTasks = new List<string>();
		
		for(int i = 0; i < currentTasks.Count; i++)
		{
			if(IsTaskDaily(currentTasks[i]) == false)
			{
				Task tsk = GetTask(currentTasks[i]);
				if(tsk != null)
				{
					bool tskValid = true;
					if(doSelfCheck)
					{
						tskValid = tsk.SelfCheck();
					}
					if(tskValid)
					{
						validTasks.Add (tsk);
					}
					else
					{
						invalidTasks.Add(currentTasks[i]);
					}
				}
				else
				{
					invalidTasks.Add(currentTasks[i]);
				}
			}
			else
			{
				Task tsk = QuestCreator.OnControllerRequiresTask(currentTasks[i]);
				bool tskValid = true;
				if(doSelfCheck && tsk != null)
				{
					tskValid = tsk.SelfCheck();
				}
				if(tsk != null && tskValid)
				{
					validTasks.Add (tsk);
				}
				else
				{
					invalidTasks.Add(currentTasks[i]);
				}
			}
		}
		for(int i = 0; i < invalidTasks.Count; i++)
		{
			if(IsTaskDaily(invalidTasks[i]) == true)
			{
				QuestCreator.OnRemoveDailyTask(invalidTasks[i]);
				currentTasks.Remove(invalidTasks[i]);
			}
			if(currentTasks.Contains(invalidTasks[i]))
			{
				currentTasks.Remove(invalidTasks[i]);
			}
		}
		SaveCurrentTasks();
		return validTasks;
	}
	
	private static void SetBtnActivity(bool _isActive)
	{
		TaskBtnHandler.SetVisibility(_isActive);
	}
	
	/// <summary>
	/// Removals requested elsewhere are deferred to Update and processed newest first.
	/// </summary>
	static List<string> scheduledForRemoval = new List<string>();

	/// <summary>
	/// Side effects happen at once and the list removal later in Update. Each listed promo rebuilds
	/// the panels, and most also clear the triple discount. NewIndependentDaySale removes its
	/// clickable object, and NewElvisDaySale also schedules its customSellSpecResource quest.
	/// </summary>
	public static void ScheduleForRemoval(string			quest,
										  string			dailyId)
	{
		if (quest == "FoolsDaySale")
		{
			PanelObjects.Instance.Rebuild(false);
		}
		if (quest == "NewFathersDaySale")
		{
			PanelObjects.Instance.Rebuild(false);
		}
		if (quest == "NewElvisDaySale")
		{
			PanelObjects.Instance.Rebuild(false);
			PromoActions.IsTripleDiscount = false;
			Task customSellResourceQuest = QuestCreator.GetTaskById("customSellSpecResource");
			if (customSellResourceQuest != null)
			{
				scheduledForRemoval.Add(customSellResourceQuest.quest);
			}
		}
		if (quest == "NewIndependentDaySale")
		{
			PanelObjects.Instance.Rebuild(false);
			ObstaclesController.DestroyClickableObject();
			PromoActions.IsIndependentDayActionActive = false;
		}
		if (quest == "HotDogSale")
		{
			PanelObjects.Instance.Rebuild(false);
			PromoActions.IsTripleDiscount = false;
		}
		if (quest == "NewGrandparentsSale")
		{
			PanelObjects.Instance.Rebuild(false);
			PromoActions.IsTripleDiscount = false;
		}
		if (quest == "NewRedsDaySale")
		{
			PanelObjects.Instance.Rebuild(false);
			PromoActions.IsTripleDiscount = false;
		}
		if (quest == "BossDaySale")
		{
			PanelObjects.Instance.Rebuild(false);
			PromoActions.IsTripleDiscount = false;
		}
		if (quest == "HalloweenDaySale")
		{
			PanelObjects.Instance.Rebuild(false);
			PromoActions.IsTripleDiscount = false;
		}
		if (quest == "PatrickDaySale")
		{
			PanelObjects.Instance.Rebuild(false);
			PromoActions.IsTripleDiscount = false;
		}
		if (quest == "AprilFoolsDaySale")
		{
			PanelObjects.Instance.Rebuild(false);
			PromoActions.IsTripleDiscount = false;
		}
		scheduledForRemoval.Add(quest);
	}
	
	void Update(){
		// Nothing in the loop runs before the scene is initialised.
		if (!Initializer.isSceneInited)
		{
			return;
		}
		// Each scheduled id is removed from currentTasks and its button by coroutine, then the
		// slots are saved, one id at a time.
		while(scheduledForRemoval.Count > 0)
		{
			string id = scheduledForRemoval[scheduledForRemoval.Count - 1];
			scheduledForRemoval.RemoveAt(scheduledForRemoval.Count - 1);
			int index = currentTasks.IndexOf(id);
			Task task;
			if(IsTaskDaily(id) == false)
			{
				task = GetTask(id);
			}
			else
			{
				task = QuestCreator.GetTask(id);
			}
			currentTasks.Remove(id);
			MenuPanel.Instance.StartCoroutine(TaskBtnHandler.RemoveTask(task));
			SaveCurrentTasks();
		}
		if (IsTutorial())
		{
			// Shows the welcome dialog once, when the tutorial has not started and both the scene
			// and the controller are initialised.
			if ((currentTask == -1) && (!isTutorialStarted) && SceneLoader.isInited && isInited && !isWelcomeDialogShown) {
				DialogController.ShowWelcomeDialog ();
				isWelcomeDialogShown = true;
			}
		}
		// Once the delay has passed since lastTaskTime, the check runs if no dialog is open and no
		// button removal is pending (removingIndex -2). With a dialog open, isTaskCheckWaiting
		// hands the check to OnDialogClosedStatic. With a removal pending, it retries next frame.
		if (shouldTaskAppear && !isTaskCheckWaiting && Core.getTime() - lastTaskTime > timeTaskToAppear)
		{
			if(DialogController.GetDialogCount() == 0)
			{
				if((TaskBtnHandler.removingIndex == -2))
				{
					shouldTaskAppear = false;
					OnForceCheckTasks();
				}
			}
			else
			{
				isTaskCheckWaiting = true;
			}
		}

		// While QuestInitalizer allows it and ArtistsMoveDaySale is active above level 3, an
		// artists move quest is started at the first available transport station, and that station
		// plays its salute.
		if (QuestInitalizer.CanAddTransportationQuests())
		{
			if (CheckTaskName("ArtistsMoveDaySale"))
			{
				if (Core.getLevel() > 3)
				{
					int station = GameInfo.Instance.getAvailableStationTransport();
					if (station != -1)
					{
						TryAddAtristsMoveTask(station);
						Station stationObj = AllStationsInfo.getStation(station);
						stationObj.StartSalute();
						stationObj.updateIcons();
					}
				}
			}
		}
		// Same for ValentineMoveDaySale above level 5, skipped after a user info reset.
		if (QuestInitalizer.CanAddTransportationQuests())
		{
			if (CheckTaskName("ValentineMoveDaySale"))
			{
				if (Core.getLevel() > 5 && !Core.userInfoReset)
				{
					if (Initializer.isSceneInited)
					{
						int station = GameInfo.Instance.getAvailableStationTransport();
						if (station != -1)
						{
							TryAddValentineMoveTask(station);
							Station stationObj = AllStationsInfo.getStation(station);
							stationObj.StartSalute();
							stationObj.updateIcons();
						}
					}
				}
			}
		}
		if (!isStarted)
		{
			QuestInitalizer.CheckTransportationQuests();
			isStarted = true;
		}
		// Active event sales start their world content on each frame they pass their level gate;
		// GroundhogDayQuest is requested only while none exists.
		if (!Core.userInfoReset && Initializer.isSceneInited)
		{
			if (CheckTaskName("old_GroundhogDaySale")
				&& QuestCreator.GetTaskById("GroundhogDayQuest") == null
				&& Core.getLevel() > 5)
			{
				TaskController.OnForceCheckTasks("daily_" + ((int) QuestType.GroundhogDayQuest).ToString());
				Groundhog.Instance.SpawnGroundhog();
			}
			if (CheckTaskName("PatrickDaySale")
				&& Core.getLevel() > 3)
			{
				GameInfo.OnPatrickDayQuestAdded(false);
				if (!Leprechaun.Instance.isActiveLeprechaun)
				{
					Leprechaun.Instance.SpawnLeprechaun();
				}
			}
			if (CheckTaskName("NewIndependentDaySale")
				&& Core.getLevel() > 5)
			{
				PromoActions.OnNewQuest(false);
			}
			if (CheckTaskName("AprilFoolsDaySale")
				&& Core.getLevel() >= 3
				&& !Clown.spawn)
			{
					Clown.SpawnClowns();
			}
			if (CheckTaskName("FirstSpringDaySale")
				&& Core.getLevel() > 3)
			{
				GameInfo.OnFirstSpringDayQuestAdded(false);
			}
			if (CheckTaskName("VictoryDaySale1")
			    && Core.getLevel() > 5)
			{
				GameInfo.OnVictoryDayQuestAdded(false);
			}
		}
		// DailySpesialQuest is requested above level 6 when none exists and at least
		// Marathon.TimeInterval has passed since Marathon.LastVisitTime.
		if (QuestCreator.GetTaskById("DailySpesialQuest") == null && !Core.userInfoReset && Initializer.isSceneInited)
		{
			if (Core.getLevel() > 6)
			{
				double lastVisitTime = Marathon.LastVisitTime();
				double curTime = Core.getTime();
				double timeDiff = curTime - lastVisitTime;
				if (timeDiff >= Marathon.TimeInterval)
				{
					TaskController.OnForceCheckTasks("daily_" + ((int) QuestType.DailySpesialQuest).ToString());
				}
			}
		}
	}
	
	public static void OnWelcomeDialogClosed()
	{
		if (IsTutorial())
		{
			OnSwitchTutorialTasks();
			ArrowController.SetArrowOnQuests(true);
		}
	}
	
	/// <summary>
	/// Outside the tutorial it hides the menu, except for buildBridge. It records whether the
	/// current tutorial task was unseen, which OnTaskDialogClosed uses to show hints once.
	/// </summary>
	public static void OnTaskDialogOpened(Task task, int state)
	{
		if ((ControllerState != 0) && MenuPanel.IsShowing() && task.quest != "buildBridge")
		{
			MenuPanel.Instance.HideMenuPanel();			
		}
		isFirstTimeOpened = !GetCurrentTask().isViewed;
	}
	
	/// <summary>
	/// In the tutorial, on state 1 and first viewing only, it points arrows and the camera at what
	/// the step needs. After the tutorial, the first finished fixed current task gets its
	/// completion dialog once dialogs close, one task per call.
	/// </summary>
	public static void OnTaskDialogClosed(Task task, int state)
	{
		if (IsTutorial()){
			if ((state == 1)) {
				if (!isFirstTimeOpened) {
					return;
				}
				
				if (GetTaskName() == "addStation") {
					ArrowController.ShowArrowOnRailsPanel();
				}else if(GetTaskName() == "setConverse") {
					ArrowController.MoveArrowOnStation(3);
					MenuPanel.Instance.isTutorialShadowCanDraw = true;
					TaskCamera.MoveToStation(3, true);
				} else if(GetTaskName() == "setTrain") {
					ArrowController.ShowArrowOnTrains();
				} else if(GetTaskName() == "sellResource") { 
					ArrowController.MoveArrowOnStation(2);
					TaskCamera.MoveToStation(2, true);
					MenuPanel.Instance.isTutorialShadowCanDraw = true;
				}
			}
		}else {
			for (int i = 0; i < currentTasks.Count; i++){
				Task curTask = GetTask(currentTasks[i]);
				if (curTask != null){
					if (curTask.currentValToComplete == -1 || curTask.IsDone()){
						MenuPanel.Instance.StartCoroutine(DelayedCallTaskDialog(curTask));
						return;
					} 
				}
			}
		}
	}
	
	/// <summary>
	/// Polls every 0.7 s until the dialog stack is empty.
	/// </summary>
	public static IEnumerator DelayedCallTaskDialog(Task tsk)
	{
		while(DialogController.GetDialogCount() > 0){
			yield return new WaitForSeconds(0.7f);
		}
		TaskDoneDialog(tsk);
	}
	
	public void OnDialogClosed()
	{
		OnDialogClosedStatic();
	}
	
	/// <summary>
	/// Runs the check that Update deferred while a dialog was open, in state 1 only.
	/// </summary>
	public static void OnDialogClosedStatic()
	{
		if(ControllerState == 1 && isTaskCheckWaiting == true)
		{
			isTaskCheckWaiting = false;
			OnForceCheckTasks();
		}
	}

	/// <summary>
	/// Below level 2 it adds getMaxExpOnLevel(level) minus the current exp, so 100 - 30 adds 70.
	/// </summary>
	public static void OnTutorialEndedDialogClosed()
	{
		ArrowController.SetArrowOnQuests(true);
		int level = Core.getLevel();
		if (level < 2)
		{
			double exp = Core.GetUserCurrentExp();
			double expNeed = Core.getMaxExpOnLevel(level);
			Core.addExp((int)(expNeed - exp), 2105);
		}
		Core.ClearNews();
	}
	
	/// <summary>
	/// Opens the dialog only for a fixed task that is currently active.
	/// </summary>
	public void ActivateDialog(string quest)
	{
		if (CheckTaskName(quest)) {
			Task reqTask = GetTask(quest);
			if (reqTask == null)
			{
				return;
			}
			ActivateDialog(reqTask);
		}
	}
	
	public static void ActivateDialog(Task tsk)
	{
		DialogController.ShowTaskDialog (1, tsk);
	}
	
	public static void ActivateDialog()
	{
		ActivateDialog(0);
	}

	/// <summary>
	/// In the tutorial the index is ignored and the current step is shown. Otherwise an
	/// out-of-range index opens nothing, and daily ids are resolved through QuestCreator.
	/// </summary>
	public static void ActivateDialog(int index)
	{
		Task tsk = null;
		if (IsTutorial())
		{
			tsk = tasks[currentTask];
		}
  	 	else if(index >= 0 && index < currentTasks.Count)
		{
			Task temp = null;
			if(IsTaskDaily(currentTasks[index]) == false)
			{
				temp = GetTask(currentTasks[index]);
			}
			else
			{
				temp = QuestCreator.OnControllerRequiresTask(currentTasks[index]);
			}
			
			if(temp != null)
			{
				tsk = temp;
			}
		} else
		{
			return;
		}
		DialogController.ShowTaskDialog (1, tsk);
	}
	
	static void InvokeCongratulationDialog(Task tsk)
	{
		DialogController.ShowTaskDialog (2, tsk);
	}
	
	/// <summary>
	/// Ignored when the task is no longer current. Opens a new state-2 dialog when none is active.
	/// Otherwise it switches the open one only when that dialog is idle, on top with ID 31 and in
	/// state 1.
	/// </summary>
	static void TaskDoneDialog(Task TaskToProcess)
	{
		if(currentTasks.Contains(TaskToProcess.quest) == false)
		{
			return;
		}
		if (!UITaskDialog.isActive)
		{
			DialogController.ShowTaskDialog (2, TaskToProcess);
		} else {
			if ((!UITaskDialog.Instance.IsAnimated)
			&& DialogController.GetDialogCount() > 0
			&& DialogController.TopDialog().ID == 31
			&& UITaskDialog.State == 1)
			{
				UITaskDialog.Instance.SetState(2);
				UITaskDialog.Instance.SetTaskObj(TaskToProcess);
			}
		}
	}
	
	public static void InvokeTutorialEndedDialog()
	{
		DialogController.ShowTutorialEndedDialog ();
	}
	
	public static void OnTaskBtnClicked (Task tsk)
	{
		ActivateDialog (tsk);
	}
	
	/// <summary>
	/// State 1 only, and not while the dialog already shows a completion (state 2); the new state
	/// follows IsDone.
	/// </summary>
	public static void OnSwitchDialogTasks(Task tsk)
	{
		int state = UITaskDialog.State;
		if (ControllerState == 1){
			if (state != 2
			&& currentTasks.Contains(tsk.quest))
			{	
				UITaskDialog.Instance.SetState(tsk.IsDone() ? 2 : 1);
				UITaskDialog.Instance.SetTaskObj(tsk);
			}
		}
	}
	
	/// <summary>
	/// Unconditional variant, used right after a task is added.
	/// </summary>
	public static void OnSwitchDialogTasksByObj(Task tsk)
	{
		UITaskDialog.Instance.SetState(tsk.IsDone() ? 2 : 1);
		UITaskDialog.Instance.SetTaskObj(tsk);
	}
	
	public void OnScreenshotMade()
	{
		TaskSignalReceiver.OnScreenshotMade();
	}
	
	/// <summary>
	/// Sets the field directly, so no panel message, zoom change or save happens;
	/// SaveControllerState and Initialize treat 3 specially.
	/// </summary>
	public static void OnVizitFriend()
	{
		SetBtnActivity(false);
		_controllerState = 3;
	}
	
	/// <summary>
	/// Goes through the property, so state 1 is announced and saved, then the time quest restarts.
	/// </summary>
	public static void OnGoHome()
	{
		SetBtnActivity(true);
		ControllerState = 1;
		TimeQuest.Instance.ManualStart();
	}

	/// <summary>
	/// Stores the level and requests the quests it unlocks, each only if not already present. The
	/// first map unlock uses the need_level of shop map entry "1". Within two levels of it the flag
	/// is set and addTerritory requested, so need_level 8 triggers at level 6.
	/// </summary>
	public static void OnRefreshInfo(int level, string exp)
	{
		JavaConnector.OnLevelAwarded(level, exp);
		JavaConnector.OnSetLevel_IC(level);
		TaskData.SetInt("PlayerLevel", level);

		if (canUnlockNewMaps == 0)//если не открыта новая карта, то 
		{
			int stationToUnlockId = 2;
			Hashtable unlockTerrHT = (Hashtable)((Hashtable)Core.getShopItems("map"))[(stationToUnlockId - 1).ToString()];
			int unlockTerrLevel = Convert.ToInt32((string)unlockTerrHT["need_level"]);// минимальный уровень нового карта
			if (level >= (unlockTerrLevel - 2))
			{
				canUnlockNewMaps = 1;
				OnForceCheckTasks("addTerritory");
				GameInfo.Instance.EnableMapBtn(true);
			}
		}
		else if (canUnlockNewMaps == 1 && !GameInfo.isAllMapOpened() && !CheckTaskName("addTerritory")) 
		{
			// Later territories come as an UnlockMap daily within one level of their need_level.
			// This needs at least two closed cities and unlockMap neither active nor in
			// lastQuests.
			int newTerritoryId = GameInfo.GetFirstLockedTerritoryId();
			Hashtable unlockTerrHT = (Hashtable)((Hashtable)Core.getShopItems("map"))[newTerritoryId.ToString()];
			int unlockTerrLevel = Convert.ToInt32((string)unlockTerrHT["need_level"]);// минимальный уровень нового карта
			List<string> dailyQuests = QuestCreator.GetTypes();
			List<Station> closedCities = GameInfo.GetClosedStations();
			if (closedCities != null && closedCities.Count >= 2
				&& (!dailyQuests.Contains("unlockMap"))
				&& (!QuestCreator.lastQuests.Contains("unlockMap"))
				&& level >= (unlockTerrLevel - 1))
			{
				TaskController.OnForceCheckTasks("daily_" + ((int)QuestType.UnlockMap).ToString());
			}
		}
		// проверить - выдавать ли задание на последнюю ветку
		if (!QuestCreator.GetTypes().Contains("unlockRails")
			&& RailwayInfo.GetLastUnlockedRail() > 1)
		{
			// Rails and trains are requested one level before the next unlock level, for example
			// from level 8 for an unlock at 9; -1 means nothing is left to request.
			int nextUnlockLevel = RailwayInfo.GetNexRailToUnlockLevel();
			if (nextUnlockLevel != -1) 
			{
				if (level >= nextUnlockLevel - 1)
				{
					TaskController.OnForceCheckTasks("daily_" + ((int) QuestType.UnlockRails).ToString());
				}
			}
		}
		// Открыть новый поезд
		if (!QuestCreator.GetTypes().Contains("unlockTrain"))
		{
			int nextUnlockLevel = RailwayInfo.GetNextTrainToUnlockLevel();
			if (nextUnlockLevel != -1) 
			{
				if (level >= nextUnlockLevel - 1)
				{
					TaskController.OnForceCheckTasks("daily_" + ((int) QuestType.UnlockTrain).ToString());
				}
			} else {
				ESDebug.LogWarning ("Error getting the Train Unlock Level");
			}
		}
		// Установить декорацию для игрока
		if (!QuestCreator.GetTypes().Contains("decorationSet")
			&& !QuestCreator.lastQuests.Contains("decorationSet")
			&& GameInfo.GetDecorationToSet() != -1)
		{
			TaskController.OnForceCheckTasks("daily_" + ((int) QuestType.DecorationSet).ToString());
		}
		if (level >= 10)
		{
			
			if (TaskData.GetInt("WasSendAirshipQuestActive", 0) == 0)
			{
				TaskController.OnForceCheckTasks("daily_" + ((int) QuestType.SendAirship).ToString());
			}
		}
		if (level >= 8)
		{
			// The fallen tree quest follows bandits. It needs bandits introduced, neither quest
			// used, free space and no fallen tree on the map.
			if (ObstaclesController.IsBanditsIntroduced()
				&& !ObstaclesController.IsFallenTreeIntroduced()
				&& !QuestCreator.IsUsed("fallenTreeQuest")
				&& !QuestCreator.IsUsed("banditsQuest")
				&& ObstaclesController.IsSpaceAvailableForObstacle()
				&& !GameInfo.DoHaveObstacleOfType(ObstacleType.fallenTree))
			{
				TaskController.OnForceCheckTasks("daily_" + ((int) QuestType.FallenTree).ToString());
			}
		}
		if (level >= 7)
		{
			if (!ObstaclesController.IsBanditsIntroduced()
				&& ObstaclesController.IsSpaceAvailableForObstacle())
			{
				TaskController.OnForceCheckTasks("daily_" + ((int) QuestType.Bandits).ToString());
			}
		}
		if (level >= 6)
		{
			Task boostTask = GetTask("useBoost");
				if ((boostTask != null)
			    && !(boostTask.isFinished())
				&& (!currentTasks.Contains("useBoost")))
			{
				TaskController.OnForceCheckTasks("useBoost");
			}
		}
		if (level >= 5)
		{
			Task rateTask = GetTask("rateTheGame");
			if ((rateTask != null) 
				&& !rateTask.isFinished()
				&& (!currentTasks.Contains("rateTheGame")))
			{
				TaskController.OnForceCheckTasks("rateTheGame");
			}
			// Once the profile is filled the flag is set to 1, which stops further profile checks.
			if (TaskData.GetInt("fillProfileQuestActive", 0) == 0)
			{
				if (!MainSocialController.IsProfileFilled())
				{
					TaskController.OnForceCheckTasks("daily_" + ((int)QuestType.FillProfile).ToString());
				} else
				{
					TaskData.SetInt("fillProfileQuestActive", 1);
				}
			}
		}
		if (level >= 3 && !QuestCreator.birdsIntroduced)
		{
			List<string> dailyQuests = QuestCreator.GetTypes();
			if (dailyQuests == null)
			{
				// An empty-handed QuestCreator ends the call here, skipping the sheriff and social
				// checks below.
				return;
			}
			if (!dailyQuests.Contains("catchBirds")
				&& !QuestCreator.lastQuests.Contains("catchBirds"))
			{
				TaskController.OnForceCheckTasks("daily_" + ((int)QuestType.CatchBrids).ToString());
			}
		}
		// The sheriff star quest needs bandits introduced, no stars, and more than 3600 units of
		// getServerTime since LastCreateSherifStarQuest.
		if (ObstaclesController.IsBanditsIntroduced()
			&& (DataServerCS.GetSheriffStarsCount() == 0)
			&& (Core.getServerTime() - PlayerPrefs.GetFloat("LastCreateSherifStarQuest", 0) > 3600))
		{
			TaskController.OnForceCheckTasksByType((int)QuestType.SherifStarQuest);
		}
		// The social quest is offered only at these levels, when none exists and at least one of
		// the three social logins is missing.
		if (level == 2
			|| level == 6
			|| level == 12
			|| level == 18
			|| level == 25
			|| level == 35
			|| level == 45
			|| level == 55)
		{
			if (QuestCreator.GetTaskById("SocialQuest") == null)
			{
				bool fb = !MainSocialController.IsFacebookLoggedIn();
				bool tw = !MainSocialController.IsTwitterLoggedIn();
				bool vk = !MainSocialController.IsVkTokenAvailable() && MainSocialController.ShouldUseVkontakte();
				if (fb == true || tw == true || vk == true)
				{
					TaskController.OnAddSocialQuest();
				}
			}
		}
	}
	
	public void OnFacebookLoggedInSignal()
	{	
		TaskSignalReceiver.OnFacebookLoggedIn();
	}

	public void OnFacebookLoggedRetryInSignal()
	{
		TaskSignalReceiver.OnFacebookLoggedIn(true);
	}
	
	public void OnTwitterLoggedIn()
	{	
		TaskSignalReceiver.OnTwitterLoggedIn();
	}

	public void OnTwitterLoggedRetryIn()
	{
		TaskSignalReceiver.OnTwitterLoggedIn(true);
	}
	
	public void OnVkontakteLoggedInSignal()
	{
		TaskSignalReceiver.OnVkontakteLoggedIn();
	}
	
	public void OnVkontakteLoggedRetryInSignal()
	{
		TaskSignalReceiver.OnVkontakteLoggedIn(true);
	}
	
	public void OnSheriffStarsBoughtSignal()
	{
		TaskSignalReceiver.OnSheriffStarsBought();
	}
	
	public void OnFriendInvitedSignal()
	{
		TaskSignalReceiver.OnFriendInvited();
	}
	
	/// <summary>
	/// Does nothing in the tutorial. Each listed sale returns early below its level gate, so
	/// HalloweenDaySale is not added at level 2. Past the gate it starts its world content and,
	/// outside the after-tutorial state, refreshes the discount and rebuilds the panels. The final
	/// chain adds the sale through OnForceCheckTasks unless it is already current. BossDaySale and
	/// NewRedsDaySale end in their own branches of that chain and are not added here.
	/// </summary>
	public void StartSale(string newTask)
	{
		if (IsTutorial())
		{
			return;
		}
		if (newTask == "HalloweenDaySale")
		{
			if (Core.getLevel() <= 2)
			{
				return;
			}
			GameInfo.OnHalloweenQuestAdded(true);
			if (!IsTutorial()
			&& !isAfterTutorialState)
			{
				Bank.UpdatePaymentDiscount();
				if (Bank.GetPaymentDiscount() != 0)
				{
					PromoActions.IsTripleDiscount = true;
					PanelObjects.Instance.Rebuild(true, true);
				} else {
					PromoActions.IsTripleDiscount = false;
					PanelObjects.Instance.Rebuild(true, false);
				}
			}
		}
		if (newTask == "ThanksgivingDaySale_Old")
		{
			if (Core.getLevel() <= 3)
			{
				return;
			}
			GameInfo.OnThanksgivingQuestAdded(true);
			if (!IsTutorial()
			&& !isAfterTutorialState)
			{
				Bank.UpdatePaymentDiscount();
				if (Bank.GetPaymentDiscount() != 0)
				{
					PromoActions.IsTripleDiscount = true;
					PanelObjects.Instance.Rebuild(true, true);
				} else {
					PromoActions.IsTripleDiscount = false;
					PanelObjects.Instance.Rebuild(true, false);
				}
			}
		}
		if (newTask == "old_NewYearSale")
		{
			if (Core.getLevel() <= 3)
			{
				return;
			}
			GameInfo.OnNewYearQuestAdded(true);
			if (!IsTutorial()
			&& !isAfterTutorialState)
			{
				Bank.UpdatePaymentDiscount();
				if (Bank.GetPaymentDiscount() != 0)
				{
					PromoActions.IsTripleDiscount = true;
					PanelObjects.Instance.Rebuild(true, true);
				} else {
					PromoActions.IsTripleDiscount = false;
					PanelObjects.Instance.Rebuild(true, false);
				}
			}
		}
		if (newTask == "ArtistsMoveDaySale")
		{
			if (Core.getLevel() <= 3)
			{
				return;
			}
			GameInfo.OnArtistsMoveQuestAdded(true);
			if (!IsTutorial()
			&& !isAfterTutorialState)
			{
				Bank.UpdatePaymentDiscount();
				if (Bank.GetPaymentDiscount() != 0)
				{
					PromoActions.IsTripleDiscount = true;
					PanelObjects.Instance.Rebuild(true, true);
				} else {
					PromoActions.IsTripleDiscount = false;
					PanelObjects.Instance.Rebuild(true, false);
				}
			}
		}
		if (newTask == "ValentineMoveDaySale")
		{
			if (Core.getLevel() <= 6)
			{
				return;
			}
			GameInfo.OnValentineMoveQuestAdded(true);
			if (!IsTutorial()
			&& !isAfterTutorialState)
			{
				Bank.UpdatePaymentDiscount();
				if (Bank.GetPaymentDiscount() != 0)
				{
					PromoActions.IsTripleDiscount = true;
					PanelObjects.Instance.Rebuild(true, true);
				} else {
					PromoActions.IsTripleDiscount = false;
					PanelObjects.Instance.Rebuild(true, false);
				}
			}
		}
		
		if (newTask == "VictoryDaySale1")
		{
			if (Core.getLevel() <= 6)
			{
				return;
			}
			GameInfo.OnVictoryDayQuestAdded(true);
			PromoActions.LootTextureName1 = "GUI/task/ActVictoryDay/Ribbon";
			if (!IsTutorial()
			&& !isAfterTutorialState)
			{
				Bank.UpdatePaymentDiscount();
				if (Bank.GetPaymentDiscount() != 0)
				{
					PromoActions.IsTripleDiscount = true;
					PanelObjects.Instance.Rebuild(true, true);
				} else {
					PromoActions.IsTripleDiscount = false;
					PanelObjects.Instance.Rebuild(true, false);
				}
			}
		}

		if (newTask == "NewGrandparentsSale")
		{
			if (Core.getLevel() < 6)
			{
				return;
			}
			PromoActions.LootTextureName1 = "GUI/task/ActGrandDay/Socks";
			PromoActions.LootTextureName2 = "GUI/task/ActGrandDay/Scarf";
			PromoActions.LootTextureName3 = "GUI/task/ActGrandDay/Mittens";
			GameInfo.OnGrandparentsQuestAdded(true);
			if (!IsTutorial()
			&& !isAfterTutorialState)
			{
				Bank.UpdatePaymentDiscount();
				if (Bank.GetPaymentDiscount() != 0)
				{
					PromoActions.IsTripleDiscount = true;
					PanelObjects.Instance.Rebuild(true, true);
				} else {
					PromoActions.IsTripleDiscount = false;
					PanelObjects.Instance.Rebuild(true, false);
				}
			}
		}
		if (newTask == "NewElvisDaySale")
		{
			if (Core.getLevel() <= 4)
			{
				return;
			}
			GameInfo.Instance.OnNewElvisQuest(true);
			PromoActions.LootTextureName1 = string.Empty;
			PromoActions.LootTextureName2 = string.Empty;
			PromoActions.LootTextureName3 = string.Empty;
			if (!IsTutorial()
			&& !isAfterTutorialState)
			{
				Bank.UpdatePaymentDiscount();
				if (Bank.GetPaymentDiscount() != 0)
				{
					PromoActions.IsTripleDiscount = true;
					PanelObjects.Instance.Rebuild(true, true);
				} else {
					PromoActions.IsTripleDiscount = false;
					PanelObjects.Instance.Rebuild(true, false);
				}
			}
		}
		if (newTask == "NewFathersDaySale")
		{
			if (Core.getLevel() <= 5)
			{
				return;
			}
			GameInfo.OnFathersDayQuestAdded(true);
			PromoActions.LootTextureName1 = "GUI/task/ActionFathersDay/Hat";
			PromoActions.LootTextureName2 = string.Empty;
			PromoActions.LootTextureName3 = string.Empty;
			if (!IsTutorial()
			&& !isAfterTutorialState)
			{
				Bank.UpdatePaymentDiscount();
				if (Bank.GetPaymentDiscount() != 0)
				{
					PromoActions.IsTripleDiscount = true;
					PanelObjects.Instance.Rebuild(true, true);
				} else {
					PromoActions.IsTripleDiscount = false;
					PanelObjects.Instance.Rebuild(true, false);
				}
			}
		}
		if (newTask == "old_GroundhogDaySale")
		{
			if (Core.getLevel() <= 3)
			{
				return;
			}
			GameInfo.OnGroundhogDayQuestAdded(true);
			if (!IsTutorial()
			&& !isAfterTutorialState)
			{
				Bank.UpdatePaymentDiscount();
				if (Bank.GetPaymentDiscount() != 0)
				{
					PromoActions.IsTripleDiscount = true;
					PanelObjects.Instance.Rebuild(true, true);
				} else {
					PromoActions.IsTripleDiscount = false;
					PanelObjects.Instance.Rebuild(true, false);
				}
			}
		}
		if (newTask == "FirstSpringDaySale")
		{
			if (Core.getLevel() <= 3)
			{
				return;
			}
			GameInfo.OnFirstSpringDayQuestAdded(true);
			if (!IsTutorial()
			&& !isAfterTutorialState)
			{
				Bank.UpdatePaymentDiscount();
				if (Bank.GetPaymentDiscount() != 0)
				{
					PromoActions.IsTripleDiscount = true;
					PanelObjects.Instance.Rebuild(true, true);
				} else {
					PromoActions.IsTripleDiscount = false;
					PanelObjects.Instance.Rebuild(true, false);
				}
			}
		}
		if (newTask == "PatrickDaySale")
		{
			if (Core.getLevel() <= 3)
			{
				return;
			}
			GameInfo.OnPatrickDayQuestAdded(true);
			if (!IsTutorial()
			&& !isAfterTutorialState)
			{
				Bank.UpdatePaymentDiscount();
				if (Bank.GetPaymentDiscount() != 0)
				{
					PromoActions.IsTripleDiscount = true;
					PanelObjects.Instance.Rebuild(true, true);
				} else {
					PromoActions.IsTripleDiscount = false;
					PanelObjects.Instance.Rebuild(true, false);
				}
			}
		}
		if (newTask == "NewIndependentDaySale")
		{
			if (Core.getLevel() <= 5)
			{
				return;
			}
			PromoActions.LootTextureName1 = "GUI/task/ActionIndependenceDay/Firework";
			PromoActions.LootTextureName2 = string.Empty;
			PromoActions.LootTextureName3 = string.Empty;
			if (!IsTutorial()
			&& !isAfterTutorialState)
			{
				Bank.UpdatePaymentDiscount();
				if (Bank.GetPaymentDiscount() != 0)
				{
					PromoActions.IsTripleDiscount = true;
					PanelObjects.Instance.Rebuild(true, true);
					int stepInd = PromoActions.GetIndependentDayActionStep();
					if (stepInd == 4){

					} else if (QuestCreator.GetTaskById("CustomSellResourceIndependenceQuest") == null)
					{
						PromoActions.OnNewQuest(false);
					}
				} else {
					PromoActions.IsTripleDiscount = false;
					PanelObjects.Instance.Rebuild(true, false);
				}
			}
		}
		if (newTask == "AprilFoolsDaySale")
		{
			if (Core.getLevel() <= 3)
			{
				return;
			}
			PromoActions.LootTextureName1 = "GUI/task/ActFooldDay/Star";
			PromoActions.LootTextureName2 = "GUI/task/ActFooldDay/hammer1";
			PromoActions.LootTextureName3 = "GUI/task/ActFooldDay/hammer2";
			GameInfo.OnAprilFoolsDayQuestAdded(true);
			if (!IsTutorial()
			&& !isAfterTutorialState)
			{
				Bank.UpdatePaymentDiscount();
				if (Bank.GetPaymentDiscount() != 0)
				{
					PromoActions.IsTripleDiscount = true;
					PanelObjects.Instance.Rebuild(true, true);
				} else {
					PromoActions.IsTripleDiscount = false;
					PanelObjects.Instance.Rebuild(true, false);
				}
			}
		}
		if (newTask == "BossDaySale")
		{
			if (Core.getLevel() <= 2)
			{
				return;
			}
			GameInfo.OnBossQuestAdded(true);
			if (!IsTutorial()
			&& !isAfterTutorialState)
			{
				Bank.UpdatePaymentDiscount();
				if (Bank.GetPaymentDiscount() != 0)
				{
					PromoActions.IsTripleDiscount = true;
					PanelObjects.Instance.Rebuild(true, true);
				} else {
					PromoActions.IsTripleDiscount = false;
					PanelObjects.Instance.Rebuild(true, false);
				}
			}
		} else if (newTask == "NewRedsDaySale")
		{
			if (Core.getLevel() <= 5)
			{
				return;
			}
			PromoActions.LootTextureName1 = "GUI/task/ActRedsDay/Feather";
			PromoActions.LootTextureName2 = "GUI/task/ActRedsDay/Wood";
			PromoActions.LootTextureName3 = "GUI/task/ActRedsDay/Leather";
			PanelObjects.actionQuestString = newTask;
			GameInfo.OnRedsQuestAdded(true);
			if (!IsTutorial()
			&& !isAfterTutorialState)
			{
				Bank.UpdatePaymentDiscount();
				if (Bank.GetPaymentDiscount() != 0)
				{
					PromoActions.IsTripleDiscount = true;
					PanelObjects.Instance.Rebuild(true, true);
				} else {
					PromoActions.IsTripleDiscount = false;
					PanelObjects.Instance.Rebuild(true, false);
				}
			}
		} else if (!currentTasks.Contains(newTask))
		{
			OnForceCheckTasks(newTask);
		}
	}

	/// <summary>
	/// Only in state 1; redraws when TryAddNextTask reports an addition.
	/// </summary>
	public static void OnForceCheckTasks(string newTask, bool doSpecialEvents)
	{
		if (ControllerState != 1)
		{
			return;
		}
		string added = TryAddNextTask(newTask);
		if(added != string.Empty)
		{
			UpdateTasks();
		}
	}
	
	public void OnForceCheckTasksSignal(string newTask)
	{
		OnForceCheckTasks(newTask);
	}

	public void OnForceCheckTasksByTypeSignal(int questType)
	{
		OnForceCheckTasksByType(questType);
	}
	
	/// <summary>
	/// Builds a "daily_N" id, for example type 12 gives "daily_12", which TryAddDailyTask parses
	/// back.
	/// </summary>
	public static void OnForceCheckTasksByType(int questType)
	{
		OnForceCheckTasks("daily_" + questType.ToString());
	}
	
	public static void OnForceCheckTasks(string newTask)
	{
		OnForceCheckTasks(newTask, true);
	}
	
	/// <summary>
	/// Fills a free slot, if there is one, and redraws.
	/// </summary>
	public static void OnForceCheckTasks()
	{
		if (ControllerState != 1)
		{
			return;
		}
		
		if(GetTaskCount() < possibleTaskNumber)
		{
			TryAddNextTask();
			UpdateTasks();
		}
	}
	
	public void OnSilverEarned(int money)
	{
		Achievements.IncreaseAchievementByType("millionaire", money);
	}
	
	public void OnGoldEarned(double money)
	{
		Achievements.IncreaseAchievementByType("scrooge", money);
	}
	
	public void OnInvokeBirdsPackForGold()
	{
		TimeQuest.Instance.OnBirdsPackInvoked();
		Bird.InvokeRandomPack(true);
	}
	
	/// <summary>
	/// Set on each task dialog open; OnTaskDialogClosed shows tutorial hints only while it is true.
	/// </summary>
	static bool isFirstTimeOpened = true;
	/// <summary>
	/// Any id containing "daily" anywhere counts as daily.
	/// </summary>
	public static bool IsTaskDaily(string id)
	{
		return id.Contains("daily");
	}
	
	/// <summary>
	/// Requests the social action quest unless one already exists.
	/// </summary>
	public static void OnAddSocialQuest()
	{
		if (QuestCreator.GetTaskById("SocialQuest") == null)
		{
			OnForceCheckTasksByType((int) QuestType.SocialAction);
		}
	}
}
