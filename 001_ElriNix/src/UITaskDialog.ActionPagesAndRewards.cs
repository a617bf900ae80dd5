/*
 * Draws the pages of the task dialog and handles their button clicks. The pages are two holiday
 * sale action pages, a reward strip with an optional paid skip button, and the per-state panels of
 * a task. Click handlers close the dialog and send the player to the decorations menu, the money
 * dialog, or a train or decoration selection on the map. Layout comes from panelStartX, panelWidth
 * and the current task's stateNum. The draw methods can run again and again, so each texture is
 * loaded only while its field is still null. Button callbacks act only when scale equals
 * scaleNorm.
 */
using System;
using UnityEngine;

public partial class UITaskDialog : UIDialog
{
	/// <summary>
	/// Draws the hot dog day page: the girl picture, the quest text, a tutorial row with a bird
	/// icon, two buttons and a loot counter. The first button leads to decoration 96 and the second
	/// to the money dialog. PanelY starts at 175 and grows by 15 after the tutorial row. So the
	/// reward label sits at 175 + 15 + 117 = 307 and the decoration panel starts at 310.
	/// </summary>
	void DrawHotDogDayAction()
    {
        float PanelY = 175;
		
		// ActionLoot is shared with DrawIndependentDayAction and DrawRewardInfo, so a texture
		// already loaded by another page is kept here.
		if(ActionLoot == null)
			ActionLoot = Core.loadTexture("GUI/task/ActHotDog/HotDog");

         // GirlDone is used without a null check, so it must be loaded before this page is drawn;
         // it is shown at 90% of its size.
         GUIDrawTexture(new Rect( 20,  47, (GirlDone.width  * 0.9f), (GirlDone.height * 0.9f)), GirlDone, -2);		
		
        DrawBackPanel(new Rect(panelStartX, 60, panelWidth, 455));
         GUILabel(new Rect(panelStartX + 40, 65, panelWidth * 0.9f, 105), Initializer.Localize(currentTask.quest));

        UITexture bird = UILoadTexture("GUI/task/bird");
		DrawBackPanel(new Rect(panelStartX, PanelY, panelWidth, 115)); 
        // Tutorial keys are the quest key plus a suffix, so a quest "X" reads "XTutor_0" here and
        // "XTutor_1" and "XTutor_2" on the buttons.
        GUILabel(new Rect(panelStartX + panelWidth * 0.35f, PanelY + 30, 280, 60), Initializer.Localize(currentTask.quest + "Tutor_0"));
        // Only the x of Pnameoper is read, which puts the bird at panelStartX + 30.
        Rect Pnameoper = new Rect(panelStartX + 10, PanelY + 1, 115, 115);
        GUIDrawTexture(new Rect(Pnameoper.x + 20, PanelY + 32, bird.width, bird.height), bird);

        PanelY += 15;
        
        GUILabel(new Rect(panelStartX + panelWidth * 0.5f + 18, PanelY + 117, 50, 50), RewardText);
        
		DrawBackPanel(new Rect(panelStartX, PanelY + 120, panelWidth, 115)); 
        {
			// Same decoration id 96 that the parameterless OnGoToDecors opens, so the picture
			// matches where the button leads.
			int index = Decorations.GetIndexById(96);
			DrawDecoration(new Rect(panelStartX + 30, PanelY + 135, 0, 0), index, 0.6f, 0.6f, true);	
			
			
			// DrawButton only paints the gold background and caption. The GUIButton with empty
			// text laid over the same rect is what takes the click.
			Rect buttonRegular1 = new Rect(panelStartX + panelWidth * 0.37f, PanelY + 160, 250, 65);
			DrawButton(buttonRegular1, _(currentTask.quest + "Tutor_1"));    
			
            GUIButton(buttonRegular1, string.Empty, () =>
            {
                // Clicks are ignored unless scale equals scaleNorm.
                if (this.scale == this.scaleNorm)
                    OnGoToDecors();
            });
        }
        {
			Rect buttonRegular1 = new Rect(panelStartX + panelWidth * 0.37f, PanelY + 245, 250, 65);
			
			DrawButton(buttonRegular1, _(currentTask.quest + "Tutor_2"));    
		
            GUIButton(buttonRegular1, string.Empty, () =>
            {
                if (this.scale == scaleNorm)
                    OnGoToDiscounts();
            });
        }
        // The counter compares Core.getAdditionalLoot() with a fixed 50, so 12 collected shows as
        // "12/50".
        GUILabel(new Rect(panelStartX + 25, PanelY + 250, 50, 40), Core.getAdditionalLoot() + "/" + 50);
        GUIDrawTexture(new Rect(panelStartX + 90, PanelY + 253, ActionLoot.width * 0.7f, ActionLoot.height * 0.7f), ActionLoot);
    }

