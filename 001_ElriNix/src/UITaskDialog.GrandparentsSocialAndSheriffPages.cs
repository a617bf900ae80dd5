/*
 * Draws several pages of the task dialog and handles their buttons: the grandparents sale, the
 * sheriff star purchase, the social connect quest and the Elvis day action. Each Draw method lays
 * out panels relative to panelStartX and panelWidth and registers buttons. Many button callbacks
 * act only when scale equals scaleNorm, and then route to an On... handler. The handlers check
 * PromoActions, Core or Quests state, then spend gold, open another dialog or menu, and usually
 * call Deactivate. The grandparents helpers share the ActionLoot textures, and the social page
 * reads currentTask's specific values to choose which of Facebook, Twitter and VK to show.
 */
using UnityEngine;

public partial class UITaskDialog : UIDialog 
{
	/// <summary>
	/// goodsId 0 buys the gold offer directly and 105 opens the purchase dialog for decoration 105;
	/// any other id does nothing. The click sound plays only when the matching CanBuy check passes.
	/// </summary>
	private void OnBuyThanksgivingSale(uint goodsId)
	{
		if (goodsId == 0)
		{
			if (PromoActions.CanBuyThanksgivingDaySaleGold())
			{
				SoundManagerController.PlaySound(SoundType.onClick);
				PromoActions.BuyThanksgivingDaySaleGold();
				// The dialog closes only after a purchase that passed its check, so a refused
				// click leaves the page open.
				Deactivate();
			}
		}
		else if (goodsId == 105)
		{
			if (PromoActions.CanBuyThanksgivingDaySaleFirstDecor())
			{
				SoundManagerController.PlaySound(SoundType.onClick);
				// ShowBuyDecorationDialog takes a decoration index, not an id, so the id is
				// converted first; payment happens in that dialog, not here.
				DialogController.ShowBuyDecorationDialog(Decorations.GetIndexById(105));
				Deactivate();
			}
		}
	}

	// grandparents sale
	private void DrawGrandParentsSale()
	{
		// offsetY ends up at 25 after the bank step, so the three 100-high rows start at y 145,
		// 255 and 365 with 10 pixels between them.
		float offsetY = 175;

		// The portrait is loaded on first draw and cached in GirlMap for later frames.
		if (GirlMap == null)
		{
			GirlMap = Core.loadTexture("GUI/task/ActGrandDay/Granny_dialog");
		}

		// Loads the loot icons that DrawGrandSalePricePanel and DrawGrandSaleBuyLoot draw. Their
		// draws are guarded by null checks, so a failed load only hides the icons.
		TryLoadAddLootTextures();
		this.GUIDrawTexture(new Rect(-10, 235, GirlMap.width, GirlMap.height), GirlMap);

		DrawBackPanel(new Rect(panelStartX, 60, panelWidth, 455));
		this.GUILabel(new Rect(panelStartX + 15, 50, panelWidth, 105), _(currentTask.quest));

		// bank
		offsetY -= 150;

		DrawBackPanel(new Rect(panelStartX, offsetY + 120, panelWidth, 100));
		DrawDecoration(new Rect(panelStartX + panelWidth*0.8f + 10, offsetY + 135, 0, 0), Decorations.GetIndexById(101), 0.5f, 0.5f, false, 1f, 1f, 2f, 0f);
		// The bank row costs 20 of the first loot, 10 of the second and 0 of the third, and a zero
		// price is not drawn. Passing offsetY 25 puts the labels at 25+5+135 = 165, about 20 below
		// the row top.
		DrawGrandSalePricePanel(offsetY, 20, 10, 0, 101);

		// supermarket
		DrawBackPanel(new Rect(panelStartX, offsetY + 230, panelWidth, 100));
		DrawDecoration(new Rect(panelStartX + panelWidth*0.8f + 10, offsetY + 245, 0, 0), Decorations.GetIndexById(102), 0.5f, 0.5f, false, 1f, 1f, 3f, 0f);
		// offsetY+110 matches the 110-pixel step between rows, so the labels land at 275 inside
		// the supermarket row.
		DrawGrandSalePricePanel(offsetY+110, 20, 10, 10, 102);
		
		// gold
		DrawBackPanel(new Rect(panelStartX, offsetY + 340, panelWidth, 100));
		GUIDrawTexture(new Rect(panelStartX + panelWidth*0.8f, offsetY + 340, panel.width * 0.5f, panel.height * 0.5f), panel);
		GUIDrawTexture(new Rect(panelStartX + panelWidth*0.8f + 20, offsetY + 365, coinsGold.width * 1.2f, coinsGold.height * 1.2f), coinsGold);
		GUILabel(new Rect(panelStartX + panelWidth*0.8f + 60, offsetY + 409, 30, 20), "x1");
		// decorId -1 marks this row as the gold offer for both the availability check and
		// OnBuyGrandSale. A first price of 0 hides the first loot amount.
		DrawGrandSalePricePanel(offsetY+220, 0, 20, 5, -1);

		// bottom buttons
		if (PromoActions.IsGrandparentsLastStep() && !PromoActions.IsGrandparentsItemsBought())
		{
            // The bulk buy button appears only on the promo's last step and only before the items
            // were bought; in every other state the page offers the discounts button instead.
            Rect btnRect = new Rect(panelStartX + panelWidth*0.05f, offsetY + 442, 210, 55);
            DrawButton(btnRect, _("buy"), -25);
            // A caption-less button placed over the drawn button catches the click, and it calls
            // the handler only when scale equals scaleNorm.
            this.GUIButton(btnRect, string.Empty, () => {
				if (scale == scaleNorm)
				{
					OnBuyGrandSaleItems();
				}
            });

            UITextStyle costStyle = new UITextStyle(labelStyle);
            costStyle.color = shadowColor;
			// The label shows the same GetGrandSaleBuyItemsCost value that OnBuyGrandSaleItems
			// checks and deducts.
			this.GUILabel(new Rect(panelStartX + panelWidth*0.05f + 150, offsetY + 460, 30, 20), PromoActions.GetGrandSaleBuyItemsCost().ToString(), costStyle);
            this.GUIDrawTexture(new Rect(panelStartX + panelWidth*0.05f + 180, offsetY + 450, coinsGold.width, coinsGold.height), coinsGold);

			// The loot labels are drawn at 25+325+135 = 485, next to the buy button row at 467.
			DrawGrandSaleBuyLoot(offsetY+325);
		}
		else
		{
			// The wider discounts button fills the bottom slot whenever the bulk purchase is not
			// offered.
			Rect btnRect = new Rect(panelStartX + panelWidth*0.24f, offsetY + 442, 290, 50);
			DrawButton(btnRect, _("NewElvisDaySaleTutor_2"));
			this.GUIButton(btnRect, string.Empty, () => {
				if (scale == scaleNorm)
				{
					OnGoToDiscounts();
				}
			});
		}
	}

