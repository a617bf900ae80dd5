/*
 * Saves the controller's active task ids, its state and each task's progress to TaskData key/value
 * storage, and reads them back. LoadCurrentTasks and SaveCurrentTasks move currentTasks to and
 * from numbered slots, while LoadTask and SaveTask map one Task's fields onto keys prefixed by its
 * quest id. LoadLeftTasks calls LoadTask for every post-tutorial task to find the unfinished ones
 * and queues them in leftTasks. Most writers finish with DataServerCSHelper.SaveState for the
 * taskDataPeace data.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class TaskController : MonoBehaviour
{
	/// <summary>
	/// Reads slots currentTask0 to currentTask19 in order and skips any slot holding "null" or
	/// empty, so gaps leave no entries and the saved order is kept.
	/// </summary>
	private static void LoadCurrentTasks()
	{
		currentTasks.Clear();
		for (int i = 0; i < 20; i++)
		{
			string current = TaskData.GetString("currentTask" + (i));
			if (current != "null" && current != string.Empty)
			{
				ESDebug.Log("Load currentTask : " + current);
				
				Hashtable actionHT = Core.GetLatestNews(current);
				bool needRemove = false;
				
				// A sale id is kept only while Core.GetLatestNews still returns an entry for it;
				// ids that are not sales are kept regardless.
				if (Core.IsSale(current))
				{
					if (actionHT == null)
					{
						ESDebug.Log("No active promo, removing task");
						needRemove = true; // нет активной акции, удаляем задание
					}
				}
				
				if (needRemove == false)
				{
					currentTasks.Add(current);
				}
			}
		}
	}
	
	/// <summary>
	/// Writes all 20 slots. The first currentTasks.Count slots get the ids in list order and the
	/// rest are blanked, so a shorter list leaves no stale ids: with 3 tasks, slots 3 to 19 become
	/// empty.
	/// </summary>
	public static void SaveCurrentTasks()
	{
		ESDebug.Log("SaveCurrentTasks");
		for (int i = 0; i < 20; i++)
		{
			if (i < currentTasks.Count)
			{
				TaskData.SetString("currentTask" + (i), currentTasks[i].ToString());
			} else {
				TaskData.SetString("currentTask" + (i), String.Empty);
			}
		}
		DataServerCSHelper.SaveState(UserDataType.taskDataPeace);
	}
	
	/// <summary>
	/// A stored 1 is sticky. TaskData is overwritten only when the new state is 3 or the stored
	/// value is not 1, and the PlayerPrefs copy only when it is not 1. For example, stored 1 and
	/// new state 0 leave both copies at 1.
	/// </summary>
	public static void SaveControllerState()
	{
		int state = TaskData.GetInt("ControllerState", 0);
		if(_controllerState == 3 || state != 1)
		{
			TaskData.SetInt("ControllerState", _controllerState);
		}
		state = PlayerPrefs.GetInt("ControllerState", 0);
		if(state != 1)
		{
			PlayerPrefs.SetInt("ControllerState", _controllerState);
		}
		DataServerCSHelper.SaveState(UserDataType.taskDataPeace);
	}
	
	/// <summary>
	/// Deletes the ten per-task keys that SaveTask and LoadTask use.
	/// </summary>
	private static void ReleaseTask(string quest)
	{
		TaskData.DeleteKey(quest + "localStep");
		TaskData.DeleteKey(quest + "quest");
		TaskData.DeleteKey(quest + "quest_cap");
		TaskData.DeleteKey(quest + "completed");
		TaskData.DeleteKey(quest + "isViewed");
		TaskData.DeleteKey(quest + "expBonus");
		TaskData.DeleteKey(quest + "moneyBonus");
		TaskData.DeleteKey(quest + "specialTime");
		TaskData.DeleteKey(quest + "start");
		TaskData.DeleteKey(quest + "finish");
	}
	
	/// <summary>
	/// Returns true for a finished task and also for an unknown id, so LoadLeftTasks never queues
	/// an id it cannot resolve.
	/// </summary>
	public static bool LoadTask(string quest)
	{
		Task taskByQuest = GetTask(quest);
		if (taskByQuest != null)
		{
			int localStep = TaskData.GetInt(quest + "localStep", 0);
			taskByQuest.LocalStep = localStep;
			int loadVal = 0;
			QuestCreator.QuestCreatorData.NormCapacityVal(quest + "quest", quest + "quest_cap", ref loadVal);
			taskByQuest.currentValToComplete = loadVal;
			int complete = TaskData.GetInt(quest + "completed", 0);
			// A stored completed flag replaces the progress with -1, the value the controller
			// treats as finished.
			if (complete == 1)
			{
				taskByQuest.currentValToComplete = -1;
			}
			int viewed = TaskData.GetInt(quest + "isViewed", 0);
			if (viewed == 1)
			{
				taskByQuest.isViewed = true;
			} else {
				taskByQuest.isViewed = false;
			}
			
			taskByQuest.expBonus = TaskData.GetInt(quest + "expBonus");
			taskByQuest.moneyBonus = TaskData.GetInt(quest + "moneyBonus");
			string sTime = TaskData.GetString(quest + "specialTime", "0");
			taskByQuest.specialTime = QuestCreator.QuestCreatorData.ParseTime(sTime);
			string sStart = TaskData.GetString(quest + "start", "0");
			taskByQuest.start = QuestCreator.QuestCreatorData.ParseTime(sStart);
			string sFinish = TaskData.GetString(quest + "finish", "0");
			taskByQuest.finish = QuestCreator.QuestCreatorData.ParseTime(sFinish);
			
			return taskByQuest.IsDone();
		}
		ESDebug.LogWarning("LoadTask - Cannot find such a task : " + quest);
		return true;
	}
	
	/// <summary>
	/// Ids containing "daily" are not written here; they go to QuestCreator.OnTaskUpdated. For
	/// other tasks, completed is stored as 1 exactly when currentValToComplete is -1, which matches
	/// what LoadTask expects.
	/// </summary>
	public static void SaveTask(Task tsk)
	{
		if(IsTaskDaily(tsk.quest) == false)
		{
			TaskData.SetInt(tsk.quest + "quest_cap", tsk.currentValToComplete);
			TaskData.SetInt(tsk.quest + "localStep", tsk.LocalStep);
			int done = 0;
			if (tsk.currentValToComplete == -1)
			{
				done = 1;
			}
			TaskData.SetInt(tsk.quest + "completed", done);
			TaskData.SetInt(tsk.quest + "expBonus", tsk.expBonus);
			TaskData.SetInt(tsk.quest + "moneyBonus", tsk.moneyBonus);
			TaskData.SetString(tsk.quest + "specialTime", tsk.specialTime.ToString());
			TaskData.SetString(tsk.quest + "start", tsk.start.ToString());
			TaskData.SetString(tsk.quest + "finish", tsk.finish.ToString());
			if (tsk.isViewed) {
				TaskData.SetInt(tsk.quest + "isViewed", 1);
			} else {
				TaskData.SetInt(tsk.quest + "isViewed", 0);
			}
			DataServerCSHelper.SaveState(UserDataType.taskDataPeace);
		}
		else
		{
			
			QuestCreator.OnTaskUpdated(tsk);
		}
	}
	
	/// <summary>
	/// Rebuilds leftTasks only when it is empty or loadAnyway is set, and loadAnyway also clears
	/// forceLoadingTasks. The scan starts at requiredTasks, so tutorial tasks never enter the
	/// queue. addTasks are loaded for their progress only and are not queued.
	/// </summary>
	public static void LoadLeftTasks(bool loadAnyway)
	{
		if (loadAnyway)
		{
			forceLoadingTasks = false;
		}
		if (leftTasks.Count == 0 || loadAnyway) {
			leftTasks.Clear();
			for (int i = requiredTasks; i < tasks.Count; i++) {
				if (!LoadTask(tasks[i].quest)) {
					leftTasks.Add(tasks[i].quest);
				}
			}
			
			for (int i = 0; i < addTasks.Count; i++)
			{
				LoadTask(addTasks[i].quest);
			}
		}
	}
}