    /// <summary>
    /// Draws the Independence Day page with the same layout as the hot dog page, but with fixed
    /// localization keys and a bandit avatar in place of the bird. The decoration picture comes
    /// from currentTask.decorId, while the button passes the fixed id 94 to OnGoToDecors. The loot
    /// counter reads the "loot1" key.
    /// </summary>
    void DrawIndependentDayAction()
    {
        // The title is set on each draw, replacing whatever the dialog showed before.
        title = _("IndependentDaySale_Title");
		
		if(BanditTexture == null)
			BanditTexture = Core.loadTexture("GUI/Bandits/bandit_avatar");
			
		if(ActionLoot == null)
			ActionLoot = Core.loadTexture("GUI/task/ActionIndependenceDay/Firework");

		if(GirlIndependens == null)
			GirlIndependens = Core.loadTexture("GUI/task/ActionIndependenceDay/GirlFlag");

		// GirlIndependens is drawn only if its load succeeded; BanditTexture at the avatar line
		// has no such guard.
		if(GirlIndependens != null)
			GUIDrawTexture(new Rect(-55, 17,GirlIndependens.width, GirlIndependens.height), GirlIndependens);

		DrawBackPanel(new Rect(panelStartX, 60, panelWidth, 455));
         GUILabel(new Rect(panelStartX + 40, 65, panelWidth * 0.9f, 105), Initializer.Localize("IndependentDaySale"));
		 
		// temp does the job of PanelY on the other page: 175 for the tutorial row, then 190 for
		// the rows below.
		float temp = 175;
		DrawBackPanel(new Rect(panelStartX, temp, panelWidth, 115)); 
        GUILabel(new Rect(panelStartX + panelWidth * 0.35f, temp + 30, 280, 60), Initializer.Localize("IndependentDaySaleTutor_0"));
        Rect Pnameoper = new Rect(panelStartX + 10, temp + 1, 115, 115);
        GUIDrawTexture(new Rect(Pnameoper.x + 8, temp - 20, BanditTexture.width, BanditTexture.height), BanditTexture);
        temp += 15;
        
        GUILabel(new Rect(panelStartX + panelWidth * 0.5f + 18, temp + 117, 50, 50), RewardText);
        
		DrawBackPanel(new Rect(panelStartX, temp + 120, panelWidth, 115)); 
        {
			DrawDecoration(new Rect(panelStartX + 30, temp + 135, 0, 0), currentTask.decorId, 0.6f, 0.6f, true);	
			
			
			Rect buttonRegular1 = new Rect(panelStartX + panelWidth * 0.37f, temp + 160, 250, 65);
			DrawButton(buttonRegular1, _("IndependentDaySaleTutor_1"));    
			
            GUIButton(buttonRegular1, string.Empty, () =>
            {
                if (this.scale == this.scaleNorm)
                    OnGoToDecors(94);
            });
        }
        {
			Rect buttonRegular1 = new Rect(panelStartX + panelWidth * 0.37f, temp + 245, 250, 65);
			
			DrawButton(buttonRegular1, _("IndependentDaySaleTutor_2"));    
		
            GUIButton(buttonRegular1, string.Empty, () =>
            {
                if (this.scale == scaleNorm)
                    OnGoToDiscounts();
            });
        }
        
        GUILabel(new Rect(panelStartX + 25, temp + 250, 50, 40), Core.getAdditionalLoot("loot1") + "/50");
        // The firework icon is skipped if no texture could be loaded.
        if (ActionLoot != null)
            GUIDrawTexture(new Rect(panelStartX + 82, temp + 250, ActionLoot.width * 0.7f, ActionLoot.height * 0.7f), ActionLoot);
    }

    /// <summary>
    /// Default target for the decoration buttons is decoration id 96.
    /// </summary>
    void OnGoToDecors()
    {
        OnGoToDecors(96);
    }
    /// <summary>
    /// Closes this dialog and opens the decorations menu. It keeps the dialog from being unloaded,
    /// then points an arrow at the decoration's toolbar slot. The arrow text depends on whether the
    /// player already owns one.
    /// </summary>
    void OnGoToDecors(uint idDecor)
    {
        Deactivate();
        // The menu state is activated only if it is not already both in Decorations and showing,
        // so an open decorations menu is left as it is.
        if (!(MenuPanel.curState == menuStates.Decorations && MenuPanel.IsShowing()))
            MenuPanel.Instance.ActivateState("menuDecorsBtn");
        DialogController.SuppressUnload();
        int ind = Decorations.GetIndexById(idDecor);
        // A count of zero means nothing to place, so the arrow says to click the item to buy it;
        // any other count says to drag it onto the map.
        if (Decorations.counts[ind] == 0)
            ArrowController.ShowTaskArrowOnToolbarWithOffset(ind, _("clickOnTheDecoration"), _("toBuyIt"), true);
        else
            ArrowController.ShowTaskArrowOnToolbarWithOffset(ind, _("dragTheDecoration"), _("toTheMap"), true);
    }

