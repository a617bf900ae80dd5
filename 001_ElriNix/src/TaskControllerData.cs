using UnityEngine;

public partial class TaskController : MonoBehaviour
{
	public static void ReleaseTaskControllerData()
	{
		ReleaseTaskControllerData(true);
	}
	
	/// <summary>
	/// Clears the active list and tutorial keys. Per-quest progress is erased only when complete is
	/// true, and the cached flags are reset to -1 so they are re-read.
	/// </summary>
	public static void ReleaseTaskControllerData(bool complete)
	{
		// Deletes only the first 6 active-quest keys, while saving writes 20.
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
		// Reset the cache together with the key, so the getter reads from PlayerPrefs again.
		canBreakTrainsCash = -1;
		PlayerPrefs.DeleteKey("canSeeSpecialContracts");
		canSeeSpecialContractsCash = -1;
		PlayerPrefs.DeleteKey("canUnlockNewMaps");
		canUnlockNewMapsCash = -1;
		PlayerPrefs.DeleteKey("birdPacksTimeKey");
		PlayerPrefs.DeleteKey("IndependentDayStepKey");
		TimeQuest.Instance.ReleaseTimeQuest();
		QuestCreator.Release();
		TaskBtnHandler.Release();
	}
}