	// grandparents sale
	private void DrawGrandSaleBuyLoot(float baseY)
	{
		// Each amount is the cap minus what the player already holds: 20 for loot1, 10 for loot2
		// and loot3. With 14 loot1 the label reads 6. OnBuyGrandSaleItems uses the same caps, so
		// these numbers preview what the purchase adds.
		int rareLootCount = 20 - Core.getAdditionalLoot("loot1");
		// An amount of zero or below hides both the number and the icon for that loot type.
		if (rareLootCount > 0)
		{
			this.GUILabel(new Rect(panelStartX + panelWidth*0.57f - 25, baseY + 135, 30, 20), rareLootCount.ToString());
			// A missing texture still shows the number without the icon.
			if (ActionLoot_3 != null)
			{
				this.GUIDrawTexture(new Rect(panelStartX + panelWidth*0.57f, baseY + 135 - 20, ActionLoot_3.width*0.75f, ActionLoot_3.height*0.75f), ActionLoot_3);
			}
		}
		
		int epicLootCount = 10 - Core.getAdditionalLoot("loot2");
		if (epicLootCount > 0)
		{	
			this.GUILabel(new Rect(panelStartX + panelWidth*0.72f - 25, baseY + 135, 30, 20), epicLootCount.ToString());
			if (ActionLoot_2 != null)
			{
				this.GUIDrawTexture(new Rect(panelStartX + panelWidth*0.72f, baseY + 135 - 20, ActionLoot_2.width*0.65f, ActionLoot_2.height*0.65f), ActionLoot_2);
			}
		}
		
		int classicLootCount = 10 - Core.getAdditionalLoot("loot3");
		if (classicLootCount > 0)
		{
			this.GUILabel(new Rect(panelStartX + panelWidth*0.85f- 25, baseY + 135, 30, 20), classicLootCount.ToString());
			if (ActionLoot != null)
			{
				this.GUIDrawTexture(new Rect(panelStartX + panelWidth*0.85f, baseY + 135 - 20, ActionLoot.width*0.75f, ActionLoot.height*0.75f), ActionLoot);
			}
		}
	}

