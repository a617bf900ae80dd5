/*
 * Models one quest as a list of states, each with a target count and a progress count kept in
 * parallel lists indexed by state. Progress comes in through ValueIncreased (sequential mode,
 * where localStep walks the states in order) or ProgressIncreasedForLocalStep (free-steps mode,
 * where any state can progress and a finished state is marked -1). Each update notifies
 * TaskController and TaskBtnHandler, then persists the task: through TaskController.SaveTask for
 * regular quests, or QuestCreator.OnTaskUpdated for daily ones. Arrow, game and skip actions are
 * looked up by state index. SelfCheck, CloseTask and the transport helpers branch on quest or
 * DailyId to apply quest-specific checks, rewards and map hints.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Task
{
	public string quest;
	public string objName = string.Empty;
	public string objName_2 = string.Empty;
	public string objName_3 = string.Empty;
	public Hashtable news;
	
	public Texture specialIcon	= null;
				

	public int moneyBonus = 0;
	public int expBonus = 0;
	public int minLevel = 0;

	/// <summary>
	/// Read in several ways below: as a train id in ActionReadyToGo, as a resource type one below
	/// typeID in SelfCheck, and as a city id in the transport helpers.
	/// </summary>
	public int specificValue = -1;
	public int specificValue_2 = -1;
	public int specificValue_3 = -1;

	public int stationId = -1;
	public int baseStationId = -1;
	public int decorId = -1;
	public int decorId_2;
	public bool isDiscountActive = false;
	
	public Station.BuildType buildType;
	
	public string railWay = null;
	
	public int stateIndexToRenderStation = -1;
	public int stateIndexToRenderResource = -1;
	public int stateIndexToRenderComposition = -1;
	public int stateIndexToRenderSpecialContract = -1;
	public int stateIndexToRenderDecoration = -1;

	public List<string> pics = new List<string> ();


	private string pictureSource = null;	
	public bool needSpecialDrawing = false;
	public bool needSpecialDrawingForStation = false;
	public bool needSpecialDrawingForDecoration = false;
	
	public string HeaderText = string.Empty;
	public string HeaderDoneText = string.Empty;
	
	public string CommentText = string.Empty;
	public List<string> stateText = new List<string> ();
	
	public string title = string.Empty;
	public string titleDone = string.Empty;

	/// <summary>
	/// Number of states; localStep runs from 0 to stateNum - 1, and only progress on the last state
	/// completes the task.
	/// </summary>
	public int stateNum = 0;
	/// <summary>
	/// Progress per state, kept parallel to localValsToComplete, localQuestTypes and localPicTypes;
	/// -1 marks a state or task as finished, and the progress methods return early on it.
	/// </summary>
	public List<int> localCurrentVals = new List<int> ();
	public List<int> localValsToComplete = new List<int> ();
	public List<int> localQuestTypes = new List<int> ();
	public List<int> localPicTypes = new List<int> ();
	/// <summary>
	/// Index of the active state in sequential mode; currentValToComplete and valToComplete both
	/// read through it.
	/// </summary>
	private int localStep = 0;
	/// <summary>
	/// Backing field for localState; the value is the key into arrowActions.
	/// </summary>
	private int _localState = 0;
	/// <summary>
	/// Cached completion flag; once IsDone sets it, later progress values cannot clear it.
	/// </summary>
	private bool isDone = false;
	public bool isViewed = false;
	public bool isGetItDoneClicked = false;
	public bool needProgressNotify = false;
	public bool waitForProgress = false;
	
	public bool isAction = false;
	public bool isMoving = false;
	public bool hasTimer = false;
	private bool isDialogOnFinish = true;

	private bool _isNew = false;
	
	private bool isDaily = false;
	/// <summary>
	/// Switches progress to free-steps mode: states complete in any order, and completion is
	/// tracked by isFreeStepsDone rather than by localStep.
	/// </summary>
	public bool isFreeSteps = false;
	public bool isFreeStepsDone = false;
	public bool isFreeStepsChecked = false;

	public double timeTaskAppeared = 0;
	public double timeTaskDisappeared = 0;
	public double timeTaskProgress = 0;
	public double timeTaskClicked = 0;
	public double specialTime = 0;
	
	/// <summary>
	/// Timer start; TimeForActionsSetted treats a zero start or finish as "not set".
	/// </summary>
	private double _start = 0;
	public double finish = 0;
	
	
	/// <summary>
	/// Keyed by localState; looked up when that property changes after the Get-it-done click.
	/// </summary>
	public Dictionary<int, ArrowAction> arrowActions = new Dictionary<int, ArrowAction> ();
	/// <summary>
	/// Keyed by state index and run by OnGetItDoneClicked.
	/// </summary>
	public Dictionary<int, GameAction> gameActions = new Dictionary<int, GameAction> ();
	/// <summary>
	/// Keyed by state index; GetLastSkipper and GetFullSkipperCost read from localStep onward.
	/// </summary>
	public Dictionary<int, QuestSkipper> skipActions = new Dictionary<int, QuestSkipper> ();
	public bool hasSpecialBackground = false;
	/// <summary>
	/// Set to true only when completion also opens the finish dialog.
	/// </summary>
	public bool IsDoneCash;
	private bool needShowDialogAtStart = false;
	private string dailyId = string.Empty;


	/// <summary>
	/// Fields are assigned before SetDefaults; SetDefaults leaves specificValue alone, so it
	/// survives. The task then gets a single state whose text is the localization of quest +
	/// "Tutor_0", and SetTitle runs last because it reads quest.
	/// </summary>
	public Task (string mQuest, int mValToComplete, int mMoneyBonus, int mExpBonus, int mMinLevel, string mPictureSource, int mSpecificValue)
	{
		quest = mQuest;
		moneyBonus = mMoneyBonus;
		expBonus = mExpBonus;
		minLevel = mMinLevel;
		pictureSource = mPictureSource;
		specificValue = mSpecificValue;

		SetDefaults();
		SetStates (mValToComplete, Initializer.Localize (quest + "Tutor_0"), pictureSource);
		SetTitle ();
	}
	
	/// <summary>
	/// Same setup as the other constructor, but specificValue is left at -1.
	/// </summary>
	public Task (string mQuest, int mValToComplete, int mMoneyBonus, int mExpBonus, int mMinLevel, string mPictureSource)
	{
		quest = mQuest;
		moneyBonus = mMoneyBonus;
		expBonus = mExpBonus;
		minLevel = mMinLevel;
		pictureSource = mPictureSource;
		specificValue = -1;
		
		SetDefaults();
		SetStates (mValToComplete, Initializer.Localize (quest + "Tutor_0"), pictureSource);
		SetTitle ();
	}

	public bool IsDialogOnFinish
	{
		get { return isDialogOnFinish; }
	}

	public double start
	{
		get
		{
			return _start;
		}
		set
		{
			_start = value;
		}
	}
	
	/// <summary>
	/// localState is reset through its setter before isGetItDoneClicked is cleared. On a fresh
	/// object that flag starts false, so no arrow action fires here.
	/// </summary>
	private void SetDefaults()
	{
		stateIndexToRenderStation = -1;
		stateIndexToRenderResource = -1;
		stateIndexToRenderComposition = -1;
		stateIndexToRenderDecoration = -1;
		stateIndexToRenderSpecialContract = -1;
		timeTaskAppeared = 0;
		timeTaskDisappeared = 0;
		timeTaskProgress = 0;
		timeTaskClicked = 0;
		specialTime = 0;
		start = 0;
		finish = 0;
		localState = 0;
		localStep = 0;
		specificValue_2 = -1;
		specificValue_3 = -1;
		
		needSpecialDrawing = false;
		needSpecialDrawingForStation = false;
		needSpecialDrawingForDecoration = false;
		stationId = -1;
		baseStationId = -1;
		decorId = -1;
		
		isDone = false;
		isAction = false;
		_isNew = false;
		isViewed = false;
		isGetItDoneClicked = false;
		needProgressNotify = false;
		needShowDialogAtStart = false;
		waitForProgress = false;
		isDiscountActive = false;
		isDialogOnFinish = true;
		
		hasTimer = false;
		hasSpecialBackground = false;
	}
	
	/// <summary>
	/// Quests whose name contains "daily" (case-sensitive) keep empty headers and titles. For the
	/// others, a missing localization falls back to "Task", or to the "taskCompleted" text for the
	/// done header.
	/// </summary>
	private void SetTitle()
	{
		if(!quest.Contains("daily"))
		{
			HeaderText = Initializer.Localize (quest);
			if(string.IsNullOrEmpty(HeaderText))
			{
				HeaderText = "Task";
			}
		
			HeaderDoneText = Initializer.Localize (quest + "_Done");
			if(string.IsNullOrEmpty(HeaderDoneText))
			{
				HeaderDoneText = Initializer.Localize ("taskCompleted");
			}

			title = Initializer.Localize (quest + "_Title");
			if(string.IsNullOrEmpty(title))
			{
				title = "Task";
			}
			titleDone = title;
			if(string.IsNullOrEmpty(titleDone))
			{
				titleDone = Initializer.Localize ("taskCompleted");
			}
		}
	}

	/// <summary>
	/// Dictionary.Add throws ArgumentException when a skipper is already registered for the state.
	/// </summary>
	public void AddSkipAction(int pState,  QuestSkipper pSkipper)
	{
		skipActions.Add(pState, pSkipper);
	}

	public QuestSkipper SkipOnState(int state)
	{
		QuestSkipper _action;
		if(skipActions.TryGetValue (state, out _action))
		{
			return _action;
		}
		return null;
	}

	/// <summary>
	/// Returns the skipper registered for the active state, or null when the task is done or none
	/// is registered for that state.
	/// </summary>
	public QuestSkipper GetLastSkipper()
	{
		if(IsDone ())
		{
			return null;
		}
		
		QuestSkipper _action;
		int index = localStep;
		if(skipActions.TryGetValue (index, out _action))
		{
			return _action;
		}
		return null;
	}

	/// <summary>
	/// Sums skipper costs from the active state to the last one; states with no skipper add 0.
	/// Example: localStep 1, stateNum 3, costs 5 at state 1 and 7 at state 2 gives 12.
	/// </summary>
	public int GetFullSkipperCost()
	{
		int res = 0;
		for(int i = localStep; i < stateNum; i++)
		{
			QuestSkipper skipper;
			int index = i;
			if(skipActions.TryGetValue (index, out skipper))
			{
				res += skipper.Cost;
			}
		}

		return res;
	}


	/// <summary>
	/// Both overloads throw on a duplicate state key; there is no replacement path for arrow
	/// actions.
	/// </summary>
	public void AddAction(int _state, ArrowAction _action)
	{
		arrowActions.Add(_state, _action);
	}
	
	public void AddAction(int _state, int _type, params object[] _list)
	{		
		ArrowAction _action = new ArrowAction(_type, _list);
		arrowActions.Add(_state, _action);
	}

	/// <summary>
	/// Unlike AddGameAction, replaces any action already registered for the step instead of
	/// throwing.
	/// </summary>
	public void UpdateGameAction(int _step, int _type, params object[] list)
	{		
		GameAction _action = new GameAction(_type, list);
		
		if(gameActions.ContainsKey(_step))
		{
			gameActions [_step] = _action;
		}
		else
		{
			gameActions.Add (_step, _action);
		}
	}

	public void AddGameAction(int _step, int _type, params object[] list)
	{		
		GameAction _action = new GameAction(_type, list);
		gameActions.Add(_step, _action);
	}

	/// <summary>
	/// Runs the game action registered for the state, if any; null entries are skipped.
	/// </summary>
	public void OnGetItDoneClicked(int stateIndex)
	{
		GameAction _action = null;
		if(gameActions.TryGetValue (stateIndex, out _action))
		{
			if(_action != null)
			{
				_action.ProcessAction();
			}
		}
	}
	
	/// <summary>
	/// Follow-ups run only the first time dialog state 1 closes, and only before Get-it-done was
	/// clicked.
	/// </summary>
	public void OnTaskDialogClosed(bool isFirstTime, int dialogState)
	{
		if(quest == "repairTrain")
		{
			if(dialogState == 1 && isFirstTime && !isGetItDoneClicked)
			{
				OnGetItDoneClicked(0);
			}
		}
		else if(quest == "addTerritory")
		{
			if(dialogState == 1 && isFirstTime && !isGetItDoneClicked)
			{
				GameInfo.MoveToFirstUnlockMapBtn(true);
			}
		}
		else if(quest == "timedTaskChest")
		{
			if(dialogState == 1 && isFirstTime && !isGetItDoneClicked)
			{
				TaskBtnHandler.Instance.ShowNotificationOnChest(true);
				
				// The old flag value is captured before it is overwritten, so FireOnChest runs
				// only on the transition from 0, and only when LoadChest(1) succeeds.
				int lastTempVal = TaskController.canUseChests;
				TaskController.canUseChests = 1;
				TaskData.SetInt("canUseChests", 1);
				DataServerCSHelper.SaveState(UserDataType.taskDataPeace);
				
				if(!TimeQuest.isActive && !TimeQuest.canTouchSunduk)
				{
					TimeQuest.Instance.ManualStart();
				}

				if(TaskBtnHandler.Instance.LoadChest(1) 
				   && lastTempVal == 0)
				{
					TaskBtnHandler.Instance.FireOnChest();
				}
			}
		}

		if(dialogState == 2 || currentValToComplete == -1)
		{
			if(DailyId == "customSellSpecResource")
			{
			}
		}
	}

	/// <summary>
	/// Adopts _localVals and _stateText by reference and appends one progress, quest-type and
	/// pic-type entry per target. The parallel lists must be empty beforehand (for example after
	/// ResetStates), or they end up longer than the targets.
	/// </summary>
	public void SetStates(int _stateNum, List<int> _localVals, List<string> _stateText, List<string> _pics)
	{
		stateNum = _stateNum;


		localValsToComplete = _localVals;
		for(var i = 0; i < _localVals.Count; i++)
		{
			localCurrentVals.Add(0);
			localQuestTypes.Add(-1);
			localPicTypes.Add(-1);
		}

		stateText = _stateText;
		pics = _pics;
	}


	/// <summary>
	/// Every list is taken by reference, so the caller and the task share the same list objects
	/// from here on.
	/// </summary>
	public void SetStates(int _stateNum, List<int> _localVals, List<int> _localCurVals, List<string> _stateText, List<string> _pics
	                      , List<int> _states, List<int> _picTypes)
	{
		stateNum = _stateNum;
		localValsToComplete = _localVals;
		localCurrentVals = _localCurVals;
		stateText = _stateText;
		pics = _pics;
		localQuestTypes = _states;
		localPicTypes = _picTypes;
	}

	/// <summary>
	/// Fills quest types and picture types with -1, one per target, then delegates to the full
	/// overload.
	/// </summary>
	public void SetStates(int _stateNum, List<int> _localVals, List<int> _localCurVals, List<string> _stateText, List<string> _pics)
	{
		List<int> _states = new List<int>();
		List<int> _picTypes = new List<int>();
		for(var i = 0; i < _localVals.Count; i++)
		{
			_states.Add(-1);
			_picTypes.Add(-1);
		}
		
		SetStates (_stateNum, _localVals, _localCurVals, _stateText, _pics, _states, _picTypes);
	}

	/// <summary>
	/// Clears the lists in place, which also empties any list shared with a caller; localStep is
	/// not reset.
	/// </summary>
	public void ResetStates()
	{
		stateNum = 0;
		localValsToComplete.Clear ();
		localQuestTypes.Clear ();
		localPicTypes.Clear ();
		localCurrentVals.Clear ();
		stateText.Clear ();
		pics.Clear ();
	}
	
	public void InsertState(int localVal, string stepText, string statePic)
	{
		InsertState (localVal, stepText, statePic, -1, -1);
	}
	
	
	/// <summary>
	/// Appends one state. For non-daily tasks the text comes from the localization key of the new
	/// state's index when that key exists. Example: after construction stateNum becomes 2 and the
	/// key is quest + "Tutor_1".
	/// </summary>
	public void InsertState(int localVal, string stepText, string statePic, int questType, int taskPicType)
	{
		stateNum++;
		localValsToComplete.Add(localVal);
		localCurrentVals.Add(0);

		string tempString = stepText;
		if (!IsDaily)
		{
			tempString = Initializer.Localize (quest + "Tutor_" + (stateNum - 1));
			if(string.IsNullOrEmpty(tempString))
			{
				tempString = stepText;
			}
		}

		stateText.Add (tempString);
		pics.Add(statePic);
		
		localQuestTypes.Add(questType);
		localPicTypes.Add(-1);
	}
	
	/// <summary>
	/// Single-state setup used by both constructors; stateNum is forced to 1 while the lists are
	/// appended to.
	/// </summary>
	private void SetStates(int _localVal, string _taskText, string _pic)
	{	
		stateNum = 1;
		stateText.Add(_taskText);
		
		pics.Add(_pic);
		
		localValsToComplete.Add(_localVal);
		localCurrentVals.Add(0);
		localQuestTypes.Add(-1);
		localPicTypes.Add(-1);
	}
	
	/// <summary>
	/// Returns -1 for any index outside the list; PicTypeAtState below does the same.
	/// </summary>
	public int QuestTypeAtState(int index)
	{
		if(index >= 0 && index < localQuestTypes.Count)
		{
			return localQuestTypes[index];
		}
		
		return -1;
	}
	
	public int PicTypeAtState(int index)
	{
		if(index >= 0 && index < localPicTypes.Count)
		{
			return localPicTypes[index];
		}
		
		return -1;
	}

	/// <summary>
	/// In sequential mode, jumps to the last state and sets its progress one short of the target,
	/// so that ValueIncreased(1) runs the normal completion, notification and save path. Example:
	/// target 5 → progress 4 → 5. In free-steps mode, every state receives its full target; states
	/// already at -1 return early.
	/// </summary>
	public void ForceComplete()
	{
		if(!IsDone () && !isFinished ())
		{
			if(!isFreeSteps)
			{
				localStep = stateNum - 1;
				localCurrentVals [localStep] = valToComplete - 1;
				ValueIncreased (1);
			}
			else
			{
				for(int i = 0; i < localValsToComplete.Count; i++)
				{
					ProgressIncreasedForLocalStep (localValsToComplete[i], i);
				}
			}
		}
	}

	public void ValueIncreased()
	{
		ValueIncreased (1);
	}

	/// <summary>
	/// Ignores progress on a state already marked -1. An amount that would reach int.MaxValue is
	/// clamped to the target instead of added.
	/// </summary>
	public void ValueIncreased(int amount)
	{
		if (localCurrentVals[localStep] == -1)
		{
			return;
		}

		if (int.MaxValue - currentValToComplete <= amount)
		{
			currentValToComplete = valToComplete;
		}
		else
		{
			currentValToComplete += amount;
		}

		// Completing the last state stores -1 as its progress; isFinished and the
		// currentValToComplete setter rely on that marker.
		if (localCurrentVals[localStep] >= valToComplete && localStep >= stateNum - 1) // current state is done
		{
			isDone = true;
			currentValToComplete = -1; // now the task is complete
			
			if(quest == "collectBags")
			{
				ArrowController.HideRailArrow ();
			}
			
			TaskBtnHandler.Instance.OnTaskCompleted(TaskController.IndexOfTask(quest));
			if(isDialogOnFinish)
			{
				TaskController.OnCompletedTaskClicked(this);
				IsDoneCash = true;
			}

			if(timeTaskClicked == 0)
			{
				timeTaskClicked = Core.getTime ();
			}
			
		}
		else if (localCurrentVals[localStep] >= valToComplete)
		{
			localStep++;
			
			ShowProgress ();
			TaskController.OnUpdateTaskDialog(this);
		}
		else
		{
			ShowProgress ();
			TaskController.OnUpdateTaskDialog(this);
		}
		
		// Daily tasks are reported to QuestCreator instead of being saved through TaskController.
		if(!isDaily)
		{
			TaskController.SaveTask(this);
		}
		else
		{
			QuestCreator.OnTaskUpdated(this);
		}
	}


	/// <summary>
	/// Free-steps counterpart of ValueIncreased: it can advance any state. A state that reaches its
	/// target becomes -1, and the task completes once every state is -1. isDone is not set here;
	/// currentValToComplete reports -1 through isFreeStepsDone instead.
	/// </summary>
	public void ProgressIncreasedForLocalStep(int amount, int step)
	{
		if (localCurrentVals[step] == -1)
		{
			return;
		}

		if (int.MaxValue - localCurrentVals[step] <= amount)
		{
			localCurrentVals[step] = localValsToComplete[step];
		}
		else
		{
			localCurrentVals[step] += amount;
		}
		
		if (localCurrentVals[step] >= localValsToComplete[step]) // state
		{
			localCurrentVals[step] = -1;

			if(CheckStepsForCompletion())
			{
				TaskBtnHandler.Instance.OnTaskCompleted(TaskController.IndexOfTask(quest));
				if(isDialogOnFinish)
				{
					TaskController.OnCompletedTaskClicked(this);
					IsDoneCash = true;
				}

				if(timeTaskClicked == 0)
				{
					timeTaskClicked = Core.getTime ();
				}
			}
			else
			{
				if(localCurrentVals[step] == localValsToComplete[step])
				{
					ShowProgress ();
					TaskController.OnUpdateTaskDialog(this);
				}
			}
		}
		else
		{
			ShowProgress ();
			TaskController.OnUpdateTaskDialog(this);
		}
		
		if(!isDaily)
		{
			TaskController.SaveTask(this);
		}
		else
		{
			QuestCreator.OnTaskUpdated(this);
		}
	}


	/// <summary>
	/// Completion means every progress entry is -1. With no states at all, it reports true at once
	/// and sets both free-steps flags.
	/// </summary>
	private bool CheckStepsForCompletion()
	{
		for(int i = 0; i < localValsToComplete.Count; i++)
		{
			if(localCurrentVals[i] != -1)
			{
				return false;
			}
		}

		isFreeStepsChecked = true;
		isFreeStepsDone = true;
		return true;
	}

	/// <summary>
	/// While the task is marked new, no progress time or notification is recorded.
	/// </summary>
	public void ShowProgress()
	{
		if (!_isNew)
		{				
			timeTaskProgress = Core.getTime();
			needProgressNotify = true;
		}
	}

	/// <summary>
	/// Divides the elapsed Core.getTime difference by 1000 and compares it with 20.4. Example: a
	/// difference of 25000 gives 25, which returns true.
	/// </summary>
	private bool CanUpdateTime()
	{
		float delta = (float)(Core.getTime() - timeTaskProgress) / 1000;
		
		if(delta >= 20.4f)
		{
			return true;
		}
	
		return false;
	}
	
	/// <summary>
	/// Progress meant for a state other than the active one, or for a finished state, is dropped.
	/// </summary>
	public void ValueIncreasedForLocalStep(int amount, int step)
	{
		if (localStep != step || localCurrentVals[localStep] == -1)
		{
			return;
		}
		
		ValueIncreased (amount);
	}
	
	/// <summary>
	/// In free-steps mode the getter never exposes partial counts: it returns -1 when all states
	/// are done and 0 otherwise. The completion check runs lazily only until isFreeStepsChecked is
	/// set.
	/// </summary>
	public int currentValToComplete
	{
		get
		{

			if(!isFreeSteps)
			{
				if(localStep < localCurrentVals.Count && localStep >= 0)
				{
					return localCurrentVals[localStep];
				}
				else
				{
					return 0;
				}
			}
			else
			{
				if(!isFreeStepsChecked)
				{
					CheckStepsForCompletion();

				}

				if(isFreeStepsDone)
				{
					return -1;
				}

				return 0;
			}
		}
		
		// Writes are ignored when the index is out of range or the state already holds -1, so a
		// finished marker stays in place.
		set
		{
			if(localStep < localCurrentVals.Count && localStep >= 0 && localCurrentVals[localStep] != -1)
			{
				localCurrentVals[localStep] = value;
			}
		}
	}
	
	
	/// <summary>
	/// stateNum must be at least 1, since localStep becomes stateNum - 1 and is used as an index.
	/// valToComplete is read after localStep moves, so the last state's progress is set to its own
	/// target.
	/// </summary>
	public void CloseTask()
	{
		localStep = stateNum - 1;
		localCurrentVals [localStep] = valToComplete;


		if(quest == "sellSpecificResourceE")
		{
			CollectionController.GetItem (3, 0, new Vector2(80, 200), true);
		}
		else if(quest == "repairTrain")
		{
			CollectionController.GetItem (3, 1, new Vector2(80, 200), true);
		}
		else if(quest == "sellSpecificResourceA")
		{
			CollectionController.GetItem (3, 2, new Vector2(80, 200), true);
		}
		else if(quest == "sellSpecificResourceD")
		{
			CollectionController.GetItem (3, 3, new Vector2(80, 200), true);
		}
		else if(quest == "connectSpecificStationA")
		{
			CollectionController.GetItem (3, 4, new Vector2(80, 200), true);
		}


		if(DailyId == "PromoActionSellResource" || DailyId == "PromoActionSellSpecialResource")
		{
			Core.addAdditionalLoot (1, objName);
			GameInfo.OnThanksgivingQuestAdded (false);
			
			
		}
		
		if(DailyId == "GroundhogDayQuest")
		{
			Core.addAdditionalLoot (1,"loot1");
			
			
		}
		
		if(DailyId == "VictoryQuest")
		{
			Core.addAdditionalLoot (1,"loot1");
		}
		
		if(DailyId == "CustomSellResourceIndependenceQuest")
		{
			PromoActions.OnNewQuest(true);
		}

		// Steps 1 to 3 pick the bonus key of the same number. The dialog's task number is 2, 3 or
		// 5 for steps 1, 2 or 3, and any other step keeps 2.
		if(DailyId == "customSellSpecResource")
		{
			int elvisStep = PromoActions.GetElvisDayStep();
			if(elvisStep == 1)
			{
				PromoActions.OnSetBonusForCity("BonusCityKey_1", baseStationId);
			}
			else if(elvisStep == 2)
			{
				PromoActions.OnSetBonusForCity("BonusCityKey_2", baseStationId);
			}
			else if(elvisStep == 3)
			{
				PromoActions.OnSetBonusForCity("BonusCityKey_3", baseStationId);
			}
			
			int decorStep = elvisStep;
			int task = 2;
			if(elvisStep == 2)
			{
				task = 3;
			}
			else if(elvisStep == 3)
			{
				task = 5;
			}
			
			
			DialogController.ShowCongratulationsNewDecorationDialog (decorStep, task, baseStationId);
			GameInfo.Instance.OnNewElvisQuest(false);
		}
		
		// The arrow points at the decoration index for id 97 unless its count is zero, in which
		// case it uses id 98. A still-zero count shows the buy prompt; otherwise it shows the drag
		// prompt.
		if(DailyId == "SocialQuest")
		{
			if(MenuPanel.curState != menuStates.Decorations || !MenuPanel.IsShowing())
			{
				MenuPanel.Instance.ActivateState("menuDecorsBtn");
			}
			
			DialogController.SuppressUnload();
			
			int bigHousePlantIndex = Decorations.GetIndexById (97);
			int bigHousePlant2Index = Decorations.GetIndexById (98);
			
			int forArrowIndex = bigHousePlantIndex;
			if(Decorations.counts[bigHousePlantIndex] == 0)
			{
				forArrowIndex = bigHousePlant2Index;
			}
			
			if(Decorations.counts[forArrowIndex] == 0)
			{
				ArrowController.ShowTaskArrowOnToolbarWithOffset(forArrowIndex, Initializer.Localize("clickOnTheDecoration"), Initializer.Localize ("toBuyIt"), true);
			}
			else
			{
				ArrowController.ShowTaskArrowOnToolbarWithOffset(forArrowIndex, Initializer.Localize("dragTheDecoration"), Initializer.Localize ("toTheMap"), true);
			}
		}
	}
	
	
	
	/// <summary>
	/// Runs quest-specific checks; some also apply side effects such as timers, icons or discounts.
	/// It returns false where a branch rejects the task and true otherwise.
	/// </summary>
	public bool SelfCheck()
	{
		if(DailyId == "unlockGoods")
		{
			// A missing station or an empty fabric list returns true. Otherwise the result is true
			// when any fabric with the station's name has the target resource (typeID ==
			// specificValue + 1) in a position GameInfo.IsUnlocked rejects; p stays -1 when no
			// resource matches.
			Station station = AllStationsInfo.getStation (this.stationId);
			if(station == null)
			{
				return true;
			}

			List<Station> fabrics = AllStationsInfo.getFabrics (true);
			if(fabrics == null)
			{
				return true;
			}
			if(fabrics.Count == 0)
			{
				return true;
			}
			
			List<Station> fabricsWithName = new List<Station>();
			for(int i = 0; i < fabrics.Count; i++)
			{
				if(station.getName () == fabrics[i].getName ())
				{
					fabricsWithName.Add (fabrics[i]);
				}
			}
			
			bool hasNotOpenedComponents = false;
			for(int i = 0; i < fabricsWithName.Count; i++)
			{
				int p = -1;
				ArrayList resources = fabricsWithName[i].getFabricResources ();
				for(int j = 0; j < resources.Count; j++)
				{
					if(((ResourseInfo)resources[j]).typeID == specificValue + 1)
					{
						p = ((ResourseInfo)resources[j]).pos;
					}
				}
				
				if(!GameInfo.IsUnlocked (fabricsWithName[i], p))
				{
					hasNotOpenedComponents = true;
				}
			}

			return hasNotOpenedComponents;
		}
		
		if(DailyId == "connectStations")
		{
			// True when enough closed stations remain for the missing count. Example: target 5,
			// progress 2 needs at least 3.
			List<Station> closedStations = GameInfo.GetClosedStations ();
			
			if(closedStations != null && closedStations.Count >= (valToComplete - currentValToComplete))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		// For "SellExpressResources" the whole block below is skipped, and only the generic checks
		// after it apply.
		if(DailyId != "SellExpressResources")
		{
			if(DailyId == "BlackFriday")
			{
				// A stored timestamp less than 86400 seconds old restores the registered task's
				// timer, while an older one rejects the task. With no stored key, or no registered
				// task, the result is true. The sheriff branch below does the same with a
				// 3600-second window.
				Task task = QuestCreator.GetTaskById ("BlackFriday");
				
				if(task != null)
				{
					if(PlayerPrefs.HasKey ("LastBlackFridayStarQuest"))
					{
						if(Core.getServerTime () - PlayerPrefs.GetFloat ("LastBlackFridayStarQuest") < 86400)
						{
							task.start = PlayerPrefs.GetFloat ("LastBlackFridayStarQuest");
							task.finish = start + 86400;
							task.hasTimer = true;
						}
						else
						{
							return false;
						}
					}
				}

				return true;
			}

			if(DailyId == "SherifStarQuest")
			{
				Task task = QuestCreator.GetTaskById ("SherifStarQuest");

				if(task != null)
				{
					if(PlayerPrefs.HasKey ("LastCreateSherifStarQuest"))
					{
						if(Core.getServerTime () - PlayerPrefs.GetFloat ("LastCreateSherifStarQuest") < 3600)
						{
							task.start = PlayerPrefs.GetFloat ("LastCreateSherifStarQuest");
							task.finish = start + 3600;
							task.hasTimer = true;
						}
						else
						{
							return false;
						}
					}
				}

				return true;
			}
			
			
			// Rejects a decoration id outside [0, limitToShow), one that has votes, one that is
			// bought or placed, or one above the player's level. Otherwise the task passes only
			// when objName is "new".
			if(DailyId == "decorationSet")
			{
				if(decorId >= 0 && decorId < Decorations.limitToShow)
				{
					if( Decorations.votes[decorId] > 0 )
					{
						return false;
					}
					else
					{
						if(GameInfo.IsDecorationBoughtOrPlaced (decorId))
						{
							return false;
						}
						else
						{
							if(Decorations.levels[decorId] > Core.getLevel ())
							{
								return false;
							}
						}
					}
					
					ArrayList list = new ArrayList(((string)((Hashtable)Core.userInfo["user"])["unlocks"]).Split(',')); 
					if(list == null)
					{
						return true;
					}
				}
				else
				{
					return false;
				}
				
				if(objName != "new")
				{
					return false;
				}
				
				return true;

			}

			if(quest == "SpringSale")
			{
				return false;
			}
			
			if(quest == "FoolsDaySale")
			{
				return false;
			}
			
			
			// When one move remains, destination icons are refreshed as well as the current-city
			// icons.
			if(DailyId == "TransportationQuest")
			{
				if(currentValToComplete == valToComplete - 1)
				{
					TaskSignalReceiver.OnUpdateSpecialTransportIcons (GetSpecialTransportDestinationCity());
				}
				TaskSignalReceiver.OnUpdateSpecialTransportIcons (GetCityWithSpecialTransportBtn());
			}
			else if(
				quest == "NewFathersDaySale" || 
				quest == "NewIndependentDaySale"
			)
			{
			}
			else if(quest == "HotDogSale")
			{
				return false;
			}
			else if(DailyId == "customSellSpecificResource")
			{
				return false;
			}
			else if(DailyId == "SocialQuest")
			{
			}
			else if(DailyId == "customSellSpecResource")
			{
			}
			else if(
				quest == "FirstSpringDaySale" || 
				quest == "PatrickDaySale" || 
				quest == "AprilFoolsDaySale" || 
				quest == "NewElvisDaySale"
			)
			{
			}
			else if(quest == "NewGrandparentsSale")
			{
				// The final step forces sale mode on and turns on triple discount; earlier steps
				// keep the panel's current sale state.
				if(!PromoActions.IsGrandparentsLastStep())
				{
					PanelObjects.Instance.Rebuild(true, PanelObjects.Instance.IsSaleActive);
				}
				else
				{
					PanelObjects.Instance.Rebuild(true, true);
					PromoActions.IsTripleDiscount = true;
				}
				ObstaclesController.CreateClickableObjectOnMap();
			}
			else if(
				DailyId == "GrandparentsSellResource" || 
				DailyId == "GrandparentsSellSpecialResource"
				)
			{
				return false;
			}
		}
		
		// A daily quest with no DailyId is rejected.
		if(quest.Contains("daily") && DailyId == string.Empty)
		{
			return false;
		}
		

		if(DailyId == "CharacterMoveQuest")
		{
			if(currentValToComplete == valToComplete - 1)
			{
				TaskSignalReceiver.OnUpdateSpecialTransportIcons (GetSpecialTransportDestinationCity());
			}
			TaskSignalReceiver.OnUpdateSpecialTransportIcons (GetCityWithSpecialTransportBtn());
		}
		else if(
			quest == "BossDaySale" ||
			quest == "HalloweenDaySale" ||
			quest == "PatrickDaySale"
			)
		{
			PromoActions.IsTripleDiscount = true;
			PanelObjects.Instance.Rebuild (true, PanelObjects.Instance.IsSaleActive);
		}
		
		return true;
	}
	
	/// <summary>
	/// Target of the active state, or 0 when localStep is outside the list.
	/// </summary>
	public int valToComplete
	{
		get
		{
			if(localStep >= 0 && localStep < localValsToComplete.Count)
			{
				return localValsToComplete[localStep];
			}
			else
			{
				return 0;
			}
		}
	}
	
	/// <summary>
	/// Compares progress with the target only on the last state; after completion progress is -1,
	/// and the cached flag keeps the result true.
	/// </summary>
	public bool IsDone()
	{
		if (currentValToComplete >= valToComplete && localStep >= stateNum - 1) // task completed
		{
			isDone = true;
		}
		
		return isDone;
	}
	
	/// <summary>
	/// Overrides the cached flag, though IsDone sets it back to true whenever its condition holds.
	/// </summary>
	public void ForceIsDone(bool val)
	{
		isDone = val;
	}
		
	/// <summary>
	/// Relies on the -1 marker that the completion branch of ValueIncreased writes.
	/// </summary>
	public bool isFinished()
	{
		if(currentValToComplete == -1 && localStep >= stateNum - 1)
			return true;
		else
			return false;
	}
	
	public int localState
	{
		get
		{
			return _localState;
		}
		// The matching arrow action fires only after the player has clicked Get-it-done; before
		// that, state changes are just recorded.
		set
		{
			_localState = value;
			
			if (isGetItDoneClicked)
			{
				ProcessAction();
			}
		}
	}
	
	/// <summary>
	/// Null actions registered for a state are skipped.
	/// </summary>
	private void ProcessAction()
	{
		if (!arrowActions.ContainsKey(_localState))
		{
			return;
		}
		
		ArrowAction _action = null;
		if(arrowActions.TryGetValue(_localState, out _action))
		{
			if(_action != null)
			{
				_action.ProcessAction();	
			}
		}
		else
		{
			ESDebug.Log("Task : ArrowAction has not been found");
		}
	}
	
	public bool IsViewed
	{
		get
		{
			return isViewed;
		}
		set
		{
			isViewed = value;
		}
	}
	
	
	public bool NeedShowDialogAtStart
	{
		get
		{
			return needShowDialogAtStart;
		}
		set
		{
			needShowDialogAtStart = value;
		}
	}
	
	public string PictureSource
	{
		get
		{
			return pictureSource;
		}
	}
	
	public double TimeTaskAppeared
	{
		get
		{
			return timeTaskAppeared;
		}
		set
		{
			timeTaskAppeared = value;
		}
	}
	
	public double TimeTaskDisappeared
	{
		get
		{
			return timeTaskDisappeared;
		}
		set
		{
			timeTaskDisappeared = value;
		}
	}
	
	public int LocalStep
	{
		get
		{
			return localStep;
		}
		set
		{
			localStep = value;
		}
	}
	
	public bool IsNew
	{
		get { return _isNew; }
		// Marking the task new clears IsNewSoundPlayed, so the new-task sound can play again.
		set
		{
			if(value)
			{
				IsNewSoundPlayed = false;
			}
			_isNew = value;
		}
	}
	
	public bool IsNewSoundPlayed { get; set; }
	
	public bool IsDaily
	{
		get
		{
			return isDaily;
		}
		set
		{
			isDaily = value;
		}
	}
	
	public string DailyId
	{
		get
		{
			return dailyId;
		}
		set
		{
			dailyId = value;
		}
	}
	
	public bool TimeForActionsSetted()
	{
		if(start == 0 || finish == 0)
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Only FoolsDaySale can be ready, and only when neither the train with id specificValue nor
	/// decoration decorId is owned.
	/// </summary>
	public bool ActionReadyToGo()
	{
		if(quest == "FoolsDaySale")
		{
			int trainCount = GameInfo.GetTrainCountById(specificValue);
			int decorCount = Decorations.counts [decorId];

			if(trainCount == 0 && decorCount == 0)
			{
				return true;
			}
		}

		return false;
	}
	
	/// <summary>
	/// Maps progress to the city where the move starts: baseStationId, then decorId, then
	/// specificValue, and for CharacterMoveQuest also specificValue_2. Anything else returns -1.
	/// </summary>
	public int GetCityWithSpecialTransportBtn()
	{
		if(DailyId == "TransportationQuest" ||
			DailyId == "old_GiftMoveQuest" ||
		   	DailyId == "ArtistsMoveQuest" ||
		   	DailyId == "ValentineMoveManQuest" ||
		   	DailyId == "ValentineMoveWomanQuest" ||
			DailyId == "VictoryQuest")
		{
			if(currentValToComplete == 0)
			{
				return baseStationId;
			}
			else if(currentValToComplete == 1)
			{
				return decorId;
			}
			else if(currentValToComplete == 2)
			{
				return specificValue;
			}
		}
		else if(DailyId == "CharacterMoveQuest")
		{
			if (currentValToComplete == 0)
			{
				return baseStationId;
			}
			else if (currentValToComplete == 1)
			{
				return decorId;
			}
			else if (currentValToComplete == 2)
			{
				return specificValue;
			}
			else if (currentValToComplete == 3)
			{
				return specificValue_2;
			}
		}
		
		return -1;
	}
	
	/// <summary>
	/// Returns the next city after the current one, and the route length sets where it ends.
	/// Example: target 2 gives decorId at progress 0 and stationId at progress 1; target 1 goes
	/// straight to stationId. For CharacterMoveQuest the last leg always returns stationId.
	/// </summary>
	public int GetSpecialTransportDestinationCity()
	{
		if(DailyId == "TransportationQuest" ||
			DailyId == "old_GiftMoveQuest" ||
		   	DailyId == "ArtistsMoveQuest" ||
		   	DailyId == "ValentineMoveManQuest" ||
		   	DailyId == "ValentineMoveWomanQuest" ||
			DailyId == "VictoryQuest")
		{
			if(currentValToComplete == 0)
			{
				if(valToComplete > 1)
				{
					return decorId;
				}
				else if(valToComplete == 1)
				{
					return stationId;
				}
			}
			else if(currentValToComplete == 1)
			{
				if(valToComplete == 3)
				{
					return specificValue;
				}
				else if(valToComplete == 2)
				{
					return stationId;
				}
			}
			else if(currentValToComplete == 2)
			{
				return stationId;
			}
		}
		else if(DailyId == "CharacterMoveQuest")
		{
			int valCloser = valToComplete - currentValToComplete;
			if(valCloser == 1)
			{
				return stationId;
			}
			
			
			if (currentValToComplete == 0)
			{
				return decorId;
			}
			else if (currentValToComplete == 1)
			{
				return specificValue;
			}
			else if (currentValToComplete == 2)
			{
				return specificValue_2;
			}
			else if (currentValToComplete == 3)
			{
				return stationId;
			}
		}
		
		
		return -1;
	}
	
	/// <summary>
	/// Finds the rail of the starting city that links it to the destination, matching either end by
	/// idOnServer. It returns null when the station is missing or no rail matches.
	/// </summary>
	public RailWay GetSpecialTransportCurrentRoad()
	{
		int fromCity = GetCityWithSpecialTransportBtn();
		int toCity = GetSpecialTransportDestinationCity();
		
		Station station = AllStationsInfo.getStation (fromCity);
		if(station == null)
		{
			return null;
		}
		else
		{
			foreach(RailWay railway in station.railWays)
			{
				if(railway.station1.idOnServer == toCity || railway.station2.idOnServer == toCity)
				{
					return railway;
				}
			}
		}
		
		return null;
	}
}
