/*
 * Static event handlers that game code calls when the player acts, for example buying gold,
 * clicking a toolbar tab, dropping a train, selling goods, building a road or logging in to a
 * social network; each handler turns that event into progress on tasks. Most handlers follow one
 * path: check whether a named task is active through TaskController.CheckTaskName or GetTaskName,
 * fetch it, then change its localState (which hint comes next) or call ValueIncreased. Daily
 * quests are found by scanning QuestCreator.dailyQuests for a DailyId, and achievements are bumped
 * through Achievements.IncreaseAchievementByType. Several handlers form ordered chains on one
 * task: one sets localState to a value and a partner handler reads that value and moves it on, so
 * changing one state number means changing its partner too. One-time flags are kept as 0/1 ints in
 * TaskData and are saved, with a TaskController.CheckMapQuest call, only when they first flip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Although the class derives from MonoBehaviour, every field and handler in it is static, so
/// callers use the class name and the handlers need no instance in the scene.
/// </summary>
public class TaskSignalReceiver: MonoBehaviour
{
    #region Trigger constants
    /// <summary>
    /// min value before the game start check for different triggers
    /// </summary>
    const int CONTRACTS_MIN_VAL = 2;
    #endregion

    /// <summary>
    /// Holds sales recorded while TaskController.isFirstStart is true. OnResourceSoldFromScrooge
    /// replays each entry through OnResourceSold and then empties the list. Being static, the
    /// buffer lasts for the whole process, not for one scene.
    /// </summary>
    static List <ResourcePack> resourcesSold = new List <ResourcePack>();

    /// <summary>
    /// One buffered sale, holding the same three values OnResourceSold takes, so a replay can pass
    /// them back in the same order.
    /// </summary>
    struct ResourcePack
    {
        public int resId;
        public int amount;
        public int cityId;
    }

    /// <summary>
    /// Number of OnContractLaunched calls since the last assignment through ContractsLaunched.
    /// Nothing in this class lowers it, so the bandit chance keeps rising with each launch until a
    /// caller sets it back.
    /// </summary>
    static int contractsLaunched = 0;

    public static void OnTrollFeeded()
    {
        // Looks the quest up through QuestCreator by id, not through TaskController; when no quest
        // has that id the event is dropped.
        Task mainQuestTroll = QuestCreator.GetTaskById("trollQuest");
        if (mainQuestTroll != null)
        {
            mainQuestTroll.ValueIncreased();
        }
    }

    public static void OnMoneyBuyed()
    {
        // The int is 1 once gold has ever been bought, so the save and CheckMapQuest run on the
        // first purchase only, while the quest increments below run on every purchase.
        if (TaskData.GetInt("WasGoldBuyed", 0) != 1)
        {
            TaskData.SetInt("WasGoldBuyed", 1);
            DataServerCSHelper.DoSaveTaskCoroutine();
            TaskController.CheckMapQuest();
        }
        Task buyGoldQuest = QuestCreator.GetTaskById("buyGoldQuest");
        if (buyGoldQuest != null)
        {
            buyGoldQuest.ValueIncreased();
            // Resetting the authorization start time depends only on buyGoldQuest being present,
            // not on whether this is the first purchase.
            DataServerCS.SetAuthorizationStartTimeZero();
        }
        Task blackFriday = QuestCreator.GetTaskById("BlackFriday");
        if (blackFriday != null)
        {
            blackFriday.ValueIncreased();
        }
    }

    public static void OnFriendInvited()
    {
        // Only the first invite flips the flag and triggers the save and the map-quest check;
        // later invites change nothing here.
        if (TaskData.GetInt("WasFriendInvited", 0) != 1)
        {
            TaskData.SetInt("WasFriendInvited", 1);
            DataServerCSHelper.DoSaveTaskCoroutine();
            TaskController.CheckMapQuest();
        }
    }
    
    public static void OnVisitFriend(string id)
    {
        // Only a visit to the id "bot" counts, and only while collectBags is active. This closes
        // the collectBags hint chain: OnFriendsPanelClicked moves localState from 0 to 1 and
        // points at the toolbar, and this visit moves 1 to 2 and hides the arrow.
        if (id == "bot" &&  TaskController.CheckTaskName("collectBags"))
        {
            Task t = TaskController.GetTask("collectBags");
            if (t != null && t.isGetItDoneClicked && t.localState == 1)
            {
                MenuPanel.Instance.HideTaskArrow();
                t.localState = 2;
            }
        }
    }
    #region For Tutorial (Start)
    /// <summary>
    /// Report to the sheriff and get three stars
    /// </summary>
    public static void OnSheriffStarsBought()
    {
        // Null when the quest is not currently created, in which case the purchase is ignored.
        Task t = QuestCreator.GetTaskById("SherifStarQuest");
        if(t!=null)
        {
            t.ValueIncreased();
        }
    }

    public static void OnGameRated()
    {
        // Fetched through TaskController.GetTask, unlike the QuestCreator lookups above. The
        // increment runs on every rating call; the flag, save and map check below run on the first
        // one only.
        Task ratingQuest = TaskController.GetTask("rateTheGame");
        if (ratingQuest != null)
        {
            ratingQuest.ValueIncreased();
        }

        if (TaskData.GetInt("WasGameRated", 0) != 1)
        {
            TaskData.SetInt("WasGameRated", 1);
            DataServerCSHelper.DoSaveTaskCoroutine();
            TaskController.CheckMapQuest();
        }
    }

    public static void OnFriendsPanelClicked()
    {
        // Every click on the friends panel clears all arrows first; the branches below re-add or
        // hide only what the current task needs. With ControllerState 0 the single current task is
        // used; in any other state collectBags is looked up by name.
        ArrowController.HideArrows();
        if (TaskController.ControllerState == 0)
        {
            // At localState 1, setTrain and addStation leave arrows shown by the trains and rails
            // panels, so opening the friends panel hides the panel arrow or the texture arrow
            // those panels showed.
            if (TaskController.GetTaskName() == "setTrain" && TaskController.GetCurrentTask().localState == 1)
            {
                ArrowController.HideArrowOnPanel();
            }
            if (TaskController.GetTaskName() == "addStation" && TaskController.GetCurrentTask().localState == 1)
            {
                ArrowController.SetVisibilityTextureArrow(false);
            }
        }
        else
        {
            if (TaskController.CheckTaskName("collectBags"))
            {
                Task t = TaskController.GetTask("collectBags");
                // Moves collectBags from 0 to 1 and points at toolbar slot 1; OnVisitFriend only
                // accepts localState exactly 1, so the visit must come after this click.
                if (t != null && t.isGetItDoneClicked && t.localState == 0)
                {
                    t.localState = 1;
                    ArrowController.ShowArrowOnToolbar(1, Initializer.Localize("clickOnTheBot"), Initializer.Localize("toVisitHim"));
                }
            }
        }
    }
    
    public static void OnRailsPanelClicked()
    {
        ArrowController.HideArrows();
        // Outside ControllerState 0 opening the rails panel only clears arrows.
        if (TaskController.ControllerState != 0)
        {
            return;
        }
        if (TaskController.GetTaskName() == "setTrain" && TaskController.GetCurrentTask().localState == 1)
        {
            ArrowController.HideArrowOnPanel();
        }
        if (TaskController.GetTaskName() == "addStation")
        {
            // First opening at localState 0 sets 1 and schedules the first-rail arrow 0.2 s later,
            // keyed by the task name; OnToolbarClicked cancels the same key with
            // Core.UnScheduleActions if the player picks a rail first. Reopening at localState 1
            // only re-shows the texture arrow that the friends or trains panel hid.
            if (TaskController.GetCurrentTask().localState == 0)
            {
                TaskController.GetCurrentTask().localState = 1;
                ArrowController.HideArrowOnPanel();
                Core.ScheduleAction((object obj) => { ArrowController.ShowArrowOnFirstRail(); }, TaskController.GetTaskName(), TimeSpan.FromSeconds(0.2f));
            }
            else if (TaskController.GetCurrentTask().localState == 1)
            {
                ArrowController.SetVisibilityTextureArrow(true);
            }
        }
    }

    public static void OnTrainsPanelClicked()
    {
        ArrowController.HideArrows();
        if (TaskController.ControllerState != 0)
        {
            return;
        }
        if (TaskController.GetTaskName() == "setTrain")
        {
            // Same pattern as the rails panel: localState 0 becomes 1, the first-train arrow is
            // scheduled 0.2 s later under the task name, and the camera moves. At localState 1 the
            // arrow is shown at once and the camera stays put.
            if (TaskController.GetCurrentTask().localState == 0)
            {
                TaskController.GetCurrentTask().localState = 1;
                ArrowController.HideArrowOnPanel();
                Core.ScheduleAction((object obj) =>
                {
                    ArrowController.ShowArrowOnFirstTrain(Initializer.Localize(
                        "tutor_arrow_text5_1"),
                    Initializer.Localize(
                        "tutor_arrow_text5_2"));
                },
                TaskController.GetTaskName(),
                TimeSpan.FromSeconds(0.2f));

                // Fixed camera target; the rails toolbar click in OnToolbarClicked uses the same x
                // and y with a different z.
                TaskCamera.MoveTo(new Vector3(-0.526981f, 9.672987f, -3.1f), true);
            }
            else if (TaskController.GetCurrentTask().localState == 1)
            {
                ArrowController.ShowArrowOnFirstTrain(Initializer.Localize(
                    "tutor_arrow_text5_1"),
                Initializer.Localize(
                    "tutor_arrow_text5_2"));
            }
        }
        // Opening the trains panel during addStation hides the rails texture arrow, as the friends
        // panel does.
        if (TaskController.GetTaskName() == "addStation" && TaskController.GetCurrentTask().localState == 1)
        {
            ArrowController.SetVisibilityTextureArrow(false);
        }
    }

    public static void OnDecorationPanelClicked()
    {
        // Opening the decorations panel only clears arrows; no task state changes.
        ArrowController.HideArrows();
    }

    public static void OnTrainVisit(int idOnServer)
    { 
        // Counts only during setConverse with ControllerState 0, and only for the train whose
        // server id is 2; visits to other trains do nothing. The current train is reset before the
        // task value rises.
        if (TaskController.ControllerState == 0 &&
            TaskController.GetTaskName() == "setConverse")
        {
            if (idOnServer == 2)
            {
                GameInfo.ResetCurrentTrain();
                TaskController.ValIncrease();
            }
        }
    }

    /// <summary>
    /// index is the slot clicked inside the tab named by state; its meaning differs per tab, as the
    /// checks below show.
    /// </summary>
    public static void OnToolbarClicked(menuStates state, int index)
    {
        if (state == menuStates.Rails)
        {
            if (TaskController.ControllerState == 0)
            {
                // Second step of the addStation rail chain: localState 1, set by
                // OnRailsPanelClicked, becomes 2. The pending first-rail arrow is cancelled under
                // the task name, the arrow moves to the rail icon and the tutorial shadow is
                // allowed. OnRailwayClicked then expects localState 2.
                if (TaskController.GetTaskName() == "addStation" &&
                    TaskController.GetCurrentTask().localState == 1)
                {
                    Core.UnScheduleActions(TaskController.GetTaskName());
                    TaskController.GetCurrentTask().localState = 2;
                    MenuPanel.Instance.HideTaskArrow();
                    ArrowController.ShowArrowOnRailIcon("railviews/railview-2-3");
                    MenuPanel.Instance.isTutorialShadowCanDraw = true;					
                    // The camera z depends on screen size: -3.7 when the width is above 480 and
                    // the height is not exactly 540, otherwise -2.4. For example 1280x720 gives
                    // -3.7, while 960x540 and 480x320 both give -2.4.
                    if (Screen.width > 480 && Screen.height != 540) {
                        TaskCamera.MoveTo(new Vector3(-0.526981f, 9.672987f, -3.7f), true);
                    } else {
                        TaskCamera.MoveTo(new Vector3(-0.526981f, 9.672987f, -2.4f), true);
                    }
                }
            }
            else
            {
                ///Reset Arrow for railways highlight
                if (TaskController.CheckTaskName("upgradeRoadToSecondLevel"))
                {
                    // Any other slot returns early, which also skips the HideTaskArrow call at the
                    // end of this branch, so the task arrow stays visible.
                    if (index != 2) //     index, which specify the button "upgrade"
                    {
                        return;
                    }
                    Task t = TaskController.GetTask("upgradeRoadToSecondLevel");
                    if (t == null)
                    {
                        return;
                    }
                    // Only at LocalStep 0 does this click set localState 2; at later steps it only
                    // hides the task arrow.
                    if (t.LocalStep == 0)
                    {
                        t.localState = 2;
                    }
                }

                MenuPanel.Instance.HideTaskArrow();
            }
        }
        else if (state == menuStates.Trains)
        {
            if (TaskController.ControllerState == 0)
            {
                if (TaskController.GetTaskName() == "setTrain")
                {
                    // Cancels the first-train arrow scheduled by OnTrainsPanelClicked and sets
                    // localState 2, the highest value OnTrainDragCanceled still resets back to 1.
                    Core.UnScheduleActions(TaskController.GetTaskName());
                    TaskController.GetCurrentTask().localState = 2;
                    MenuPanel.Instance.isTutorialShadowCanDraw = true;
                }
            }
            else
            {
                //  сброс стрелок показывающих во вкладке "Поезда" на иконках  апгрейда, покупки, замены
                if (TaskController.CheckTaskName("upgradeTrainToSecondLevel"))
                {                    
                    // For upgradeTrainToSecondLevel the state alternates with OnTrainUnlocked: a
                    // click at 2 gives 3, an unlock at 3 gives 4, a click at 4 gives 5. Clicks in
                    // any other state only hide the arrow.
                    if (index != 2) //  закупки или разблокировки
                    {
                        return;
                    }
                    Task t = TaskController.GetTask("upgradeTrainToSecondLevel");
                    if (t == null)
                    {
                        return;
                    }
					MenuPanel.Instance.HideTaskArrow();

                    if (t.localState == 2)
                    {
                        t.localState = 3;
                    }
                    else if (t.localState == 4)
                    {
                        t.localState = 5;
                    }
                }
				MenuPanel.Instance.HideTaskArrow();
            }
        }
        else if (state == menuStates.Decorations)
        {
            if (TaskController.CheckTaskName("setDecoration"))
            {
                MenuPanel.Instance.HideTaskArrow();                
                Task task = TaskController.GetTask("setDecoration");
                // Toolbar decoration slots run one ahead of decorId: with decorId 4, only index 5
                // moves the arrow to the slot, and only when at least one copy is owned.
                // OnBuyDecorationDialog and OnDecorationBought compare their index to decorId
                // directly.
                if (task != null && task.isGetItDoneClicked && Decorations.counts[task.decorId] > 0 && index == task.decorId + 1)
                {
                    ArrowController.MoveArrowOnDecorationSlot("small(Clone)_21");
                }
            }
            // Runs for every decoration-tab click, whether or not setDecoration is active.
            MenuPanel.Instance.HideTaskArrow();
        }
    }
    
    public static void OnRailwayClicked()
    {
        if (TaskController.ControllerState == 0)
        {
            // Third step of the addStation rail chain: it needs localState 2 from OnToolbarClicked
            // and swaps the icon arrow for arrows on the rail buttons of the same rail view path
            // used there.
            if (TaskController.GetTaskName() == "addStation" &&
                TaskController.GetCurrentTask().localState == 2)
            {
                ArrowController.HideArrowOnRailIcon();
                ArrowController.ShowArrowOnRailButtons("railviews/railview-2-3");
            }
        }
        else
        {            
            ///Reset Arrow for railways highlight
            if (TaskController.CheckTaskName("upgradeRoadToSecondLevel"))
            {
                // Outside ControllerState 0 the rail icon arrow is hidden while
                // upgradeRoadToSecondLevel is active, whatever its step.
                ArrowController.HideArrowOnRailIcon();
            }
        }
    }
    
    public static void OnTrainDropped(int station_1, int station_2, string railWayName)
    {
        if (TaskController.ControllerState == 0)
        {
            // During setTrain any drop counts, whichever stations it joins; the shadow is switched
            // off after the task value rises.
            if (TaskController.GetTaskName() == "setTrain")
            {
                ArrowController.HideRailArrow();
                TaskController.ValIncrease();
                MenuPanel.Instance.isTutorialShadowCanDraw = false;
            }
        }
        else
        {
            if (TaskController.CheckTaskName("passengerTransport"))
            {
                Task task = TaskController.GetTask("passengerTransport");
                if (task != null && task.LocalStep == 1)
                {
                    // Second local step of passengerTransport: the pair is checked in either
                    // order, so (2,5) and (5,2) count and (2,3) does not. Step 0 of this task is
                    // advanced by OnStationConnected.
                    if ((station_1 == 2 && station_2 == 5) || (station_1 == 5 && station_2 == 2))
                    {
                        task.ValueIncreased();
                    }
                }
            }
            if (TaskController.HasTaskOfType("buildRoad"))
            {
                List<Task> allTasks = TaskController.GetTasksOfType("buildRoad");
                for (int i = 0; i < allTasks.Count; i++)
                {
                    // With a railway name, buildRoad tasks match on that name and need LocalStep
                    // 1. With a null or empty name the station pair is compared in either order
                    // against stationId and baseStationId, with no LocalStep check.
                    if (!String.IsNullOrEmpty(railWayName))
                    {
                        if (allTasks[i].railWay == railWayName && allTasks[i].LocalStep == 1)
                        {
                            allTasks[i].ValueIncreased();
                        }
                    }
                    else if ((station_1 == allTasks[i].stationId && station_2 == allTasks[i].baseStationId) || ((station_1 == allTasks[i].baseStationId && station_2 == allTasks[i].stationId)))
                    {
                        allTasks[i].ValueIncreased();
                    }
                }
            }

            //////////////////////////////////////////////////////////
            //  ежедневные квесты тоже должны проверять задачи      //
            //////////////////////////////////////////////////////////
            for (int i = 0; i < QuestCreator.dailyQuests.Count; i++)
            {
                // Daily buildRoadQuest and connectStationQuest share one rule here: LocalStep 1
                // and objName equal to the railway name. Their step 0 is advanced by
                // OnRailWayBuilt.
                if(QuestCreator.dailyQuests[i].DailyId == "buildRoadQuest")
                {
                    if (QuestCreator.dailyQuests[i].LocalStep == 1 && QuestCreator.dailyQuests[i].objName == railWayName)
                    {
                        QuestCreator.dailyQuests[i].ValueIncreased();
                    }
                }
                else if (QuestCreator.dailyQuests[i].DailyId == "connectStationQuest")
                {
                    if(QuestCreator.dailyQuests[i].LocalStep == 1 && QuestCreator.dailyQuests[i].objName == railWayName)
                    {
                        QuestCreator.dailyQuests[i].ValueIncreased();
                    }
                }
            }
            //////////////////////////////////////////////////////////
            //  ежедневные квесты тоже должны проверять задачи      //
            //////////////////////////////////////////////////////////
        }
    }

    public static void OnTrainIconSelected()
    {
        if (TaskController.ControllerState == 0)
        {
            // In setTrain, selecting a train icon swaps the panel arrow for an arrow on the same
            // rail view path the rails chain uses.
            if (TaskController.GetTaskName() == "setTrain")
            {
                ArrowController.HideArrowOnPanel();
                ArrowController.MoveArrowOnRail("railviews/railview-2-3");
            }
        }
    }
    
    public static void OnTrainDragCanceled()
    {
        // Restores the setTrain hint only while no progress has been made (currentValToComplete 0)
        // and localState is 0, 1 or 2; all three go back to 1, the first-train arrow is shown
        // again and the rail arrow is hidden.
        if (TaskController.ControllerState == 0
            && TaskController.GetTaskName() == "setTrain"
            && TaskController.GetTask("setTrain").currentValToComplete == 0
            && TaskController.GetCurrentTask().localState <= 2)
        {
            TaskController.GetCurrentTask().localState = 1;
            ArrowController.ShowArrowOnFirstTrain(Initializer.Localize("tutor_arrow_text5_1"), Initializer.Localize("tutor_arrow_text5_2"));
            ArrowController.HideRailArrow();
        }
    }
    #endregion
    public static void OnBirdCaught()
    {
        // Counts a single bird.
        OnBirdCaught(1);
    }

    public static void OnBirdCaught(int amount)
    {
        // The achievement rises once per call whatever the amount, while catchBirds receives the
        // full amount.
        Achievements.IncreaseAchievementByType("birdcatcher");
        //  for bird catching quest
        for (int i = 0; i < QuestCreator.dailyQuests.Count; i++)
        {
            if(QuestCreator.dailyQuests[i].DailyId == "catchBirds")
            {
                QuestCreator.dailyQuests[i].ValueIncreased(amount);
            }
            if (QuestCreator.dailyQuests[i].DailyId == "DailySpesialQuest")
            {
                // Each stateText entry of DailySpesialQuest is a JSON object; the entry at
                // position j whose "string" field equals the key gets progress 1 on local step j,
                // so step numbers follow entry order. The amount is not used here.
                for (int j = 0; j < QuestCreator.dailyQuests[i].stateText.Count; j++)
                {
                    Hashtable hash = JSON.JsonDecode(QuestCreator.dailyQuests[i].stateText[j]) as Hashtable;
                    if (hash["string"] as string == "catchBirdStateText")
                    {
                        QuestCreator.dailyQuests[i].ProgressIncreasedForLocalStep(1, j);
                    }
                }
            }
        }
    }

    public static void OnAirshipBought(int stationId)
    {
        // QuestCreator gets the station id; the achievement does not depend on which station
        // bought the airship.
        QuestCreator.OnAirshipBought(stationId);
        Achievements.IncreaseAchievementByType("skylord");
    }

    public static void OnAirshipFly()
    {
        // A flight is reported to QuestCreator as the airship being equipped, plus one aviator
        // achievement step.
        QuestCreator.OnAirshipEquipped();
        Achievements.IncreaseAchievementByType("aviator");
    }

    #region Tutorial
    /// <summary>
    /// Tutorial, task3 "Speed up you train with Spades" (Start)
    /// </summary>
    public static void OnBuyBoostDialog(string CurrentBoostName)
    {
        if (TaskController.CheckTaskName("useBoost"))
        {
            // Only the boost named "Spade" matters; any other boost leaves the tutorial untouched.
            if (CurrentBoostName != "Spade")
            {
                return;
            }
            Task t = TaskController.GetTask("useBoost");
            // Before the spade is bought (LocalStep 0), the buy dialog points at its OK button and
            // drops the custom arrow that OnBoostDialog placed on the boost.
            if (t.isGetItDoneClicked && t.LocalStep == 0)
            {
                if (DialogController.TopDialog() != null)
                {
                    DialogController.TopDialog().SetArrowOnOk(true);
                    DialogController.TopDialog().SetCustomArrow(false);
                }
            }
        }
    }

    public static void OnBoostDialog()
    {        
        // Whenever useBoost is active, opening the boost dialog hides the panel arrow and the OK
        // arrow before choosing a new hint.
        if (TaskController.CheckTaskName("useBoost")) 
        {            
            ArrowController.HideArrowOnPanel();
            DialogController.TopDialog().SetArrowOnOk(false);

            Task t = TaskController.GetTask("useBoost");

            if (t.isGetItDoneClicked)
            {
                // LocalStep 0 shows the buy hint and LocalStep 1 the run hint; each text is two
                // localized keys joined, with an empty second line. The custom arrow turned on
                // here is turned off again by OnBuyBoostDialog, OnBoostBought or OnBoostUsed.
                switch (t.LocalStep)
                {
                    case 0:
                        UIBoostDialog.SetArrowOnBoost(BoostController.spade, Initializer.Localize("clickOnBoost") + Initializer.Localize("clickOnBoostBuy"), string.Empty);
                        if (DialogController.TopDialog() != null)
                        {
                            DialogController.TopDialog().SetCustomArrow(true);
                        }
                        break;
                    case 1:
                        UIBoostDialog.SetArrowOnBoost(BoostController.spade, Initializer.Localize("clickOnBoost") + Initializer.Localize("clickOnBoostRun"), string.Empty);
                        if (DialogController.TopDialog() != null)
                        {
                            DialogController.TopDialog().SetCustomArrow(true);
                        }
                        break;
                }
            }
        }
    }
    #endregion

    public static void OnGroundhogUsed()
    {
        var quests = QuestCreator.dailyQuests;
        for (int i = 0; i < quests.Count; i++)
        {
            // Using the groundhog advances GroundhogDayQuest only at LocalStep 1; step 0 is
            // advanced by any boost in OnBoostUsed. The custom arrow is turned off for a matching
            // quest at any step.
            if (quests[i].DailyId == "GroundhogDayQuest")
            {
                if (DialogController.TopDialog() != null)
                {
                    DialogController.TopDialog().SetCustomArrow(false);
                }
                
                if (quests[i].LocalStep == 1)
                {
                    quests[i].ValueIncreased();
                }
            }
        }
    }

    public static void OnBoostUsed(string CurrentBoostName)
    {
        //  Daily проверки
        var quests = QuestCreator.dailyQuests;
        for (int i = 0; i < quests.Count; i++)
        {
            // objName of a useBoostsQuest holds the boost name it wants; other boosts only clear
            // the custom arrow.
            if(quests[i].DailyId == "useBoostsQuest")
            {
                if (DialogController.TopDialog() != null)
                {
                    DialogController.TopDialog().SetCustomArrow(false);
                }
                if (CurrentBoostName == quests[i].objName)
                {
                    quests[i].ValueIncreased();
                }
            }
            if (quests[i].DailyId == "DailySpesialQuest")
            {
                // Same stateText scan as OnBirdCaught, keyed for boost use; any boost name counts.
                for (int j = 0; j < quests[i].stateText.Count; j++)
                {
                    Hashtable hash = JSON.JsonDecode(quests[i].stateText[j]) as Hashtable;
                    if (hash["string"] as string == "useBoostsQuestTutor_0")
                    {
                        quests[i].ProgressIncreasedForLocalStep(1, j);
                    }
                }
            }
            if (quests[i].DailyId == "GroundhogDayQuest")
            {
                if (DialogController.TopDialog() != null)
                {
                    DialogController.TopDialog().SetCustomArrow(false);
                }

                // At step 0 any boost advances the groundhog quest, whatever its name. The four
                // clouds are spawned only while the wasGroundhogCloud flag is 0; this method reads
                // that flag but never sets it.
                if (quests[i].LocalStep == 0)
                {
                    quests[i].ValueIncreased();
                    if (TaskData.GetInt("wasGroundhogCloud", 0) == 0)
                    {
                        var globalObj0 = GameObject.Find("GroundhogCloud0");
                        var globalObj1 = GameObject.Find("GroundhogCloud1");
                        var globalObj2 = GameObject.Find("GroundhogCloud2");
                        var globalObj3 = GameObject.Find("GroundhogCloud3");
                        globalObj0.SendMessage("SpawnGroundhogCloud");
                        globalObj1.SendMessage("SpawnGroundhogCloud");
                        globalObj2.SendMessage("SpawnGroundhogCloud");
                        globalObj3.SendMessage("SpawnGroundhogCloud");
                        
                    }
                }
            }
        }
        //  Tutor
        if(TaskController.CheckTaskName("useBoost"))
        {
            // The tutorial part sits after the daily loop, so daily quests are always updated
            // before a non-spade boost returns here. Step 1 of useBoost finishes on using the
            // spade; step 0 finishes in OnBoostBought.
            if (CurrentBoostName != BoostController.spade.name)
            {
                return;
            }
            Task t = TaskController.GetTask("useBoost"); 
            if (t != null && t.LocalStep == 1)
            {
                if (DialogController.TopDialog() != null)
                {
                    DialogController.TopDialog().SetCustomArrow(false);
                }
                t.ValueIncreased();
            }
        }
    }

    public static void OnBoostBought(string CurrentBoostName)
    {
        if (TaskController.CheckTaskName("useBoost"))
        {
            if (CurrentBoostName != BoostController.spade.name)
            {
                return;
            }
            Task t = TaskController.GetTask("useBoost");
            if (t != null && t.LocalStep == 0)
            {
                // With the get-it-done hint on, the arrow moves to the spade with the run text
                // before the value rises; the value rises even without that hint.
                if(t.isGetItDoneClicked)
                {
                    UIBoostDialog.SetArrowOnBoost(BoostController.spade, Initializer.Localize("clickOnBoost"), Initializer.Localize("toRunIt"));
                    if (DialogController.TopDialog() != null)
                    {
                        DialogController.TopDialog().SetCustomArrow(true);
                    }
                }
                t.ValueIncreased();
            }
        }
        for (int i = 0; i < QuestCreator.dailyQuests.Count; i++)
        {
            // Any useBoostsQuest in the list clears the custom arrow on the top dialog, whichever
            // boost was bought.
            if (QuestCreator.dailyQuests[i].DailyId == "useBoostsQuest" && DialogController.TopDialog() != null)
            {
                DialogController.TopDialog().SetCustomArrow(false);
            }
        }
    }

    #region Tutorial (Start)
    //Instructions, show points, task 21 " confirm the purchase again" (Start) 
    public static void OnBuyDecorationDialog(int index)
    {
        if (TaskController.CheckTaskName("setDecoration"))
        {
            Task task = TaskController.GetTask("setDecoration");
            // Points at OK only at localState 1, the buy state set by OnDecorationBought, and only
            // for the task's own decoration.
            if (task.isGetItDoneClicked && task.localState == 1 && index == task.decorId)
            {
                if (DialogController.TopDialog() != null)
                {
                    DialogController.TopDialog().SetArrowOnOk(true);
                }
                ArrowController.HideArrowOnPanel();
            }
        }
    }
    //Instructions, show points, task 21 "confirm the purchase again" (End) 
    //Instructions, show points, task 22 "drag newly purchased decorate on the map" (Start)
    public static void OnDecorationBought(int index)
    {
        ESDebug.Log("TaskSignalReceiver : OnDecorationBought");
        // The architect achievement receives the index; OnDecorationSetted bumps it again when the
        // decoration is placed.
        Achievements.IncreaseAchievementByType("architect", index);

        if (TaskController.CheckTaskName("setDecoration"))
        {
            Task task = TaskController.GetTask("setDecoration");
            if (task != null && task.isGetItDoneClicked && index == task.decorId)
            {
                // After a purchase, owning at least one copy moves the task to localState 3 with
                // the drag hint; otherwise it goes back to localState 1 with the buy hint.
                if (Decorations.counts[task.decorId] > 0)
                {
                    task.localState = 3;
                    if (task.isGetItDoneClicked)
                        ArrowController.ShowArrowOnToolbar(task.decorId, Initializer.Localize("dragTheDecoration"), Initializer.Localize("toTheMap"));
                }
                else
                {
                    task.localState = 1;
                    ArrowController.ShowArrowOnToolbar(task.decorId, Initializer.Localize("clickOnTheDecoration"), Initializer.Localize("toBuyIt"));
                }
            }
        }

        Task socialQuest = QuestCreator.GetTaskById("SocialQuest");
        if(socialQuest!=null)
        {
            // Buying decoration id 97, 98 or 99 marks the matching social step skipped and calls
            // that login handler with true. These are the ids the handlers buy on their own, and
            // true keeps them from calling GameInfo.BuyDecoration again.
            uint decorId = Decorations.GetIdByIndex(index);
            ESDebug.Log("decorId = " + decorId);
            if(decorId == 97)
            {
                Quests.OnSkipFacebookQuest();
                OnFacebookLoggedIn(true);
            }
            if (decorId == 98)
            {
                Quests.OnSkipTwitterQuest();
                OnTwitterLoggedIn(true);
            }
            if (decorId == 99)
            {
                Quests.OnSkipVKQuest();
                OnVkontakteLoggedIn(true);
            }
            
        }
    }
    //Instructions, show points, task 22 "drag newly purchased decorate on the map" (End)
    //Instructions, show points, task 24 "set decorate" (Start)
    public static void OnDecorationDragStarted(int index)
    {
        if (TaskController.CheckTaskName("setDecoration"))
        {
            Task task = TaskController.GetTask("setDecoration");
            if (task != null && task.isGetItDoneClicked && index == task.decorId)
            {
                // Starting to drag the task's decoration moves the arrow to the same slot name
                // used by the decorations toolbar click.
                ArrowController.MoveArrowOnDecorationSlot("small(Clone)_21");
            }
        }        
    }

    public static void OnDecorationSetted(int decorIndex, int placeId)
    {
        Achievements.IncreaseAchievementByType("architect", decorIndex);

        if (TaskController.CheckTaskName("setDecoration"))
        {
            Task task = TaskController.GetTask("setDecoration");
            // Placing the task's decoration counts even when the get-it-done hint was never
            // clicked.
            if (task!=null && decorIndex == task.decorId)
            {
                ArrowController.HideArrows();
                task.ValueIncreased();
            }
        }

        const string questName = "decorationSet";
        for (int i = 0; i < QuestCreator.dailyQuests.Count; i++)
        {
            // decorId of a daily decorationSet quest holds the wanted decoration index; every
            // matching quest in the list rises.
            if (QuestCreator.dailyQuests[i].DailyId == questName && QuestCreator.dailyQuests[i].decorId == decorIndex)
            {
                QuestCreator.dailyQuests[i].ValueIncreased();
            }
        }
    }
   
    public static void OnDecorationDragCanceled()
    {
        if (TaskController.CheckTaskName("setDecoration"))
        {
            Task task = TaskController.GetTask("setDecoration");
            // A cancelled drag puts the drag hint back on the toolbar, but only in hint mode.
            if (task != null && task.isGetItDoneClicked)
                ArrowController.ShowArrowOnToolbar(task.decorId, Initializer.Localize("dragTheDecoration"), Initializer.Localize("toTheMap"));
        }
    }
    #endregion
    #region No Tutorial (Start)
    #region No Tutorial (End)
    #region Menu panel
    public static void OnMenuPanelToggled(bool isShown)
    {
        // Only hiding the menu clears arrows; showing it leaves them.
        if (!isShown)
        {
            ArrowController.HideArrows();
        }
    }
    #endregion
    #endregion
    #region Rails
    public static void OnRailsUnlocked(int railsId)
    {
        if (TaskController.CheckTaskName("upgradeRoadToSecondLevel"))
        {
            Task t = TaskController.GetTask("upgradeRoadToSecondLevel");
            // Only rails id 2 counts, as progress 1 on local step 0. In hint mode
            // OnGetItDoneClicked(1) is called again to guide the next step, whose progress comes
            // from OnRailBuilt. QuestCreator is told about every unlock.
            if (t!=null && railsId == 2)
            {
                t.ValueIncreasedForLocalStep(1, 0);
                if (t.isGetItDoneClicked)
                {
                    t.OnGetItDoneClicked(1);
                }
            }
        }
        QuestCreator.OnRailsUnlocked(railsId);
    }

    public static void OnRailWayBuilt(string name, int oldLevel, int newLevel)
    {
        // oldLevel 0 means a new road, which bumps roadbuilder; modernizer receives newLevel on
        // every build, the first one included.
        if (oldLevel == 0)
        {
            Achievements.IncreaseAchievementByType("roadbuilder");
        }
        Achievements.IncreaseAchievementByType("modernizer", newLevel);

        // The first railway build ever sets WasStationConnected, saves and re-checks the map
        // quest.
        if (TaskData.GetInt("WasStationConnected", 0) != 1)
        {
            TaskData.SetInt("WasStationConnected", 1);
            DataServerCSHelper.DoSaveTaskCoroutine();
            TaskController.CheckMapQuest();
        }

        for (int j = 0; j < QuestCreator.dailyQuests.Count; j++)
        {
            // upgradeRoadQuest matches on railway name at any step.
            if (QuestCreator.dailyQuests[j].DailyId == "upgradeRoadQuest")
            {
                if (QuestCreator.dailyQuests[j].objName == name)
                {
                    QuestCreator.dailyQuests[j].ValueIncreased();
                }
            }
            else if (QuestCreator.dailyQuests[j].DailyId == "buildRoadQuest")
            {
                // At step 0 a matching build advances buildRoadQuest. In hint mode the trains tab
                // opens unless it is already showing, and 0.5 s later the railway object is found
                // by name and set as RailWay.SelectedForDrop, so step 1 in OnTrainDropped can
                // follow. The action is keyed "buildRoad".
                if (QuestCreator.dailyQuests[j].LocalStep == 0)
                {
                    if (QuestCreator.dailyQuests[j].objName == name)
                    {
                        QuestCreator.dailyQuests[j].ValueIncreased();
                        if (QuestCreator.dailyQuests[j].isGetItDoneClicked)
                        {
                            if(MenuPanel.curState != menuStates.Trains || !MenuPanel.IsShowing())
                            {
                                MenuPanel.Instance.ActivateState("menuTrainsBtn");
                            }
                            Core.ScheduleAction((object obj) =>
                            {
                                var globalBox = GameObject.Find(name);
                                RailWay railWay = globalBox.GetComponent<RailWay>();
                                RailWay.SelectedForDrop = railWay;
                            }, "buildRoad", TimeSpan.FromSeconds(0.5f));
                        }
                    }
                }
            }
            else if (QuestCreator.dailyQuests[j].DailyId == "connectStationQuest")
            {
                // connectStationQuest is handled the same way, with the same "buildRoad" key and
                // delay.
                if (QuestCreator.dailyQuests[j].LocalStep == 0)
                {
                    if (QuestCreator.dailyQuests[j].objName == name)
                    {
                        QuestCreator.dailyQuests[j].ValueIncreased();
                        if (QuestCreator.dailyQuests[j].isGetItDoneClicked)
                        {
                            if (MenuPanel.curState != menuStates.Trains || !MenuPanel.IsShowing())
                            {
                                MenuPanel.Instance.ActivateState("menuTrainsBtn");
                            }
                            Core.ScheduleAction((object obj) =>
                            {
                                var globalBox = GameObject.Find(name);
                                RailWay railWay = globalBox.GetComponent<RailWay>();
                                RailWay.SelectedForDrop = railWay;
                            }, "buildRoad", TimeSpan.FromSeconds(0.5f));
                        }
                    }
                }
            }
        }
    }

    public static void OnRailBuilt(int roadLevel, int idStation_1, int idStation_2)
    {
        if (TaskController.ControllerState == 0)
        {
            // The rail-button arrow comes back only for level 0 rails while addStation's
            // currentValToComplete is not -1.
            if (TaskController.GetTaskName() == "addStation" && TaskController.GetCurrentTask().currentValToComplete != -1 && roadLevel == 0)
            {
                ArrowController.ShowArrowOnRailButtons("railviews/railview-2-3");
            }
        }
        // A road between stations 2 and 3, in either order, at level 2 or higher gives progress 1
        // on local step 1 of upgradeRoadToSecondLevel; level 1 or other pairs do not.
        if (TaskController.CheckTaskName("upgradeRoadToSecondLevel") && roadLevel >= 2 &&
        ((idStation_1 == 2 && idStation_2 == 3) || (idStation_1 == 3 && idStation_2 == 2)))
        {
            Task task = TaskController.GetTask("upgradeRoadToSecondLevel");
            if (task != null)
            {
                task.ValueIncreasedForLocalStep(1, 1);
            }
        }
        // The rail upgrade help is refreshed whenever its button arrow is active, whichever task
        // is running.
        if (HelpPointers.Instance.IsBtnArrowActive)
        {
            HelpPointers.Instance.ShowHelpOnRailsUpgrade(HelpPointers.Instance.RailWayBtns);
        }
    }
    #endregion

    #region Trains
    public static void OnTrainBought(int trainLevel)
    {
        for (int i = 0; i < QuestCreator.dailyQuests.Count; i++)
        {
            // decorId of buyTrainsQuest holds a train id, and any bought train at or above that
            // train's level counts. With a target of level 3, buying level 4 counts and buying
            // level 2 does not.
            if (QuestCreator.dailyQuests[i].DailyId == "buyTrainsQuest" && Train.GetTrainLevelForId(QuestCreator.dailyQuests[i].decorId) <= trainLevel)
            {
                QuestCreator.dailyQuests[i].ValueIncreased();
            }
        }

        Achievements.IncreaseAchievementByType("tycoon", trainLevel);
    }
    public static void OnTrainUnlocked(int trainId)
    {
        // QuestCreator hears about the unlock first. A train id of 2 or more at LocalStep 0
        // advances upgradeTrainToSecondLevel and moves localState 3 to 4, which the next
        // trains-tab click in OnToolbarClicked moves to 5.
        QuestCreator.OnTrainUnlocked(trainId);
        if (TaskController.CheckTaskName("upgradeTrainToSecondLevel"))
        {
            Task t = TaskController.GetTask("upgradeTrainToSecondLevel");
            if (t != null && t.LocalStep == 0 && trainId >= 2)
            {
                t.ValueIncreased();
                if (t.localState == 3)
                {
                    t.localState = 4;
                }
            }
        }
    }
    #endregion
    #endregion

    #region Cities
    #region Resources
    public static void OnResourceSoldFromScrooge()
    {
        // Replays buffered sales in the order they were recorded, then clears the buffer.
        if(resourcesSold == null)
        {
            return;
        }
        foreach(ResourcePack pack in resourcesSold)
        {
            OnResourceSold(pack.resId, pack.amount, pack.cityId);
        }
        resourcesSold.Clear();
    }

    public static void OnResourceSold(int resourceId, int resourceNumber, int stationId)
    {
        ESDebug.Log("OnResourcesold : " + resourceId);
        // Sales are buffered only during the first start; they are still handled normally below as
        // well.
        if (TaskController.isFirstStart && resourcesSold != null)
        {
            ResourcePack pack;
            pack = new ResourcePack();
            pack.resId = resourceId;
            pack.amount = resourceNumber;
            pack.cityId = stationId;
            resourcesSold.Add(pack);
        }
        // In the tutorial the sellResource chain runs OnCityDialog (localState 1), this sale
        // (localState 2 and an arrow on OK), then OnCityDialogClosed, which raises the value.
        if (TaskController.IsTutorial())
        {
            if (DialogController.TopDialog() != null)
            {
                DialogController.TopDialog().SetCustomArrow(false);
            }
            if (TaskController.GetTaskName() == "sellResource")
            {
                TaskController.GetCurrentTask().localState = 2;
                ArrowController.ShowArrowOnOk(true);
            }
        }
        else
        {
            if (TaskController.HasTaskOfType("sellSpecificResource"))
            {
                List<Task> allTasks = TaskController.GetTasksOfType("sellSpecificResource");
                for (int i = 0; i < allTasks.Count; i++)
                {
                    // Resource ids run one above specificValue, so resourceId 5 matches
                    // specificValue 4; the whole sold amount is added.
                    if (allTasks[i].specificValue == resourceId - 1)
                    {
                        allTasks[i].ValueIncreased(resourceNumber);
                    }
                }
            }
            //////////////////////////////////////////////////////////
            //  ежедневные квесты тоже должны проверять задачи      //
            //////////////////////////////////////////////////////////
            for (int i = 0; i < TaskController.currentTasks.Count; i++)
            {
                // currentTasks holds task names; the ones containing "daily" go to QuestCreator
                // with resource id, amount and a trailing 0, where OnContractLaunched passes 1 in
                // the same slot.
                if (TaskController.currentTasks[i].Contains("daily"))
                {
                    QuestCreator.OnControllerChecksTheTask(TaskController.currentTasks[i], resourceId, resourceNumber, 0);
                }
            }
            for (int i = 0; i < QuestCreator.dailyQuests.Count; i++)
            {
                if (QuestCreator.dailyQuests[i].DailyId == "customSellSpecResource")
                {
                    // customSellSpecResource counts only sales at its baseStationId: the first
                    // resource feeds step 0, and the second feeds step 1 only when stateNum is
                    // above 1. If both specific values match one resource, a single sale feeds
                    // both steps.
                    if(stationId == QuestCreator.dailyQuests[i].baseStationId)
                    {
                        if(resourceId == (QuestCreator.dailyQuests[i].specificValue + 1))
                        {
                            QuestCreator.dailyQuests[i].ProgressIncreasedForLocalStep(resourceNumber, 0);
                        }
                        if (resourceId == (QuestCreator.dailyQuests[i].specificValue_2 + 1) && QuestCreator.dailyQuests[i].stateNum > 1)
                        {
                            QuestCreator.dailyQuests[i].ProgressIncreasedForLocalStep(resourceNumber, 1);
                        }
                    }
                }
                if(QuestCreator.dailyQuests[i].DailyId == "CustomSellResourceIndependenceQuest")
                {
                    // This quest type has no station check; a sale of its resource anywhere
                    // counts.
                    if (resourceId == (QuestCreator.dailyQuests[i].specificValue + 1))
                    {
                        QuestCreator.dailyQuests[i].ProgressIncreasedForLocalStep(resourceNumber, 0);
                    }
                }
            }
            //////////////////////////////////////////////////////////
            //  ежедневные квесты тоже должны проверять задачи      //
            //////////////////////////////////////////////////////////
        }
    }
    #endregion

    #region Contract
    public static int ContractsLaunched
    {
        // Write-only so other code can reset or restore the counter; this class reads only the
        // field.
        set { contractsLaunched = value; }
    }

    public static void OnContractLaunched(int contractId, int idRes)
    {
        // The increment comes first, so the first launch is compared as 1.
        contractsLaunched++;
        if (contractsLaunched > CONTRACTS_MIN_VAL)
        {
            // All four checks must pass: no obstacle on the map, no spawn already pending, bandits
            // introduced, and the rising random roll. This only sets
            // ObstaclesController.SpawnFlag; no obstacle is created here.
            if (!GameInfo.DoHaveAnyObstacle() &&
                !ObstaclesController.SpawnFlag &&
                ObstaclesController.IsBanditsIntroduced() &&
                UnityEngine.Random.Range(0.0f, 1.0f) <= ((float) (contractsLaunched - 1)*0.25f))
            {
                ObstaclesController.SpawnFlag = true;
            }
        }
        //////////////////////////////////////////////////////////
        //  ежедневные квесты тоже должны проверять задачи      //
        //////////////////////////////////////////////////////////
        for (int i = 0; i < TaskController.currentTasks.Count; i++)
        {
            if (TaskController.currentTasks[i].Contains("daily"))
            {
                // The contract id goes down by one before forwarding, so contract 11 is passed as
                // 10.
                QuestCreator.OnControllerChecksTheTask(TaskController.currentTasks[i], contractId - 1, 1, 1); // 1 - contracts type
            }
        }
        //////////////////////////////////////////////////////////
        //  ежедневные квесты тоже должны проверять задачи      //
        //////////////////////////////////////////////////////////
        if (TaskController.CheckTaskName("runSpecialContract"))
        {
            Task t = TaskController.GetTask("runSpecialContract");
            if (t != null)
            {                
                // The runSpecialContract chain runs through three handlers: a fabric-dialog open
                // for station 4 moves a state below 2 to 2, launching contract 11 gives 3, closing
                // the dialog gives 4, a later open moves 5 to 6, and launching contract 12 gives 7
                // with an increment. In any other state contract 11 still sets 3 and contract 12
                // still increments, with no arrow changes.
                if (t.localState == 2)
                {
                    if (contractId == 11)
                    {
                        t.localState = 3;
                        if (DialogController.TopDialog() != null && t.isGetItDoneClicked)
                        {
                            DialogController.TopDialog().SetArrowOnOk(true);
                        }
                    }
                }
                else if (t.localState == 6)
                {
                    if (contractId == 12)
                    {
                        t.localState = 7;
                        t.ValueIncreased();
                        ArrowController.ShowArrowOnRes(false);
                    }
                }
                else
                {
                    if (contractId == 11)
                    {
                        t.localState = 3;
                    }
                    else if (contractId == 12)
                    {
                        t.ValueIncreased();
                    }
                }
            }
        }
    }
    //Contract(End)
    #endregion

    #region Fabric, City
    public static void OnCityUpgraded(int cityLevelDetailed, Station.BuildType buildType, int stationId)
    {
        // QuestCreator gets the same values first, with the level passed last.
        QuestCreator.OnCityUpgraded(buildType, stationId, cityLevelDetailed);

        if (TaskController.CheckTaskName("improveCity"))
        {
            // Each upgrade at detailed level 7 or above counts again, so a city going from 7 to 8
            // adds another step; the achievement below follows the same threshold.
            if (cityLevelDetailed >= 7)
            {
                Task t = TaskController.GetTask("improveCity");
                if (t != null)
                {
                    t.ValueIncreased();
                }
            }
        }

        // The build type picks which task counts: SHOP upgrades feed upgradeShop and STORE
        // upgrades feed upgradeDepot.
        if (buildType == Station.BuildType.SHOP)
        {
            if (TaskController.CheckTaskName("upgradeShop"))
            {
                Task t = TaskController.GetTask("upgradeShop");
                if (t != null)
                {
                    t.ValueIncreased();
                }
            }
        }
        else if (buildType == Station.BuildType.STORE)
        {
            if (TaskController.CheckTaskName("upgradeDepot"))
            {
                Task t = TaskController.GetTask("upgradeDepot");
                if (t != null)
                {
                    t.ValueIncreased();
                }
            }
        }

        if (cityLevelDetailed >= 7)
        {
            Achievements.IncreaseAchievementByType("citylevelup");
        }
    }

    public static void OnStationConnected(int serverId, bool station1City, bool station2City, bool wasConnected, string railWay)
    {
        // The tutorial and specific-station checks run only on a first connection;
        // passengerTransport and buildRoad further down are checked on every call.
        if (!wasConnected)
        {
            if (TaskController.ControllerState == 0)
            {
                if (TaskController.GetTaskName() == "addStation")
                {
                    Task curTask = TaskController.GetCurrentTask();
                    if (curTask != null)
                    {
                        // Only the station whose server id equals the task's specificValue counts,
                        // but the shadow is switched off whenever addStation is current, even for
                        // another station.
                        if (curTask.specificValue == serverId)
                        {
                            ArrowController.HideArrowsOnRailButtons();
                            TaskController.ValIncrease();
                        }
                    }
                    MenuPanel.Instance.isTutorialShadowCanDraw = false;
                }
            }
            else
            {
                if (TaskController.HasTaskOfType("connectSpecificStation"))
                {
                    List<Task> allTasks = TaskController.GetTasksOfType("connectSpecificStation");
                    for (int i = 0; i < allTasks.Count; i++)
                    {
                        // Every connectSpecificStation task that targets this station rises, so
                        // two such tasks can finish from one connection.
                        if (allTasks[i].stationId == serverId)
                        {
                            allTasks[i].ValueIncreased();
                        }
                    }
                }
                //////////////////////////////////////////////////////////
                //  ежедневные квесты тоже должны проверять задачи      //
                //////////////////////////////////////////////////////////
                for (int i = 0; i < TaskController.currentTasks.Count; i++)
                {
                    if (TaskController.currentTasks[i].Contains("daily"))
                    {
                        QuestCreator.OnControllerChecksTheTask(TaskController.currentTasks[i], 3, serverId);
                    }
                }                                                          //3 - проверка по ид города
                //////////////////////////////////////////////////////////
                //  ежедневные квесты тоже должны проверять задачи      //
                //////////////////////////////////////////////////////////
            }
        }

        if (TaskController.CheckTaskName("passengerTransport"))
        {
            Task tsk = TaskController.GetTask("passengerTransport");
            // Step 0 of passengerTransport needs both ends to be cities and serverId 5. In hint
            // mode the trains tab opens and, 0.5 s later under the key "passengerTransport",
            // OnGetItDoneClicked(1) shows the step-1 hint that OnTrainDropped completes.
            if (tsk != null && station1City && station2City && serverId == 5 && tsk.LocalStep == 0)
            {
                tsk.ValueIncreased();
                if (tsk.isGetItDoneClicked)
                {
                    if (MenuPanel.curState != menuStates.Trains || !MenuPanel.IsShowing())
                    {
                        MenuPanel.Instance.ActivateState("menuTrainsBtn");
                    }
                    Core.ScheduleAction((object obj) =>
                    {
                        tsk.OnGetItDoneClicked(1);
                    }, "passengerTransport", TimeSpan.FromSeconds(0.5f));
                }
            }
        }
        if (TaskController.HasTaskOfType("buildRoad"))
        {
            List<Task> allTasks = TaskController.GetTasksOfType("buildRoad");
            for (int i = 0; i < allTasks.Count; i++)
            {
                // buildRoad at step 0 matches on the railway name and rises on any connection, but
                // the trains tab and the delayed drop selection happen only when wasConnected is
                // true, with the same 0.5 s "buildRoad" pattern as OnRailWayBuilt.
                if (allTasks[i].railWay == railWay && allTasks[i].LocalStep == 0)
                {
                    allTasks[i].ValueIncreased();
                    if (wasConnected)
                    {
                        if (allTasks[i].isGetItDoneClicked)
                        {
                            if (MenuPanel.curState != menuStates.Trains || !MenuPanel.IsShowing())
                            {
                                MenuPanel.Instance.ActivateState("menuTrainsBtn");
                            }
                            Core.ScheduleAction((object obj) =>
                            {
                                var globalBox = GameObject.Find(railWay);
                                RailWay railway1 = globalBox.GetComponent<RailWay>();
                                RailWay.SelectedForDrop = railway1;
                            }, "buildRoad", TimeSpan.FromSeconds(0.5f));
                        }
                    }
                }
            }
        }
    }

    public static void OnFabricDialog(int idOnServer)
    {
        if (TaskController.ControllerState == 0)
        {
            if (TaskController.GetTaskName() == "setConverse")
            {
                // First step of setConverse: localState 1, the rail arrow gives way to a resource
                // arrow in the fabric dialog, and the shadow is switched off. Closing the dialog
                // sets 3 in OnFabricDialogClosed, which checks IsTutorial rather than
                // ControllerState.
                TaskController.GetCurrentTask().localState = 1;
                ArrowController.HideRailArrow();
                ArrowController.ShowArrowOnRes(true);
                UIFabricDialog.SetArrowOnResParams(82);
                MenuPanel.Instance.isTutorialShadowCanDraw = false;
            }
        }
        else
        {
            // Only the fabric with server id 4 takes part in the runSpecialContract chain.
            if (idOnServer == 4)
            {
                if (TaskController.CheckTaskName("runSpecialContract"))
                {
                    Task t = TaskController.GetTask("runSpecialContract");
                    if (t != null)
                    {
                        // State 5 becomes 6 with the arrow on specificValue + 1; a state below 2
                        // becomes 2 with the arrow on specificValue. So the first visit points at
                        // one resource and the later visit at the next. Any other state is left as
                        // it is.
                        if (t.localState == 5)
                        {
                            t.localState = 6;
                            if (t.isGetItDoneClicked)
                            {
                                UIFabricDialog.SetArrowOnResParams(t.specificValue + 1);
                                ArrowController.ShowArrowOnRes(true);
                            }
                        }
                        else if (t.localState < 2)
                        {
                            t.localState = 2;
                            if (t.isGetItDoneClicked)
                            {
                                UIFabricDialog.SetArrowOnResParams(t.specificValue);
                                ArrowController.ShowArrowOnRes(true);
                            }
                        }
                    }
                }
            }
        }
    }

    public static void OnFabricDialogClosed(int idOnServer)
    {
        if (TaskController.IsTutorial())
        {
            if (TaskController.GetTaskName() == "setConverse")
            {
                TaskController.GetCurrentTask().localState = 3;
            }
        }
        else
        {
            if (idOnServer == 4)
            {
                if (TaskController.CheckTaskName("runSpecialContract"))
                {
                    Task t = TaskController.GetTask("runSpecialContract");
                    // State 3, reached by launching contract 11, becomes 4, and the station named
                    // by the task's stationId is asked to update its special contract, passing
                    // whether hint mode is on.
                    if (t != null && t.localState == 3)
                    {
                        t.localState = 4;
                        Station st = AllStationsInfo.getStation(t.stationId);
                        if (st != null)
                        {
                            st.OnUpdateSpecialContract(t.isGetItDoneClicked);
                        }
                    }
                }
            }
        }       
    }
    #endregion

    #region Map
    #region Bags
    public static void OnBagCollected(int idOnServer, string friendId)
    {
        if (TaskController.CheckTaskName("collectBags"))
        {
            Task t = TaskController.GetTask("collectBags");
            if(t != null)
            {
                // Each bag removes the helper arrow clone with that bag's server id before
                // collectBags rises.
                HelpPointers.Instance.HideRailArrowCloneById(idOnServer);
                t.ValueIncreased();
            }
            
        }
        //  for bags collecting quest
        for (int i = 0; i < QuestCreator.dailyQuests.Count; i++)
        {
            if (QuestCreator.dailyQuests[i].DailyId == "collectBagsQuest")
            {
                // Bags feed step 0 of collectBagsQuest; friend wakes in OnFriendWakeCollected feed
                // step 1.
                QuestCreator.dailyQuests[i].ProgressIncreasedForLocalStep(1, 0);
            }
            if (QuestCreator.dailyQuests[i].DailyId == "DailySpesialQuest")
            {
                for (int j = 0; j < QuestCreator.dailyQuests[i].stateText.Count; j++)
                {
                    Hashtable hash = JSON.JsonDecode(QuestCreator.dailyQuests[i].stateText[j]) as Hashtable;
                    if (hash["string"] as string == "DailySpesialQuestTutor_2")
                    {
                        QuestCreator.dailyQuests[i].ProgressIncreasedForLocalStep(1, j);
                    }
                }
            }
        }
    }

    public static void OnFriendWakeCollected(string friendId)
    {
        for (int i = 0; i < QuestCreator.dailyQuests.Count; i++)
        {
            // Wakes feed step 1 of collectBagsQuest, and the DailySpesialQuest entry whose key
            // matches, on the step given by its position.
            if (QuestCreator.dailyQuests[i].DailyId == "collectBagsQuest")
            {
                QuestCreator.dailyQuests[i].ProgressIncreasedForLocalStep(1, 1);
            }
            if (QuestCreator.dailyQuests[i].DailyId == "DailySpesialQuest")
            {
                for (int j = 0; j < QuestCreator.dailyQuests[i].stateText.Count; j++)
                {
                    Hashtable hash = JSON.JsonDecode(QuestCreator.dailyQuests[i].stateText[j]) as Hashtable;
                    if (hash["string"] as string == "DailySpesialQuestTutor_3")
                    {
                        QuestCreator.dailyQuests[i].ProgressIncreasedForLocalStep(1, j);
                    }
                }
            }
        }
    }
    #endregion
    #region Instructions, task 7 " Make a screenshot " (Start)
    public static void OnScreenshotMade()
    {
        // The map flag is set only while mapQuest is active. The sendScreenshot flag is saved on
        // its own without a map check, and that task rises on every screenshot.
        if (TaskController.CheckTaskName("mapQuest") && TaskData.GetInt("WasScreenshotPostedMap", 0) != 1)
        {
            TaskData.SetInt("WasScreenshotPostedMap", 1);
            DataServerCSHelper.DoSaveTaskCoroutine();
            TaskController.CheckMapQuest();
        }
        if (TaskController.CheckTaskName("sendScreenshot"))
        {
            if (TaskData.GetInt("WasScreenshotPosted", 0) != 1)
            {
                TaskData.SetInt("WasScreenshotPosted", 1);
                DataServerCSHelper.DoSaveTaskCoroutine();
            }

            Task t = TaskController.GetTask("sendScreenshot");
            if(t!=null)
            {
                t.ValueIncreased();
            }
        }
        // photomaker rises for every screenshot, whatever tasks are active.
        Achievements.IncreaseAchievementByType("photomaker");
    }
    #endregion

    public static void OnTrainRepaired()
    {
        if (TaskController.CheckTaskName("repairTrain"))
        {
            Task repairTask = TaskController.GetTask("repairTrain");
            if(repairTask != null)
            {
                // A repair completes a step of repairTrain and stops the arrow that follows the
                // train.
                repairTask.ValueIncreased();
                ArrowController.StopArrowFollowTrain();
            }
        }
        Achievements.IncreaseAchievementByType("chief");
    }
    #region Map
    public static void OnRegionUnlocked(int mapId)
    {
        //  first check
        for (int i = 0; i < TaskController.currentTasks.Count; i++)
        {
            // Daily tasks are re-checked with only type 4 and no other argument, before the
            // regular tasks below.
            if (TaskController.currentTasks[i].Contains("daily"))
            {
                QuestCreator.OnControllerChecksTheTask(TaskController.currentTasks[i], 4);
            }
        }                                         
        //   all check for 4 - typeControl
        if (mapId == 9 && TaskController.CheckTaskName("openMap"))
        {
            Task t = TaskController.GetTask("openMap");
            if(t!=null)
            {
                t.ValueIncreased();
            }
        }
        if (TaskController.CheckTaskName("addTerritory"))
        {
            Task t = TaskController.GetTask("addTerritory");
            if (t != null)
            {
                t.ValueIncreased();
            }
        }
    }

    public static void OnRegionPostUnlocked()
    {
        List<string> allTypes = QuestCreator.GetTypes();
        // After an unlock, missing daily types may be offered: "daily_20" is force-checked when no
        // connectStationQuest exists and railways for it are available, and "daily_21" when no
        // buyTrainsQuest exists and the last unlocked train id is above 1. The concatenation
        // yields strings such as "daily_20".
        if (!allTypes.Contains("connectStationQuest"))
        {
            List<RailWay> railwaysForConnSpStat = GameInfo.GetRailwaysForConnectSpecificStation();
            if (railwaysForConnSpStat.Count > 0)
            {
                TaskController.OnForceCheckTasks("daily_" + 20);
            }
        }
        if (!allTypes.Contains("buyTrainsQuest"))
        {
            int id = RailwayInfo.GetLastUnlockedTrain();
            if (id > 1)
            {
                TaskController.OnForceCheckTasks("daily_" + 21);
            }
        }
    }
    #endregion
    public static void OnUnlockGoods(int resourceId, int fabricLevel, int fabricId, int detailedLvl)
    {
        for (int i = 0; i < QuestCreator.dailyQuests.Count; i++)
        {
            if (QuestCreator.dailyQuests[i].DailyId == "unlockGoods")
            {
                int specInd = QuestCreator.dailyQuests[i].specificValue;
                specInd++;
                // unlockGoods matches the resource one-based against specificValue, so
                // specificValue 6 matches resourceId 7. A resourceId of -1 matches instead by
                // factory through stationId. The matched id is removed from
                // QuestCreator.usedResources before the increment.
                if (resourceId == specInd || (QuestCreator.dailyQuests[i].stationId == fabricId && resourceId == -1))
                {
                    QuestCreator.usedResources.Remove(resourceId);
                    QuestCreator.dailyQuests[i].ValueIncreased(1);
                }
            }
        }
        // QuestCreator hears about the factory level after the daily pass, on every unlock event.
        QuestCreator.OnFabricUpgraded(fabricId, fabricLevel);
        
        //  Tutorial quest passing check (Start)
        if (TaskController.CheckTaskName("improveFabric"))
        {
            // improveFabric counts only factories at level 3 or above.
            if (fabricLevel >= 3)
            {
                Task t = TaskController.GetTask("improveFabric");
                if (t != null)
                {
                    t.ValueIncreased();
                }
            }
        }
        // An id of -1 carries no resource, so unlockSpecificGoods is skipped; otherwise ids are
        // matched one-based as above.
        if (resourceId != -1 && TaskController.HasTaskOfType("unlockSpecificGoods"))
        {
            List<Task> allTasks = TaskController.GetTasksOfType("unlockSpecificGoods");
            for (int i = 0; i < allTasks.Count; i++)
            {
                if (allTasks[i].specificValue + 1 == resourceId)
                {
                    allTasks[i].ValueIncreased();
                }
            }
        }
        //  Tutorial quest passing check (End)
        if (detailedLvl >= 5)
        {
            // fabriclevelup rises on every event whose detailed level is 5 or more.
            Achievements.IncreaseAchievementByType("fabriclevelup");
        }
    }

    public static void OnScroogeHired()
    {
        // Hiring counts only while hireScrooge is active; otherwise nothing is recorded.
        if (TaskController.CheckTaskName("hireScrooge"))
        {
            Task t = TaskController.GetTask("hireScrooge");
            if(t != null)
            {
                t.ValueIncreased();
            }
        }
    }
    #region Dialogs (Start)
    public static void OnCityDialog()
    {
        if (TaskController.IsTutorial() && TaskController.GetTaskName() == "sellResource")
        {
            // First step of the tutorial sellResource chain; OnResourceSold moves it to 2.
            TaskController.GetCurrentTask().localState = 1;
            ArrowController.HideRailArrow();
            ArrowController.ShowArrowOnRes(true);
            UICityDialog.SetArrowOnResParams(82);
            MenuPanel.Instance.isTutorialShadowCanDraw = false;
        }
    }

    public static void OnCityDialogClosed()
    {
        if (TaskController.IsTutorial() && TaskController.GetTaskName() == "sellResource")
        {
            // Closing the city dialog during sellResource raises the tutorial value whatever
            // localState was reached.
            TaskController.ValIncrease();
        }
    }
    #endregion
    #endregion

    #region Critter profile check
    public static void OnProfileSaved(bool isValidName, int avatarType)
    {
        for (int i = 0; i < QuestCreator.dailyQuests.Count; i++)
        {
            // fillProfileQuest has two steps: a valid name feeds step 0 and any avatar type other
            // than 0 feeds step 1, so one save can feed both.
            if (QuestCreator.dailyQuests[i].DailyId == "fillProfileQuest")
            {
                if(isValidName)
                {
                    QuestCreator.dailyQuests[i].ProgressIncreasedForLocalStep(1, 0);
                }
                if(avatarType != 0)
                {
                    QuestCreator.dailyQuests[i].ProgressIncreasedForLocalStep(1, 1);
                }
            }
        }
    }
    #endregion

    #region Obstacle on the way
    public static void OnObstacleRemoved(RailWay railway)
    {
        // The obstacle type is read before ObstaclesController is told of the removal, and every
        // match below uses that saved value.
        Obstacle ob = railway.obstacle.GetComponent<Obstacle>();
        ObstacleType type = ob.type;
        ObstaclesController.OnObstacleRemoved();
        for (int i = 0; i < QuestCreator.dailyQuests.Count; i++)
        {
            // banditsQuest and fallenTreeQuest each count only their own obstacle type.
            if (type == ObstacleType.bandit && QuestCreator.dailyQuests[i].DailyId == "banditsQuest")
            {
                QuestCreator.dailyQuests[i].ValueIncreased();
            }
            if (type == ObstacleType.fallenTree && QuestCreator.dailyQuests[i].DailyId == "fallenTreeQuest")
            {
                QuestCreator.dailyQuests[i].ValueIncreased();
            }

            if (QuestCreator.dailyQuests[i].DailyId == "DailySpesialQuest")
            {
                for (int j = 0; j < QuestCreator.dailyQuests[i].stateText.Count; j++)
                {
                    Hashtable hash = JSON.JsonDecode(QuestCreator.dailyQuests[i].stateText[j]) as Hashtable;
                    // Special-quest entries are keyed per obstacle type, so a fallen tree never
                    // feeds a bandit entry.
                    if (type == ObstacleType.fallenTree && hash["string"] as string == "fallenTreeQuestTutor_0")
                    {
                        QuestCreator.dailyQuests[i].ProgressIncreasedForLocalStep(1, j);
                    }
                    if (type == ObstacleType.bandit && hash["string"] as string == "banditsQuestTutor_0")
                    {
                        QuestCreator.dailyQuests[i].ProgressIncreasedForLocalStep(1, j);
                    }
                }
            }
        }

        if (type == ObstacleType.bandit)
        {
            // sherif rises only for bandits.
            Achievements.IncreaseAchievementByType("sherif");
        }
    }
    #endregion

    public static void OnCollectionCharged()
    {
        Achievements.IncreaseAchievementByType("collector");
    }

    public static void OnFriendAdded()
    {
        Achievements.IncreaseAchievementByType("friendinvite");
    }

    public static void OnChestOpened(int chestLevel)
    {
        // treasurehunter receives the chest level; the first chest ever also sets its flag, saves
        // and re-checks the map quest.
        Achievements.IncreaseAchievementByType("treasurehunter", chestLevel);

        if (TaskData.GetInt("WasChestOpened", 0) != 1)
        {
            TaskData.SetInt("WasChestOpened", 1);
            DataServerCSHelper.DoSaveTaskCoroutine();
            TaskController.CheckMapQuest();
        }
    }

    public static void OnBridgeObjectBuilded(int type)
    {
        // While Core.userInfoReset is set, builds give no achievements. Type 0 and type 1 pick the
        // achievement; other types are only logged.
        if (Core.userInfoReset)
        {
            return;
        }
        ESDebug.Log("OnBridgeBuilded : "+type);
        if(type == 0)
        {
            Achievements.IncreaseAchievementByType("bridgebuilder");
        }
        else if(type == 1)
        {
            Achievements.IncreaseAchievementByType("tunnelbuilder");
        }
    }

    /// <summary>
    /// The three purchases map to steps 0, 1 and 2 in this order; a purchase that does not match
    /// the current step leaves the task unchanged.
    /// </summary>
    public static void OnBuyMaterial(int bridgeId) { OnBridgeSlotBought(bridgeId, 0); }
    public static void OnBuyWorker(int bridgeId) { OnBridgeSlotBought(bridgeId, 1); }
    public static void OnBuyKeeper(int bridgeId) { OnBridgeSlotBought(bridgeId, 2); }

    /// <summary>
    /// The buildBridge tutorial on bridge 12 has one step per helper slot (materials, builder,
    /// keeper); buying the slot of the current step finishes it and the next step starts at state 0.
    /// </summary>
    private static void OnBridgeSlotBought(int bridgeId, int step)
    {
        if (bridgeId != 12 || !TaskController.CheckTaskName("buildBridge"))
        {
            return;
        }
        Task t = TaskController.GetTask("buildBridge");
        if (t != null && t.LocalStep == step)
        {
            t.localState = 0;
            t.ValueIncreased();
        }
    }

    public static void OnFriendHelped()
    {
        Achievements.IncreaseAchievementByType("generousfriend");
        
    }

    public static void OnSpecialTransportationStarted(int cityStart, int cityDest)
    {
        if(Core.userInfoReset)
        {
            return;
        }
        bool trStarted = false;
        for (int i = 0; i < QuestCreator.dailyQuests.Count; i++)
        {
            if(QuestCreator.dailyQuests[i].DailyId == "TransportationQuest")
            {
                // objName is set to "1" here and back to "0" in OnSpecialTransportationEnded; the
                // train on the quest's current road stops waiting for cargo.
                QuestCreator.dailyQuests[i].objName = "1";
                RailWay rw = QuestCreator.dailyQuests[i].GetSpecialTransportCurrentRoad();
                if (rw != null)
                {
                    Train tr = rw.GetTrain();
                    if (tr != null)
                    {
                        tr.WaitingAtCityForCargo = false;
                    }
                }
            }
        }
        // TransportTaskStarted is kept in PlayerPrefs, so it survives restarts. The first call
        // sets it and may place a bandit; later calls only refresh the start city's icons until
        // OnSpecialTransportationEnded deletes the key.
        if(PlayerPrefs.GetInt("TransportTaskStarted", 0) == 0)
        {
            PlayerPrefs.SetInt("TransportTaskStarted", 1);
        }
        else
        {
            trStarted = true;
        }
        OnUpdateSpecialTransportIcons(cityStart);
        if(trStarted)
        {
            return;
        }
        GameObject go = GameObject.Find("RailView");
        if(go == null)
        {
            return;
        }
        // Children of RailView are scanned for the railway joining the two cities in either order,
        // and at most one bandit obstacle is created. When Quests.GetTransportQuestType() is 1, a
        // roll at or below 0.5 returns with no bandit, so about half the trips get one; other
        // types always get one.
        foreach(Transform child in go.transform)
        {
            RailWay rw = child.GetComponent <RailWay>();
            if(rw.station1.idOnServer == cityStart && rw.station2.idOnServer == cityDest ||
                rw.station1.idOnServer == cityDest && rw.station2.idOnServer == cityStart)
            {
                if(Quests.GetTransportQuestType() == 1)
                {
                    if(UnityEngine.Random.Range(0.0f, 1.0f) <= 0.5f)
                    {
                        return;
                    }    
                }

                ObstaclesController.CreateBanditObstacleOnRailway(rw);
                break;
            }
        }
    }

    public static void OnSpecialTransportationEnded(int cityDest)
    {
        if (Core.userInfoReset)
        {
            return;
        }
        // The notification is cleared for every arrival, before any destination check.
        Quests.TransportTaskNotification = false;
        for (int i = 0; i < QuestCreator.dailyQuests.Count; i++)
        {
            if(QuestCreator.dailyQuests[i].DailyId == "old_GiftMoveQuest" ||
                QuestCreator.dailyQuests[i].DailyId == "TransportationQuest" ||
                QuestCreator.dailyQuests[i].DailyId == "CharacterMoveQuest" ||
                QuestCreator.dailyQuests[i].DailyId == "ArtistsMoveQuest" ||
                QuestCreator.dailyQuests[i].DailyId == "ValentineMoveManQuest" ||
                QuestCreator.dailyQuests[i].DailyId == "ValentineMoveWomanQuest")
            {

                // On arrival at the quest's destination the start id and both PlayerPrefs keys are
                // cleared, so the next OnSpecialTransportationStarted counts as a first start
                // again; objName becomes "0" and the train's cargo flag is turned off.
                if (QuestCreator.dailyQuests[i].GetSpecialTransportDestinationCity() == cityDest)
                {
                    Quests.DeleteTransportTaskStartId();
                    PlayerPrefs.DeleteKey("TransportationTaskDestId");
                    PlayerPrefs.DeleteKey("TransportTaskStarted");
                    
                    QuestCreator.dailyQuests[i].objName = "0";
                    RailWay rw = QuestCreator.dailyQuests[i].GetSpecialTransportCurrentRoad();
                    if (rw != null)
                    {
                        Train tr = rw.GetTrain();
                        if (tr != null)
                        {
                            tr.SetCargoFlagEnabled(false);
                        }
                    }
                    // With valToComplete 3, arrivals at currentValToComplete 0 or 1 raise the
                    // value and refresh the city dialog and start-city icons. At 2 nothing rises
                    // here: objName returns to "1" and the destination icons refresh.
                    // OnTransportResourceSold also raises these quest ids when the destination
                    // matches.
                    if (QuestCreator.dailyQuests[i].currentValToComplete != QuestCreator.dailyQuests[i].valToComplete - 1)
                    {
                        QuestCreator.dailyQuests[i].ValueIncreased();
                        if(!QuestCreator.dailyQuests[i].IsDone())
                        {
                            UICityDialog uic = DialogController.GetDialogByType<UICityDialog>();
                            if(uic != null)
                            {
                                if(uic.city!= null)
                                {
                                    if(uic.city.idOnServer == QuestCreator.dailyQuests[i].GetCityWithSpecialTransportBtn())
                                    {
                                        // Only when the open city dialog shows the city with the
                                        // special-transport button is it notified through
                                        // NotifyResourceAdded.
                                        uic.NotifyResourceAdded(new System.Collections.DictionaryEntry(-10, 1));
                                    }
                                }
                            }
                            OnUpdateSpecialTransportIcons(QuestCreator.dailyQuests[i].GetCityWithSpecialTransportBtn());
                        }
                    }
                    else
                    {
                        QuestCreator.dailyQuests[i].objName = "1";
                        OnUpdateSpecialTransportIcons(QuestCreator.dailyQuests[i].GetSpecialTransportDestinationCity());
                    }
                }
            }
            
            if(QuestCreator.dailyQuests[i].DailyId == "VictoryQuest")
            {

                // VictoryQuest is handled the same way, except that the last-step threshold comes
                // from localValsToComplete[0] instead of valToComplete.
                if (QuestCreator.dailyQuests[i].GetSpecialTransportDestinationCity() == cityDest)
                {
                    Quests.DeleteTransportTaskStartId();
                    PlayerPrefs.DeleteKey("TransportationTaskDestId");
                    PlayerPrefs.DeleteKey("TransportTaskStarted");
                    
                    QuestCreator.dailyQuests[i].objName = "0";
                    RailWay rw = QuestCreator.dailyQuests[i].GetSpecialTransportCurrentRoad();
                    if (rw != null)
                    {
                        Train tr = rw.GetTrain();
                        if (tr != null)
                        {
                            tr.SetCargoFlagEnabled(false);
                        }
                    }
                    if (QuestCreator.dailyQuests[i].currentValToComplete != QuestCreator.dailyQuests[i].localValsToComplete[0] - 1)
                    {
                        QuestCreator.dailyQuests[i].ValueIncreased();
                        if (!QuestCreator.dailyQuests[i].IsDone())
                        {
                            UICityDialog uic = DialogController.GetDialogByType<UICityDialog>();
                            if (uic != null)
                            {
                                if (uic.city != null)
                                {
                                    if (uic.city.idOnServer == QuestCreator.dailyQuests[i].GetCityWithSpecialTransportBtn())
                                    {
                                        uic.NotifyResourceAdded(new System.Collections.DictionaryEntry(-10, 1));
                                    }
                                }
                            }
                            OnUpdateSpecialTransportIcons(QuestCreator.dailyQuests[i].GetCityWithSpecialTransportBtn());
                        }
                    }
                    else
                    {
                        QuestCreator.dailyQuests[i].objName = "1";
                        OnUpdateSpecialTransportIcons(QuestCreator.dailyQuests[i].GetSpecialTransportDestinationCity());
                    }
                }
            }
        }
    }

    public static void OnTransportResourceSold(int cityDest)
    {
        for (int i = 0; i < QuestCreator.dailyQuests.Count; i++)
        {
            if (QuestCreator.dailyQuests[i].DailyId == "old_GiftMoveQuest" ||
                QuestCreator.dailyQuests[i].DailyId == "TransportationQuest" ||
                QuestCreator.dailyQuests[i].DailyId == "CharacterMoveQuest" ||
                QuestCreator.dailyQuests[i].DailyId == "ArtistsMoveQuest" ||
                QuestCreator.dailyQuests[i].DailyId == "ValentineMoveManQuest" ||
                QuestCreator.dailyQuests[i].DailyId == "ValentineMoveWomanQuest" ||
                QuestCreator.dailyQuests[i].DailyId == "VictoryQuest")
            {
                // Every listed quest, VictoryQuest included, rises when its destination matches; a
                // reward is paid only if IsDone holds after this increment.
                if (QuestCreator.dailyQuests[i].GetSpecialTransportDestinationCity() == cityDest)
                {
                    QuestCreator.dailyQuests[i].ValueIncreased();
                    if (QuestCreator.dailyQuests[i].IsDone())
                    {
                        // old_GiftMoveQuest pays one loot1. ArtistsMoveQuest pays an amount parsed
                        // from TaskData, under the loot key named by objName_2, and nothing when
                        // either string is empty. The Valentine quests pay one of loot1 or loot2
                        // by objName_2. All other ids get coins.
                        if(QuestCreator.dailyQuests[i].DailyId == "old_GiftMoveQuest")
                        {
                            Core.addAdditionalLoot(1, "loot1");
                        }
                        else if(QuestCreator.dailyQuests[i].DailyId == "ArtistsMoveQuest")
                        {
                            if(!string.IsNullOrEmpty(TaskData.GetString("ArtistsMoveQuestRewardLoot")) && !string.IsNullOrEmpty(QuestCreator.dailyQuests[i].objName_2))
                            {
                                if(QuestCreator.dailyQuests[i].objName_2 == "loot1")
                                {
                                    Core.addAdditionalLoot(int.Parse(TaskData.GetString("ArtistsMoveQuestRewardLoot")), "loot1");
                                }
                                if (QuestCreator.dailyQuests[i].objName_2 == "loot2")
                                {
                                    Core.addAdditionalLoot(int.Parse(TaskData.GetString("ArtistsMoveQuestRewardLoot")), "loot2");
                                }
                            }
                        }
                        else if (QuestCreator.dailyQuests[i].DailyId == "ValentineMoveWomanQuest" ||
                            QuestCreator.dailyQuests[i].DailyId == "ValentineMoveManQuest")
                        {
                            if (QuestCreator.dailyQuests[i].objName_2 == "loot1")
                            {
                                Core.addAdditionalLoot(1, "loot1");
                            }
                            if (QuestCreator.dailyQuests[i].objName_2 == "loot2")
                            {
                                Core.addAdditionalLoot(1, "loot2");
                            }
                        }
                        else
                        {
                            // The loot is either gold or money; the other stays 0, so the bonus
                            // dialog shows only the currency paid, and both add calls pass the
                            // same source code.
                            Coins loot = Quests.OnGetTransportQuestLoot();

                            int money = 0;
                            int gold = 0;
                            if (loot.IsGold)
                            {                                
                                gold = loot.Amount;
                            }
                            else
                            {
                                money = loot.Amount;
                            }

                            if (loot.IsGold)
                            {
                                Core.addGold(gold, 2105);
                            }
                            else
                            {
                                Core.addMoney(money, 2105);
                            }

                            DialogController.ShowGetBonusCodeDialog(money, gold, Initializer.Localize("congrCoins"), false);
                        }
                    }
                }
            }
        }
    }

    public static void OnUpdateSpecialTransportIcons(int stationId)
    {
        // An unknown station id returns null and nothing is refreshed.
        Station st = AllStationsInfo.getStation(stationId);
        if(st != null)
        {
            st.updateIcons();
        }
    }

    public static void OnFacebookLoggedIn()
    {
        // The parameterless overload is the real login path, so skipped is false and the
        // decoration may be bought.
        OnFacebookLoggedIn(false);
    }
    public static void OnFacebookLoggedIn(bool skipped)
    {
        Task t = QuestCreator.GetTaskById("SocialQuest");
        // SocialQuest flags the required networks: specificValue_2 for this handler, specificValue
        // and specificValue_3 for the other two. If another network is also required, the value
        // rises only when at least one of those others is logged in or skipped; otherwise the task
        // dialog opens, or is switched to if already open. If only this flag is set, the value
        // rises at once.
        if (t != null && t.specificValue_2 == 1)
        {
            if(t.specificValue_3 == 1 || t.specificValue == 1)
            {
                bool doIncreaseVal = false;
                if (t.specificValue == 1)
                {
                    if (MainSocialController.IsLoggedInToVkontakte() || Quests.IsVKQuestSkipped())
                    {
                        doIncreaseVal = true;
                    }
                }
                if (t.specificValue_3 == 1)
                {
                    if (MainSocialController.IsTwitterLoggedIn() || Quests.IsTWQuestSkipped())
                    {
                        doIncreaseVal = true;
                    }
                }
                if (doIncreaseVal)
                {
                    t.ValueIncreased();
                }
                else
                {
                    if(!UITaskDialog.isActive)
                    {
                        TaskController.ActivateDialog(t);
                    }
                    else
                    {
                        TaskController.OnSwitchDialogTasksByObj(t);
                    }
                }
            }
            else
            {
                t.ValueIncreased();
            }
            int decorInd = Decorations.GetIndexById(97);// facebook
            // After either outcome, a real login (skipped false) buys decoration 97 when none is
            // owned; OnDecorationBought passes true so this purchase is not repeated.
            if (!skipped && Decorations.counts[decorInd] == 0)
            {
                GameInfo.BuyDecoration(97);
            }
        }
    }

    public static void OnTwitterLoggedIn()
    {
        OnTwitterLoggedIn(false);
    }
    public static void OnTwitterLoggedIn(bool skipped)
    {
        Task t = QuestCreator.GetTaskById("SocialQuest");
        // Same logic as OnFacebookLoggedIn with the flags rotated: specificValue_3 gates this
        // handler, and specificValue and specificValue_2 are the others that can allow the
        // increment.
        if (t != null && t.specificValue_3 == 1)
        {
            if (t.specificValue_2 == 1 || t.specificValue == 1)
            {
                bool doIncreaseVal = false;
                if (t.specificValue == 1)
                {
                    if (MainSocialController.IsLoggedInToVkontakte() || Quests.IsVKQuestSkipped())
                    {
                        doIncreaseVal = true;
                    }
                }
                if (t.specificValue_2 == 1)
                {
                    if (MainSocialController.IsFacebookLoggedIn() || Quests.IsFBQuestSkipped())
                    {
                        doIncreaseVal = true;
                    }
                }
                if (doIncreaseVal)
                {
                    t.ValueIncreased();
                }
                else
                {
                    if (!UITaskDialog.isActive)
                    {
                        TaskController.ActivateDialog(t);
                    }
                    else
                    {
                        TaskController.OnSwitchDialogTasksByObj(t);
                    }
                }
            }
            else
            {
                t.ValueIncreased();
            }
            int decorInd = Decorations.GetIndexById(98);// Twitter
            // A real login buys decoration 98 when none is owned; the skipped path from
            // OnDecorationBought does not.
            if (!skipped && Decorations.counts[decorInd] == 0)
            {
                GameInfo.BuyDecoration(98);
            }
        }
    }

    public static void OnVkontakteLoggedIn()
    {
        OnVkontakteLoggedIn(false);
    }
    public static void OnVkontakteLoggedIn(bool skipped)
    {
        Task t = QuestCreator.GetTaskById("SocialQuest");
        // Same logic again with specificValue as this handler's flag and specificValue_2 and
        // specificValue_3 as the others.
        if (t != null && t.specificValue == 1)
        {
            if (t.specificValue_2 == 1 || t.specificValue_3 == 1)
            {
                bool doIncreaseVal = false;
                if (t.specificValue_2 == 1)
                {
                    if (MainSocialController.IsFacebookLoggedIn() || Quests.IsFBQuestSkipped())
                    {
                        doIncreaseVal = true;
                    }
                }
                if (t.specificValue_3 == 1)
                {
                    if (MainSocialController.IsTwitterLoggedIn() || Quests.IsTWQuestSkipped())
                    {
                        doIncreaseVal = true;
                    }
                }
                if (doIncreaseVal)
                {
                    t.ValueIncreased();
                }
                else
                {
                    if (!UITaskDialog.isActive)
                    {
                        TaskController.ActivateDialog(t);
                    }
                    else
                    {
                        TaskController.OnSwitchDialogTasksByObj(t);
                    }
                }
            }
            else
            {
                t.ValueIncreased();
            }
            int decorInd = Decorations.GetIndexById(99);// Vkontakte
            // A real login buys decoration 99 when none is owned; the skipped path does not.
            if (!skipped && Decorations.counts[decorInd] == 0)
            {
                GameInfo.BuyDecoration(99);
            }
        }
    }
    #endregion
}