	// grandparents sale
	private void DrawGrandSalePricePanel(float baseY, int firstPrice, int secondPrice, int thirdPrice, int decorId)
	{
		// Draws up to three loot prices at 13%, 38% and 63% of the panel width, then a buy button.
		// The 5-pixel shift applies only to the price labels and is undone before the button is
		// placed.
		baseY += 5;

		// Prices of zero or below are skipped, so callers pass 0 to hide a slot.
		if (firstPrice > 0)
		{
			this.GUILabel(new Rect(panelStartX + panelWidth*0.13f - 30, baseY + 135, 30, 20), firstPrice.ToString());
			if (ActionLoot != null)
			{
				this.GUIDrawTexture(new Rect(panelStartX + panelWidth*0.13f, baseY + 135 - 20, ActionLoot.width*0.95f, ActionLoot.height*0.95f), ActionLoot_3);
			}
		}

		if (secondPrice > 0)
		{
			this.GUILabel(new Rect(panelStartX + panelWidth*0.38f - 30, baseY + 135, 30, 20), secondPrice.ToString());
			if (ActionLoot_2 != null)
			{
				this.GUIDrawTexture(new Rect(panelStartX + panelWidth*0.38f, baseY + 135 - 20, ActionLoot_2.width*0.7f, ActionLoot_2.height*0.7f), ActionLoot_2);
			}
		}

		if (thirdPrice > 0)
		{
			this.GUILabel(new Rect(panelStartX + panelWidth*0.63f- 30, baseY + 135, 30, 20), thirdPrice.ToString());
			if (ActionLoot_3 != null)
			{
				this.GUIDrawTexture(new Rect(panelStartX + panelWidth*0.63f, baseY + 135 - 20, ActionLoot_3.width*0.8f, ActionLoot_3.height*0.8f), ActionLoot);
			}
		}

		baseY -= 5;
		bool canBuy = true;
		// decorId picks the availability check: -1 for gold, and 101 or 102 for the decorations.
		// Any other id leaves canBuy true.
		if (decorId == -1)
			canBuy = PromoActions.CanBuyGold();
		else if (decorId == 101)
			canBuy = PromoActions.CanBuyFirstDecor();
		else if (decorId == 102)
			canBuy = PromoActions.CanBuySecondDecor();

		// A gold button means the item can be bought and silver means it cannot. The button is
		// still active, so OnBuyGrandSale repeats the check.
		UITexture btnTex = canBuy ? btnGold1 : btnSilver1;

        Rect btnRect = new Rect(panelStartX + panelWidth*0.3f, baseY + 182, 150, 38);
        UIZoomButton buyBtn = this.GUIButton(btnRect, btnTex, _("buy"), () =>
        {
			if (scale == scaleNorm)
			{
				OnBuyGrandSale(decorId);
			}
        }) as UIZoomButton;

		// The target scale is set to (1,1,1) for these buttons, while the social skip button uses
		// 1.1.
		buyBtn.animationTargetScale = new Vector3(1.0f, 1.0f, 1.0f);
	}

	// grandparents sale
	private void OnBuyGrandSaleItems()
	{
		// The sound plays before any check, so it is heard even when the items were already bought
		// or gold is short.
		SoundManagerController.PlaySound(SoundType.onClick);

		// Returning here means a repeated click cannot charge a second time.
		if (PromoActions.IsGrandparentsItemsBought())
			return;

		if (Core.getGold() >= PromoActions.GetGrandSaleBuyItemsCost())
		{
			Core.addGold(-PromoActions.GetGrandSaleBuyItemsCost(), 2100);

			// The purchase is marked as bought right after the gold is taken and before the loot
			// is granted.
			PromoActions.SetGrandparentsItemsBought();

			// Mathf.Max keeps each top-up at zero or above. With 12 loot2, 10-12 = -2 becomes 0,
			// so loot above a cap is not taken away.
			int rareLootCount = Mathf.Max(0, 20 - Core.getAdditionalLoot("loot1"));
			int epicLootCount = Mathf.Max(0, 10 - Core.getAdditionalLoot("loot2"));
			int classicLootCount = Mathf.Max(0, 10 - Core.getAdditionalLoot("loot3"));

			Core.addAdditionalLoot(rareLootCount, "loot1"); // rare
			Core.addAdditionalLoot(epicLootCount, "loot2"); // epic
			Core.addAdditionalLoot(classicLootCount, "loot3"); // classic

			// Moves the task dialog on from the current task once the purchase has gone through.
			TaskController.OnSwitchDialogTasksByObj(currentTask);
		}
		else
		{
			// The shortfall is passed on: a cost of 50 with 30 gold asks for 20.
			DialogController.ShowUpsDialog(true, PromoActions.GetGrandSaleBuyItemsCost() - Core.getGold());
		}
	}

	// grandparents sale
	private void OnBuyGrandSale(int goodsId)
	{
		// -1 buys one gold: PromoActions records the purchase and Core.addGold then credits 1. For
		// 101 and 102 payment is left to the decoration dialog. Other ids are ignored.
		if (goodsId == -1)
		{
			// For gold the sound plays before CanBuyGold, while the decoration branches play it
			// only after their check passes.
			SoundManagerController.PlaySound(SoundType.onClick);
			if (PromoActions.CanBuyGold())
			{
				PromoActions.BuyGold();
				Core.addGold(1, 2100);

				Deactivate();
			}
		}
		else if (goodsId == 101)
		{
			if (PromoActions.CanBuyFirstDecor())
			{
				SoundManagerController.PlaySound(SoundType.onClick);
				DialogController.ShowBuyDecorationDialog(Decorations.GetIndexById(101));
				Deactivate();
			}
		}
		else if (goodsId == 102)
		{
			if (PromoActions.CanBuySecondDecor())
			{
				SoundManagerController.PlaySound(SoundType.onClick);
				DialogController.ShowBuyDecorationDialog(Decorations.GetIndexById(102));
				Deactivate();
			}
		}
	}

