/*
 * Draws the task dialog's body for tasks with two, three or four states, and runs the dialog's
 * open, close and reward cycle. SetTaskObj binds a task first: it builds the per-state progress
 * strings, loads the state pictures and reward values, and sets the title. Activate then opens the
 * dialog and records whether the task was seen before. Each frame the draw methods lay out
 * pictures, progress text and buttons; every enabled button sends
 * TaskDialogSignals.UIOnTaskButtonClicked the state index, the task, State and this dialog.
 * Deactivate pays rewards when State is 2 or currentValToComplete is -1, notifies the controllers
 * and posts at most one skip event.
 */
using UnityEngine;
using System;
using System.Linq;


public partial class UITaskDialog : UIDialog
{
    /// <summary>
    /// Two-state layout. If stateIndexToRenderSpecialContract is 0, the first slot shows a station
    /// panel, an arrow, a resource picked by id, a second arrow and a resource. Otherwise it shows
    /// the task composition or TaskPic. The second slot depends on DailyId.
    /// </summary>
    void SetTaskLookStateNumTwo()
    {
        if (currentTask.stateIndexToRenderSpecialContract == 0)
        {
            // viev like Contract1
            Station station = AllStationsInfo.getStation(currentTask.stationId);
            if (station != null)
            {
                // The panel is drawn at half its texture size, 5 px inside rectState_1.
                GUIDrawTexture(new Rect (rectState_1.x + 5, rectState_1.y + 5, panel.width * 0.5f, panel.height * 0.5f), panel);


                // The station starts a quarter of the panel size past that offset. For a 200x160
                // panel, the panel is drawn at 100x80 from (x+5, y+5), the station starts at
                // (x+55, y+45), and its size is capped at 80x64.
                Vector2 stationLeftTop = new Vector2(rectState_1.x + 5 + panel.width * 0.5f * 0.5f, rectState_1.y + 5 + panel.height * 0.5f * 0.5f);
                Vector2 maxStationRect = new Vector2(panel.width * 0.4f, panel.height * 0.4f);

                RenderStation(station, stationLeftTop, maxStationRect);
            }

            // Centres the arrow on rectStatePanel_1's middle, using half the arrow's width at 1.2
            // scale and then raising it 5 px. The second arrow at x+242 uses the same height.
            DrawArrowInRect(new Vector2(rectState_1.x + 110, rectStatePanel_1.y + rectStatePanel_1.height * 0.5f - Arrow.width * 1.2f * 0.5f - 5), 1.2f, 1.2f);
            // Passes specificValue minus one as the resource id, so a specificValue of 3 draws
            // resource id 2.
            DrawResourceInRectByID(currentTask.specificValue - 1, new Rect(rectState_1.x + 140, rectState_1.y + 6, panel.width * 0.5f, panel.height * 0.5f), 0.8f, 0.8f);

            DrawArrowInRect(new Vector2(rectState_1.x + 242, rectStatePanel_1.y + rectStatePanel_1.height * 0.5f - Arrow.width * 1.2f * 0.5f - 5),1.2f, 1.2f);
            DrawResourceInRect(new Rect(rectState_1.x + 272, rectState_1.y + 6, panel.width * 0.5f, panel.height * 0.5f), 0.8f, 0.8f);
        }
        else
        {
            // TaskPic is drawn only when DrawTaskComposition returns false for state 0.
            if (!DrawTaskComposition(renderTaskTextureRect, 0))
                GUIDrawTexture(renderTaskTextureRect, TaskPic);
            GUILabel(renderTaskLabelRect, JSONStringToTextString(currentTask.stateText[0]));
        }

        // Both of these DailyIds draw the same resource at 1.2 scale in place of a composition or
        // picture. The label for stateText[1] below is drawn in every branch.
        if (currentTask.DailyId == "SellExpressResources")
        {
            // contract2 self resource
            DrawResourceInRect(new Rect(rectState_2.x + 20, rectState_2.y + 22, panel.width * 0.4f, panel.height * 0.4f), 1.2f, 1.2f);
        }
        else if (currentTask.DailyId == "PromoActionSellSpecialResource")
        {
            // Gold Special resource
            DrawResourceInRect(new Rect(rectState_2.x + 20, rectState_2.y + 22, panel.width * 0.4f, panel.height * 0.4f), 1.2f, 1.2f);
        }
        else if (!DrawTaskComposition(renderTaskTextureRect_2, 1))
			GUIDrawTexture(renderTaskTextureRect_2, TaskPic_2);
	    GUILabel(renderTaskLabelRect_2, JSONStringToTextString(currentTask.stateText[1]));
    }
    /// <summary>
    /// Fixed picture and label pairs. stateText needs at least three entries, and TaskPic_3 is set
    /// by SetTaskObj when stateNum is 3 or more.
    /// </summary>
    void SetTaskLookStateNumThree()
    {
        GUIDrawTexture(renderTaskTextureRect, TaskPic);
	    GUILabel(renderTaskLabelRect, JSONStringToTextString(currentTask.stateText[0]));
	    
	    GUIDrawTexture(renderTaskTextureRect_2, TaskPic_2);
	    GUILabel(renderTaskLabelRect_2, JSONStringToTextString(currentTask.stateText[1]));

        GUIDrawTexture(renderTaskTextureRect_3, TaskPic_3);
        GUILabel(renderTaskLabelRect_3, JSONStringToTextString(currentTask.stateText[2]));
    }

