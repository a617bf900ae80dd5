/*
 * Renders a task dialog for one shared static task. Start sets up the first instance and fills
 * static texture caches that later instances reuse, DialogPreInit draws the centred window frame,
 * and DialogInit lays out the body on each init. An ordinary task gets a header panel sized by its
 * step count, header text chosen by the static State, task panels, character art picked by
 * DailyId, and reward info. An action task goes to DrawAction instead, which picks one promo
 * layout by quest name; these layouts combine panels, decorations and loot counters with buttons
 * that buy a decoration, open discounts or point the camera at a scene object. currentTask must be
 * set before the dialog initializes, because DialogInit reads its members directly and would throw
 * on null.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class UITaskDialog : UIDialog
{
	private const int resfonWidth = 115;

	private const int resfonHeight = 115;

	/// <summary>
	/// Static, so every dialog instance and every layout reads the same task; GetTask exposes it,
	/// and it stays null until something assigns it.
	/// </summary>
	private static Task currentTask;

	private static string TaskText;

	private static string RewardText;

	private static int CoinsReward;

	private static int ExpReward;

	private static Rect GetItDone_1;

	private static Rect GetItDone_2;

	private static Rect GetItDone_3;

	private static Rect GetItDone_4;

	private static int panelRewardHeight;

	private static int panelTaskHeight;

	private static Rect NullRect = new Rect(0f, 0f, 0f, 0f);

	private static int alignCenter = 442;

	private static int textWidth = 400;

	private static int panelWidth = 555;

	/// <summary>
	/// Both are 90, and the decoration buy buttons use them as their hit size, giving a 90 by 90
	/// area laid over the drawn decoration.
	/// </summary>
	private static int panelWidthOk = 90;

	private static int panelHeightOk = 90;

	private static int panelStartX = 165;

	private static int panelSingleHeight = 200;

	private static int panelDoubleHeight = 120;

	private static int panelTripleHeight = 80;

	private static Rect rectState_1;

	private static Rect rectStatePanel_1;

	private static Rect rectState_2;

	private static Rect rectStatePanel_2;

	private static Rect rectState_3;

	private static Rect rectStatePanel_3;

	private static Rect rectState_4;

	private static Rect rectStatePanel_4;

	private static Rect renderTaskTextureRect;

	private static Rect renderTaskLabelRect;

	private static Rect renderTaskTextureRect_2;

	private static Rect renderTaskLabelRect_2;

	private static Rect renderTaskTextureRect_3;

	private static Rect renderTaskLabelRect_3;

	private static Rect renderTaskTextureRect_4;

	private static Rect renderTaskLabelRect_4;

	/// <summary>
	/// The texture fields below are static and filled lazily, each after a null check, so one load
	/// serves every later dialog.
	/// </summary>
	private static UITexture Girl;

	private static Texture GirlDone;

	private static Texture BanditTexture;

	private static Texture ActionLoot;

	private static Texture ActionLoot_2;

	private static Texture ActionLoot_3;

	private static Texture GirlMap;

	private static Texture GirlAction;

	private static Texture GirlIndependens;

	private static Texture GirlValentine;

	private static Texture GirlMoveQuest;

	private static Texture GirlElvis;

	private static Texture GirlMoveValentineQuest;

	private static Texture BoyMoveValentineQuest;

	private static UITexture Arrow;

	private static UITexture borderItemSmall;

	private static UITexture panel;

	private static UITexture panelRail;

	private static UITexture productBack;

	private static UITexture expStarLocal;

	private static UITexture TaskPic;

	private static UITexture TaskPic_2;

	private static UITexture TaskPic_3;

	private static UITexture TaskPic_4;

	private static UITexture CompletedButton;

	private static UITexture Hood;

	private int dlgWidth = 730;

	private int dlgHeight = 545;

	private UITextInstance textInstance;

	private UITextStyle headerStyle;

	private UITextInstance[] decorCountLabels;

	private UITextInstance[] trainCountLabels;

	private UITextInstance loot_1_label;

	private UITextInstance loot_2_label;

	private Color headerTextColor = new Color(1f, 0.92156863f, 0.9019608f);

	private int _prevTrainCount = -1;

	private int _prevDecorCount = -1;

	/// <summary>
	/// Chooses header text and art in DialogInit: 1 shows HeaderText with the Girl art; any other
	/// value shows HeaderDoneText, and 2 also draws GirlDone. With the starting value 3, the
	/// default branch shows the done text and draws no girl.
	/// </summary>
	public static int State = 3;

	public static bool isActive = false;

	/// <summary>
	/// Only the first dialog to run Start claims this; later ones leave it pointing at the first.
	/// </summary>
	public static UITaskDialog Instance = null;

	private static List<string> currentProgressStr = new List<string>();

	private static bool isFirstTimeOpened = false;

	private static UITextInstance ArrowText;

	public static Task GetTask()
	{
		return currentTask;
	}

	private void Start()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		keepOpenedOnTouchedOutside = true;
		headerStyle = new UITextStyle(labelStyle);
		headerStyle.color = headerTextColor;
		LoadTextures();
		LoadResources();
		// Dialog type, size and background offset are assigned before BasicStart and Construct
		// run.
		typeDialog = 105;
		width = dlgWidth;
		height = dlgHeight;
		posFonY -= 8f;
		isNO = false;
		BasicStart();
		Construct();
	}

	/// <summary>
	/// Loads each shared GUI texture only while its static slot is still null, so reopening the
	/// dialog reloads nothing; most go through UILoadTexture, but GirlDone is a plain Texture from
	/// Core.loadTexture.
	/// </summary>
	private void LoadResources()
	{
		if (Girl == null)
		{
			Girl = UILoadTexture("GUI/girl/deta4ca03");
		}
		if (GirlDone == null)
		{
			GirlDone = Core.loadTexture("GUI/girl/deta4ca");
		}
		if (Arrow == null)
		{
			Arrow = UILoadTexture("GUI/task/arrow");
		}
		if (borderItemSmall == null)
		{
			borderItemSmall = UILoadTexture("GUI/panels/oo01o");
		}
		if (panel == null)
		{
			panel = UILoadTexture("GUI/panels/emptyPanel");
		}
		if (panelRail == null)
		{
			panelRail = UILoadTexture("GUI/panels/railsPanel");
		}
		if (productBack == null)
		{
			productBack = UILoadTexture("GUI/buttons/productback");
		}
		if (CompletedButton == null)
		{
			CompletedButton = UILoadTexture("GUI/buttons/completed");
		}
		if (expStarLocal == null)
		{
			expStarLocal = UILoadTexture("GUI/icons/exp");
		}
	}

	public override void DialogPreInit(int wnd)
	{
		// Centres the frame on a 1024-wide layout: (1024 - 730) / 2 = 147, minus left, at y 10;
		// the frame is 728 by 541, 2 and 4 pixels smaller than the dialog.
		TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10f, dlgWidth - 2, dlgHeight - 4);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}

	public override void DialogInit(int wnd)
	{
		// The header style is rebuilt from labelStyle on every init, not only in Start.
		headerStyle = new UITextStyle(labelStyle);
		headerStyle.color = headerTextColor;
		// Action tasks skip this whole layout and use DrawAction; everything in this branch is for
		// ordinary tasks only.
		if (!currentTask.isAction)
		{
			// The back panel shrinks as stateNum grows: 1 gets 125 high at y 49, 2 gets 110 at y
			// 45, 3 gets 80 at y 75, and any other value 60 at y 55.
			if (currentTask.stateNum == 1)
			{
				DrawBackPanel(new Rect(panelStartX, 49f, panelWidth, 125f));
			}
			else if (currentTask.stateNum == 2)
			{
				DrawBackPanel(new Rect(panelStartX, 45f, panelWidth, 110f));
			}
			else if (currentTask.stateNum == 3)
			{
				DrawBackPanel(new Rect(panelStartX, 75f, panelWidth, 80f));
			}
			else
			{
				DrawBackPanel(new Rect(panelStartX, 55f, panelWidth, 60f));
			}
			// Overwrites the task's header, done text and title with the sale strings on every
			// init, before the header label below reads them.
			if (currentTask.DailyId == "BlackFriday")
			{
				currentTask.HeaderText = DialogBase._("BlackFridaySale");
				currentTask.HeaderDoneText = DialogBase._("BlackFridaySale");
				currentTask.title = DialogBase._("BlackFridaySale_Title");
				setTitleText_Base(currentTask.title);
			}
			if (State == 1)
			{
				// Header y follows stateNum to stay inside the back panel: 56 for 2, 39 for 4, and
				// 63 for any other value.
				GUILabel(new Rect(panelStartX, 63 + ((currentTask.stateNum == 2) ? (-7) : 0) + ((currentTask.stateNum == 4) ? (-24) : 0), panelWidth, 90f), JSONStringToTextString(currentTask.HeaderText), headerStyle);
			}
			else
			{
				// Done text is inset 2% and drawn 95% wide (x 176.1, width about 527); y is 64 for
				// stateNum 1, 34 for 4, and 58 otherwise.
				GUILabel(new Rect(panelStartX + panelWidth * 0.02f, 68 + ((currentTask.stateNum != 1) ? (-10) : (-4)) + ((currentTask.stateNum == 4) ? (-24) : 0), panelWidth * 0.95f, 90f), JSONStringToTextString(currentTask.HeaderDoneText), headerStyle);
			}
			DrawTaskPanels();
			// Art depends on DailyId; ids not listed fall through to the State-based girl below,
			// and when State is neither 1 nor 2 no art is drawn.
			if (currentTask.DailyId == "customSellSpecResource")
			{
				// Shows the Elvis art at 90% size while a task named NewElvisDaySale exists,
				// otherwise the flag girl.
				if (TaskController.CheckTaskName("NewElvisDaySale"))
				{
					if (GirlElvis == null)
					{
						GirlElvis = Core.loadTexture("GUI/task/ActElvis/elvis");
					}
					if (GirlElvis != null)
					{
						GUIDrawTexture(new Rect(-110f, 185f, GirlElvis.width * 0.9f, GirlElvis.height * 0.9f), GirlElvis, -5);
					}
				}
				else
				{
					if (GirlMap == null)
					{
						GirlMap = Core.loadTexture("GUI/task/ActionIndependenceDay/GirlFlag");
					}
					if (GirlMap != null)
					{
						GUIDrawTexture(new Rect(-120f, 135f, GirlMap.width, GirlMap.height), GirlMap, -5);
					}
				}
			}
			else if (currentTask.DailyId == "SherifStarQuest")
			{
				DrawSherifStarQuest();
			}
			else if (currentTask.DailyId == "CharacterMoveQuest")
			{
				if (GirlMoveQuest == null)
				{
					GirlMoveQuest = Core.loadTexture("GUI/task/partygirl");
				}
				if (GirlMoveQuest != null)
				{
					GUIDrawTexture(new Rect(-15f, 82f, GirlMoveQuest.width, GirlMoveQuest.height), GirlMoveQuest, -5);
				}
			}
			else if (currentTask.DailyId == "VictoryQuest")
			{
				// Reuses the cached party girl from CharacterMoveQuest, shifted left to x -69.
				if (GirlMoveQuest == null)
				{
					GirlMoveQuest = Core.loadTexture("GUI/task/partygirl");
				}
				if (GirlMoveQuest != null)
				{
					GUIDrawTexture(new Rect(-69f, 97f, GirlMoveQuest.width, GirlMoveQuest.height), GirlMoveQuest, -5);
				}
			}
			else if (currentTask.DailyId == "ValentineMoveManQuest")
			{
				// Each Valentine move quest lazily loads its own figure into its own static slot.
				if (BoyMoveValentineQuest == null)
				{
					BoyMoveValentineQuest = Core.loadTexture("GUI/task/ActValentinesDay/boy");
				}
				if (BoyMoveValentineQuest != null)
				{
					GUIDrawTexture(new Rect(-15f, 230f, BoyMoveValentineQuest.width, BoyMoveValentineQuest.height), BoyMoveValentineQuest, -5);
				}
			}
			else if (currentTask.DailyId == "ValentineMoveWomanQuest")
			{
				if (GirlMoveValentineQuest == null)
				{
					GirlMoveValentineQuest = Core.loadTexture("GUI/task/ActValentinesDay/girl");
				}
				if (GirlMoveValentineQuest != null)
				{
					GUIDrawTexture(new Rect(-15f, 250f, GirlMoveValentineQuest.width, GirlMoveValentineQuest.height), GirlMoveValentineQuest, -5);
				}
			}
			else if (currentTask.DailyId == "BlackFriday")
			{
				// Draws the same State-based girl as the default branch, then adds a discounts
				// button.
				if (State == 1)
				{
					GUIDrawTexture(new Rect(-8f, 197.5f, Girl.width, Girl.height), Girl, -2);
				}
				else if (State == 2)
				{
					GUIDrawTexture(new Rect(20f, 47f, GirlDone.width * 0.9f, GirlDone.height * 0.9f), GirlDone, -2);
				}
				Rect discountsButtonRect = new Rect(300f, 270f, 290f, 50f);
				DrawButton(discountsButtonRect, DialogBase._("NewElvisDaySaleTutor_2"));
				// The click acts only while scale equals scaleNorm; at any other scale the
				// callback does nothing.
				GUIButton(discountsButtonRect, string.Empty, delegate
				{
					if (scale == scaleNorm)
					{
						OnGoToDiscounts();
					}
				});
			}
			else if (currentTask.DailyId == "SellExpressResources")
			{
				if (GirlMoveQuest == null)
				{
					GirlMoveQuest = Core.loadTexture("GUI/task/partygirl");
				}
				if (GirlMoveQuest != null)
				{
					GUIDrawTexture(new Rect(-15f, 82f, GirlMoveQuest.width, GirlMoveQuest.height), GirlMoveQuest, -5);
				}
			}
			else if (State == 1)
			{
				GUIDrawTexture(new Rect(-8f, 197.5f, Girl.width, Girl.height), Girl, -2);
			}
			else if (State == 2)
			{
				GUIDrawTexture(new Rect(20f, 47f, GirlDone.width * 0.9f, GirlDone.height * 0.9f), GirlDone, -2);
			}
			// Reward info is drawn for every non-action task, after the art.
			DrawRewardInfo();
		}
		else
		{
			DrawAction();
		}
	}

	/// <summary>
	/// Picks one layout by quest name, and the first match wins; SocialQuest alone is matched on
	/// DailyId. A task matching no case gets an empty body.
	/// </summary>
	private void DrawAction()
	{
		if (currentTask.quest == "NewIndependentDaySale")
		{
			DrawIndependentDayAction();
		}
		else if (currentTask.quest == "NewFathersDaySale")
		{
			DrawFathersDayAction();
		}
		else if (currentTask.quest == "HotDogSale")
		{
			DrawHotDogDayAction();
		}
		else if (currentTask.quest == "NewElvisDaySale")
		{
			DrawElvisDayAction();
		}
		else if (currentTask.DailyId == "SocialQuest")
		{
			DrawSocialQuest();
		}
		else if (currentTask.quest == "NewGrandparentsSale")
		{
			DrawGrandParentsSale();
		}
		else if (currentTask.quest == "NewRedsDaySale")
		{
			DrawRedsDaySale();
		}
		else if (currentTask.quest == "BossDaySale")
		{
			DrawBossDaySale();
		}
		else if (currentTask.quest == "HalloweenDaySale")
		{
			DrawHalloweenDaySale();
		}
		else if (currentTask.quest == "old_NewYearSale")
		{
			DrawNewYearSale();
		}
		else if (currentTask.quest == "ArtistsMoveDaySale")
		{
			DrawArtistsMoveSale();
		}
		else if (currentTask.quest == "ValentineMoveDaySale")
		{
			DrawValentineMoveSale();
		}
		else if (currentTask.quest == "old_GroundhogDaySale")
		{
			DrawGroundhogDaySale();
		}
		else if (currentTask.quest == "FirstSpringDaySale")
		{
			DrawFirstSpringDaySale();
		}
		else if (currentTask.quest == "PatrickDaySale")
		{
			DrawPatrickDaySale();
		}
		else if (currentTask.quest == "AprilFoolsDaySale")
		{
			DrawAprilFoolsDaySale();
		}
		else if (currentTask.quest == "VictoryDaySale1")
		{
			DrawVictoryDaySale();
		}
		else if (currentTask.quest == "mapQuest")
		{
			// Runs the map quest check on every draw, before its layout is drawn.
			TaskController.CheckMapQuest();
			DrawMapQuest();
		}
		else if (currentTask.quest == "ThanksgivingDaySale_Old")
		{
			DrawThanksgivingSale();
		}
		else if (currentTask.quest == "CasualGoldSale")
		{
			DrawCasualGoldSale();
		}
	}

	/// <summary>
	/// Fills the three loot icon slots from the PromoActions names, skipping any slot already
	/// loaded or with an empty name, so layouts can call this on every draw.
	/// </summary>
	private void TryLoadAddLootTextures()
	{
		if (ActionLoot == null && PromoActions.LootTextureName1 != string.Empty)
		{
			ActionLoot = Core.loadTexture(PromoActions.LootTextureName1);
		}
		if (ActionLoot_2 == null && PromoActions.LootTextureName2 != string.Empty)
		{
			ActionLoot_2 = Core.loadTexture(PromoActions.LootTextureName2);
		}
		if (ActionLoot_3 == null && PromoActions.LootTextureName3 != string.Empty)
		{
			ActionLoot_3 = Core.loadTexture(PromoActions.LootTextureName3);
		}
	}

	private void DrawCasualGoldSale()
	{
		// Loads the girl art through Core.loadTexture and wraps it in a new UITexture on every
		// call, rather than keeping it in a static cache.
		UITexture girlTexture = new UITexture(Core.loadTexture("GUI/girl/deta4ca"));
		GUIDrawTexture(new Rect(-10f, 60f, girlTexture.width * 0.9f, girlTexture.height * 0.9f), girlTexture, -1);
		DrawBackPanel(new Rect(panelStartX, 60f, panelWidth, 455f));
		GUILabel(new Rect(200f, 110f, 440f, 50f), DialogBase._("CasualGoldSaleTutor_0"));
		Rect discountsButtonRect = new Rect(300f, 270f, 290f, 50f);
		DrawButton(discountsButtonRect, DialogBase._("NewElvisDaySaleTutor_2"));
		GUIButton(discountsButtonRect, string.Empty, delegate
		{
			if (scale == scaleNorm)
			{
				OnGoToDiscounts();
			}
		});
	}

	/// <summary>
	/// Rows from top to bottom: intro text, a bandit row, a decoration row whose button opens
	/// decoration 93, then a discounts button beside the loot1 counter.
	/// </summary>
	private void DrawFathersDayAction()
	{
		title = DialogBase._("FathersDaySale_Title");
		if (BanditTexture == null)
		{
			BanditTexture = Core.loadTexture("GUI/Bandits/bandit_avatar");
		}
		TryLoadAddLootTextures();
		if (GirlAction == null)
		{
			GirlAction = Core.loadTexture("GUI/task/ActionFathersDay/DadsGirl");
		}
		if (GirlAction != null)
		{
			GUIDrawTexture(new Rect(-85f, 17f, GirlAction.width, GirlAction.height), GirlAction, -1);
		}
		DrawBackPanel(new Rect(panelStartX, 60f, panelWidth, 455f));
		// x is (int)(165 + 200 * 0.2) = 205; panelSingleHeight serves here as a horizontal offset.
		GUILabel(new Rect((int)(panelStartX + panelSingleHeight * 0.2f), 65f, panelWidth * 0.9f, 105f), Initializer.Localize("FathersDaySale"));
		float offsetY = 175f;
		DrawBackPanel(new Rect(panelStartX, offsetY, panelWidth, 115f));
		GUILabel(new Rect(panelStartX + panelWidth * 0.35f, offsetY + 30f, 280f, 60f), Initializer.Localize("FathersDaySaleTutor_0"));
		Rect banditSlotRect = new Rect(panelStartX + 10, offsetY + 1f, 115f, 115f);
		GUIDrawTexture(new Rect(banditSlotRect.x + 8f, offsetY - 20f, BanditTexture.width, BanditTexture.height), BanditTexture, -1);
		// From here offsetY is 190, so the decoration panel sits at y 310, its button at y 340 and
		// the discounts button at y 440, both buttons at x 165 + 555 * 0.37 = 370.35.
		offsetY += 15f;
		DrawBackPanel(new Rect(panelStartX, offsetY + 120f, panelWidth, 115f));
		DrawDecoration(new Rect(panelStartX + 30, offsetY + 135f, 0f, 0f), Decorations.GetIndexById(93u), 0.6f, 0.6f, false, 0.8f, 0.8f);
		Rect decorButtonRect = new Rect(panelStartX + panelWidth * 0.37f, offsetY + 150f, 250f, 65f);
		DrawButton(decorButtonRect, DialogBase._("FathersDaySaleTutor_1"));
		GUIButton(decorButtonRect, string.Empty, delegate
		{
			if (scale == scaleNorm)
			{
				OnGoToDecors(93u);
			}
		});
		Rect discountsButtonRect = new Rect(panelStartX + panelWidth * 0.37f, offsetY + 250f, 250f, 65f);
		DrawButton(discountsButtonRect, DialogBase._("FathersDaySaleTutor_2"));
		GUIButton(discountsButtonRect, string.Empty, delegate
		{
			if (scale == scaleNorm)
			{
				OnGoToDiscounts();
			}
		});
		// Shows progress as collected/50, for example 12/50 when getAdditionalLoot returns 12.
		GUILabel(new Rect(panelStartX + 25, offsetY + 250f, 50f, 40f), Core.getAdditionalLoot("loot1") + "/" + 50);
		// The loot icon is optional; without it only the counter is shown.
		if (ActionLoot != null)
		{
			GUIDrawTexture(new Rect(panelStartX + 85, offsetY + 245f, ActionLoot.width * 0.7f, ActionLoot.height * 0.7f), ActionLoot, -1);
		}
	}

	/// <summary>
	/// New Year layout: a presents row, a decoration 106 row that buys on click, collected loot1
	/// against 50 needed, and a discounts button.
	/// </summary>
	private void DrawNewYearSale()
	{
		float offsetY = 175f;
		Texture presentTexture = Core.loadTexture("GUI/buttons/present");
		if (GirlMap == null)
		{
			GirlMap = Core.loadTexture("GUI/task/NewYear/Girl_Christmas");
		}
		TryLoadAddLootTextures();
		GUIDrawTexture(new Rect(-10f, 60f, GirlMap.width * 0.9f, GirlMap.height * 0.9f), GirlMap, -1);
		DrawBackPanel(new Rect(panelStartX, 60f, panelWidth, 455f));
		GUILabel(new Rect(panelStartX, 85f, panelWidth, 105f), DialogBase._("NewYearSale"));
		// offsetY becomes 25, and the rows below are placed from that base. For example, the second
		// panel's y is 25 + 120 * 2 + 80 = 345.
		offsetY -= 150f;
		// With offsetY at 25, this panel sits at y 225 and is 100 high.
		DrawBackPanel(new Rect(panelStartX, offsetY + panelDoubleHeight + 80f, panelWidth, 100f));
		GUIDrawTexture(new Rect(panelStartX + 10, offsetY + 200f, panel.width * 0.5f, panel.height * 0.5f), panel);
		GUIDrawTexture(new Rect(panelStartX + 20, offsetY + 203f, presentTexture.width, presentTexture.height), presentTexture, -1);
		GUILabel(new Rect(panelStartX + panelWidth * 0.2f + 15f, offsetY + 230f, 380f, 40f), DialogBase._("NewYearSale_bringPresents"));
		DrawBackPanel(new Rect(panelStartX, offsetY + panelDoubleHeight * 2f + 80f, panelWidth, 120f));
		DrawDecoration(new Rect(panelStartX + panelWidth * 0.8f + 8f, offsetY + panelDoubleHeight * 2f + 95f, 0f, 0f), Decorations.GetIndexById(106u), 0.5f, 0.5f, false, 0.7f, 0.7f);
		// An invisible button over the drawn decoration; a click plays the sound and buys
		// decoration 106 straight away.
		GUIButton(new Rect(panelStartX + panelWidth * 0.8f + 8f, offsetY + panelDoubleHeight * 2f + 95f, panelHeightOk, panelWidthOk), string.Empty, delegate
		{
			SoundManagerController.PlaySound(SoundType.onClick);
			Decorations.Buy(Decorations.GetIndexById(106u));
		});
		GUILabel(new Rect(panelStartX, offsetY + 330f, 420f, 40f), DialogBase._("NewYearSale_reward"));
		// The got and needed counters share one row at y 280: collected loot1 at x 285 and the
		// fixed 50 at x 505.
		DrawNewYearLoot(panelStartX + 120, offsetY + panelDoubleHeight * 2f + 15f, Core.getAdditionalLoot("loot1"));
		GUILabel(new Rect(panelStartX, offsetY + 380f, 100f, 40f), DialogBase._("NewYearSale_got"));
		GUILabel(new Rect(panelStartX + 200, offsetY + 380f, 100f, 40f), DialogBase._("NewYearSale_needed"));
		DrawNewYearLoot(panelStartX + 340, offsetY + panelDoubleHeight * 2f + 15f, 50);
		// x is 165 + 555 * 0.48 - 130 = 301.4 and y is 25 + 360 + 82 = 467.
		Rect discountsButtonRect = new Rect(panelStartX + panelWidth * 0.48f - 130f, offsetY + panelDoubleHeight * 3f + 82f, 290f, 50f);
		DrawButton(discountsButtonRect, DialogBase._("NewElvisDaySaleTutor_2"));
		GUIButton(discountsButtonRect, string.Empty, delegate
		{
			if (scale == scaleNorm)
			{
				OnGoToDiscounts();
			}
		});
	}

	/// <summary>
	/// Spring layout: a row that sends the camera to the Snowdrift object, a decoration 109 reward,
	/// the loot2 counter, and an exchange row that opens the hammer dialog.
	/// </summary>
	private void DrawFirstSpringDaySale()
	{
		float offsetY = 175f;
		if (GirlValentine == null)
		{
			GirlValentine = Core.loadTexture("GUI/task/ActFirstDaySpring/Girl_Spring");
		}
		TryLoadAddLootTextures();
		// Drawn at a fixed 216 by 540 instead of the texture's own size.
		GUIDrawTexture(new Rect(-55f, 28f, 216f, 540f), GirlValentine, -1);
		DrawBackPanel(new Rect(panelStartX, 60f, panelWidth, 455f));
		GUILabel(new Rect(panelStartX, 50f, panelWidth, 105f), DialogBase._("FirstSpringDaySale"));
		offsetY -= 150f;
		// offsetY is again 25, so this panel sits at y 125 and the button row at y 170.
		DrawBackPanel(new Rect(panelStartX, offsetY + 155f - 55f, panelWidth, 130f));
		GUILabel(new Rect(panelStartX, offsetY + 185f - 40f, 380f, 40f), DialogBase._("FirstSpringDaySale_need"));
		// Closes the dialog first, then moves the camera to the scene object named Snowdrift and
		// places a localized arrow on it; GameObject.Find returns null when no object has that
		// name.
		UIZoomButton getItDoneButton = (UIZoomButton)GUIButton(new Rect(panelStartX + 60 + 250 + 70, offsetY + 185f - 40f, 170f, 50f), btnGold1, DialogBase._("getItDone"), delegate
		{
			Deactivate();
			TaskCamera.MoveToGameObject(GameObject.Find("Snowdrift"), false);
			ArrowController.MoveArrowOnObject("Snowdrift", DialogBase._("SnowdriftArrow"), new Vector3(0.6f, 0.6f, 0.6f), new Vector3(0.1f, 0.1f, 0.1f));
		});
		// The zoom animation grows the button to 110% of its size.
		getItDoneButton.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
		GUILabel(new Rect(panelStartX, offsetY + 295f, 405f, 40f), DialogBase._("FirstSpringDaySale_reward"));
		DrawBackPanel(new Rect(panelStartX, offsetY + 240f, panelWidth, 150f));
		DrawDecoration(new Rect(panelStartX + panelWidth * 0.8f - 10f, offsetY + 265f, 0f, 0f), Decorations.GetIndexById(109u), 0.5f, 0.5f, false, 0.7f, 0.7f);
		// Unlike the New Year row, this click also runs OnOkBtnClicked before buying decoration
		// 109.
		GUIButton(new Rect(panelStartX + panelWidth * 0.8f - 10f, offsetY + 265f, panelHeightOk, panelWidthOk), string.Empty, delegate
		{
			SoundManagerController.PlaySound(SoundType.onClick);
			OnOkBtnClicked();
			Decorations.Buy(Decorations.GetIndexById(109u));
		});
		// Shows the 100 loot2 needed beside the reward.
		DrawLoot(panelStartX + panelWidth * 0.8f + 30f, offsetY + 225f, 100, ActionLoot_2, 0.4f);
		int collectedLoot2 = Core.getAdditionalLoot("loot2");
		GUILabel(new Rect(panelStartX + 125, offsetY + 400f, 100f, 40f), DialogBase._("NewYearSale_got"));
		// Stores the text instance DrawLoot returns for the collected count in loot_2_label.
		loot_2_label = DrawLoot(panelStartX + 125 + 150, offsetY + 275f, collectedLoot2, ActionLoot_2, 0.4f);
		// Exchange row: 10 loot2 = the integer part of Core.deflatio in gold, so a deflatio of 2.7
		// shows 2.
		DrawLoot(panelStartX + 60 + 100, offsetY + 285f + 30f, 10, ActionLoot_2, 0.4f);
		GUILabel(new Rect(panelStartX + 60 + 150, offsetY + 410f + 30f, 100f, 40f), "=");
		GUILabel(new Rect(panelStartX + 60 + 170 + 40, offsetY + 410f + 30f, 100f, 40f), ((int)(1.0 * Core.deflatio)).ToString());
		GUIDrawTexture(new Rect(panelStartX + 60 + 250 + 20, offsetY + 410f + 30f, coinsGold.width, coinsGold.height), coinsGold);
		// Change opens the hammer dialog through OnShowHammerDialogClicked and grows to 110% like
		// the button above.
		UIZoomButton changeButton = (UIZoomButton)GUIButton(new Rect(panelStartX + 60 + 250 + 70, offsetY + 410f + 30f, 170f, 50f), btnGold1, DialogBase._("changeBtn"), OnShowHammerDialogClicked);
		changeButton.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
	}
}