	// stars action
	private void DrawSherifStarQuest()
	{
		// Both textures are loaded with Core.loadTexture and wrapped in a new UITexture on every
		// call, not cached.
		Vector2 areaShift = new Vector2(0.0f, 100.0f);
		UITexture sheriffAva = new UITexture(Core.loadTexture("GUI/Bandits/sheriff_avatar"));
		UITexture starIconTex = new UITexture(Core.loadTexture("GUI/buttons/sherif"));
		
		// The avatar's y is measured from the bottom of the dialog, dlgHeight minus its height and
		// 200, and its x is moved by -rect.xMin.
		GUIDrawTexture(new Rect(areaShift.x - rect.xMin + 45, dlgHeight - sheriffAva.height - 200, sheriffAva.width, sheriffAva.height), sheriffAva, -3);

		GUIButton(new Rect(areaShift.x + sheriffAva.width + 140, areaShift.y + 140, 245, 50), btnGold1, (int) Core.getConstant("SHERIFF_STARS_COUNT_PAYMENT_2") + "      =  $4.99", buySheriffStar2);
		GUIDrawTexture(new Rect(areaShift.x + sheriffAva.width + 210, areaShift.y + 135, starIconTex.width, starIconTex.height), starIconTex, -3);
		GUIButton(new Rect(areaShift.x + sheriffAva.width + 140, areaShift.y + 215, 245, 50), btnGold1, (int) Core.getConstant("SHERIFF_STARS_COUNT_PAYMENT_1") + "      =  $1.99", buySheriffStar1);
		GUIDrawTexture(new Rect(areaShift.x + sheriffAva.width + 210, areaShift.y + 210, starIconTex.width, starIconTex.height), starIconTex, -3);
	}

	// real money действие
	private void buySheriffStar1()
	{
		// Passes a product identifier string to MainSocialController.ChangeCoins for the smaller
		// pack shown on the $1.99 button.
		MainSocialController.ChangeCoins("com.talritec.myrailway.sheriffstars1");
	}

	// real money акция
	private void buySheriffStar2()
	{
		// Same as buySheriffStar1, but with the identifier for the larger pack on the $4.99
		// button.
		MainSocialController.ChangeCoins("com.talritec.myrailway.sheriffstars2");
	}

