/*
 * Turns a task's "get it done" click into game guidance, and refreshes the localized header and
 * step text of non-daily tasks. OnUpdateStrings rebuilds the text that TaskInitializer formats
 * when it creates a task, reading the same fields: stationId, baseStationId and decorId.
 * UIOnTaskButtonClicked picks a branch by quest string. A branch may check gold or money first,
 * then open a menu panel, move the camera or show an arrow, set the task's localState and
 * deactivate the dialog. Quests with no branch of their own fall through to
 * Task.OnGetItDoneClicked.
 */
using System;
using UnityEngine;

public class TaskDialogSignals
{
	#region legacy Localize func
	/// <summary>
	/// Short wrapper over Initializer.Localize, used here for the arrow captions.
	/// </summary>
	private static string _(string locId)
	{
		return Initializer.Localize(locId);
	}
	#endregion

	#region OnUpdateStrings
	/// <summary>
	/// Leaves daily tasks untouched. If a station it needs is missing, it returns early and the
	/// previous text stays.
	/// </summary>
	public static void OnUpdateStrings(Task tsk)
	{
		// Each quest rebuilds its text with the same templates as its TaskInitializer factory, so
		// the two must change together.
		if (!tsk.IsDaily)
		{
			if(tsk.quest == "passengerTransport")
			{
				// The header takes the task's own station as {0} and station 2 as {1}, in the same
				// order as GetPassengerTransportTask.
				int stationId = tsk.stationId;
				int stationId2 = 2;
				Station st = AllStationsInfo.getStation(stationId);
				if(st == null)
				{
					return;
				}
				Station st2 = AllStationsInfo.getStation(stationId2);
				if(st2 == null)
				{
					return;
				}
				tsk.HeaderText = string.Format(Initializer.Localize(tsk.quest), st.getName(), st2.getName());
				tsk.stateText[0] = string.Format(Initializer.Localize(tsk.quest + "Tutor_0"), st.getName());
			}

			else if(tsk.quest == "upgradeRoadToSecondLevel")
			{
				int stationId2 = 2;
				Station st2 = AllStationsInfo.getStation(stationId2);
				if(st2 == null)
				{
					return;
				}
				tsk.HeaderText = string.Format(Initializer.Localize(tsk.quest), st2.getName());
			}

			else if (tsk.quest.Contains("connectSpecificStation"))
			{
				int stationId2 = 2;
				Station st2 = AllStationsInfo.getStation(stationId2);
				if(st2 == null)
				{
					return;
				}
				tsk.HeaderText = string.Format(Initializer.Localize(tsk.quest), st2.getName());
			}

			else if (tsk.quest.Contains("buildRoad"))
			{
				// The name comes from baseStationId, not stationId, as in GetBuildRoadTask.
				int baseStationId = tsk.baseStationId;
				Station st = AllStationsInfo.getStation(baseStationId);
				if(st == null)
				{
					return;
				}
				tsk.HeaderText = string.Format(Initializer.Localize(tsk.quest), st.getName());
				tsk.stateText[0] = string.Format(Initializer.Localize(tsk.quest + "Tutor_0"), st.getName());
			}

			else if (tsk.quest == "setDecoration")
			{
				tsk.HeaderText = string.Format(Initializer.Localize(tsk.quest), Decorations.titles[tsk.decorId]);
				tsk.stateText[0] = string.Format(Initializer.Localize(tsk.quest + "Tutor_0"), Decorations.titles[tsk.decorId]);
			}
		}
	}
	#endregion