    /// <summary>
    /// Switches the task dialog to the "customSellSpecResource" task if QuestCreator has it; if
    /// not, it just closes the dialog.
    /// </summary>
    void OnGoToTasks()
    {
        SoundManagerController.PlaySound(SoundType.onClick);
        Task _task = QuestCreator.GetTaskById("customSellSpecResource");
        if (_task != null)
            TaskController.OnSwitchDialogTasksByObj(_task);
        else
            Deactivate();
    }

    void OnGoToDiscounts()
    {
        SoundManagerController.PlaySound(SoundType.onClick);
        // The dialog is closed before the money dialog is shown, so the two are never open
        // together from this path.
        Deactivate();
        DialogController.ShowMoneyDialog();
    }

    /// <summary>
    /// Acts only for the "FoolsDaySale" quest. It reads the current train count for specificValue
    /// and the decoration count for decorId, then compares them with _prevTrainCount and
    /// _prevDecorCount. If either grew, it points the custom arrow at the matching row; when both
    /// grew, the decoration arrow wins because it is set last. If neither grew, the dialog is
    /// rebuilt.
    /// </summary>
    public override void onPopUp()
    {
        if (currentTask.quest == "FoolsDaySale")
        {
            int _trCount = GameInfo.GetTrainCountById(currentTask.specificValue);
            int _dcCount = Decorations.counts[currentTask.decorId];
            bool curState = false;

            if (_trCount > _prevTrainCount)
            {
                SetCustomArrowParameters(new Vector2(panelStartX + 30, 284), _("TutorSetTrain"), string.Empty, 180);
                SetCustomArrow(true);
                curState = true;
            }
            if (_dcCount > _prevDecorCount)
            {
                SetCustomArrowParameters(new Vector2(panelStartX + 30, 213), _("TutorSetDecor"), string.Empty, 0);
                SetCustomArrow(true);
                curState = true;
            }

            // With no new train or decoration, Destruct then Construct rebuilds the dialog's
            // content from scratch.
            if (!curState)
            {
                Destruct();
                Construct();
            }

            // The label lists may be null when the dialog has not built them. Each label shows an
            // "x" plus the count, so 3 trains gives "x3".
            if (trainCountLabels != null)
                foreach (UITextInstance txt in trainCountLabels)
                    txt.text = "x" + _trCount;
            if (decorCountLabels != null)
                foreach (UITextInstance txt in decorCountLabels)
                    txt.text = "x" + _dcCount;
        }
    }

    void OnGetHoods(int cost)
    {
        SoundManagerController.PlaySound(SoundType.onClick);
        // Hides the custom arrow on a click; the cost argument is not read.
        SetCustomArrow(false);
    }

    void DrawButton(Rect btnRect, string strId)
    {
        DrawButton(btnRect, strId, 0f);
    }
    
    /// <summary>
    /// Paints a gold button with a caption raised 1 px and shifted right by textXOffset. No click
    /// is handled here, so callers must add a GUIButton over the same rect.
    /// </summary>
    void DrawButton(Rect btnRect, string strId, float textXOffset)
    {
        GUIDrawTexture(btnRect, btnGold1);
        DrawColoredLabel(new Rect(btnRect.x + textXOffset, btnRect.y - 1, btnRect.width, btnRect.height), strId);
    }


    void OnBuyItem(int id)
    {
        // Hides the custom arrow and plays a click; the id is not read.
        SetCustomArrow(false);
        SoundManagerController.PlaySound(SoundType.onClick);
    }
    /// <summary>
    /// With at least one decoration at this index, it closes the dialog and asks the TaskController
    /// object to select it. DontRequireReceiver means a missing handler or receiver raises no
    /// error. With none owned, it falls back to OnBuyItem, which only hides the arrow.
    /// </summary>
    void OnSetDecor(int index)
    {
        int cnt = Decorations.counts[index];
        if (cnt > 0)
        {
            Deactivate();
            GameObject go = GameObject.Find("TaskController");
            if (go != null)
                go.SendMessage("SelectDecor", index, SendMessageOptions.DontRequireReceiver);
        }
        else
            OnBuyItem(1);
    }

    /// <summary>
    /// Same flow as OnSetDecor but for trains: the count comes from GameInfo by id, and the message
    /// sent is "SelectTrain".
    /// </summary>
    void OnSetTrain(int id)
    {
        int cnt = GameInfo.GetTrainCountById(id);
        if (cnt > 0)
        {
            Deactivate();
            GameObject go = GameObject.Find("TaskController");
            if (go != null)
                go.SendMessage("SelectTrain", id, SendMessageOptions.DontRequireReceiver);
        }
        else
            OnBuyItem(0);
    }