    /// <summary>
    /// Same as the three-state layout with a fourth pair, so stateText needs four entries and
    /// TaskPic_4 must be loaded.
    /// </summary>
    void SetTaskLookStateNumFour()
    {
        GUIDrawTexture(renderTaskTextureRect, TaskPic);
        GUILabel(renderTaskLabelRect, JSONStringToTextString(currentTask.stateText[0]));

        GUIDrawTexture(renderTaskTextureRect_2, TaskPic_2);
        GUILabel(renderTaskLabelRect_2, JSONStringToTextString(currentTask.stateText[1]));

        GUIDrawTexture(renderTaskTextureRect_3, TaskPic_3);
        GUILabel(renderTaskLabelRect_3, JSONStringToTextString(currentTask.stateText[2]));

        GUIDrawTexture(renderTaskTextureRect_4, TaskPic_4);
        GUILabel(renderTaskLabelRect_4, JSONStringToTextString(currentTask.stateText[3]));
    }
    /// <summary>
    /// Single-state layout. A finished task shows CompletedButton, and clicking it closes the
    /// dialog. An unfinished one shows progress, a click area, the gold button and its label.
    /// </summary>
    private void DrawBigStateButton(int stateIndex, Rect rect)
    {
        float moveStateButtonUpByX = 4.0f;
        float moveTextOnStateButtonByX = 2.0f;

	    // -1 counts as finished here, just as it does in Deactivate's reward check.
	    if (currentTask.currentValToComplete >= currentTask.valToComplete || currentTask.currentValToComplete == -1)
        {
            GUIDrawTexture(new Rect(rect.x + rect.width * 0.31f - moveTextOnStateButtonByX + 4.5f, rect.y + rect.height * 0.18f + moveStateButtonUpByX - 4.0f, CompletedButton.width, CompletedButton.height), CompletedButton);
            // Clicks are ignored unless scale equals scaleNorm, which every invisible click area
            // in this file checks.
            GUIButton(rectState_1, "", (UIDialog.ButtonHandler)delegate
            {
                if (scale == scaleNorm)
                {
                    Deactivate();
                }
            });
	    }
        else
        {
            // An unfinished BlackFriday task draws nothing more: no click area, progress, button
            // or label.
            if (currentTask.DailyId == "BlackFriday")
            {
                return;
            }

            Rect moveThisRectByX = rectState_1;
            // For sendScreenshot only the top 65% of rectState_1 is clickable; width * 1.0f leaves
            // every other task's rect unchanged.
            if (currentTask.quest == "sendScreenshot")
            {
                moveThisRectByX = new Rect(rectState_1.x, rectState_1.y, rectState_1.width, rectState_1.height * 0.65f);
            }
            else
            {
                moveThisRectByX = new Rect(rectState_1.x, rectState_1.y, rectState_1.width * 1.0f, rectState_1.height);
            }
            GUIButton(moveThisRectByX, "", (UIDialog.ButtonHandler)delegate
            {
                if (scale == scaleNorm)
                {
                    TaskDialogSignals.UIOnTaskButtonClicked(stateIndex, currentTask, State, this);
                }
            });

            //  this is for daily bird quest
            if (currentTask.DailyId == "catchBirds")
            {
                // Once birdsIntroduced is set, a catchBirds task shows only its progress at y 235
                // and returns before the gold button and label are drawn.
                if (QuestCreator.birdsIntroduced)
                {
                    GUILabel(new Rect((panelStartX + panelWidth * 0.71f), 235, (panelWidthOk * 1.45f), panelHeightOk * 1.15f), currentProgressStr[0].ToString());
                    return;
                }
            }

	        // A target of 1 hides the progress text and raises the label 22 px into the space it
	        // would take.
	        float onCompleteMoveY = 0.0f;
	        if (currentTask.localValsToComplete[stateIndex] == 1)
            {
		        onCompleteMoveY = 22.0f;
	        }
            else
            {
	            // Uses currentProgressStr[0] whatever stateIndex is.
	            GUILabel(new Rect((float)(panelStartX + panelWidth * 0.735f - moveTextOnStateButtonByX - 5), 214 + moveStateButtonUpByX, (float)(panelWidthOk * 1.45f), (float)(panelHeightOk * 1.15f)), currentProgressStr[0].ToString());
	        }        
            // GUIButton's result must be a UIZoomButton, or the cast throws. Unlike the invisible
            // area, this handler fires without the scale check.
            UIZoomButton btn = (UIZoomButton)GUIButton(GetItDone_1, UIDialog.btnGold1, (UIDialog.ButtonHandler)delegate 
            {
                TaskDialogSignals.UIOnTaskButtonClicked(stateIndex, currentTask, State, this);
            });
	        btn.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
			
	        // With the two offsets the label lands at rect.x - 36 and rect.y + 51, or at rect.y +
	        // 29 when the target is 1.
	        DrawColoredLabel(new Rect(rect.x - 35 - moveTextOnStateButtonByX + 1, rect.y + 47 + moveStateButtonUpByX - onCompleteMoveY, rect.width * 1.45f, rect.height * 0.45f));
	    }
    }