	#region UIOnTaskButtonClicked
	/// <summary>
	/// Only State 1 triggers anything. The state index is computed first: it is the clicked index,
	/// unless the task forbids free steps and the click differs from LocalStep. For example,
	/// clicking index 2 while LocalStep is 1 with isFreeSteps false acts as index 1.
	/// </summary>
	public static void UIOnTaskButtonClicked(int _stateIndex, Task currentTask, int State, DialogBase dialog)
	{
		int stateIndex = _stateIndex;
		if (stateIndex != currentTask.LocalStep && !currentTask.isFreeSteps)
		{
			stateIndex = currentTask.LocalStep;
		}
		if (State != 1)
		{
			return;
		}
		SoundManagerController.PlaySound(SoundType.onClick);
		currentTask.isGetItDoneClicked = true;
		// Clicking any other task clears the clicked flag of a pending runSpecialContract task.
		if (currentTask.quest != "runSpecialContract" && TaskController.CheckTaskName("runSpecialContract"))
		{
			Task task = TaskController.GetTask("runSpecialContract");
			if (task != null)
			{
				task.isGetItDoneClicked = false;
			}
		}
		if (currentTask.quest == "upgradeRoadToSecondLevel")
		{
			if (currentTask.LocalStep == 0)
			{
				if (MenuPanel.curState != menuStates.Rails || !MenuPanel.IsShowing())
				{
					MenuPanel.Instance.ActivateState("menuRailsBtn");
				}
				// At step 0, localState becomes the corrected index plus one. For example, index 0
				// sets localState to 1.
				currentTask.localState = stateIndex + 1;
			}
			else
			{
				if (MenuPanel.curState != menuStates.Rails || !MenuPanel.IsShowing())
				{
					MenuPanel.Instance.ActivateState("menuRailsBtn");
				}
				// Later steps also move the camera to the same railway that GetUpgradeRoadTask
				// registers as its game action, and show the build buttons there.
				TaskCamera.MoveToRailway("railviews/railview-2-3", false);
				GameInfo.Instance.OnShowBuildButtons("railviews/railview-2-3", true);
			}
			DialogController.SuppressUnload();
			dialog.Deactivate();
		}

		else if (currentTask.quest == "hireScrooge")
		{
			// Gold shortfalls are passed as a double with the flag true. For example, 0.4 gold
			// reports 0.6 missing.
			if (Core.getGold() >= 1.0)
			{
				Station cityToOpen = AllStationsInfo.getStation(2);
				if (cityToOpen != null)
				{
					TaskCamera.MoveToStation(cityToOpen.idOnServer, false);
					// The station dialog and the arrow are set up inside the callback given to
					// CameraController, not directly after the camera call.
					CameraController.SetCameraStoppedCallback(delegate(object obj)
					{
						cityToOpen.ActivateDialog();
						UICityDialog.SetArrowOnScroogeParams();
						ArrowController.ShowArrowOnRes(true);
					}, dialog);
				}
				dialog.Deactivate();
			}
			else
			{
				GameInfo.InformDontHaveMoney(1.0 - Core.getGold(), true);
			}
		}

		else if (currentTask.quest == "upgradeShop" || currentTask.quest == "upgradeDepot")
		{
			// Money shortfalls are cast to int with the flag false. For example, 7500 money
			// reports 2500 missing.
			if (Core.getMoney() >= 10000L)
			{
				Station cityToOpen = AllStationsInfo.getStation(2);
				if (cityToOpen != null)
				{
					TaskCamera.MoveToStation(cityToOpen.idOnServer, false);
					CameraController.SetCameraStoppedCallback(delegate(object obj)
					{
						cityToOpen.ActivateDialog();
						if (currentTask.quest == "upgradeShop")
						{
							UICityDialog.SetArrowOnRightBtnParams();
						}
						else
						{
							if (currentTask.quest == "upgradeDepot")
							{
								UICityDialog.SetArrowOnLeftBtnParams();
							}
						}
						ArrowController.ShowArrowOnRes(true);
					}, dialog);
				}
				dialog.Deactivate();
			}
			else
			{
				GameInfo.InformDontHaveMoney((int)(10000L - Core.getMoney()), false);
			}
		}

		else if (currentTask.quest == "useBoost")
		{
			// A click at LocalStep 0 with at least 5000 money shows the boost-panel arrow, and so
			// does any click at LocalStep 1. A click at LocalStep 0 with less money reports the
			// shortfall instead; for example, 3200 reports 1800. Other steps do nothing.
			if ((Core.getMoney() >= 5000L && currentTask.LocalStep == 0) || currentTask.LocalStep == 1)
			{
				dialog.Deactivate();
				ArrowController.ShowArrowOnSlot(5, _("clickOnTheBoostsPanel"), _("boostsPanel"));
			}
			if (Core.getMoney() < 5000L && currentTask.LocalStep == 0)
			{
				GameInfo.InformDontHaveMoney((int)(5000L - Core.getMoney()), false);
			}
		}

		else if (currentTask.quest == "collectBags")
		{
			dialog.Deactivate();
			// localState records which hint was shown: 0 for the friends-panel slot arrow, 1 for
			// the toolbar arrow when that panel is already open.
			if (MenuPanel.curState != menuStates.Friends || !MenuPanel.IsShowing())
			{
				ArrowController.ShowArrowOnSlot(3, _("clickOnTheFriendsPanel"), _("friendsPanel"));
				currentTask.localState = 0;
			}
			else
			{
				ArrowController.ShowArrowOnToolbar(1, _("clickOnTheBot"), _("toVisitHim"));
				currentTask.localState = 1;
			}
		}

		else if (currentTask.quest == "sendScreenshot")
		{
			DialogController.SuppressUnload();
			dialog.Deactivate();
			GameObject taskcontroller = GameObject.Find("TaskController");
			if (taskcontroller != null)
			{
				// SendMessage with DontRequireReceiver raises no error when no component handles
				// the message. If no object is named TaskController, the dialog is still closed.
				taskcontroller.SendMessage("SendScreenshot", currentTask, SendMessageOptions.DontRequireReceiver);
			}
		}

		else if (currentTask.quest == "rateTheGame")
		{
			Core.internetConnection();
			if (Core.isInternetConnection)
			{
				dialog.Deactivate();
				GameObject taskcontroller2 = GameObject.Find("TaskController");
				if (taskcontroller2 != null)
				{
					taskcontroller2.SendMessage("RedirectToMarket", currentTask, SendMessageOptions.DontRequireReceiver);
				}
			}
			else
			{
				DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("noInternetMsg"), "deta4ca03", Initializer.Localize("noInternetTitle"));
			}
		}