    /// <summary>
    /// Charges the gold first and stops if Core.addGold reports failure, so nothing is skipped
    /// unpaid. It then applies the skipper of each state from LocalStep up to stateNum - 1. For
    /// example, LocalStep 1 with stateNum 3 skips states 1 and 2. States whose SkipOnState returns
    /// null are passed over.
    /// </summary>
    void OnQuestSkipper(int cost)
    {
        // списываем монеты
        if (!Core.addGold(-cost, 2406, true))
            return;

        for (int stateIndex = currentTask.LocalStep; stateIndex < currentTask.stateNum; stateIndex++)
        {
            QuestSkipper skipper = currentTask.SkipOnState(stateIndex);
            if (skipper != null)
                skipper.Skip(currentTask);
        }
    }

#region цикл задачи
    /// <summary>
    /// Draws the reward strip under the task panels: an optional paid skip button, a coins amount
    /// and an experience amount. For the daily ids in abbleForCustomCoordinates it also draws an
    /// action loot column. Those ids also shift the row 150 px left and hide the RewardText
    /// caption.
    /// </summary>
    void DrawRewardInfo()
    {
		bool abbleForCustomCoordinates = currentTask.DailyId == "old_GiftMoveQuest" || 
										 currentTask.DailyId == "PromoActionSellSpecialResource" ||
										 currentTask.DailyId == "ArtistsMoveQuest" ||
										 currentTask.DailyId == "GroundhogDayQuest" ||
										 currentTask.DailyId == "ValentineMoveManQuest" ||
										 currentTask.DailyId == "ValentineMoveWomanQuest" ||
										 currentTask.DailyId == "PromoActionSellResource" ||
										 currentTask.DailyId == "VictoryQuest";
										 
        // Base y is 430. It becomes 447 for two states and 482 for four; one or three states keep
        // 430.
        float PanelY = 430 + (currentTask.stateNum == 2 ? 17 : 0) + (currentTask.stateNum == 4 ? 52 : 0);

        bool needSkipper = false;
        QuestSkipper skipper = currentTask.GetLastSkipper();
        // The skip button appears only while a last skipper exists and the task is neither done
        // nor finished. currentValToComplete must also not be -1.
        if (skipper != null && !currentTask.IsDone() && !currentTask.isFinished() && currentTask.currentValToComplete != -1)
        {
            needSkipper = true;

            // Outside English the button is 75 px wider and 37 px further left, so its width is
            // 195 in English and 270 elsewhere.
            bool isEng = Initializer.locale == "en";
            // The button sits 35 px below PanelY for two states and 40 px below otherwise.
            float distY = currentTask.stateNum == 2 ? 35 : 40;
            // рисуем плашку пропуска задания
            int cost = currentTask.GetFullSkipperCost();
            Rect rect2 = new Rect(panelStartX + panelWidth * 0.7f - 204 - (isEng ? 0 : 37), PanelY + distY, 195 + (isEng ? 0 : 75), 35);
            // cost is captured when the button is drawn, so a click charges the value shown at
            // that draw.
            UIZoomButton btn = (UIZoomButton)GUIButton(rect2, btnGold1, () =>
            {
                OnQuestSkipper(cost);
            });
            btn.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);

            DrawColoredLabel(new Rect(rect2.x + 20 - (isEng && skipper.Type != SkipType.Skip ? 5 : 0),
                                      rect2.y + 2 - (isEng ? 4 : 3) + (isEng && skipper.Type == SkipType.Skip ? 2 : 1),
                                      (rect.width * 1.45f), 37),
                             skipper.Text, TextAnchor.MiddleLeft);
            // The shown price is cost times Core.deflatio, truncated to an int; cost 10 with
            // deflatio 1.5 shows "15".
            DrawColoredLabel(new Rect(rect2.x + 100 + (isEng ? 0 : 75), rect2.y - 3 - (isEng ? -2 : -1), 40, 37), ((int)(cost * Core.deflatio)).ToString(),
                             TextAnchor.MiddleRight);
            GUIDrawTexture(new Rect(rect2.x + rect2.width * 0.75f + (isEng ? 0 : 14), rect2.y - 5, coinsGold.width, coinsGold.height),
                                    skipper.IsGold ? coinsGold : coinsSilver);
        }

        // The reward row moves up 20 px when the skip button is drawn, for example from 447 to 427
        // for two states.
        PanelY -= needSkipper ? 20 : 0;

        // With no coins and no experience, only the skip button, if any, is drawn.
        if (CoinsReward == 0 && ExpReward == 0)
            return;

        // Background size by state count: two gives y 417 with height 105 and four gives y 485
        // with height 43. One gives y 400 with height 110, and any other count gives y 415 with
        // height 78.
        if (currentTask.stateNum == 2)
            DrawBackPanel(new Rect(panelStartX, 417f, panelWidth, 105));
        else if (currentTask.stateNum == 4)
            DrawBackPanel(new Rect(panelStartX, 485f, panelWidth, 43));
        else
            DrawBackPanel(new Rect(panelStartX, 415f - (currentTask.stateNum == 1 ? 15 : 0), panelWidth, currentTask.stateNum == 1 ? 110 : 78));