    ////-  social quest dialog
	private void DrawSocialQuest()
	{
        // offsetCell 168 is the y of the first connect row. The second row sits 75 lower, and the
        // reward cards are placed relative to it as well.
        float offsetCell = 168;

		this.GUIDrawTexture(new Rect(20, 47, GirlDone.width * 0.9f, GirlDone.height * 0.9f), GirlDone, -2);

		DrawBackPanel(new Rect(panelStartX, 60, panelWidth, 455));
		this.GUILabel(new Rect(panelStartX + 40, 65, panelWidth * 0.9f, 105), string.Format(_("SocialQuestDoubleConnect")));

		Rect iconRect = new Rect(panelStartX + 10, offsetCell+1, 115, 115);

		bool needConnectFb = (currentTask.specificValue_2 == 1);
		bool needConnectTw = (currentTask.specificValue_3 == 1);
		// VK is shown only when at most one of Facebook and Twitter is needed. With all three
		// values set to 1, needConnectVk is false and only two rows appear.
		bool needConnectVk = (currentTask.specificValue == 1 && (!needConnectTw || !needConnectFb));

		// The login states are read once per draw and used in both the connect rows and the reward
		// buttons.
		bool isLoggedInFb = MainSocialController.IsFacebookLoggedIn();
		bool isLoggedInTw = MainSocialController.IsTwitterLoggedIn();
		bool isVkTokenAvailable = MainSocialController.IsVkTokenAvailable();

		float verticalOffset = 50;

		if (needConnectFb)
		{
		    // When Facebook is the only row it moves down 50 to y 218. Otherwise it stays in the
		    // first slot.
		    float offLoc = (needConnectTw || needConnectVk) ? 0 : verticalOffset;

			DrawBackPanel(new Rect(panelStartX, offsetCell + offLoc,panelWidth, 72));
			this.GUIDrawTexture(new Rect(iconRect.x+10, offsetCell + 2 + offLoc, FbBtn.width * 1.1f, FbBtn.height * 1.1f), FbBtn);
			if (isLoggedInFb)
			{	
				this.GUILabel(new Rect(panelStartX + 200, offsetCell + 8 + offLoc, 280, 65), _("facebookConnected"));
			}
			else if (Quests.IsFBQuestSkipped() && !Quests.IsTWQuestSkipped())
			{
				// The skipped label appears only if Facebook was skipped and Twitter was not. With
				// both skipped, the connect button is shown again.
				this.GUILabel(new Rect(panelStartX + 190, offsetCell + 8 + offLoc, 280, 65), _("skippedConnect"));
			}
			else
			{
	            Rect btnRect = new Rect(panelStartX + 200, offsetCell + 8 + offLoc, 250, 65);
	            DrawButton(btnRect, _("fbConnect"));
	            // OnOkBtnClicked runs on every click, even when the scale check stops OnConnectFB.
	            this.GUIButton (btnRect, string.Empty, delegate {
					if (scale == scaleNorm)
					{
						OnConnectFB();
					}

            		OnOkBtnClicked();
				});
			}
		}

		if (needConnectTw)
		{
			// When Twitter is the only row it moves up 50, from 243 to 193. Otherwise it stays in
			// the second slot.
			float offLoc = (needConnectFb || needConnectVk) ? 0 : -verticalOffset;

			DrawBackPanel(new Rect(panelStartX, offsetCell + 75 + offLoc, panelWidth, 72));
			this.GUIDrawTexture(new Rect(iconRect.x + 10, offsetCell + 76 + offLoc, TwBtn.width * 1.1f, TwBtn.height * 1.1f), TwBtn);
			if (isLoggedInTw)
			{
				this.GUILabel(new Rect(panelStartX + 200, offsetCell + 83 + offLoc, 250, 65), _("twitterConnected"));
			} 
			else if (Quests.IsTWQuestSkipped() && !Quests.IsFBQuestSkipped())
			{
				this.GUILabel(new Rect(panelStartX + 200, offsetCell + 83 + offLoc, 250, 65), _("skippedConnect"));
			}
			else
			{
	            Rect btnRect = new Rect(panelStartX + 200, offsetCell + 83 + offLoc, 250, 65);
	            DrawButton(btnRect, _("twConnect"));
	            this.GUIButton (btnRect, string.Empty, delegate {
					if (scale == scaleNorm)
					{
		            	OnConnectTW();
					}

            		OnOkBtnClicked();
				});
			}
		}

		if (needConnectVk)
		{
			// VK alone moves up 50, like Twitter alone. When paired with one other network the
			// branch below picks its slot.
			float offLoc = (needConnectFb || needConnectTw) ? 0 : -verticalOffset;

			if (offLoc == 0)
			{
				if (!needConnectFb)
				{
					// Paired with Twitter and not Facebook, VK moves up 75 to the first row at
					// 168, because Twitter already holds the second row. Paired with Facebook,
					// offLoc stays 0 and VK takes the second row.
					offLoc = -verticalOffset * 1.5f;
				}
				else if (!needConnectTw)
				{
					offLoc = 0;
				}
			}

			DrawBackPanel(new Rect(panelStartX, offsetCell + 75 + offLoc, panelWidth, 72));
			this.GUIDrawTexture(new Rect(iconRect.x + 10, offsetCell + 76 + offLoc, VkBtn.width * 1.1f, VkBtn.height * 1.1f), VkBtn);
			if (isVkTokenAvailable)
			{
				this.GUILabel(new Rect(panelStartX + 200, offsetCell + 83 + offLoc, 250, 65), _("vkontakteConnected"));
			} 
			else if (Quests.IsVKQuestSkipped())
			{
				// The VK skipped label depends only on the VK skip flag, unlike the Facebook and
				// Twitter rows.
				this.GUILabel(new Rect(panelStartX + 200, offsetCell + 83 + offLoc, 250, 65), _("skippedConnect"));
			}
			else
			{
	            Rect btnRect = new Rect(panelStartX + 200, offsetCell + 83 + offLoc, 250, 65);
	            DrawButton(btnRect, _("vkConnect"));
	            this.GUIButton (btnRect, string.Empty, delegate {
					if (scale == scaleNorm)
					{
		            	OnConnectVK();
					}

            		OnOkBtnClicked();
				});
			}
		}

		// Decorations 97, 98 and 99 are the Facebook, Twitter and VK rewards, and
		// Decorations.counts is indexed by position, not by id.
		int fbDecorPos = Decorations.GetIndexById(97);
		int twDecorPos = Decorations.GetIndexById(98);
		int vkDecorPos = Decorations.GetIndexById(99);

		// When the Facebook and Twitter rewards are owned, and the VK one is owned or VK is not in
		// use, the reward cards are replaced. The method then returns early, with a skip button
		// only while currentValToComplete is 0.
		if (Decorations.counts[vkDecorPos] > 0 || !MainSocialController.ShouldUseVkontakte())
		{
			if (Decorations.counts[fbDecorPos] > 0 && Decorations.counts[twDecorPos] > 0)
			{
				// skip quest
				if (currentTask.currentValToComplete == 0)
				{
					// On stateNum 2 the button's y is 430+17+35 = 482; otherwise it is 430+40 =
					// 470.
					float verticalPos = 430 + (currentTask.stateNum == 2 ? 17 : 0);
					bool isEnLocale = Initializer.locale == "en";
					float buttonOffset = currentTask.stateNum == 2 ? 35 : 40;
					int cost = 10;
		            // For locales other than English the button is 75 wider and starts 37 further
		            // left, and the labels below shift by matching amounts.
		            Rect btnRect = new Rect(panelStartX + panelWidth*0.7f - 204 - (isEnLocale ? 0 : 37), verticalPos + buttonOffset, 195 + (isEnLocale ? 0 : 75), 35);
		            UIZoomButton btn = (UIZoomButton) this.GUIButton(btnRect, btnGold1, delegate {
						// The skip costs 10 gold. If Core.addGold refuses the deduction, nothing
						// else happens. Otherwise the task advances by 1 and the dialog confirms.
						// This callback has no scale check.
						if (!Core.addGold(-cost, 2406, true))
							return;
	                    currentTask.ValueIncreased(1);
		        		OnOkBtnClicked();
		            });

					btn.animationTargetScale = new Vector3(1.1f,1.1f,1.1f);
		            
					DrawColoredLabel(new Rect(btnRect.x + 20 - (isEnLocale ? 5 : 0), btnRect.y + 2 - (isEnLocale ? 4 : 3) + (isEnLocale ? 2 : 1), rect.width * 1.45f, 37), Initializer.Localize("skipQuestButton"), TextAnchor.MiddleLeft);
		            DrawColoredLabel(new Rect(btnRect.x + 100 + (isEnLocale ? 0 : 75), btnRect.y - 3 - (isEnLocale ? -2 : -1), 40, 37), cost.ToString(), TextAnchor.MiddleRight);
		            this.GUIDrawTexture(new Rect(btnRect.x + btnRect.width * 0.75f + (isEnLocale ? 0 : 14), btnRect.y - 5, coinsGold.width, coinsGold.height), coinsGold);
				}
				return;
			}
		}
        
        // The reward text sits above the cards. The cards are placed around the panel's middle,
        // and each is moved by my_bandwidth when shown alone.
        this.GUILabel(new Rect(panelStartX + panelWidth * 0.5f - 30, offsetCell + 140, 50, 50), RewardText);
		float my_bandwidth = 150;

		if (needConnectFb)
		{
			// A lone Facebook card moves right by 150, from middle-230 to middle-80, and its title
			// label is dropped.
			float decorOffset = (needConnectTw || needConnectVk) ? 0 : my_bandwidth;

			if (needConnectTw || needConnectVk)
			{
				this.GUILabel(new Rect(panelStartX + panelWidth * 0.5f - 180, offsetCell + 150, 50, 50), _("facebook"));
			}

			this.DrawDecoration(new Rect(panelStartX + panelWidth * 0.5f - 230 + decorOffset, offsetCell + 200, 0, 0), Decorations.GetIndexById(97), 0.5f, 0.5f, true);
			Rect btnRect = new Rect(panelStartX + panelWidth * 0.5f - 260 + decorOffset, offsetCell + 285, 250, 65);
			
			// Before login or skip the button reads BuyAndSkip; afterwards it reads goToDecors.
			// Both call OnBuyAndSkip(97).
			if (!isLoggedInFb && !Quests.IsFBQuestSkipped())
			{
				DrawButton(btnRect, _("BuyAndSkip"));
			}
			else
			{
				DrawButton(btnRect, _("goToDecors"));
			}

			// Shows the decoration's bonus as a percentage; a bonus of 5 reads "+5%".
			string s = "+" + Decorations.bonuses[Decorations.GetIndexById(97)] + "%";
			UITexture citysStoreIsFull = UILoadTexture("citysStoreIsFull");
			
			this.GUIDrawTexture(new Rect(panelStartX + panelWidth * 0.5f - 135 + decorOffset, offsetCell + 185, citysStoreIsFull.width, citysStoreIsFull.height), citysStoreIsFull);
			this.GUILabel(new Rect(panelStartX + panelWidth * 0.5f - 125 + decorOffset, offsetCell + 245, 50, 50), s);
			this.GUIDrawTexture(new Rect(panelStartX + panelWidth * 0.5f - 75 + decorOffset, offsetCell + 245, coinsSilver.width, coinsSilver.height), coinsSilver);
			
			this.GUIButton(btnRect, string.Empty, delegate {
				if (scale == scaleNorm)
				{
            		OnBuyAndSkip(97);
				}
			});
		}

		if (needConnectTw)
		{
			// A lone Twitter card moves left by 150, from middle+50 to middle-100.
			float decorOffset = (needConnectFb || needConnectVk) ? 0 : -my_bandwidth;

			if (needConnectFb || needConnectVk)
			{
				this.GUILabel(new Rect(panelStartX + panelWidth * 0.5f + 150 - 30, offsetCell + 150, 50, 50), _("twitter"));
			}

			this.DrawDecoration(new Rect(panelStartX + panelWidth * 0.5f + 50 + decorOffset, offsetCell + 200, 0, 0), Decorations.GetIndexById(98), 0.5f, 0.5f, true);
			Rect btnRect = new Rect(panelStartX + panelWidth * 0.5f + 20 + decorOffset, offsetCell + 285, 250, 65);
			
			if (!isLoggedInTw && !Quests.IsTWQuestSkipped())
			{
				DrawButton(btnRect, _("BuyAndSkip"));
			}
			else
			{
				DrawButton(btnRect, _("goToDecors"));
			}

			string s = "+" + Decorations.bonuses[Decorations.GetIndexById(98)] + "%";
			UITexture citysStoreIsFull = UILoadTexture("citysStoreIsFull");
			
			this.GUIDrawTexture(new Rect(panelStartX + panelWidth * 0.5f + 145 + decorOffset, offsetCell + 185, citysStoreIsFull.width, citysStoreIsFull.height), citysStoreIsFull);
			this.GUILabel(new Rect(panelStartX + panelWidth * 0.5f + 155 + decorOffset, offsetCell + 245, 50, 50), s);
			this.GUIDrawTexture(new Rect(panelStartX + panelWidth * 0.5f + 205 + decorOffset, offsetCell + 245, coinsSilver.width, coinsSilver.height), coinsSilver);
			
			this.GUIButton(btnRect, string.Empty, delegate {
				if (scale == scaleNorm)
				{
            		OnBuyAndSkip(98);
				}
			});
		}

		if (needConnectVk)
		{
			// VK alone moves left by 150, like Twitter. Paired with Twitter, -285 puts it at
			// middle-235, close to the slot Facebook would use. Paired with Facebook it keeps the
			// right-hand slot.
			bool isAll = !needConnectFb && !needConnectTw;
			float decorOffset = isAll ? -my_bandwidth : 0;

			if (decorOffset == 0)
			{
				if (!needConnectFb)
				{
					decorOffset = -285;
				}
				else if (!needConnectTw)
				{
					decorOffset = 0;
				}
			}

			if (!isAll)
			{
				this.GUILabel(new Rect(panelStartX + panelWidth * 0.5f + 150 - 30 + decorOffset, offsetCell + 150, 50, 50), _("vkontakte"));
			}

			this.DrawDecoration(new Rect(panelStartX + panelWidth * 0.5f + 50 + decorOffset, offsetCell + 200, 0, 0), Decorations.GetIndexById(99), 0.5f, 0.5f, true);
			Rect btnRect = new Rect(panelStartX + panelWidth * 0.5f + 20 + decorOffset, offsetCell + 285, 250, 65);
			
			if (!isVkTokenAvailable && !Quests.IsVKQuestSkipped())
			{
				DrawButton(btnRect, _("BuyAndSkip"));
			}
			else
			{
				DrawButton(btnRect, _("goToDecors"));
			}
			
			string s = "+" + Decorations.bonuses[Decorations.GetIndexById(99)] + "%";
			UITexture citysStoreIsFull = UILoadTexture("citysStoreIsFull");
			
			this.GUIDrawTexture(new Rect(panelStartX + panelWidth * 0.5f + 145 + decorOffset, offsetCell + 185, citysStoreIsFull.width, citysStoreIsFull.height), citysStoreIsFull);
			this.GUILabel(new Rect(panelStartX + panelWidth * 0.5f + 155 + decorOffset, offsetCell + 245, 50, 50), s);
			this.GUIDrawTexture(new Rect(panelStartX + panelWidth * 0.5f + 205 + decorOffset, offsetCell + 245, coinsSilver.width, coinsSilver.height), coinsSilver);
			
			this.GUIButton(btnRect, string.Empty, delegate {
				if (scale == scaleNorm)
				{
            		OnBuyAndSkip(99);
				}
			});
		}
	}