    /// <summary>
    /// Two-state row layout with rows 127 px apart. Only state indexes 0 and 1 get click areas and
    /// a gold button rect.
    /// </summary>
    private void DrawMediumStateButton(int stateIndex, Rect rect)
    {
        float onCompleteMoveY = 0.0f;
        Rect getItDoneRect = new Rect(NullRect);
        float moveLabelUp = 0;

        // When the state has no button, rectState_1 goes to OnCompletedLabelClicked and
        // rectState_2 closes the dialog, whichever row is being drawn.
        if (TaskDialogConstructor.NoStateButtonAtStateIndex(stateIndex, currentTask))
        {
            GUIDrawTexture(new Rect(rect.x + rect.width * 0.31f, rect.y + rect.height * 0.25f - 5, CompletedButton.width, CompletedButton.height), CompletedButton);
            GUIButton(rectState_1, "", (UIDialog.ButtonHandler)delegate
            {
                if (scale == scaleNorm)
                {
                    OnCompletedLabelClicked(stateIndex);
                }
            });

            GUIButton(rectState_2, "", (UIDialog.ButtonHandler)delegate
            {
                if (scale == scaleNorm)
                {
                    Deactivate();
                }
            });
        }
        else
        {
            if (currentTask.localValsToComplete[stateIndex] == 1)
            {
                onCompleteMoveY = 22.0f;
            }
            else
            {
                // Progress y is 135 + 127 * stateIndex + 30, so 165 for row 0 and 292 for row 1.
                GUILabel(new Rect((float)(panelStartX - 10 + (float)panelWidth * 0.74f), 135 + 127 * stateIndex + 30, (float)(panelWidthOk * 1.5f), (float)panelHeightOk), currentProgressStr[stateIndex].ToString());
            }

            // The click area covers the left 70% of the row. Any index above 1 leaves
            // getItDoneRect as a copy of NullRect.
            if (stateIndex == 0)
            {
                GUIButton(new Rect(rectState_1.x, rectState_1.y, rectState_1.width * 0.7f, rectState_1.height), "", (UIDialog.ButtonHandler)delegate
                {
                    if (scale == scaleNorm)
                    {
                        TaskDialogSignals.UIOnTaskButtonClicked(stateIndex, currentTask, State, this);
                    }
                });
                getItDoneRect = GetItDone_1;
            }
            else if (stateIndex == 1)
            {
                GUIButton(new Rect(rectState_2.x, rectState_2.y, rectState_2.width * 0.7f, rectState_2.height), "", (UIDialog.ButtonHandler)delegate
                {
                    if (scale == scaleNorm)
                    {
                        TaskDialogSignals.UIOnTaskButtonClicked(stateIndex, currentTask, State, this);
                    }
                });
                getItDoneRect = GetItDone_2;
            }
            UIZoomButton btn = (UIZoomButton)GUIButton(getItDoneRect, UIDialog.btnGold1, (UIDialog.ButtonHandler)delegate
            {
                TaskDialogSignals.UIOnTaskButtonClicked(stateIndex, currentTask, State, this);
            });
            btn.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);

            // moveLabelUp stays 0, so the label sits at rect.y + 52, or rect.y + 30 when the
            // target is 1.
            DrawColoredLabel(new Rect(rect.x - 35, rect.y + 52 - onCompleteMoveY + moveLabelUp, rect.width * 1.45f, rect.height * 0.45f));
        }
    }

    /// <summary>
    /// Three-row layout with rows 85 px apart. A finished state only shows CompletedButton and gets
    /// no click area.
    /// </summary>
    private void DrawSmallStateButton(int stateIndex, Rect rect)
    {
        float onCompleteMoveY = 0.0f;

        // Progress text starts at 80% of panelWidth and is 0.9 of panelWidthOk wide.
        float progressSpaceStart = 0.8f;
        float progressSpaceWidth = 0.9f;
        Rect getItDoneRect = new Rect(NullRect);

        if (TaskDialogConstructor.NoStateButtonAtStateIndex(stateIndex, currentTask))
        {
            GUIDrawTexture(new Rect(rect.x + rect.width * 0.31f, rect.y + rect.height * 0.18f, CompletedButton.width, CompletedButton.height), CompletedButton);
        }
        else
        {
            if (currentTask.localValsToComplete[stateIndex] == 1)
            {
                // Smaller rows raise the label 19 px instead of 22.
                onCompleteMoveY = 19.0f;
            }
            else
            {
                // Row y is 125 + 85 * stateIndex + 30, so 155, 240 and 325.
                GUILabel(new Rect((panelStartX + (float)panelWidth * progressSpaceStart), (125 + 85 * stateIndex + 30), (panelWidthOk * progressSpaceWidth), panelHeightOk * 0.9f), currentProgressStr[stateIndex].ToString());
            }

            if (stateIndex == 0)
            {
                GUIButton(rectState_1, "", (UIDialog.ButtonHandler)delegate
                {
                    if (scale == scaleNorm)
                    {
                        TaskDialogSignals.UIOnTaskButtonClicked(stateIndex, currentTask, State, this);
                    }
                });
                getItDoneRect = GetItDone_1;
            }
            else if (stateIndex == 1)
            {
                GUIButton(rectState_2, "", (UIDialog.ButtonHandler)delegate
                {
                    if (scale == scaleNorm)
                    {
                        TaskDialogSignals.UIOnTaskButtonClicked(stateIndex, currentTask, State, this);
                    }
                });
                getItDoneRect = GetItDone_2;
            }
            else if (stateIndex == 2)
            {
                GUIButton(rectState_3, "", (UIDialog.ButtonHandler)delegate
                {
                    if (scale == scaleNorm)
                    {
                        TaskDialogSignals.UIOnTaskButtonClicked(stateIndex, currentTask, State, this);
                    }
                });
                getItDoneRect = GetItDone_3;
            }

            UIZoomButton btn = (UIZoomButton)GUIButton(getItDoneRect, UIDialog.btnGold1, (UIDialog.ButtonHandler)delegate
            {
                TaskDialogSignals.UIOnTaskButtonClicked(stateIndex, currentTask, State, this);
            });
            btn.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);

            DrawColoredLabel(new Rect(rect.x - 35, rect.y + 47 - onCompleteMoveY, rect.width * 1.45f, rect.height * 0.45f));
        }
    }

    /// <summary>
    /// Four-row version of the small layout, using indexes 0 to 3 and rows starting higher.
    /// </summary>
    private void DrawVerySmallStateButton(int stateIndex, Rect rect)
    {
        float onCompleteMoveY = 0.0f;

        float progressSpaceStart = 0.8f;
        float progressSpaceWidth = 0.9f;
        Rect getItDoneRect = new Rect(NullRect);

        if (TaskDialogConstructor.NoStateButtonAtStateIndex(stateIndex, currentTask))
        {
            GUIDrawTexture(new Rect(rect.x + rect.width * 0.31f, rect.y + rect.height * 0.18f, CompletedButton.width, CompletedButton.height), CompletedButton);
        }
        else
        {
            if (stateIndex == 0)
            {
                GUIButton(rectState_1, "", (UIDialog.ButtonHandler)delegate
                {
                    if (scale == scaleNorm)
                    {
                        TaskDialogSignals.UIOnTaskButtonClicked(stateIndex, currentTask, State, this);
                    }
                });
                getItDoneRect = GetItDone_1;
            }
            else if (stateIndex == 1)
            {
                GUIButton(rectState_2, "", (UIDialog.ButtonHandler)delegate
                {
                    if (scale == scaleNorm)
                    {
                        TaskDialogSignals.UIOnTaskButtonClicked(stateIndex, currentTask, State, this);
                    }
                });
                getItDoneRect = GetItDone_2;
            }
            else if (stateIndex == 2)
            {
                GUIButton(rectState_3, "", (UIDialog.ButtonHandler)delegate
                {
                    if (scale == scaleNorm)
                    {
                        TaskDialogSignals.UIOnTaskButtonClicked(stateIndex, currentTask, State, this);
                    }
                });
                getItDoneRect = GetItDone_3;
            }
            else if (stateIndex == 3)
            {
                GUIButton(rectState_4, "", (UIDialog.ButtonHandler)delegate
                {
                    if (scale == scaleNorm)
                    {
                        TaskDialogSignals.UIOnTaskButtonClicked(stateIndex, currentTask, State, this);
                    }
                });
                getItDoneRect = GetItDone_4;
            }

            if (currentTask.localValsToComplete[stateIndex] == 1)
            {
                onCompleteMoveY = 19.0f;
            }
            else
            {
                // Row y is 90 + 85 * stateIndex + 30, so 120, 205, 290 and 375.
                GUILabel(new Rect((panelStartX + (float)panelWidth * progressSpaceStart), (90 + 85 * stateIndex + 30), (panelWidthOk * progressSpaceWidth), panelHeightOk * 0.9f), currentProgressStr[stateIndex].ToString());
            }

            UIZoomButton btn = (UIZoomButton)GUIButton(getItDoneRect, UIDialog.btnGold1, (UIDialog.ButtonHandler)delegate
            {
                TaskDialogSignals.UIOnTaskButtonClicked(stateIndex, currentTask, State, this);
            });
            btn.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);

            DrawColoredLabel(new Rect(rect.x - 35, rect.y + 47 - onCompleteMoveY, rect.width * 1.45f, rect.height * 0.45f));
        }
    }

    /// <summary>
    /// In State 1 a click on the completed mark acts as a task button click; in any other state it
    /// closes the dialog.
    /// </summary>
    void OnCompletedLabelClicked(int stateIndex)
    {
        if (State == 1)
        {
            TaskDialogSignals.UIOnTaskButtonClicked(stateIndex, currentTask, State, this);
        }
        else
        {
            Deactivate();
        }
    }

    /// <summary>
    /// Only sendScreenshot can be skipped. The screenshot signal fires only when addGold with -5
    /// returns true.
    /// </summary>
    void TryToSkipQuest()
    {
        if (currentTask.quest == "sendScreenshot")
        {
            if (Core.addGold(-5, 2406))
            {
                TaskSignalReceiver.OnScreenshotMade();
            }
        }
    }
    
    private void DrawColoredLabel(Rect rect)
    {
        DrawColoredLabel(rect, _("getItDone"));
    }
    
    private void DrawColoredLabel(Rect rect, string str)
    {
		UITextStyle labelTextStyle = new UITextStyle(labelStyle);
		labelTextStyle.color = labelColor;
        GUILabel(rect, str,labelTextStyle);
	}
	
    /// <summary>
    /// Same as the two-argument overload, but the alignment is overridden as well.
    /// </summary>
    private void DrawColoredLabel(Rect rect, string str, TextAnchor anchor)
    {
		UITextStyle labelTextStyle = new UITextStyle(labelStyle);
		labelTextStyle.color = labelColor;
		labelTextStyle.alignment = anchor;

        GUILabel(rect, str,labelTextStyle);
    }
    
    /// <summary>
    /// The centre is filled inside 8 px margins first, so the border drawn afterwards lies on top
    /// of it.
    /// </summary>
    private void DrawBackPanel(Rect rect)
    {
            DrawWindowCenter(backWnd, rect, 8, 8, 8, 8, new Rect(8, 8, 16, 16));
            DrawWindowBorder(backWnd, rect, 8, 8, 8, 8);
    }

	public override void OnOkBtnClicked ()
	{
		// Refreshes the connection check before isInternetConnection is read.
		Core.internetConnection();
		// An unfinished rateTheGame task with a connection turns OK into a click on state 0;
		// everything else gets the base OK behaviour.
		if (State != 2 && currentTask.quest == "rateTheGame" && Core.isInternetConnection)
		{
			TaskDialogSignals.UIOnTaskButtonClicked(0, currentTask, State, this);
		}
		else
		{
			base.OnOkBtnClicked();
		}
	}
	
	public override void Activate()
	{
        // Does nothing until SetTaskObj has set a task.
        if (currentTask == null)
            return;

        if (TaskController.IsTutorial())
        {
            ArrowController.ShowArrowOnRes(false);
        }

        // The flag is consumed here: the quest arrow is hidden once and the flag is cleared.
        if (TaskController.isAfterTutorialState == true)
        {
            ArrowController.SetArrowOnQuests(false);
            TaskController.isAfterTutorialState = false;
        }

        // The title is updated only for States 1 and 2; any other State keeps the previous title.
        if (State == 1)
		{
			title = currentTask.title;
		}
		else if (State == 2)
		{
			title = currentTask.titleDone;
		}

		onActivated();
		TaskController.OnTaskDialogOpened(currentTask, State);

        // Reads the viewed flag before it is set just below. Swapping the two would make
        // isFirstTimeOpened always false.
        if (!currentTask.isViewed)
			isFirstTimeOpened = true;
		else 
			isFirstTimeOpened = false;

        currentTask.IsViewed = true;

        isActive = true;
	}
	
	public override void Deactivate()
	{
        // Finishing sellResource sets the flag that triggers the tutorial-end steps later in this
        // method.
        if (State == 2 && currentTask.quest=="sellResource")
        {
            TaskController.isAfterTutorialState = true;
        }

        // The task's slot index places the reward animation 90 px lower for each slot.
        int taskNum = TaskBtnHandler.Instance.TaskIndexOf(currentTask.quest);

		// Rewards are paid when the task is done (State 2) or has no counter (-1). Closing an
		// unfinished task pays nothing.
		if (State == 2 || currentTask.currentValToComplete == -1)
		{
			Core.addExp(ExpReward, 2105);

			// rateTheGame pays 5 gold only when useRateReward is set, and never pays coins.
			if (currentTask.quest == "rateTheGame")
			{
                if (DataServerCS.useRateReward)
                {
				    Core.addGold(5, 2106);
			    }
            }
			else
				Core.addMoney(CoinsReward, 2105);
			
			
			Vector2 startPos = new Vector2(TaskBtnHandler.startX, TaskBtnHandler.startY + 90*taskNum);
			// Worked example at 2048x1536: the original scale is sqrt(2) ≈ 1.414 and the used
			// scale is 2, so startPos (100, 190) becomes about (70.7, 134.3).
			float goldenScaleOriginal = Mathf.Sqrt((float)Screen.height / 768.0f);
			float goldenScaleUsed = Screen.height / 768.0f;

			Vector2 afterScaling = new Vector2(startPos.x * goldenScaleOriginal / goldenScaleUsed, startPos.y * goldenScaleOriginal / goldenScaleUsed);
			// The 512 - 384 * width / height term is 0 at 2048x1536, so x stays 70.7. At 1920x1080
			// it is about -170.7.
			Vector2 getItOn1024 = new Vector2(512f - 384f * Screen.width/Screen.height + afterScaling.x, afterScaling.y);
			
			// Maps back to screen pixels: (70.7, 134.3) at 2048x1536 becomes about (141.4, 268.6),
			// the position passed to TryGetItem.
			Vector2 getItOnScreenWidthHeight = new Vector2(getItOn1024.x * Screen.width/1024,getItOn1024.y * Screen.height/768);
			
			// if not rate the game
			if(currentTask.quest != "rateTheGame")
			{
				// The bonus visual uses the task's expBonus and moneyBonus, the same values
				// SetTaskObj copied into ExpReward and CoinsReward.
				MenuPanel.Instance.VisualBonus(this, currentTask.expBonus, currentTask.moneyBonus, false);
			}
			else
			{
                if (DataServerCS.useRateReward)
                {
				    MenuPanel.Instance.VisualBonus(this, currentTask.expBonus, 5, true);
			    }
            }
			
			CollectionController.TryGetItem(currentTask, getItOnScreenWidthHeight);
			TaskController.OnTaskAboutToBeClosed(currentTask);
		}
		
		// Called on every close, whether or not a reward was paid, and given the first-open flag
		// recorded in Activate.
		currentTask.OnTaskDialogClosed(isFirstTimeOpened, State);
		TaskController.OnTaskDialogClosed(currentTask, State);
		
        isActive = false;

        // Set above for sellResource or left over from an earlier close; it stays set after these
        // calls.
        if (TaskController.isAfterTutorialState == true)
        {
            TaskController.InvokeTutorialEndedDialog();

            JavaConnector.OnInitIC();
            SceneLoader.OnCheckElriNix();
        }

        // Stops the fireworks that SetState starts for State 2.
        ParticleController.stopManyFireWork();
		onDeactivated();
		
        // Walks the states from last to first. The first skip with NeedPostEvent posts its event
        // and later ones only have the flag cleared. For example, with stateNum 3 and flags on
        // states 2 and 0, state 2 posts and state 0 is cleared.
        bool sentOneEventAboutQuestComplete = false;
        for (int i = currentTask.stateNum - 1; i >= 0; --i)
        {
            var s = currentTask.SkipOnState(i);
            if (s != null && s.NeedPostEvent)
                if (sentOneEventAboutQuestComplete == false)
                {
                    sentOneEventAboutQuestComplete = true;
                    s.PostEvent(currentTask);
                }
                else
                    s.NeedPostEvent = false;
        }
	}
    /// <summary>
    /// State 2 starts fireworks at the dialog size. During the tutorial it moves the arrow to OK;
    /// any other state moves the arrow to the GetItDone button.
    /// </summary>
    public void SetState(int newState)
    {
        State = newState;
        if (State == 2)
        {
            ParticleController.startManyFireWork(new Vector2(dlgWidth, dlgHeight), FireWorkType.smallWhite, 600);

            if (TaskController.IsTutorial())
            {
                SetArrowOnOk(true);
                SetArrowOnGetItDone(false);
            }
        }
        else if (TaskController.IsTutorial())
        {
            SetArrowOnOk(false);
            SetArrowOnGetItDone(true);
        }
    }
	public override void Update()
	{
		// The timer is drawn before the base update on every frame.
		DrawTimer();
		base.Update();
	}
	
	/// <summary>
	/// The first call stores this dialog as Instance. Later calls, when Instance is already set,
	/// rebuild the dialog through Destruct and Construct.
	/// </summary>
	public void SetTaskObj(Task tsk)
	{
        bool newTaskDialog = false;
        if (Instance == null)
        {
            newTaskDialog = true;
            Instance = this;
        }

		currentTask = tsk;
        currentProgressStr.Clear();

        for (int i = 0; i < currentTask.stateNum; i++)
        {
            string numeratorStr;
            string denominatorStr;

            // Ordinary tasks print raw counters as current/target. The sell-resource quest and
            // listed DailyIds use the rounding branch.
            if (!currentTask.quest.Contains("sellSpecificResource")
                && !(currentTask.IsDaily && (currentTask.DailyId == "sellSpecificResource"
                                           || currentTask.DailyId == "customSellSpecResource"
                                           || currentTask.DailyId == "SellExpressResources"
                                           || currentTask.DailyId == "PromoActionSellResource"
                                           || currentTask.DailyId == "PromoActionSellSpecialResource")))
            {
                numeratorStr = currentTask.localCurrentVals[i].ToString();
                denominatorStr = currentTask.localValsToComplete[i].ToString();
            }
            else
            {
                float numeratorRaw = (float)currentTask.localCurrentVals[i] / 1.0f;
                float denominatorRaw = (float)currentTask.localValsToComplete[i] / 1.0f;

                // A value between 0 and 1 shows as 1, and other values are rounded. For example,
                // 0.4 of 10 shows as "1/10".
                numeratorStr = numeratorRaw < 1.0f && numeratorRaw > 0.0f ? 1.0f.ToString() : Math.Round(numeratorRaw).ToString("f0");
                denominatorStr = Math.Ceiling(denominatorRaw).ToString("f0");

                // Stops a rounded-up value from looking finished: 9.6 of 10 rounds to "10",
                // matches the target and is floored to "9/10", while 10 of 10 stays "10/10".
                if (numeratorStr == denominatorStr)
                {
                    numeratorStr = (numeratorRaw < 1.0f && numeratorRaw > 0.0f) ? 1.0f.ToString() : Math.Floor(numeratorRaw).ToString("f0");
                }
            }

            currentProgressStr.Add(numeratorStr + "/" + denominatorStr);
        }

        RewardText = _("bonusTutor");

        // Other tasks need pics to have at least stateNum entries; timedTaskChest always loads the
        // same three textures.
        if (currentTask.quest != "timedTaskChest")
        {
            TaskPic = UILoadTexture(currentTask.pics[0]);
        if (currentTask.stateNum >= 2)
                TaskPic_2 = UILoadTexture(currentTask.pics[1]);
        if (currentTask.stateNum >= 3)
                TaskPic_3 = UILoadTexture(currentTask.pics[2]);
			if (currentTask.stateNum >= 4)
				TaskPic_4 = UILoadTexture(currentTask.pics[3]);
        }
        else
        {
            TaskPic = UILoadTexture("GUI/task/sunduk1");
            TaskPic_2 = UILoadTexture("GUI/task/sunduk2");
            TaskPic_3 = UILoadTexture("GUI/task/sunduk3");
        }

        CoinsReward = currentTask.moneyBonus;
        ExpReward = currentTask.expBonus;

        SetRects();

        if (State == 1)
        {
            title = currentTask.title;
        }
        else if (State == 2)
        {
            title = currentTask.titleDone;
        }

        // The title is converted once here, after State picks its source.
        title = JSONStringToTextString(title);

		if(newTaskDialog == false)
		{
			Destruct();
			Construct();
		}

        // setTitleText_Base gets the raw task title, not the converted one.
        if (State == 1)
        {
            setTitleText_Base(currentTask.title);
        }
        else if (State == 2)
        {
            setTitleText_Base(currentTask.titleDone);
        }
    }
    
}