        // startX is panelStartX + 20, minus 150 for the custom ids. CharacterMoveQuest and
        // SellExpressResources then take 40 px more.
        float startX = panelStartX + 20 + (abbleForCustomCoordinates ? -150 : 0);
		
		if(currentTask.DailyId == "CharacterMoveQuest" || currentTask.DailyId == "SellExpressResources")
			startX-=40;
			
		if(!abbleForCustomCoordinates && 
			currentTask.DailyId != "CharacterMoveQuest" &&
			currentTask.DailyId != "SellExpressResources")
			GUILabel(new Rect(startX, PanelY, 100, 50), RewardText);
        {
            // Coins are drawn at startX + 120 with their icon 115 px further right. Experience is
            // drawn at startX + 320 with its star 110 px further right.
            Rect labelRect = new Rect(startX + 120, PanelY, 100, 50);
            Rect iconRect = new Rect(labelRect.x + 105 + 10, labelRect.y + 5, coinsSilver.width, coinsSilver.height);

			Rect labelRect2 = new Rect(startX + 320, PanelY, 100, 50);
            Rect iconRect2 = new Rect(labelRect2.x + 100 + 10, labelRect2.y + 3, expStarLocal.width, expStarLocal.height);
            
            UITextStyle alignRight = new UITextStyle(labelStyle);
            alignRight.alignment = TextAnchor.MiddleRight;
            
            // "rateTheGame" shows a fixed "+ 5" in gold, and only when DataServerCS.useRateReward
            // is set. Every other quest shows CoinsReward in silver.
            if (currentTask.quest == "rateTheGame")
            {
                if (DataServerCS.useRateReward)
                {
                    GUILabel(labelRect, "+ " + (5).ToString(), alignRight);
                    GUIDrawTexture(iconRect, coinsGold);
                }
            }
            else
            {
                GUILabel(labelRect, "+ " + CoinsReward.ToString(), alignRight);
                GUIDrawTexture(iconRect, coinsSilver);
            }
            
            GUILabel(labelRect2, "+ " + ExpReward.ToString(), alignRight);
            GUIDrawTexture(iconRect2, expStarLocal);
            
            // Custom ids get a third column: "+ N" at startX + 480 and a loot icon at startX +
            // 600. Which loot texture is used depends on objName_2.
            if (abbleForCustomCoordinates)
            {
				TryLoadAddLootTextures();
				ESDebug.Log("!!!!!!!!!!!!!!!!!!!!!! " + currentTask.quest);
                if (currentTask.DailyId == "ArtistsMoveQuest"){
					// For ArtistsMoveQuest the amount is drawn only when objName_2 is set. It
					// comes from TaskData "ArtistsMoveQuestRewardLoot" when that is non-empty, and
					// is "+ 1" otherwise.
					if(!string.IsNullOrEmpty(currentTask.objName_2)){
						if(TaskData.GetString("ArtistsMoveQuestRewardLoot") != null && TaskData.GetString("ArtistsMoveQuestRewardLoot") != "" && currentTask.DailyId == "ArtistsMoveQuest") 
							GUILabel(new Rect(startX + 480, PanelY, 100, 50), "+ " + TaskData.GetString("ArtistsMoveQuestRewardLoot"), alignRight); 
					    else GUILabel(new Rect(startX + 480, PanelY, 100, 50), "+ 1", alignRight);
					}
                    if (currentTask.objName_2 == "loot1")
                    {
                       if (ActionLoot != null)
                        GUIDrawTexture(new Rect(startX + 600, PanelY + 4, ActionLoot.width * 0.7f, ActionLoot.height * 0.7f), ActionLoot);
                    }
                    else if (currentTask.objName_2 == "loot2")
                    {
                        if (ActionLoot_2 != null)
                            GUIDrawTexture(new Rect(startX + 600, PanelY + 4, ActionLoot_2.width * 0.7f, ActionLoot_2.height * 0.7f), ActionLoot_2);
                    }
                }
                else
                {
                    // The other custom ids always show "+ 1".
                    GUILabel(new Rect(startX + 480, PanelY, 100, 50), "+ 1", alignRight);
                    if (currentTask.objName_2 == "loot1")
                    {
                        if (ActionLoot != null)
                            GUIDrawTexture(new Rect(startX + 600, PanelY + 4, ActionLoot.width * 0.7f, ActionLoot.height * 0.7f), ActionLoot);
                    }
                    else if (currentTask.objName_2 == "loot2")
                    {
                        if (ActionLoot_2 != null)
                            GUIDrawTexture(new Rect(startX + 600, PanelY + 4, ActionLoot_2.width * 0.7f, ActionLoot_2.height * 0.7f), ActionLoot_2);
                    }
                }
            }
        }
        