		else if (currentTask.quest == "setDecoration")
		{
			DialogController.SuppressUnload();
			// There are three cases. An unowned decoration the player can afford sets localState 1
			// with a buy arrow. An unowned one they cannot afford reports the gold shortfall. An
			// owned one sets localState 3 with a drag arrow.
			if (Decorations.counts[currentTask.decorId] == 0 && Core.getGold() >= (double)Decorations.votes[currentTask.decorId])
			{
				if (MenuPanel.curState != menuStates.Decorations || !MenuPanel.IsShowing())
				{
					MenuPanel.Instance.ActivateState("menuDecorsBtn");
				}
				currentTask.localState = 1;
				ArrowController.ShowTaskArrowOnToolbarWithOffset(currentTask.decorId, _("clickOnTheDecoration"), _("toBuyIt"), true);
				dialog.Deactivate();
			}
			else
			{
				if (Decorations.counts[currentTask.decorId] == 0 && Core.getGold() < (double)Decorations.votes[currentTask.decorId])
				{
					GameInfo.InformDontHaveMoney((double)Decorations.votes[currentTask.decorId] - Core.getGold(), true);
				}
				else
				{
					if (Decorations.counts[currentTask.decorId] > 0)
					{
						if (MenuPanel.curState != menuStates.Decorations || !MenuPanel.IsShowing())
						{
							MenuPanel.Instance.ActivateState("menuDecorsBtn");
						}
						currentTask.localState = 3;
						ArrowController.ShowTaskArrowOnToolbarWithOffset(currentTask.decorId, _("dragTheDecoration"), _("toTheMap"), true);
						dialog.Deactivate();
					}
				}
			}
		}

		else if (currentTask.quest == "timedTaskChest")
		{
			TaskBtnHandler.Instance.ShowNotificationOnChest(true);
			// The chest flag is set both in the static field and in TaskData, and then saved.
			TaskController.canUseChests = 1;
			TaskData.SetInt("canUseChests", 1);
			DataServerCSHelper.SaveState(UserDataType.taskDataPeace);
			// The timed quest is started manually only when it is neither active nor already at
			// its chest.
			if (!TimeQuest.isActive && !TimeQuest.canTouchSunduk)
			{
				TimeQuest.Instance.ManualStart();
			}
			if (TaskBtnHandler.Instance.LoadChest(1))
			{
				TaskBtnHandler.Instance.FireOnChest();
			}

			DialogController.SuppressUnload();
			dialog.Deactivate();
		}