	//--- social quest dialog

	private void OnConnectFB() {
		// Nothing happens if Facebook is already logged in. Otherwise Core.internetConnection runs
		// before isInternetConnection is read, and the sharing bonus code is passed to
		// ConnectFacebook. With no connection a localized info dialog is shown.
		SoundManagerController.PlaySound(SoundType.onClick);
		if (!IsLoggedOnFacebook()) {
			Core.internetConnection();
			if (Core.isInternetConnection) {
				ConnectFacebook(MainSocialController.GetBonusCodeForSharing());
			} else {
				DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("noInternetMsg"), "deta4ca03", Initializer.Localize("noInternetTitle"));
			}
		}
	}

	/// <summary>
	/// Same flow as OnConnectFB, for Twitter.
	/// </summary>
	private void OnConnectTW() {
		SoundManagerController.PlaySound(SoundType.onClick);
		if (!IsLoggedOnTwitter()) {
			Core.internetConnection();
			if (Core.isInternetConnection) {
				ConnectTwitter(MainSocialController.GetBonusCodeForSharing());
			} else {
				DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("noInternetMsg"), "deta4ca03", Initializer.Localize("noInternetTitle"));
			}
		}
	}

	/// <summary>
	/// Same flow as OnConnectFB, for VK.
	/// </summary>
	private void OnConnectVK() {
		SoundManagerController.PlaySound(SoundType.onClick);
		if (!IsLoggedOnVkontakte()) {
			Core.internetConnection();
			if (Core.isInternetConnection) {
				ConnectVkontakte(MainSocialController.GetBonusCodeForSharing());
			} else {
				DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("noInternetMsg"), "deta4ca03", Initializer.Localize("noInternetTitle"));
			}
		}
	}

	//-  buy and skip
	private void OnBuyAndSkip (uint decorId) {
		// Closes this dialog and switches the menu panel to the decorations state if that state is
		// not already showing. It then points an arrow at the decoration's toolbar slot.
		SoundManagerController.PlaySound(SoundType.onClick);    	
        Deactivate();
    	if ((MenuPanel.curState != menuStates.Decorations) || !MenuPanel.IsShowing()) {
			MenuPanel.Instance.ActivateState("menuDecorsBtn");
        }
        DialogController.SuppressUnload();
        var pos = Decorations.GetIndexById(decorId);
    	// A count of 0 means the decoration is not owned, so the arrow says to buy it; otherwise
    	// the arrow says to drag it onto the map.
    	if (Decorations.counts[pos] == 0) {
            ArrowController.ShowTaskArrowOnToolbarWithOffset(pos, _("clickOnTheDecoration"), _("toBuyIt"), true);
        } else {
            ArrowController.ShowTaskArrowOnToolbarWithOffset(pos, _("dragTheDecoration"), _("toTheMap"), true);
        }
    }

	// elvis
	private void DrawElvisDayAction()
	{
		// offsetY goes 175 to 90, placing the station panel at 210, then 200, placing the tasks
		// button at 360 and the discounts button at 445.
		float offsetY = 175;

		// Loaded on first draw and cached. The null check below skips the portrait if loading
		// fails.
		if (GirlElvis == null)
		{
			GirlElvis = Core.loadTexture("GUI/task/ActElvis/elvis");
		}

		if (GirlElvis != null)
		{
			this.GUIDrawTexture(new Rect(-70, 185, GirlElvis.width * 0.9f, GirlElvis.height * 0.9f), GirlElvis);
		}

		DrawBackPanel(new Rect(panelStartX, 60, panelWidth, 455));
		this.GUILabel(new Rect(panelStartX + 40, 85, panelWidth * 0.9f, 105), _(currentTask.quest));
		// Localization keys are built by adding Tutor_0, Tutor_1 and Tutor_2 to the quest key.
		this.GUILabel(new Rect(panelStartX + 200, 245, 250, 50), _(currentTask.quest + "Tutor_0"));

		offsetY -= 85;
		
		DrawBackPanel(new Rect(panelStartX, offsetY + 120, panelWidth, 115));
		GUIDrawTexture(new Rect(panelStartX + 40, offsetY + 120, panel.width * 0.6f, panel.height * 0.6f), panel);
		// Draws station 2 over the scaled panel texture at its given position and size.
		RenderStation(AllStationsInfo.getStation(2), new Vector2(panelStartX + 30 + 50 + 29, offsetY + 135 + 35), new Vector2(panel.width*0.5f, panel.height*0.5f));

		offsetY += 110;

		float offVertLoc = 0;
		
		if (QuestCreator.GetTaskById("customSellSpecResource") != null)
		{
            Rect btnRect = new Rect(panelStartX+panelWidth*0.37f, offsetY + 160, 250, 65);
            DrawButton(btnRect, _(currentTask.quest + "Tutor_1"));
            this.GUIButton(btnRect, string.Empty, () => {
				if (scale == scaleNorm)
				{
					OnGoToTasks();
				}
			});
		}
		else
		{
			// Without the customSellSpecResource task the tasks button is not drawn, and the
			// discounts button moves up 70, from 445 to 375.
			offVertLoc -= 70;
		}

		Rect btnRect1 = new Rect(panelStartX+panelWidth*0.37f, offsetY + 245 + offVertLoc, 250, 65);
		DrawButton(btnRect1, _(currentTask.quest + "Tutor_2"));
		this.GUIButton(btnRect1, string.Empty, () => {
			if (scale == scaleNorm)
			{
				OnGoToDiscounts();
			}
		});
	}
}
