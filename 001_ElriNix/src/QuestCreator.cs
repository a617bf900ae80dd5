/*
 * Manages the in-memory list of generated daily quests and mirrors each one into the TaskData key
 * store, where its fields live under the quest's slot key ("daily" plus a number) followed by a
 * suffix. ManualStart reads the saved flags and rebuilds dailyQuests through
 * QuestCreatorData.LoadQuest, keeping only slots that TaskController.currentTasks still lists. New
 * quests come from GenerateQuestType, a weighted random pick among the quest kinds whose
 * conditions currently hold, and then from a QuestInitalizer factory; the creating method stamps
 * the task, sets rewards and saves it. Game events look up matching quests in dailyQuests and call
 * ValueIncreased on them, while completion or removal drops the task from the list and deletes its
 * keys. The static lists usedResources, lastQuests and specialContractIds are shared bookkeeping
 * that the creation, progress and removal paths update together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Reflection;
using System.Globalization;

using System.Linq;

public class QuestCreator : MonoBehaviour
{
    /// <summary>
    /// Cap checked by OnTaskIsAboutToBeCreated: once dailyQuests holds 6 tasks, randomly generated
    /// quests are refused, while quests created with an explicit type skip this check.
    /// </summary>
    private static int MaxTasksNum = 6;
    /// <summary>
    /// Active daily quests in memory. Each Task's quest field is its storage slot key (for example
    /// "daily3") and its DailyId is the quest kind (for example "unlockMap"); GetTask searches by
    /// the first, GetTaskById by the second.
    /// </summary>
    public static List<Task> dailyQuests = new List<Task>();
    /// <summary>
    /// Resource ids reserved by active quests. LoadQuest adds a quest's specificValue unless its
    /// DailyId contains "ScenarioQuest", the progress handlers remove the matched resource id, and
    /// ReleaseQuestCreator clears the list.
    /// </summary>
    public static List<int> usedResources = new List<int>();
    /// <summary>
    /// Holds at most one DailyId, the last completed quest kind, because OnDailyTaskCompleted
    /// clears it before adding. GenerateQuestType and IsUsed consult it so the same kind is not
    /// offered again right after it finishes.
    /// </summary>
    public static List<string> lastQuests = new List<string>();
    /// <summary>
    /// specificValue of active contract-style quests. Creation and loading add entries, and
    /// completion or removal takes one matching entry out, since List.Remove drops only the first
    /// occurrence of a value.
    /// </summary>
    public static List<int> specialContractIds = new List<int>();


    /// <summary>
    /// Multiplier on quest weights: GenerateQuestType scales the total weight by it before drawing,
    /// and CheckRandomValue scales its seed threshold. At 1 the weights act exactly as given.
    /// </summary>
    public static float globalSeedCoef = 1f;
    /// <summary>
    /// Only read by DebugInfo in this class.
    /// </summary>
    public static int unconnectedStationsCount = 0;
    /// <summary>
    /// Cached copy of the "birdsIntroduced" TaskData key; ManualStart reads it, and
    /// OnDailyTaskCompleted sets both the field and the key when a catchBirds quest finishes.
    /// </summary>
    public static bool birdsIntroduced = false;

    /// <summary>
    /// Persistence helpers for quests. Each value of a quest is stored in TaskData under the
    /// quest's slot key plus a fixed suffix, and per-state values append the state index, so slot
    /// "daily2" with suffix "pics" and state 1 uses the key "daily2pics1". LoadQuest and SaveQuest
    /// must use the same suffixes for a value to round-trip.
    /// </summary>
    public class QuestCreatorData
    {
        /// <summary>
        /// Migrates a value from the old key to the new "_cap" key once. If the new key exists it
        /// is read directly; otherwise the old value is read, values of 100 or more are divided by
        /// 10000 with integer division (50000 becomes 5, 15000 becomes 1) and smaller values pass
        /// unchanged (50 stays 50). The result is written under the new key and the old key is
        /// deleted, so later loads take the first branch. valToLoad is assigned on both branches,
        /// so its incoming value is never used.
        /// </summary>
        public static void NormCapacityVal(string keyOld, string keyNew, ref int valToLoad)
        {
            if (TaskData.HasKey(keyNew))
            {
                valToLoad = TaskData.GetInt(keyNew);
            }
            else
            {
                int norm = TaskData.GetInt(keyOld);
                valToLoad = norm;
                if (norm >= 100)
                    valToLoad = norm / 10000;
                TaskData.SetInt(keyNew, valToLoad);
                TaskData.DeleteKey(keyOld);
            }
        }

        internal static double ParseTime(string value)
        {
            double result;
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                return result;
            return Convert.ToDouble(value);
        }

        /// <summary>
        /// Rebuilds a Task from TaskData for one slot key, or returns null when the slot's main key
        /// is absent. The main key holds the DailyId and every other value sits under the slot key
        /// plus a suffix. As a side effect, a positive specificValue on a non-scenario quest is
        /// appended to usedResources.
        /// </summary>
        public static Task LoadQuest(string questId)
        {
            if (TaskData.HasKey(questId))
            {
                string dailyId = TaskData.GetString(questId);
                string picSource = TaskData.GetString(questId + "pictureSource");
                int valToComplete = 0;
                string valToComplete_key_old = questId + "valToComplete";
                string valToComplete_key = questId + "valToComplete_cap";
                // background normalization for 0-10000 val capability
                NormCapacityVal(valToComplete_key_old, valToComplete_key, ref valToComplete);
                

                int specificVal = TaskData.GetInt(questId + "specificValue");
                if (specificVal > 0 && !dailyId.Contains("ScenarioQuest"))
                    usedResources.Add(specificVal);

                int specificVal_2 = TaskData.GetInt(questId + "specificValue_2");
                int specificVal_3 = TaskData.GetInt(questId + "specificValue_3");
                string header_key = TaskData.GetString(questId + "headerText");
                string headerDone_key = TaskData.GetString(questId + "headerDoneText");
                string title_key = TaskData.GetString(questId + "titleText");
                string titleDone_key = TaskData.GetString(questId + "titleDoneText");
                string objName_key = TaskData.GetString(questId + "objName");
                string objName_key2 = TaskData.GetString(questId + "objName_2");
                string objName_key3 = TaskData.GetString(questId + "objName_3");
                int needSpecialDrawing = TaskData.GetInt(questId + "specialDrawing");
                int baseStationId = TaskData.GetInt(questId + "resBaseStationId", -1);
                int expBonus = TaskData.GetInt(questId + "expReward");
                int moneyBonus = TaskData.GetInt(questId + "coinsReward");
                int stationId = TaskData.GetInt(questId + "resStationId");
                int buildType = TaskData.GetInt(questId + "resBuildType");
                int needShow = TaskData.GetInt(questId + "isViewed", 0);
                int localStep = TaskData.GetInt(questId + "localStep");
                int states = TaskData.GetInt(questId + "stateNum");
                int decorId = TaskData.GetInt(questId + "decorationId");

                int stateIndexToRenderStation = TaskData.GetInt(questId + "stateIndexToRenderStation", -1);
                int stateIndexToRenderResource = TaskData.GetInt(questId + "stateIndexToRenderResource", -1);
                int stateIndexToRenderComposition = TaskData.GetInt(questId + "stateIndexToRenderComposition", -1);
                int stateIndexToRenderSpecialContract = TaskData.GetInt(questId + "stateIndexToRenderSpecialContract", -1);

                List<int> localStates_key = new List<int>();
                List<int> localValsToComplete_key = new List<int>();
                List<int> localCurrentVals_key = new List<int>();
                List<int> localPicTypes_key = new List<int>();
                List<string> localStateTexts_key = new List<string>();
                List<string> localPics_key = new List<string>();
                // Reads one entry per saved state, with j from 0 to stateNum-1; when stateNum is 0
                // every list stays empty and SetStates receives empty lists. Each per-state key is
                // the slot key, a suffix and j, matching the keys SaveQuestStates writes, and the
                // target and current counters go through the same "_cap" migration as the main
                // target.
                for (int j = 0; j < states; j++)
                {
                    localStates_key.Add(TaskData.GetInt(questId + "localQuestStates" + j, -1));
                    string localValsToComplete_key_old = questId + "localValsToComplete" + j;
                    string localValsToComplete_key_new = questId + "localValsToComplete_cap" + j;
                    int localValsToComplete = 1;
                    NormCapacityVal(localValsToComplete_key_old, localValsToComplete_key_new, ref localValsToComplete);
                    localValsToComplete_key.Add(localValsToComplete);

                    string localCurrentVals_key_old = questId + "localCurrentVals" + j;
                    string localCurrentVals_key_new = questId + "localCurrentVals_cap" + j;
                    int localCurrentVals = 1;
                    NormCapacityVal(localCurrentVals_key_old, localCurrentVals_key_new, ref localCurrentVals);
                    localCurrentVals_key.Add(localCurrentVals);

                    localPicTypes_key.Add(TaskData.GetInt(questId + "localPicTypes", -1));
                    localStateTexts_key.Add(TaskData.GetString(questId + "stateText" + j, string.Empty));
                    localPics_key.Add(TaskData.GetString(questId + "pics" + j, "GUI/task/udobit"));
                }

                // The constructor always receives 1 as the current value; the only other value
                // LoadQuest sets is -1 below, taken from the "completed" flag. SaveQuest writes
                // that flag as 1 exactly when currentValToComplete is -1, so -1 is the completion
                // marker that survives a save and load.
                int currentValToComplete = 1;
                Task tsk = new Task(questId, valToComplete, expBonus, moneyBonus, currentValToComplete, picSource, specificVal);
                int completed = TaskData.GetInt(questId + "completed", 0);
                if (completed == 1)
                    tsk.currentValToComplete = -1;
                tsk.title = title_key;
                tsk.titleDone = titleDone_key;

                tsk.HeaderText = header_key;
                tsk.HeaderDoneText = headerDone_key;

                tsk.specificValue_2 = specificVal_2;
                tsk.specificValue_3 = specificVal_3;
                tsk.objName = objName_key;
                tsk.objName_2 = objName_key2;
                tsk.objName_3 = objName_key3;
                tsk.stateIndexToRenderStation = stateIndexToRenderStation;
                tsk.stateIndexToRenderResource = stateIndexToRenderResource;
                tsk.stateIndexToRenderComposition = stateIndexToRenderComposition;
                tsk.stateIndexToRenderSpecialContract = stateIndexToRenderSpecialContract;
                tsk.decorId = decorId;
                tsk.IsDaily = true;
                tsk.DailyId = dailyId;
                tsk.stationId = stationId;
                tsk.baseStationId = baseStationId;
                tsk.buildType = (Station.BuildType)buildType;
                tsk.LocalStep = localStep;
                tsk.ResetStates();
                tsk.SetStates(states, localValsToComplete_key, localCurrentVals_key, localStateTexts_key, localPics_key);
                if (needSpecialDrawing == 1)
                    tsk.needSpecialDrawing = true;
                if (needShow == 1)
                    tsk.isViewed = true;

                string startTime_key = TaskData.GetString(questId + "start", "0");
                // The times are saved with double.ToString; a value that does not parse with the
                // invariant culture is read with the current one.
                tsk.start = ParseTime(startTime_key);
                string finishTime_key = TaskData.GetString(questId + "finish", "0");
                tsk.finish = ParseTime(finishTime_key);

                // InsertStates runs last, after the state lists and both times are set, so it
                // receives a fully populated task.
                QuestInitalizer.InsertStates(tsk);

                return tsk;
            }
            else
            {
                // A missing main key means the slot is free; LoadQuests skips these null results.
                return null;
            }
        }

        /// <summary>
        /// Writes the step, the state count and each state's values under the slot key plus the
        /// state index, using the "_cap" keys LoadQuest reads, then calls
        /// DataServerCSHelper.SaveState with UserDataType.taskDataPeace. Every per-state collection
        /// is indexed from 0 to stateNum-1, so each must hold at least stateNum entries or the
        /// indexing throws.
        /// </summary>
        public static void SaveQuestStates(Task tsk)
        {
            TaskData.SetInt(tsk.quest + "localStep", tsk.LocalStep);
            TaskData.SetInt(tsk.quest + "stateNum", tsk.stateNum);
            for (int i = 0; i < tsk.stateNum; i++)
            {
                TaskData.SetInt(tsk.quest + "localQuestStates" + i, tsk.localQuestTypes[i]);
                TaskData.SetInt(tsk.quest + "localValsToComplete_cap" + i, tsk.localValsToComplete[i]);
                TaskData.SetInt(tsk.quest + "localCurrentVals_cap" + i, tsk.localCurrentVals[i]);
                TaskData.SetInt(tsk.quest + "localPicTypes" + i, tsk.localPicTypes[i]);
                TaskData.SetString(tsk.quest + "stateText" + i, tsk.stateText[i]);
                TaskData.SetString(tsk.quest + "pics" + i, tsk.pics[i]);
            }
            DataServerCSHelper.SaveState(UserDataType.taskDataPeace);
        }

        /// <summary>
        /// Writes each scalar field of the quest, then its states; the DataServerCSHelper.SaveState
        /// call inside SaveQuestStates comes after all keys of the quest are set. The main key
        /// stores DailyId, which is how LoadQuest later detects that the slot is occupied.
        /// </summary>
        public static void SaveQuest(Task tsk)
        {
            TaskData.SetString(tsk.quest, tsk.DailyId);
            TaskData.SetInt(tsk.quest + "valToComplete_cap", tsk.valToComplete);
            int complete = 0;
            // Only the completion marker -1 maps to 1; any other progress value is stored as 0,
            // and LoadQuest gives such quests a current value of 1.
            if (tsk.currentValToComplete == -1)
                complete = 1;
            TaskData.SetInt(tsk.quest + "completed", complete);
            TaskData.SetInt(tsk.quest + "specificValue", tsk.specificValue);
            TaskData.SetInt(tsk.quest + "specificValue_2", tsk.specificValue_2);
            TaskData.SetInt(tsk.quest + "specificValue_3", tsk.specificValue_3);
            TaskData.SetString(tsk.quest + "pictureSource", tsk.PictureSource);
            TaskData.SetString(tsk.quest + "headerText", tsk.HeaderText);
            TaskData.SetString(tsk.quest + "headerDoneText", tsk.HeaderDoneText);
            TaskData.SetString(tsk.quest + "titleText", tsk.title);
            TaskData.SetString(tsk.quest + "titleDoneText", tsk.titleDone);
            TaskData.SetString(tsk.quest + "objName", tsk.objName);
            TaskData.SetString(tsk.quest + "objName_2", tsk.objName_2);
            TaskData.SetString(tsk.quest + "objName_3", tsk.objName_3);
            TaskData.SetInt(tsk.quest + "expReward", tsk.expBonus);
            TaskData.SetInt(tsk.quest + "coinsReward", tsk.moneyBonus);
            TaskData.SetInt(tsk.quest + "stateIndexToRenderStation", tsk.stateIndexToRenderStation);
            TaskData.SetInt(tsk.quest + "stateIndexToRenderResource", tsk.stateIndexToRenderResource);
            TaskData.SetInt(tsk.quest + "stateIndexToRenderComposition", tsk.stateIndexToRenderComposition);
            TaskData.SetInt(tsk.quest + "stateIndexToRenderSpecialContract", tsk.stateIndexToRenderSpecialContract);
            if (tsk.needSpecialDrawing)
                TaskData.SetInt(tsk.quest + "specialDrawing", 1);
            else
                TaskData.SetInt(tsk.quest + "specialDrawing", 0);
            if (tsk.isViewed)
                TaskData.SetInt(tsk.quest + "isViewed", 1);
            else
                TaskData.SetInt(tsk.quest + "isViewed", 0);
            TaskData.SetInt(tsk.quest + "resStationId", tsk.stationId);
            TaskData.SetInt(tsk.quest + "resBaseStationId", tsk.baseStationId);
            TaskData.SetInt(tsk.quest + "resBuildType", (int)tsk.buildType);
            TaskData.SetInt(tsk.quest + "decorationId", tsk.decorId);

            TaskData.SetString(tsk.quest + "start", tsk.start.ToString());
            TaskData.SetString(tsk.quest + "finish", tsk.finish.ToString());

            // Called last because SaveQuestStates ends with the save call, so every key above must
            // already be written.
            SaveQuestStates(tsk);
        }

        /// <summary>
        /// Deletes the slot's main key together with the listed suffix keys. Once the main key is
        /// gone LoadQuest returns null for this slot, and GetFreeId can hand the number out again
        /// as soon as the task is also out of dailyQuests.
        /// </summary>
        public static void ReleaseQuest(string questId)
        {
            TaskData.DeleteKey(questId);
            TaskData.DeleteKey(questId + "completed");
            TaskData.DeleteKey(questId + "valToComplete_cap");
            TaskData.DeleteKey(questId + "currentValToComplete_cap");
            TaskData.DeleteKey(questId + "specificValue");
            TaskData.DeleteKey(questId + "specificValue_2");
            TaskData.DeleteKey(questId + "specificValue_3");
            TaskData.DeleteKey(questId + "objName");
            TaskData.DeleteKey(questId + "objName_2");
            TaskData.DeleteKey(questId + "objName_3");
            TaskData.DeleteKey(questId + "pictureSource");
            TaskData.DeleteKey(questId + "headerText");
            TaskData.DeleteKey(questId + "commentText");
            TaskData.DeleteKey(questId + "specialDrawing");
            TaskData.DeleteKey(questId + "resStationId");
            TaskData.DeleteKey(questId + "resBuildType");
            TaskData.DeleteKey(questId + "expReward");
            TaskData.DeleteKey(questId + "coinsReward");
            TaskData.DeleteKey(questId + "isViewed");
            TaskData.DeleteKey(questId + "stateNum");
            TaskData.DeleteKey(questId + "localStep");
            TaskData.DeleteKey(questId + "decorationId");
            TaskData.DeleteKey(questId + "resBaseStationId");
        }

        /// <summary>
        /// Wipes quest state: slots daily0 through daily10, the one-time quest flags, the transport
        /// task keys in TaskData and PlayerPrefs, and the in-memory dailyQuests and usedResources
        /// lists.
        /// </summary>
        public static void ReleaseQuestCreator()
        {
            for (int i = 0; i <= 10; i++)
            {
                ReleaseQuest(DailyName + i);
            }
            // Resetting WasSendAirshipQuestActive and fillProfileQuestActive to 0 lets
            // GenerateQuestType offer the airship and profile quests again.
            TaskData.SetInt("WasSendAirshipQuestActive", 0);
            TaskData.SetInt("fillProfileQuestActive", 0);
            TaskData.SetInt("birdsIntroduced", 0);
            TaskData.SetInt("WasBanditsIntroduced", 0);
            TaskData.SetInt("WasFallenTreeIntroduced", 0);
            Quests.DeleteTransportTaskStartId();
            PlayerPrefs.DeleteKey("TransportationTaskDestId");
            PlayerPrefs.DeleteKey("NumberTransportLastTaskNumber");
            dailyQuests.Clear();
            QuestCreator.usedResources.Clear();
        }
    }

    /// <summary>
    /// Logs the active quests by slot key and DailyId, the reserved resources, the DailyId list,
    /// the last completed kind and the counters.
    /// </summary>
    public static void DebugInfo()
    {
        for (int i = 0; i < QuestCreator.dailyQuests.Count; i++)
        {
            ESDebug.Log("dailyQuests " + i + " : " + QuestCreator.dailyQuests[i].quest + " daily : " + QuestCreator.dailyQuests[i].DailyId);
        }
        for (int i = 0; i < QuestCreator.usedResources.Count; i++)
        {
            ESDebug.Log("usedResources " + i + " : " + QuestCreator.usedResources[i]);
        }
        List<string> l = QuestCreator.GetTypes();
        for (int i = 0; i < l.Count; i++)
        {
            ESDebug.Log("l = " + i + " : " + l[i]);
        }
        if (QuestCreator.lastQuests.Count > 0)
        {
            ESDebug.Log("lastQuests = " + QuestCreator.lastQuests[0]);
        }

        ESDebug.Log("ActiveDailyQuests : " + QuestCreator.dailyQuests.Count);
        ESDebug.Log("MaxTasksNum : " + QuestCreator.MaxTasksNum);
        ESDebug.Log("unconnectedStationsCount : " + QuestCreator.unconnectedStationsCount);
    }

    /// <summary>
    /// Prefix of every slot key; GetFreeId strips it to read the numeric suffix, and LoadQuests and
    /// ReleaseQuestCreator append 0 to 10 to it.
    /// </summary>
    public const string DailyName = "daily";

    /// <summary>
    /// Entry point to call before using the quest lists: restores the birds flag, where any nonzero
    /// stored value counts as introduced, and then reloads dailyQuests from storage.
    /// </summary>
    public static void ManualStart()
    {
        birdsIntroduced = TaskData.GetInt("birdsIntroduced", 0) == 0 ? false : true;
        LoadQuests();
    }

    /// <summary>
    /// Linear search by slot key (Task.quest) that returns the first match or null. Most event
    /// handlers below receive a slot key and resolve it here.
    /// </summary>
    public static Task GetTask(string dailyId)
    {
        for (int i = 0; i < dailyQuests.Count; i++)
        {
            if (dailyQuests[i].quest == dailyId)
            {
                return dailyQuests[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Same search by quest kind (DailyId), returning the first active quest of that kind or null.
    /// </summary>
    public static Task GetTaskById(string dailyId)
    {
        for (int i = 0; i < dailyQuests.Count; i++)
        {
            if (dailyQuests[i].DailyId == dailyId)
            {
                return dailyQuests[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Builds a fresh list of each active quest's DailyId in list order; duplicates stay if two
    /// quests share a kind.
    /// </summary>
    public static List<string> GetTypes()
    {
        List<string> l = new List<string>();
        for (int i = 0; i < dailyQuests.Count; i++)
        {
            l.Add(dailyQuests[i].DailyId);
        }
        return l;
    }

    /// <summary>
    /// Persists a task after a change by rewriting all of its keys.
    /// </summary>
    public static void OnTaskUpdated(Task tsk)
    {
        QuestCreatorData.SaveQuest(tsk);
    }

    /// <summary>
    /// Returns the active quest in the given slot, or null.
    /// </summary>
    public static Task OnControllerRequiresTask(string dailyId)
    {
        return GetTask(dailyId);
    }

    /// <summary>
    /// Routes resource-related progress by event type: type 0 is checked against the selling
    /// quests, 1 against contract quests and 2 against unlockGoods. The quest is found by slot key
    /// and its DailyId decides which comparison applies; nothing happens if the slot holds no
    /// active quest or the kind does not match.
    /// </summary>
    public static void OnControllerChecksTheTask(string dailyId, int resId, int number, int type)
    {
        Task tsk = GetTask(dailyId);
        if (tsk != null)
        {
            if (type == 0)
            {
                // The sold resource id is one more than the stored specificValue: with
                // specificValue 4, only resource 5 counts. VictoryQuest counts sales only while on
                // local step 1.
                if ((tsk.DailyId == "sellSpecificResource") || (tsk.DailyId == "PromoActionSellResource") || (tsk.DailyId == "VictoryQuest" && tsk.LocalStep == 1))
                {
                    int sellId = tsk.specificValue;
                    sellId++;
                    if (resId == sellId)
                    {
                        // The reservation is released by the sale that reaches the target: current
                        // 8, target 10 and number 3 give 11 >= 10, so resId leaves usedResources
                        // before ValueIncreased applies the amount.
                        if ((tsk.currentValToComplete + number) >= tsk.valToComplete && usedResources.Contains(resId))
                            usedResources.Remove(resId);
                        tsk.ValueIncreased(number);
                    }
                }
                else if ((tsk.DailyId == "SellExpressResources") || (tsk.DailyId == "PromoActionSellSpecialResource"))
                {
                    // Express and promo special-resource quests have two steps; step 1 counts
                    // sales of resource specificValue + 1 here, and step 0 is handled in the type
                    // 1 branch.
                    int exReqResId = tsk.specificValue;
                    exReqResId++;
                    if ((resId == exReqResId) && (tsk.LocalStep == 1))
                    {
                        tsk.ValueIncreased(number);
                    }
                }
            }
            else if (type == 1)
            {
                if (tsk.DailyId == "launchContract")
                {
                    // Contract ids are one less than the stored specificValue: specificValue 7
                    // matches contract 6. The id is removed from usedResources on each matching
                    // launch.
                    int contrId = tsk.specificValue;
                    contrId--;
                    if (resId == contrId)
                    {
                        usedResources.Remove(resId);
                        tsk.ValueIncreased(number);
                    }

                }
                else if ((tsk.DailyId == "SellExpressResources") || (tsk.DailyId == "PromoActionSellSpecialResource"))
                {
                    // Step 0 of the express and promo quests counts launches of contract
                    // specificValue - 1, the opposite offset from their selling step.
                    int exReqId = tsk.specificValue;
                    exReqId--;
                    if ((resId == exReqId) && (tsk.LocalStep == 0))
                    {
                        tsk.ValueIncreased(number);
                    }
                }
            }
            else if (type == 2)
            {
                // Unlocked goods use the same +1 offset as sales; a match removes the id from
                // usedResources before counting.
                if (tsk.DailyId == "unlockGoods")
                {
                    int sellId = tsk.specificValue;
                    sellId++;
                    if (resId == sellId)
                    {
                        usedResources.Remove(resId);
                        tsk.ValueIncreased(number);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Type 3 advances a connectStations quest by one while it is still on step 0; idOnServer is
    /// not read here.
    /// </summary>
    public static void OnControllerChecksTheTask(string dailyId, int type, int idOnServer)
    {
        Task tsk = GetTask(dailyId);
        if (tsk != null)
        {
            if (type == 3)
            {
                if ((tsk.DailyId == "connectStations") && (tsk.LocalStep == 0))
                {
                    tsk.ValueIncreased(1);
                }
            }
        }
    }

    /// <summary>
    /// Advances each sendAirshipTask quest on step 0 whose stationId matches. Unlike the slot-key
    /// handlers, these event handlers scan all active quests.
    /// </summary>
    public static void OnAirshipBought(int stationId)
    {
        for (int i = 0; i < dailyQuests.Count; ++i)
        {
            if (dailyQuests[i].DailyId == "sendAirshipTask" && dailyQuests[i].LocalStep == 0 && dailyQuests[i].stationId == stationId)
            {
                dailyQuests[i].ValueIncreased();
            }
        }
    }

    /// <summary>
    /// Advances step 1 of each sendAirshipTask quest, with no station check.
    /// </summary>
    public static void OnAirshipEquipped()
    {
        for (int i = 0; i < dailyQuests.Count; ++i)
        {
            if (dailyQuests[i].DailyId == "sendAirshipTask" && dailyQuests[i].LocalStep == 1)
            {
                dailyQuests[i].ValueIncreased();
            }
        }
    }

    /// <summary>
    /// Advances each unlockTrain quest, whatever train id is given.
    /// </summary>
    public static void OnTrainUnlocked(int id)
    {
        for (int i = 0; i < dailyQuests.Count; ++i)
        {
            if (dailyQuests[i].DailyId == "unlockTrain")
            {
                dailyQuests[i].ValueIncreased();
            }
        }
    }

    /// <summary>
    /// Advances each unlockRails quest, whatever rail id is given.
    /// </summary>
    public static void OnRailsUnlocked(int id)
    {
        for (int i = 0; i < dailyQuests.Count; ++i)
        {
            if (dailyQuests[i].DailyId == "unlockRails")
            {
                dailyQuests[i].ValueIncreased();
            }
        }
    }

    /// <summary>
    /// One upgrade can advance two quests: improveObject needs a matching station and building
    /// type, fullyImproveCity a matching station and a new level of 7.
    /// </summary>
    public static void OnCityUpgraded(Station.BuildType buildType, int stationId, int level)
    {
        for (int i = 0; i < dailyQuests.Count; ++i)
        {
            if (dailyQuests[i].DailyId == "improveObject" && dailyQuests[i].stationId == stationId && dailyQuests[i].buildType == buildType)
            {
                dailyQuests[i].ValueIncreased();
            }
            if (dailyQuests[i].DailyId == "fullyImproveCity" && dailyQuests[i].stationId == stationId && level == 7)
            {
                dailyQuests[i].ValueIncreased();
            }
        }
    }

    /// <summary>
    /// Counts only when the matching fabric's new level is 3.
    /// </summary>
    public static void OnFabricUpgraded(int stationId, int fabricNewLevel)
    {
        for (int i = 0; i < dailyQuests.Count; ++i)
        {
            if (dailyQuests[i].DailyId == "fullyImproveFabric" && dailyQuests[i].stationId == stationId && fabricNewLevel == 3)
            {
                dailyQuests[i].ValueIncreased();
            }
        }
    }

    /// <summary>
    /// Type 4 advances unlockMap and type 9 advances catchBirds, each by one; other types are
    /// ignored.
    /// </summary>
    public static void OnControllerChecksTheTask(string dailyId, int type)
    {
        Task tsk = GetTask(dailyId);
        if (tsk != null)
        {
            if (type == 4)
            {
                if (tsk.DailyId == "unlockMap")
                {
                    tsk.ValueIncreased(1);
                }
            }
            else if (type == 9)
            {
                if (tsk.DailyId == "catchBirds")
                {
                    tsk.ValueIncreased(1);
                }
            }
        }
    }

    /// <summary>
    /// Type 10 counts a decoration only when its index equals the quest's decorId.
    /// </summary>
    public static void OnDecorationSetted(string dailyId, int type, int decorIndex)
    {
        if (type == 10)
        {
            Task tsk = GetTask(dailyId);
            if (tsk != null)
            {
                if (tsk.DailyId == "decorationSet" && tsk.decorId == decorIndex)
                {
                    tsk.ValueIncreased();
                }
            }
        }
    }

    /// <summary>
    /// Finishes the quest in a slot: frees its contract id or records the birds introduction, makes
    /// its kind the only entry of lastQuests, removes it from dailyQuests and deletes its keys. A
    /// slot with no active quest leaves everything unchanged.
    /// </summary>
    public static void OnDailyTaskCompleted(string dailyId)
    {
        Task tsk = GetTask(dailyId);
        if (tsk != null)
        {
            if (tsk.DailyId == "launchContract" || tsk.DailyId == "SellExpressResources" || tsk.DailyId == "PromoActionSellSpecialResource")
            {
                specialContractIds.Remove(tsk.specificValue);
            }
            else if (tsk.DailyId == "catchBirds")
            {
                birdsIntroduced = true;
                TaskData.SetInt("birdsIntroduced", 1);
            }
            QuestCreator.lastQuests.Clear();
            QuestCreator.lastQuests.Add(tsk.DailyId);
            TaskController.lastDoneQuest = string.Empty;
            bool removed = dailyQuests.Remove(tsk);
            if (!removed)
                ESDebug.LogWarning("QuestCreator unable to remove : " + tsk.quest);
            QuestCreatorData.ReleaseQuest(dailyId);
        }
    }

    /// <summary>
    /// Removes a quest without completing it: unlike OnDailyTaskCompleted it leaves lastQuests and
    /// the birds flag untouched, so the same kind can be generated again at once. Null or empty ids
    /// return early.
    /// </summary>
    public static void OnRemoveDailyTask(string dailyId)
    {
        if (string.IsNullOrEmpty(dailyId))
            return;

        Task tsk = GetTask(dailyId);
        if (tsk != null)
        {
            if (tsk.DailyId == "launchContract" || tsk.DailyId == "SellExpressResources" || tsk.DailyId == "PromoActionSellSpecialResource")
            {
                specialContractIds.Remove(tsk.specificValue);
            }
            bool removed = dailyQuests.Remove(tsk);
            if (!removed)
                ESDebug.LogWarning("QuestCreator unable to remove : " + tsk.quest);
            ESDebug.Log("ActiveDailyQuests : " + dailyQuests.Count);
            QuestCreatorData.ReleaseQuest(dailyId);
            ESDebug.Log("task removed : " + dailyId);
        }
    }

    /// <summary>
    /// -1 asks CreateQuest to generate the quest type at random.
    /// </summary>
    public static string OnControllerAsksForTask()
    {
        return OnControllerAsksForSpecificTask(-1);
    }

    /// <summary>
    /// Creates a quest of the given type, or a random one for -1, and returns its slot key, or an
    /// empty string when nothing was made. Depending on the kind it records contract ids, one-time
    /// flags, obstacle introductions or the transport quest variant and city icons, then sets
    /// rewards and saves. The task is not appended to dailyQuests in this method; OnTaskCreated is
    /// the method here that does that.
    /// </summary>
    public static string OnControllerAsksForSpecificTask(int questType)
    {
        // An explicit type goes to CreateQuest(int) directly and so bypasses the MaxTasksNum check
        // applied to generated types.
        Task tsk = questType == -1 ? CreateQuest() : CreateQuest(questType);
        if (tsk != null)
        {
            tsk.TimeTaskAppeared = Core.getTime();
            tsk.IsNew = true;
            if (tsk.DailyId == "launchContract" || tsk.DailyId == "SellExpressResources" || tsk.DailyId == "PromoActionSellSpecialResource")
            {
                specialContractIds.Add(tsk.specificValue);
            }
            else if (tsk.DailyId == "sendAirshipTask")
            {
                TaskData.SetInt("WasSendAirshipQuestActive", 1);
            }
            else if (tsk.DailyId == "fillProfileQuest")
            {
                TaskData.SetInt("fillProfileQuestActive", 1);
            }
            else if (tsk.DailyId == "banditsQuest")
            {
                ObstaclesController.SetBanditsIntroduced();
            }
            else if (tsk.DailyId == "fallenTreeQuest")
            {
                ObstaclesController.SetFallenTreesIntroduced();
            }
            else if (tsk.DailyId == "trollQuest")
            {
                ObstaclesController.SetTrollIntroduced();
            }
            else if (tsk.DailyId == "buyGoldQuest")
            {
                ObstaclesController.SetTrollIntroduced();
            }
            else if (tsk.DailyId == "TransportationQuest")
            {
                // Each transport-style kind refreshes the special transport icons for the task's
                // city and sets its own transport quest type in Quests, numbered 0 to 6 across the
                // branches.
                TaskSignalReceiver.OnUpdateSpecialTransportIcons((tsk.GetCityWithSpecialTransportBtn()));

                Quests.SetTransportTaskQuestType(0);
                
            }
            else if (tsk.DailyId == "CharacterMoveQuest")
            {
                TaskSignalReceiver.OnUpdateSpecialTransportIcons((tsk.GetCityWithSpecialTransportBtn()));

                Quests.SetTransportTaskQuestType(1);

            }
            else if (tsk.DailyId == "old_GiftMoveQuest")
            {
                TaskSignalReceiver.OnUpdateSpecialTransportIcons((tsk.GetCityWithSpecialTransportBtn()));

                Quests.SetTransportTaskQuestType(2);

            }
            else if (tsk.DailyId == "ArtistsMoveQuest")
            {
                TaskSignalReceiver.OnUpdateSpecialTransportIcons((tsk.GetCityWithSpecialTransportBtn()));

                Quests.SetTransportTaskQuestType(3);

            }
            else if (tsk.DailyId == "ValentineMoveManQuest")
            {
                TaskSignalReceiver.OnUpdateSpecialTransportIcons((tsk.GetCityWithSpecialTransportBtn()));

                Quests.SetTransportTaskQuestType(4);

            }
            else if (tsk.DailyId == "ValentineMoveWomanQuest")
            {
                TaskSignalReceiver.OnUpdateSpecialTransportIcons((tsk.GetCityWithSpecialTransportBtn()));

                Quests.SetTransportTaskQuestType(5);

            }
            else if (tsk.DailyId == "VictoryQuest")
            {
                TaskSignalReceiver.OnUpdateSpecialTransportIcons((tsk.GetCityWithSpecialTransportBtn()));

                Quests.SetTransportTaskQuestType(6);
                // VictoryQuest is the only transport-style kind that also reserves its
                // specificValue in specialContractIds.
                specialContractIds.Add(tsk.specificValue);
            }
            // SetRewards runs before SaveQuest, so whatever it changes on the task is included in
            // the save.
            TaskController.SetRewards(tsk);
            QuestCreatorData.SaveQuest(tsk);
            return tsk.quest;
        }
        else
        {
            ESDebug.Log("OnControllerAsksForTask : Daily task has not been generated");
            return string.Empty;
        }
    }

    private static Task CreateQuest()
    {
        return CreateQuest(-1);
    }

    /// <summary>
    /// Turns a type id into a Task through the matching QuestInitalizer factory. With -1 it draws a
    /// type from GenerateQuestType and also needs room under MaxTasksNum; an explicit type skips
    /// the room check. Unknown ids are logged and, like a refused or undefined type, yield null.
    /// </summary>
    private static Task CreateQuest(int _questType)
    {
        int questType;
        if (_questType == -1)
        {
            questType = GenerateQuestType();
        }
        else
        {
            questType = _questType;
        }
        ESDebug.Log("CreateQuest : " + questType);
        // Both checks must pass: the type must differ from QuestType.Undefined, and a generated
        // type also needs OnTaskIsAboutToBeCreated to report room.
        if (questType != (int)QuestType.Undefined)
            if (_questType != -1 || OnTaskIsAboutToBeCreated())
            {
                if (questType == (int)QuestType.SellResource)
                    return QuestInitalizer.GetResourceTask();
                else if (questType == (int)QuestType.LaunchContract)
                    return QuestInitalizer.GetContractTask();
                else if (questType == (int)QuestType.UnlockMap)
                    return QuestInitalizer.GetUnlockTerritoryTask();
                else if (questType == (int)QuestType.ConnectStations)
                    return QuestInitalizer.GetConnectStationsTask();
                else if (questType == (int)QuestType.UnlockGoods)
                    return QuestInitalizer.GetUnlockGoodsTask();

                else if (questType == (int)QuestType.CatchBrids)
                    return QuestInitalizer.GetCatchBirdsTask();
                else if (questType == (int)QuestType.DecorationSet)
                    return QuestInitalizer.GetDecorationTask();
                else if (questType == (int)QuestType.ImproveObject)
                    return QuestInitalizer.GetImproveObjectTask();
                else if (questType == (int)QuestType.UnlockRails)
                    return QuestInitalizer.GetUnlockRailsTask();
                else if (questType == (int)QuestType.UnlockTrain)
                    return QuestInitalizer.GetUnlockTrainTask();
                else if (questType == (int)QuestType.SendAirship)
                    return QuestInitalizer.GetAirshipTask();
                else if (questType == (int)QuestType.FullyImproveFabric)
                    return QuestInitalizer.GetFullyImproveFabricTask();
                else if (questType == (int)QuestType.FullyImproveCity)
                    return QuestInitalizer.GetFullyImproveCityTask();
                else if (questType == (int)QuestType.HelpFriends)
                    return QuestInitalizer.GetHelpFriendsTask();
                else if (questType == (int)QuestType.UseBoosts)

                    return QuestInitalizer.GetUseBoostsTask();
                else if (questType == 41)
                    return QuestInitalizer.GetGroundhogDayQuestTask();
                else if (questType == 42)
                    return QuestInitalizer.GetDailySpesialQuestTask();
                else if (questType == (int)QuestType.UpgradeRoad)
                    return QuestInitalizer.GetUpgradeSpecificRoadTask();
                else if (questType == (int)QuestType.BuildRoad)
                    return QuestInitalizer.GetBuildSpecificRoadTask();
                else if (questType == (int)QuestType.ConnectSpecificSt)
                    return QuestInitalizer.GetConnectSpecificStation();
                else if (questType == (int)QuestType.BuyTrains)
                    return QuestInitalizer.GetBuyTrainsTask();
                else if (questType == (int)QuestType.FillProfile)
                    return QuestInitalizer.GetFillProfileTask();
                else if (questType == (int)QuestType.Bandits)
                    return QuestInitalizer.GetBanditsTask();
                else if (questType == (int)QuestType.FallenTree)
                    return QuestInitalizer.GetFallenTreeTask();
                else if (questType == (int)QuestType.Troll)
                    return QuestInitalizer.GetTrollTask();
                else if (questType == (int)QuestType.BuyGold)
                    return QuestInitalizer.GetBuyGoldTask();
                else if (questType == (int)QuestType.Transportation)
                    return QuestInitalizer.GetSpecialTransportationTask();
                else if (questType == (int)QuestType.CustomSellResource)
                    return QuestInitalizer.GetCustomResourceTask();
                else if (questType == 45)
                    return QuestInitalizer.GetCustomResourceForIndependenceDayTask();
                else if (questType == (int)QuestType.ExpressDelivery)
                    return QuestInitalizer.GetLaunchAndSellResourceTask();
                else if (questType == (int)QuestType.SocialAction)
                    return QuestInitalizer.GetSocialNetworksActionsTask();
                else if (questType == (int)QuestType.MoveCharacter)
                    return QuestInitalizer.GetMoveCharacterTask();
                else if (questType == (int)QuestType.SherifStarQuest)
                    return QuestInitalizer.GetSherifStarTask();
                else if (questType == (int)QuestType.BlackFridaySell)
                    return QuestInitalizer.GetBlackFridayTask();
                else
                    ESDebug.LogWarning("An unknown quest type id : " + questType);
            }
        return null;
    }

    /// <summary>
    /// Special resources use the special-resource factory with a base resource id, others the plain
    /// sell factory. A PromoActionSellSpecialResource result reserves its specificValue in
    /// specialContractIds before rewards are set and the task is saved; returns the slot key or an
    /// empty string.
    /// </summary>
    public static string CreateGrandparentsSaleTask(int resId, int baseResId, int stationId, bool isSpecialRes, float minutes, string loot)
    {
        Task tsk = isSpecialRes ? QuestInitalizer.GetSellSpecialResourceGrandparentsTask(resId, baseResId, stationId, minutes, loot) : QuestInitalizer.GetGrandparentsSellResourceTask(resId, stationId, minutes, loot);
        if (tsk != null)
        {

            tsk.TimeTaskAppeared = Core.getTime();
            tsk.IsNew = true;
            if (tsk.DailyId == "PromoActionSellSpecialResource")
            {
                int sellResId = tsk.specificValue;
                specialContractIds.Add(sellResId);
            }
            TaskController.SetRewards(tsk);
            QuestCreatorData.SaveQuest(tsk);
            return tsk.quest;
        }
        else
        {
            ESDebug.Log("CreateGrandparentsSaleTask : Daily task has not been generated");
            return string.Empty;
        }
    }

    /// <summary>
    /// Builds a gift move quest from a starting city, stamps it, sets rewards, saves it and returns
    /// the slot key, or an empty string if no task was produced.
    /// </summary>
    public static string CreateGiftMoveTask(int startCityId)
    {
        Task tsk = QuestInitalizer.GetMoveGiftTask(startCityId);
        if (tsk != null)
        {
            tsk.TimeTaskAppeared = Core.getTime();
            tsk.IsNew = true;
            TaskController.SetRewards(tsk);
            QuestCreatorData.SaveQuest(tsk);
            return tsk.quest;
        }
        else
        {
            ESDebug.Log("CreateThanksgivingSaleTask : Daily task has not been generated");
            return string.Empty;
        }
    }

    /// <summary>
    /// Same stamp, reward and save flow for the valentine move quest.
    /// </summary>
    public static string CreateValentineMoveTask(int startCityId)
    {
        Task tsk = QuestInitalizer.GetMoveValentineTask(startCityId);
        if (tsk != null)
        {
            tsk.TimeTaskAppeared = Core.getTime();
            tsk.IsNew = true;
            TaskController.SetRewards(tsk);
            QuestCreatorData.SaveQuest(tsk);
            return tsk.quest;
        }
        else
        {
            ESDebug.Log("CreateThanksgivingSaleTask : Daily task has not been generated");
            return string.Empty;
        }
    }

    /// <summary>
    /// Same stamp, reward and save flow for the victory quest built from a city, resource, station,
    /// duration and loot.
    /// </summary>
    public static string CreateVictoryQuestTask(int startCityId, int resId, int stationId, float minutes, string loot)
    {
        Task tsk = QuestInitalizer.GetVictoryQuestTask(startCityId, resId, stationId, minutes, loot);
        if (tsk != null)
        {
            tsk.TimeTaskAppeared = Core.getTime();
            tsk.IsNew = true;
            TaskController.SetRewards(tsk);
            QuestCreatorData.SaveQuest(tsk);
            return tsk.quest;
        }
        else
        {
            ESDebug.Log("CreateThanksgivingSaleTask : Daily task has not been generated");
            return string.Empty;
        }
    }


    /// <summary>
    /// Same stamp, reward and save flow for the artists move quest.
    /// </summary>
    public static string CreateArtistsMoveTask(int startCityId)
    {
        Task tsk = QuestInitalizer.GetMoveArtistsTask(startCityId);
        if (tsk != null)
        {
            tsk.TimeTaskAppeared = Core.getTime();
            tsk.IsNew = true;
            TaskController.SetRewards(tsk);
            QuestCreatorData.SaveQuest(tsk);
            return tsk.quest;
        }
        else
        {
            ESDebug.Log("CreateAtristsMoveTask : Daily task has not been generated");
            return string.Empty;
        }
    }

    /// <summary>
    /// Creates a transportation quest directly, without type generation, the task cap or the icon
    /// and transport-type updates done in OnControllerAsksForSpecificTask.
    /// </summary>
    public static string CreateTransportTest()
    {
        Task tsk = QuestInitalizer.GetSpecialTransportationTask();
        if (tsk != null)
        {
            tsk.TimeTaskAppeared = Core.getTime();
            tsk.IsNew = true;
            TaskController.SetRewards(tsk);
            QuestCreatorData.SaveQuest(tsk);
            return tsk.quest;
        }
        else
        {
            ESDebug.Log("CreateTransportTest : Daily task has not been generated");
            return string.Empty;
        }

    }

    /// <summary>
    /// Thanksgiving counterpart of CreateGrandparentsSaleTask, with the same factory choice and the
    /// same contract-id reservation.
    /// </summary>
    public static string CreateThanksgivingSaleTask(int resId, int baseResId, int stationId, bool isSpecialRes, float minutes, string loot)
    {
        Task tsk = isSpecialRes ? QuestInitalizer.GetSellSpecialResourceThanksgivingTask(resId, baseResId, stationId, minutes, loot) : QuestInitalizer.GetThanksgivingSellResourceTask(resId, stationId, minutes, loot);
        if (tsk != null)
        {
            tsk.TimeTaskAppeared = Core.getTime();
            tsk.IsNew = true;
            if (tsk.DailyId == "PromoActionSellSpecialResource")
            {
                int sellResId = tsk.specificValue;
                specialContractIds.Add(sellResId);
            }

            TaskController.SetRewards(tsk);
            QuestCreatorData.SaveQuest(tsk);
            return tsk.quest;
        }
        else
        {
            ESDebug.Log("CreateThanksgivingSaleTask : Daily task has not been generated");
            return string.Empty;
        }
    }

    /// <summary>
    /// Forwards the scenario description to QuestInitalizer.GetScenarioTask and returns its task
    /// without stamping, rewarding or saving it.
    /// </summary>
    public static Task CreateScenarioQuest(
        string header,
        string headerDone,
        string title,
        string titleDone,
        List<int> states,
        List<string> stateText,
        List<string> pics,
        List<int> localValsToComplete,
        List<int> specificVals,
        List<string> objNames,
        List<int> picTypes,
        string mainPic)
    {
        return QuestInitalizer.GetScenarioTask(header, headerDone, title, titleDone, states, stateText, pics, localValsToComplete, specificVals, objNames, picTypes, mainPic);
    }

    /// <summary>
    /// True when the kind is active or is the last completed one.
    /// </summary>
    public static bool IsUsed(string id)
    {
        return (GetTypes().Contains(id) || lastQuests.Contains(id));

    }

    /// <summary>
    /// Builds parallel lists of candidate quest types and weights, one entry for each kind whose
    /// conditions hold now, then picks one by weighted random draw. Most candidates require that
    /// the kind is neither active nor just completed. Returns the chosen type id, or -1 when no
    /// entry matches the draw.
    /// </summary>
    private static int GenerateQuestType()
    {
        List<string> used = GetTypes();
        System.Collections.ArrayList typesArray_key = new System.Collections.ArrayList();
        System.Collections.ArrayList seedsArray_key = new System.Collections.ArrayList();
        // Fallen tree needs level 8, bandits introduced but fallen trees not, neither obstacle
        // quest in use, free obstacle space and no existing fallen tree obstacle.
        if ((Core.getLevel() >= 8) && (ObstaclesController.IsBanditsIntroduced()) && !ObstaclesController.IsFallenTreeIntroduced() &&
            !IsUsed("fallenTreeQuest") && !IsUsed("banditsQuest") &&
            ObstaclesController.IsSpaceAvailableForObstacle() && !GameInfo.DoHaveObstacleOfType(ObstacleType.fallenTree))
        {
            typesArray_key.Add((int)QuestType.FallenTree);
            seedsArray_key.Add(100f);
        }
        if ((Core.getLevel() >= 8) && !ObstaclesController.IsTrollIntroduced() && !GameInfo.DoHaveObstacleOfType(ObstacleType.troll))
        {
            typesArray_key.Add((int)QuestType.Troll);
            seedsArray_key.Add(55f);
        }

        // Transportation and character move quests exclude each other: each is offered only while
        // the other is not active and the map has at least one city road.
        if (!used.Contains("TransportationQuest") && !lastQuests.Contains("TransportationQuest")
                && !used.Contains("CharacterMoveQuest"))
        {
            int roadsCount = GameInfo.GetCountOfCityRoads();
            if (roadsCount > 0)
            {
                typesArray_key.Add((int)QuestType.Transportation);
                seedsArray_key.Add(45f);
            }
        }
        if (!used.Contains("CharacterMoveQuest") && !lastQuests.Contains("CharacterMoveQuest")
                && !used.Contains("TransportationQuest"))
        {
            int roadsCount = GameInfo.GetCountOfCityRoads();
            if (roadsCount > 0)
            {
                typesArray_key.Add((int)QuestType.MoveCharacter);
                seedsArray_key.Add(45f);
            }
        }
        // Express delivery needs a last character city (>= 0) with at least one connected fabric,
        // a city road and a character destination, and is withheld while a transport or move quest
        // is active.
        if (!used.Contains("SellExpressResources") && !lastQuests.Contains("SellExpressResources")
                && !used.Contains("TransportationQuest") && !used.Contains("CharacterMoveQuest"))
        {
            if (Quests.GetLastCharacterCity() >= 0)
            {
                if (GameInfo.GetConnectedFabricsToCity(Quests.GetLastCharacterCity()).Count > 0)
                {
                    int roadsCount = GameInfo.GetCountOfCityRoads();
                    if (roadsCount > 0)
                    {

                        if (Quests.GetCharacterMoveDestId() >= 0)
                        {
                            typesArray_key.Add((int)QuestType.ExpressDelivery);
                            seedsArray_key.Add(45f);
                        }
                    }
                }
            }
        }
        // UseBoosts needs a silver boost, no boost used yet, boosts allowed and no "useBoost"
        // task.
        if (!used.Contains("useBoostsQuest") && !lastQuests.Contains("useBoostsQuest") &&
            GameInfo.GetSilverBoostForQuest() != null && BoostController.IsAnyBoostUsed() == false &&
            TaskController.canUseBoosts == 1 && TaskController.CheckTaskName("useBoost") == false)
        {
            typesArray_key.Add((int)QuestType.UseBoosts);
            seedsArray_key.Add(35f);
        }

        // Before the whole map is open the upgrade candidate is improveObject, which is also
        // blocked during or right after an upgradeDepot or upgradeShop task; afterwards it is
        // fullyImproveCity.
        if (!GameInfo.isAllMapOpened())
        {
            if (!used.Contains("improveObject") && !lastQuests.Contains("improveObject")
                && TaskController.lastDoneQuest != "upgradeDepot" && TaskController.lastDoneQuest != "upgradeShop" &&
                !TaskController.CheckTaskName("upgradeDepot") && !TaskController.CheckTaskName("upgradeShop"))
            {
                StationBuilding buildInfo = GameInfo.GetStationBuildingToUpgrade();
                if (buildInfo.stationID != -1)
                {
                    typesArray_key.Add((int)QuestType.ImproveObject);
                    seedsArray_key.Add(40f);
                }
            }
        }
        else
        {
            if (!used.Contains("fullyImproveCity") && !lastQuests.Contains("fullyImproveCity"))
            {
                if (!used.Contains("improveObject") && !lastQuests.Contains("improveObject"))
                {
                    int stationId = GameInfo.GetCityForFullUpgrade();
                    if (stationId != -1)
                    {
                        typesArray_key.Add((int)QuestType.FullyImproveCity);
                        seedsArray_key.Add(70f);
                    }
                }
            }
        }
        // The goods candidate switches on FogOfWar.mapIsOpened(7): unlockGoods before,
        // fullyImproveFabric after. Either is offered only while neither of the two kinds is
        // active or just completed.
        if (!FogOfWar.mapIsOpened(7))
        {
            if (!used.Contains("unlockGoods") && !lastQuests.Contains("unlockGoods"))
            {
                if (!used.Contains("fullyImproveFabric") && !lastQuests.Contains("fullyImproveFabric"))
                {
                    if (GameInfo.GetRandomLockedResource(true) != -1)
                    {
                        typesArray_key.Add((int)QuestType.UnlockGoods);
                        seedsArray_key.Add(35f);
                    }
                }
            }
        }
        else
        {
            if (!used.Contains("fullyImproveFabric") && !lastQuests.Contains("fullyImproveFabric"))
            {
                if (!used.Contains("unlockGoods") && !lastQuests.Contains("unlockGoods"))
                {
                    int fabricId = GameInfo.GetFabricForFullUpgrade();
                    if (fabricId != -1)
                    {
                        typesArray_key.Add((int)QuestType.FullyImproveFabric);
                        seedsArray_key.Add(70f);
                    }
                }
            }
        }
        if (!used.Contains("decorationSet") && !lastQuests.Contains("decorationSet"))
        {
            if (GameInfo.GetDecorationToSet() != -1)
            {
                typesArray_key.Add((int)QuestType.DecorationSet);
                seedsArray_key.Add(35f);
            }
        }
        // SendAirship needs level 10 and is offered until a quest of that kind is created, because
        // the WasSendAirshipQuestActive key set at creation blocks it until ReleaseQuestCreator
        // resets it.
        if (!used.Contains("sendAirshipTask") && !lastQuests.Contains("sendAirshipTask") && Core.getLevel() >= 10)
        {
            if (TaskData.GetInt("WasSendAirshipQuestActive", 0) == 0)
            {
                typesArray_key.Add((int)QuestType.SendAirship);
                seedsArray_key.Add(95f);
            }
        }
        // FillProfile ignores lastQuests and relies instead on the fillProfileQuestActive key,
        // plus level 5 and an unfilled profile.
        if (!used.Contains("fillProfileQuest") && Core.getLevel() >= 5)
        {
            if (TaskData.GetInt("fillProfileQuestActive", 0) == 0)
            {
                if (!MainSocialController.IsProfileFilled())
                {
                    typesArray_key.Add((int)QuestType.FillProfile);
                    seedsArray_key.Add(95f);
                }
            }
        }
        // UnlockMap reads the first locked territory's entry from the "map" shop items, keyed by
        // the id as a string; the "as" cast yields null if the entry is missing. It needs that
        // entry, an id above 1 and a level of at least need_level - 1: with need_level 12 the
        // quest appears from level 11.
        if ((TaskController.canUnlockNewMaps == 1) && GameInfo.isAllMapOpened() == false &&
            TaskController.CheckTaskName("addTerritory") == false)
        {
            if (!used.Contains("unlockMap") && !lastQuests.Contains("unlockMap"))
            {
                int mapId = GameInfo.GetFirstLockedTerritoryId();

                System.Collections.Hashtable mapItem_key = ((System.Collections.Hashtable)Core.getShopItems("map"))[""+mapId] as System.Collections.Hashtable;
                if ((mapItem_key != null) && (mapId > 1))
                {
                    int requiredLevel_key = System.Convert.ToInt32(mapItem_key["need_level"]);
                    if (Core.getLevel() >= (requiredLevel_key - 1))
                    {
                        typesArray_key.Add((int)QuestType.UnlockMap);
                        seedsArray_key.Add(90f);
                    }
                }
            }
        }
        // UpgradeRoad needs a first locked rail above 1 and at least one railway buildable at that
        // rail.
        if (!used.Contains("upgradeRoadQuest") && !lastQuests.Contains("upgradeRoadQuest"))
        {
            int num = RailwayInfo.GetFirstLockedRail();
            if (num > 1)
            {
                List<RailWay> rails = GameInfo.GetRailwaysForBuild(num);
                if (rails.Count > 0)
                {
                    typesArray_key.Add((int)QuestType.UpgradeRoad);
                    seedsArray_key.Add(30f);
                }
            }
        }
        // BuildRoad needs at least one railway buildable with rail 1.
        if (!used.Contains("buildRoadQuest") && !lastQuests.Contains("buildRoadQuest"))
        {
            List<RailWay> rails = GameInfo.GetRailwaysForBuild(1);
            if (rails.Count > 0)
            {
                typesArray_key.Add((int)QuestType.BuildRoad);
                seedsArray_key.Add(45f);
            }
        }
        // ConnectSpecificSt needs at least one railway that can connect a specific station.
        if (!used.Contains("connectStationQuest") && !lastQuests.Contains("connectStationQuest"))
        {
            List<RailWay> rails = GameInfo.GetRailwaysForConnectSpecificStation();
            if (rails.Count > 0)
            {
                typesArray_key.Add((int)QuestType.ConnectSpecificSt);
                seedsArray_key.Add(50f);
            }
        }
        // A typeID of -1 means no resource is available to sell.
        if (!used.Contains("sellSpecificResource") && !lastQuests.Contains("sellSpecificResource"))
        {
            ResourseInfo ri = GameInfo.GetRandomResource();
            if (ri.typeID != -1)
            {
                typesArray_key.Add((int)QuestType.SellResource);
                seedsArray_key.Add(65f);
            }
        }
        if (!used.Contains("launchContract") && !lastQuests.Contains("launchContract") &&
            TaskController.canSeeSpecialContracts == 1 && GameInfo.GetRandomResourceEmergencyTask() != -1)
        {
            typesArray_key.Add((int)QuestType.LaunchContract);
            seedsArray_key.Add(40f);
        }
        // catchBirds has no condition beyond the usual active and last-completed checks.
        if (!used.Contains("catchBirds") && !lastQuests.Contains("catchBirds"))
        {
            typesArray_key.Add((int)QuestType.CatchBrids);
            seedsArray_key.Add(20f);
        }
        // UnlockRails needs a last unlocked rail above 1 and a level at least one below the next
        // rail's required level; -1 means there is no next rail.
        if (!used.Contains("unlockRails") && !lastQuests.Contains("unlockRails"))
        {
            if (RailwayInfo.GetLastUnlockedRail() > 1)
            {
                int reqLvl = RailwayInfo.GetNexRailToUnlockLevel();
                if (reqLvl != -1 && Core.getLevel() >= reqLvl - 1)
                {
                    typesArray_key.Add((int)QuestType.UnlockRails);
                    seedsArray_key.Add(95f);
                }
            }
        }
        // Same level rule for the next train: with a required level of 15 the quest appears from
        // level 14.
        if (!used.Contains("unlockTrain") && !lastQuests.Contains("unlockTrain"))
        {
            int reqLvl = RailwayInfo.GetNextTrainToUnlockLevel();
            if (reqLvl != -1 && Core.getLevel() >= reqLvl - 1)
            {
                typesArray_key.Add((int)QuestType.UnlockTrain);
                seedsArray_key.Add(95f);
            }
        }
        if (!used.Contains("collectBagsQuest") && !lastQuests.Contains("collectBagsQuest") &&
            TaskController.canVisitBot == 1 && TaskController.CheckTaskName("collectBags") == false)
        {
            typesArray_key.Add((int)QuestType.HelpFriends);
            seedsArray_key.Add(20f);
        }

        // SherifStarQuest ignores the active and last-completed lists: it is offered whenever the
        // player has no sheriff stars and the server time exceeds the "LastCreateSherifStarQuest"
        // PlayerPrefs value (0 when absent) by more than 3600.
        if (DataServerCS.GetSheriffStarsCount() == 0 && 
            Core.getServerTime() - PlayerPrefs.GetFloat("LastCreateSherifStarQuest", 0) > 3600)
        {
            typesArray_key.Add((int)QuestType.SherifStarQuest);
            seedsArray_key.Add(100f);
        }
        // Weighted draw. Example with globalSeedCoef 1 and candidates Troll 55 and CatchBirds 20:
        // the sum is 75 and a draw of 60 misses Troll's interval (0, 55] but lands in CatchBirds'
        // interval (55, 75]. With no candidates the sum is 0, the draw is 0, nothing matches and
        // -1 is returned.
        float sum = 0f;
        for (int i = 0; i < seedsArray_key.Count; i++)
        {
            sum += (float)seedsArray_key[i];
        }
        sum *= globalSeedCoef;
        float rand = UnityEngine.Random.Range(0f, sum);
        sum = 0f;
        for (int i = 0; i < seedsArray_key.Count; i++)
        {
            // Each interval excludes its lower end, so a draw landing exactly on a boundary goes
            // to the earlier entry.
            if (sum < rand && ((sum + (float)seedsArray_key[i]) >= rand))
            {
                return (int)typesArray_key[i];
            }
            sum += (float)seedsArray_key[i];
        }

        ESDebug.Log("QuestCreator : returning the QuestType.Undefined");
        
        return -1;
    }

    /// <summary>
    /// Returns "daily" plus the lowest number from 0 to 39 not used by an active quest: with daily0
    /// and daily2 active it returns "daily1". Suffixes that do not parse as integers are ignored,
    /// and only dailyQuests is consulted, not TaskData. If all 40 numbers are taken it logs and
    /// returns an empty string.
    /// </summary>
    public static string GetFreeId()
    {
        List<int> usedIds = new List<int>();
        for (int i = 0; i < dailyQuests.Count; i++)
        {
            // Substring cuts the prefix length without checking it, so every Task.quest must be at
            // least as long as DailyName.
            string id = dailyQuests[i].quest.Substring(DailyName.Length);
            int usedId;
            if (int.TryParse(id, out usedId))
            {
                usedIds.Add(usedId);
            }
        }
        for (int i = 0; i < 40; i++)
        {
            if (!usedIds.Contains(i))
            {
                return DailyName + i.ToString();
            }
        }
        ESDebug.LogWarning("QuestCreator : unable to get new id");
        return string.Empty;
    }

    /// <summary>
    /// Returns true for draws up to seed * globalSeedCoef on a 0 to 100 scale: seed 30 with
    /// coefficient 1 passes about 30% of the time, and a product of 100 or more always passes.
    /// </summary>
    private static bool CheckRandomValue(float seed)
    {
        float rand = UnityEngine.Random.Range(0f, 100f);
        if (rand <= (seed * globalSeedCoef))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Rebuilds dailyQuests from slots daily0 through daily10. A loaded quest is kept only if
    /// TaskController.currentTasks lists its slot key; contract-style quests register their
    /// specificValue before that check.
    /// </summary>
    private static void LoadQuests()
    {
        dailyQuests.Clear();
        for (int i = 0; i <= 10; i++)
        {
            Task tsk = QuestCreatorData.LoadQuest(DailyName + i);
            if (tsk != null)
            {
                if (tsk.DailyId == "launchContract" || tsk.DailyId == "SellExpressResources" || tsk.DailyId == "PromoActionSellSpecialResource")
                {
                    specialContractIds.Add(tsk.specificValue);
                }
                // A slot that TaskController no longer lists has its keys deleted instead of being
                // kept in memory.
                if (!TaskController.currentTasks.Contains(tsk.quest))
                {
                    ESDebug.Log("warning : " + tsk.quest + " is unknown task - delete it");
                    QuestCreatorData.ReleaseQuest(DailyName + i);
                }
                else
                    dailyQuests.Add(tsk);
            }
        }
        ESDebug.Log("ActiveDailyQuests : " + dailyQuests.Count);
    }

    /// <summary>
    /// Gatekeeper for generated quests: false once the active count reaches MaxTasksNum (6), true
    /// otherwise.
    /// </summary>
    private static bool OnTaskIsAboutToBeCreated()
    {
        if (dailyQuests.Count >= MaxTasksNum)
        {
            ESDebug.LogWarning("Cannot create the task : ActiveDailyQuests : " + dailyQuests.Count + " < MaxTasksNum : " + MaxTasksNum);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Appends a created task to dailyQuests and ignores null; neither MaxTasksNum nor duplicates
    /// are checked here.
    /// </summary>
    public static void OnTaskCreated(Task tsk)
    {
        if (tsk != null)
        {
            dailyQuests.Add(tsk);
        }
    }

    /// <summary>
    /// Public entry to QuestCreatorData.ReleaseQuestCreator.
    /// </summary>
    public static void Release()
    {
        QuestCreatorData.ReleaseQuestCreator();
    }
}