		else if (currentTask.quest == "runSpecialContract")
		{
			// flag stays true when a train already runs on either railway; trainCost is then 0.
			// Otherwise the possible put cost is compared with money. For example, cost 3000 with
			// 1000 money reports 2000 missing.
			bool flag = true;
			int trainCost = 0;
			Train tr = GameInfo.GetTrainByRailway("railviews/railview-2-4");
			if (tr == null)
			{
				tr = GameInfo.GetTrainByRailway("railviews/railview-4-5");
				if (tr == null)
				{
					trainCost = GameInfo.GetPossibleTrainPutCost();
					if (Core.getMoney() < (double)trainCost)
					{
						flag = false;
					}
				}
			}
			if (flag)
			{
				Station fabricToOpen = AllStationsInfo.getStation(4);
				if (fabricToOpen != null)
				{
					// A working station 4 whose convers_resource equals 12 updates its contract in
					// place. Otherwise localState resets to 0 and the camera moves to station 4,
					// whose dialog opens from the camera callback.
					if (fabricToOpen.isWorking && fabricToOpen.convers_resource == 12)
					{
						fabricToOpen.OnUpdateSpecialContract();
					}
					else
					{
						currentTask.localState = 0;
						if (fabricToOpen != null)
						{
							TaskCamera.MoveToStation(4, false);
							CameraController.SetCameraStoppedCallback(delegate(object obj)
							{
								fabricToOpen.ActivateDialog();
							}, dialog);
						}
					}
				}
				dialog.Deactivate();
			}
			else
			{
				GameInfo.InformDontHaveMoney((int)(trainCost - Core.getMoney()), false);
			}
		}

		else if (currentTask.quest == "improveFabric")
		{
			// Opens the most improved fabric or city found by GameInfo, not the task's stationId,
			// with no camera move.
			Station fabricToOpen = GameInfo.GetFabricMostImproved();
			if (fabricToOpen != null)
			{
				fabricToOpen.ActivateDialog();
			}
		}

		else if (currentTask.quest == "improveCity")
		{
			Station cityToOpen = GameInfo.GetCityMostImproved();
			if (cityToOpen != null)
			{
				cityToOpen.ActivateDialog();
			}
		}

		else if (currentTask.DailyId == "fillProfileQuest")
		{
			DialogController.SuppressUnload();
			dialog.Deactivate();
			// This branch and the sale-spring branch use the raw _stateIndex, not the corrected
			// index. An index other than 0 or 1 shows no arrow, but the profile dialog still
			// opens.
			if (_stateIndex == 0)
			{
				UIProfileDialog.SetArrowOnName(_("fillProfileArrowNameText"), string.Empty);
			}
			else {
				if (_stateIndex == 1)
				{
					UIProfileDialog.SetArrowOnAvatar(_("fillProfileArrowAvatarText"), string.Empty);
				}
			}
			DialogController.ShowProfileDialog();
			if (DialogController.TopDialog() != null)
			{
				// The custom arrow flag goes on whichever dialog is on top after
				// ShowProfileDialog.
				DialogController.TopDialog().SetCustomArrow(true);
			}
		}
		else if (Core.IsSaleSpring(currentTask.quest))
		{
			if(_stateIndex == 0)
			{
				// Step 0 guides to decorId and step 1 to decorId_2, as set by GetSpringActionTask.
				// A count of zero shows the buy hint; any other count shows the drag hint.
				int decorId = currentTask.decorId;
				if (MenuPanel.curState != menuStates.Decorations || !MenuPanel.IsShowing())
				{
					MenuPanel.Instance.ActivateState("menuDecorsBtn");
				}
				if (Decorations.counts[decorId] == 0)
				{
					ArrowController.ShowTaskArrowOnToolbarWithOffset(decorId, _("clickOnTheDecoration"), _("toBuyIt"), true);
				}
				else
				{
					ArrowController.ShowTaskArrowOnToolbarWithOffset(decorId, _("dragTheDecoration"), _("toTheMap"), true);
				}
			}
			else if(_stateIndex == 1)
			{
				int decorId_2 = currentTask.decorId_2;
				if (MenuPanel.curState != menuStates.Decorations || !MenuPanel.IsShowing())
				{
					MenuPanel.Instance.ActivateState("menuDecorsBtn");
				}
				if (Decorations.counts[decorId_2] == 0)
				{
					ArrowController.ShowTaskArrowOnToolbarWithOffset(decorId_2, _("clickOnTheDecoration"), _("toBuyIt"), true);
				}
				else
				{
					ArrowController.ShowTaskArrowOnToolbarWithOffset(decorId_2, _("dragTheDecoration"), _("toTheMap"), true);
				}
			}
			dialog.Deactivate();
		}
		else
		{
			// Every quest without its own branch delegates here with the corrected index.
			currentTask.OnGetItDoneClicked(stateIndex);
			dialog.Deactivate();
		}
	}
	#endregion
}