        // A second icon pass for custom ids is keyed on objName instead of objName_2.
        // old_GiftMoveQuest and GroundhogDayQuest always get ActionLoot here.
        if (abbleForCustomCoordinates)
        {
            if (currentTask.objName == "loot1" ||currentTask.DailyId == "old_GiftMoveQuest" || currentTask.DailyId == "GroundhogDayQuest")
            {
               if (ActionLoot != null)
                GUIDrawTexture(new Rect(startX + 600, PanelY + 1, ActionLoot.width * 0.7f, ActionLoot.height * 0.7f), ActionLoot);
            }
            else if (currentTask.objName == "loot2")
            {
                if (ActionLoot_2 != null)
                    GUIDrawTexture(new Rect(startX + 600, PanelY + 4, ActionLoot_2.width * 0.7f, ActionLoot_2.height * 0.7f), ActionLoot_2);
            }
            else if (currentTask.objName == "loot3")
            {
                // The loot3 icon is drawn at 80% size, while the other loot icons use 70%.
                if (ActionLoot_3 != null && ActionLoot_3 != null)
                    GUIDrawTexture(new Rect(startX + 600, PanelY + 4, ActionLoot_3.width * 0.8f, ActionLoot_3.height * 0.8f), ActionLoot_3);
            }
        }
    }
	
    /// <summary>
    /// The state count picks how many background pairs to draw and which button size to use. Each
    /// state n has a pair, rectState_n and rectStatePanel_n, and counts outside 1 to 4 draw
    /// nothing. Backgrounds go first, then the state look, then the buttons on top. For BlackFriday
    /// the first state panel has no background.
    /// </summary>
    private void DrawTaskPanels()
    {
        if (currentTask.stateNum == 1)
        {
            DrawBackPanel(rectState_1);
			
			if(!(currentTask.DailyId == "BlackFriday")){
				DrawBackPanel(rectStatePanel_1);
			}
            SetTaskLookStateNumOne();
            DrawBigStateButton(0, rectStatePanel_1);
        }
        else if (currentTask.stateNum == 2)
        {
            DrawBackPanel(rectState_1);
            DrawBackPanel(rectStatePanel_1);
            DrawBackPanel(rectState_2);
            DrawBackPanel(rectStatePanel_2);
            SetTaskLookStateNumTwo();
            DrawMediumStateButton(0, rectStatePanel_1);
            DrawMediumStateButton(1, rectStatePanel_2);
        }
        else if (currentTask.stateNum == 3)
        {
            DrawBackPanel(rectState_1);
            DrawBackPanel(rectStatePanel_1);
            DrawBackPanel(rectState_2);
            DrawBackPanel(rectStatePanel_2);
            DrawBackPanel(rectState_3);
            DrawBackPanel(rectStatePanel_3);
            SetTaskLookStateNumThree();
            DrawSmallStateButton(0, rectStatePanel_1);
            DrawSmallStateButton(1, rectStatePanel_2);
            DrawSmallStateButton(2, rectStatePanel_3);
        }
        else if (currentTask.stateNum == 4)
        {
            DrawBackPanel(rectState_1);
            DrawBackPanel(rectStatePanel_1);
            DrawBackPanel(rectState_2);
            DrawBackPanel(rectStatePanel_2);
            DrawBackPanel(rectState_3);
            DrawBackPanel(rectStatePanel_3);
            DrawBackPanel(rectState_4);
            DrawBackPanel(rectStatePanel_4);
            SetTaskLookStateNumFour();
            DrawVerySmallStateButton(0, rectStatePanel_1);
            DrawVerySmallStateButton(1, rectStatePanel_2);
            DrawVerySmallStateButton(2, rectStatePanel_3);
            DrawVerySmallStateButton(3, rectStatePanel_4);
        }
    }

    /// <summary>
    /// Draws the picture and caption of a one-state task. Branches are tried in order: station,
    /// resource, then composition (station, arrow, resource). Next come special contract,
    /// decoration, the chest quest, unlockRails, and then several picture variants. The first
    /// branch that matches wins.
    /// </summary>
    private void SetTaskLookStateNumOne()
    {
        // Valentine and Victory ids are kept out of the station picture, so they reach the later
        // branches even with a station set.
        if (currentTask.stateIndexToRenderStation == 0 &&
            currentTask.stationId != -1 &&
            currentTask.DailyId != "ValentineMoveManQuest" &&
            currentTask.DailyId != "ValentineMoveWomanQuest" &&
            currentTask.DailyId != "VictoryQuest")
        {
            Station st = AllStationsInfo.getStation(currentTask.stationId);
            if (st != null)
            {
                GUIDrawTexture(new Rect(renderTaskTextureRect.x - 44, renderTaskTextureRect.y - 54, panel.width * 0.6f, panel.height * 0.6f), panel);
                // City stations are nudged 8 px right inside the frame.
                RenderStation(st, new Vector2(renderTaskTextureRect.x + 17 + (st.isCity ? 8 : 0), renderTaskTextureRect.y + 4), new Vector2(panel.width * 0.5f, panel.height * 0.5f));
            }
        }
        else if ((currentTask.stateIndexToRenderResource == 0 && currentTask.specificValue != -1) || currentTask.DailyId == "customSellSpecResource")
            DrawResourceInRect(renderTaskTextureRect);
        else if (currentTask.stateIndexToRenderComposition == 0)
        {
            Station st = AllStationsInfo.getStation(currentTask.stationId);
            if (st != null)
            {
                GUIDrawTexture(new Rect(renderTaskTextureRect.x - 44, renderTaskTextureRect.y - 54, panel.width * 0.6f, panel.height * 0.6f), panel);
                RenderStation(st, new Vector2(renderTaskTextureRect.x + 17, renderTaskTextureRect.y + 4), new Vector2(panel.width * 0.5f, panel.height * 0.5f));
                // The arrow is centred on the first state panel, 10 px up, with the resource drawn
                // 250 px right of the second texture rect.
                DrawArrowInRect(new Vector2(renderTaskTextureRect_2.x + 165f, rectStatePanel_1.y + rectStatePanel_1.height * 0.5f - (Arrow.width * 1.5f) * 0.5f - 10));
                DrawResourceInRect(new Rect(renderTaskTextureRect_2.x + 250, renderTaskTextureRect_2.y + 4, renderTaskTextureRect_2.width, renderTaskTextureRect_2.height));
            }
        }
        else if (currentTask.stateIndexToRenderSpecialContract == 0)
        {
            Station st = AllStationsInfo.getStation(currentTask.stationId);
            if (st != null)
            {
                GUIDrawTexture(new Rect(renderTaskTextureRect.x - 51 + panel.width * 0.05f, renderTaskTextureRect.y - 54 + panel.height * 0.05f, panel.width * 0.5f, panel.height * 0.5f), panel);
                RenderStation(st, new Vector2(renderTaskTextureRect.x + 17, renderTaskTextureRect.y + 4), new Vector2(panel.width * 0.4f, panel.height * 0.4f));
            }

            DrawArrowInRect(new Vector2(renderTaskTextureRect_2.x + 110f, rectStatePanel_1.y + rectStatePanel_1.height * 0.5f - (Arrow.width * 1.2f) * 0.5f - 5), 1.2f, 1.2f);
            // The contract row shows the resource with id specificValue - 1 before the task's own
            // resource; specificValue 5 draws id 4 first.
            DrawResourceInRectByID(currentTask.specificValue - 1, new Rect(renderTaskTextureRect_2.x + 140, renderTaskTextureRect_2.y + 6, renderTaskTextureRect_2.width, renderTaskTextureRect_2.height), 0.8f, 0.8f);
            DrawArrowInRect(new Vector2(renderTaskTextureRect_2.x + 242f, rectStatePanel_1.y + rectStatePanel_1.height * 0.5f - (Arrow.width * 1.2f) * 0.5f - 5), 1.2f, 1.2f);
            DrawResourceInRect(new Rect(renderTaskTextureRect_2.x + 272, renderTaskTextureRect_2.y + 6, renderTaskTextureRect_2.width, renderTaskTextureRect_2.height), 0.8f, 0.8f);
        }
        else if (currentTask.stateIndexToRenderDecoration == 0)
            DrawDecoration(renderTaskTextureRect, currentTask.decorId, 0.6f, 0.6f, false);
		else if(currentTask.quest == "timedTaskChest"){
			// The chest quest lays out three pictures at x, x + 130 and x + 260, with a scaled
			// arrow between each pair.
			GUIDrawTexture(new Rect(renderTaskTextureRect.x, renderTaskTextureRect.y, TaskPic.width, TaskPic.height), TaskPic);
			DrawArrowInRect(new Vector2(renderTaskTextureRect.x + TaskPic.width + 30f - (Arrow.width * 1.2f) * 0.5f, renderTaskTextureRect.y + (Arrow.height * 1.2f) * 0.5f - 5), 1.2f, 1.2f);
			GUIDrawTexture(new Rect(renderTaskTextureRect.x + 130, renderTaskTextureRect.y, TaskPic_2.width, TaskPic_2.height), TaskPic_2);
			DrawArrowInRect(new Vector2(renderTaskTextureRect.x + TaskPic_2.width + 160f - (Arrow.width * 1.2f) * 0.5f + 2, renderTaskTextureRect.y + (Arrow.height * 1.2f) * 0.5f - 5), 1.2f, 1.2f);
			GUIDrawTexture(new Rect(renderTaskTextureRect.x + 260, renderTaskTextureRect.y, TaskPic_3.width, TaskPic_3.height), TaskPic_3);
		}
        else if (currentTask.IsDaily && currentTask.DailyId == "unlockRails"){
        	Rect r = new Rect(renderTaskTextureRect.x - 20, renderTaskTextureRect.y - 20, renderTaskTextureRect.width * 1.3f, renderTaskTextureRect.height * 1.8f);
            GUIDrawTexture(r, panel);
        	GUIDrawTexture(new Rect(renderTaskTextureRect.x - 6, renderTaskTextureRect.y + 3, renderTaskTextureRect.width, renderTaskTextureRect.height), TaskPic);		
        }
        else
        {
            // Train dailies use a fixed 140 by 140 frame at y 216 with a rail strip under the
            // train picture.
            if (currentTask.IsDaily &&(currentTask.DailyId == "unlockTrain" || currentTask.DailyId == "buyTrainsQuest"))
            {	
            	Rect r = new Rect(renderTaskTextureRect.x - 5, 216, 140, 140);
            	GUIDrawTexture(r, panel);
            	GUIDrawTexture(new Rect(r.x + 5, r.y - 7, r.width * 0.93f, r.height), panelRail);
                GUIDrawTexture(new Rect(r.x, renderTaskTextureRect.y + 1, renderTaskTextureRect.width, renderTaskTextureRect.height), TaskPic);
            }
            else if (currentTask.quest == "sendScreenshot")
            {
                GUIDrawTexture(renderTaskTextureRect, TaskPic);
                // The paid skip button is drawn only while State is 1. Clicks call TryToSkipQuest
                // only when scale equals scaleNorm.
                if (State == 1)
                {
                    Rect dbtnScreenshot = new Rect(renderTaskTextureRect.x + 90, renderTaskTextureRect.y + 60, 240, 50);
                    GUIDrawTexture(dbtnScreenshot, btnGold1);
                    // The caption shifts 10 px right in English.
                    DrawColoredLabel(new Rect(dbtnScreenshot.x - 20 + (Initializer.locale == "en" ? 10 : 0), dbtnScreenshot.y - 1 , dbtnScreenshot.width, dbtnScreenshot.height),
                                     _("skipScreenshot"));
                    GUIDrawTexture(new Rect(dbtnScreenshot.x + dbtnScreenshot.width * 0.8f, dbtnScreenshot.y + 3, coinsGold.width, coinsGold.height), coinsGold);
                    GUIButton(dbtnScreenshot, string.Empty, () =>
                    {
                        if (scale == scaleNorm)
                            TryToSkipQuest();
                    });
                }
            }
            else if (currentTask.DailyId == "ValentineMoveManQuest" ||currentTask.DailyId == "ValentineMoveWomanQuest"){
               GUIDrawTexture(new Rect(renderTaskTextureRect.x - 44, renderTaskTextureRect.y - 54, panel.width * 0.6f, panel.height * 0.6f), panel);
			   GUIDrawTexture(new Rect(renderTaskTextureRect.x - 22, renderTaskTextureRect.y - 40, TaskPic.width * 1, TaskPic.height * 1), TaskPic);
			}
			else{
				GUIDrawTexture(renderTaskTextureRect, TaskPic);
			}
        }
        // Composition, contract and chest rows skip the caption. Otherwise stateText[0] is drawn
        // with an offset that depends on the branch: 45 px for decoration or station, 18 px for
        // rails and 28 px for trains. Resources use 50 px minus 7.5% of the width, so a width of
        // 400 gives 20 px.
        if (!(currentTask.stateIndexToRenderComposition == 0 || currentTask.stateIndexToRenderSpecialContract == 0 || currentTask.quest == "timedTaskChest"))
        {
            if (currentTask.stateIndexToRenderDecoration == 0 || currentTask.stateIndexToRenderStation == 0)
                GUILabel(new Rect(renderTaskLabelRect.x + 45, renderTaskLabelRect.y, renderTaskLabelRect.width * 0.85f, renderTaskLabelRect.height), JSONStringToTextString(currentTask.stateText[0]));
            else if (currentTask.stateIndexToRenderResource == 0)
                GUILabel(new Rect(renderTaskLabelRect.x + 50 - renderTaskLabelRect.width * .075f, renderTaskLabelRect.y, renderTaskLabelRect.width * 0.85f, renderTaskLabelRect.height), JSONStringToTextString(currentTask.stateText[0]));
            else if (currentTask.IsDaily && currentTask.DailyId == "unlockRails")
                GUILabel(new Rect(renderTaskLabelRect.x + 18, renderTaskLabelRect.y, renderTaskLabelRect.width, renderTaskLabelRect.height), JSONStringToTextString(currentTask.stateText[0]));
			else
            {
                if (currentTask.IsDaily && (currentTask.DailyId == "unlockTrain" || currentTask.DailyId == "buyTrainsQuest"))
                    GUILabel(new Rect(renderTaskLabelRect.x + 28, renderTaskLabelRect.y, renderTaskLabelRect.width, renderTaskLabelRect.height), JSONStringToTextString(currentTask.stateText[0]));
                else
                    GUILabel(renderTaskLabelRect, JSONStringToTextString(currentTask.stateText[0]));
            }
        }
    }
#endregion
}
