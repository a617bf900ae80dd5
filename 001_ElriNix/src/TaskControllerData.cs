/*
 * Defines numeric action codes and the reset of the controller's saved task state.
 * ReleaseTaskControllerData deletes the first six task slots, empties currentTasks and leftTasks,
 * and rewrites the tutorial keys. It also deletes the task count, the stored controller state and
 * the feature-flag keys, then returns the cached flags to -1 so their getters re-read PlayerPrefs.
 * With complete true it also deletes every fixed and additional task's progress keys.
 */
using UnityEngine;

public partial class TaskController : MonoBehaviour
{
	// GameAction types for Task.AddGameAction, named by what GameAction.ProcessAction does for each.
	public const int UPGRADE_CITY = 0, UPGRADE_FACTORY = 1, OPEN_RAILROAD_SETTINGS = 2, TRACK_CLICKED = 4;
	public const int OPEN_MAP = 6, REALLY_OPEN_MAP = 7, BUY_GOLD = 8, CLEAR_CITY = 11, OPEN_FACTORY_SELL_RESOURCE = 12;
	public const int SELL_RESOURCE = 13, UPGRADE_ACADEMY = 14, BUILD_NEW_ROAD = 15, OPEN_STATION_FOR_AIRSHIP = 16;
	public const int OPEN_QUEST = 17, OPEN_ROADS = 18, OPEN_TRAIN = 19, SET_DECORATION = 20, INVOKE_BOOST_QUEST = 21;
	public const int INVOKE_QUEST = 22, OPEN_TRANSPORTATION = 23, OPEN_ROADS_AND_SUGGEST_TO_BUY_SPECIAL_TRAIN = 24;
	public const int OPEN_STATION_FOR_SELL = 25, BUY_SHERIF_STAR = 26, SEND_MESSAGE = 27, TEST_BIRD_CATCHING = 28;

	/// <summary>
	/// Full reset including every task's progress keys, so tasks and addTasks must already exist.
	/// </summary>
	public static void ReleaseTaskControllerData()
	{
		ReleaseTaskControllerData(true);
	}
	
	/// <summary>
	/// With complete false the task lists are not read, which lets Initialize call it before
	/// building them.
	/// </summary>
	public static void ReleaseTaskControllerData(bool complete)
	{
		for (int i = 0; i < 6; i++)
		{
			TaskData.DeleteKey("currentTask" + (i));
		}
		currentTasks.Clear();
		leftTasks.Clear();
		TaskData.SetString("CurrentTask", 0.ToString());
		TaskData.SetString("TutorialState", 0.ToString());

		TaskData.SetString("CurrentTaskProgress", 0.ToString());

		TaskData.SetString("TutorialActivity", 1.ToString());
		TaskData.DeleteKey("taskNumber");
		if (complete)
		{
			for (int i = 0; i < tasks.Count; i++)
			{
				TaskData.DeleteKey(tasks[i].quest + "quest");
				TaskData.DeleteKey(tasks[i].quest + "quest_cap");
				TaskData.DeleteKey(tasks[i].quest + "localStep");
				TaskData.DeleteKey(tasks[i].quest + "isViewed");
				TaskData.DeleteKey(tasks[i].quest + "completed");
				TaskData.DeleteKey(tasks[i].quest + "expBonus");
				TaskData.DeleteKey(tasks[i].quest + "moneyBonus");
			}
			for (int i = 0; i < addTasks.Count; i++)
			{
				TaskData.DeleteKey(addTasks[i].quest + "quest");
				TaskData.DeleteKey(addTasks[i].quest + "quest_cap");
				TaskData.DeleteKey(addTasks[i].quest + "localStep");
				TaskData.DeleteKey(addTasks[i].quest + "isViewed");
				TaskData.DeleteKey(addTasks[i].quest + "completed");
				TaskData.DeleteKey(addTasks[i].quest + "expBonus");
				TaskData.DeleteKey(addTasks[i].quest + "moneyBonus");
			}
		}
		TaskData.DeleteKey("ControllerState");
		TaskData.DeleteKey("canBuildBridges");
		TaskData.DeleteKey("canUseChests");
		TaskData.DeleteKey("didSeeTheCollections");
		PlayerPrefs.DeleteKey("ControllerState");
		PlayerPrefs.DeleteKey("canBreakTrains");
		// Cache back to -1, so the next read loads PlayerPrefs again and gets 0, since the key is
		// gone.
		canBreakTrainsCash = -1;
		PlayerPrefs.DeleteKey("canSeeSpecialContracts");
		canSeeSpecialContractsCash = -1;
		PlayerPrefs.DeleteKey("canUnlockNewMaps");
		canUnlockNewMapsCash = -1;
		PlayerPrefs.DeleteKey("birdPacksTimeKey");
		PlayerPrefs.DeleteKey("IndependentDayStepKey");
		// The time quest, QuestCreator and the task buttons are reset as well.
		TimeQuest.Instance.ReleaseTimeQuest();
		QuestCreator.Release();
		TaskBtnHandler.Release();
	}
}
