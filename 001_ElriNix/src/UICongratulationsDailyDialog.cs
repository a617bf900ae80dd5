/*
 * Shows the daily-bonus marathon dialog, a strip of six day panels plus the train-part map, and
 * credits the chosen day's reward. SetActivePanel only stores the day index; Start loads the
 * textures, builds the per-day reward lists from the shop constants, then applies the stored index
 * through SetActivePanel_remitted, which sets the reward fields and calls InitPanel to build the
 * panel arrays. DrawPanel, DrawTrainMap and the social buttons run from DialogInit, which ends by
 * calling AddBonus to credit the reward fields. The three ArrayLists run in parallel and are
 * indexed by the same day number.
 */
using System;
using UnityEngine;
using System.Collections;

public class UICongratulationsDailyDialog : UIDialog 
{	
	private const int	PANEL_NUM = 6;
	/// <summary>
	/// Zero-based index of the day being rewarded; panels up to and including it are drawn as
	/// already passed.
	/// </summary>
	private int CurrentNum = 0;

	public  Texture Girl;	
	private int rewardMoney = 0;
	private int rewardGold = 0;
	private bool rewardItem = false;
	private string socialText;
	
	UITexture BonusLeft;
	UITexture BonusCenter;
	UITexture BonusRight;
	UITexture BonusCenterEmpty;
	UITexture BonusRightEmpty;
	
	UITexture BonusLeftShadow;
	UITexture BonusCenterShadow;
	UITexture BonusRightShadow;
	
	UITexture BonusBackground;
	UITexture BonusBackgroundSquer;
	
	
	UITexture EmptyPanel;
	UITexture TrainBack;
	UITexture TrainPic;	
	UITexture[] TrainParts = new UITexture[5];
	UITexture[] Panel;	
	UITexture[] PanelShadows;	
	Vector2[] PanelCoords;
	UITexture TrainMap;
	
	UITexture Arrow;
	
	UITexture SpecialPrize;
	
	private int dlgWidth = 800;
	private int dlgHeight = 690;	

	private float girlScale = 0.85f;
	
	private int startX;
	private int startY;
	
	private string silverCoinsValue = String.Empty;
	private string goldCoinsValue = String.Empty;
	
	/// <summary>
	/// Per-day amount, filled in Start; read together with isGoldBonus and isItemBonus at the same
	/// index.
	/// </summary>
	private ArrayList dailyBonus = new ArrayList();
	private ArrayList isGoldBonus = new ArrayList();
	private ArrayList isItemBonus = new ArrayList();
		
	private void Start(){
		keepOpenedOnTouchedOutside = true;
		title = _("marathon");
		LoadTextures();
		typeDialog = DialogTypes.DAILY_CONGRATULATING;
		this.isNO = false;
		
		Girl = Core.loadTexture("GUI/girl/deta4ca");
		Arrow = UILoadTexture("GUI/task/arrow");
		
		BonusLeft = UILoadTexture("GUI/congratulation_panel/dailyBonus00");
		BonusCenter = UILoadTexture("GUI/congratulation_panel/dailyBonus01");
		BonusRight = UILoadTexture("GUI/congratulation_panel/dailyBonus06");
		
		BonusCenterEmpty = UILoadTexture("GUI/congratulation_panel/dailyBonus05");
		BonusRightEmpty= UILoadTexture("GUI/congratulation_panel/dailyBonus03");

		BonusLeftShadow =  UILoadTexture("GUI/congratulation_panel/fff");
		BonusCenterShadow =  UILoadTexture("GUI/congratulation_panel/fff1"); 
		BonusRightShadow =  UILoadTexture("GUI/congratulation_panel/fff2");

		BonusBackground =  UILoadTexture("GUI/congratulation_panel/dailyBonus04"); 
		BonusBackgroundSquer =  UILoadTexture("GUI/congratulation_panel/dailyBonus07");
		
		EmptyPanel = UILoadTexture("GUI/panels/emptyPanel");
		TrainBack = UILoadTexture("GUI/panels/railsPanel");
		TrainPic = UILoadTexture("GUI/trains/parr10");
		LoadSpecialPrize();
		
		TrainMap = UILoadTexture("GUI/marathon/formmarafon");
		for (int i = 0; i < TrainParts.Length; i++) 
		{
			TrainParts[i]=UILoadTexture("GUI/marathon/marafon"+(i+1));
		}
		
		socialText = _("dailyBonusShare");
		
		
		startX = 210;
		startY = 160;
		
		this.girlScale = 1.0f;
		
		this.width = dlgWidth + 170;
		this.height = dlgHeight;
		
		BasicStart();
		
		// The shop constants are cast to String, so each DAY_n entry must be stored as a string,
		// and each must parse as an integer for Convert.ToInt32.
		Hashtable shop = (Hashtable)Core.getShopInfo()["constants"];
		String bonusMoney = String.Empty;
		String bonusGold = String.Empty;
		// Builds one entry per day. A non-zero money value makes it a silver day, the last day is
		// always an item day, and any other day becomes a gold day using its VOTES value. For
		// example DAY_3_MONEY "0" and DAY_3_VOTES "5" give entry 5, gold true, item false.
		for ( int foo = 0; foo < PANEL_NUM; ++foo ) {
			switch (foo) {
				case 0:
					bonusMoney = (String) shop["DAY_1_MONEY"];
					bonusGold = (String) shop["DAY_1_VOTES"];
					break;
				case 1:
					bonusMoney = (String) shop["DAY_2_MONEY"];
					bonusGold = (String) shop["DAY_2_VOTES"];
					break;
				case 2:
					bonusMoney = (String) shop["DAY_3_MONEY"];
					bonusGold = (String) shop["DAY_3_VOTES"];
					break;
				case 3:
					bonusMoney = (String) shop["DAY_4_MONEY"];
					bonusGold = (String) shop["DAY_4_VOTES"];
					break;
				case 4:
					bonusMoney = (String) shop["DAY_5_MONEY"];
					bonusGold = (String) shop["DAY_5_VOTES"];
					break;
				case 5:
					bonusMoney = "0";
					bonusGold = "0";
					break;
			}
			int isMoneyBonus = Convert.ToInt32(bonusMoney);
			int goldBonus = Convert.ToInt32(bonusGold);
			if (isMoneyBonus != 0) {
				dailyBonus.Add(isMoneyBonus);
				isGoldBonus.Add(false);
				isItemBonus.Add(false);
			} else {
				if (foo == PANEL_NUM - 1) {
					dailyBonus.Add(0);
					isGoldBonus.Add(false);
					isItemBonus.Add(true);
				} else {
					dailyBonus.Add(goldBonus);
					isGoldBonus.Add(true);
					isItemBonus.Add(false);
				}
			}	
		}
		
		// Must run after the lists above are filled, since it indexes them by the stored day.
		SetActivePanel_remitted(remitted_index_for_SetActivePanel);
		
		Construct();	
	}

	/// <summary>
	/// Loads the picture of the next part to collect: with PartsCollected at 2 it loads marafon3.
	/// </summary>
	private void LoadSpecialPrize () {
		SpecialPrize = UILoadTexture("GUI/marathon/marafon" + (Marathon.PartsCollected + 1));
	}
	
	/// <summary>
	/// Builds three parallel arrays for the six panels: shadows, face textures and positions. With
	/// CurrentNum 2, panels 0 to 2 get the filled left or centre face, panels 3 and 4 the empty
	/// centre face and panel 5 the empty right face. Positions step 90 px from startX, giving x =
	/// 210, 300, 390, 480, 570, 660.
	/// </summary>
	private void InitPanel()
	{
		PanelShadows = new UITexture[6];
		for(int i=0;i<6;i++)
		{					
			if(i==0)
				PanelShadows[i]=BonusLeftShadow;
			else if(i==5)
				PanelShadows[i]=BonusRightShadow;
			else 
				PanelShadows[i]=BonusCenterShadow;
		}
		
		Panel = new UITexture[6];
		for(int i=0;i<6;i++)
		{
			if(i==0)
			{
				if(i<=CurrentNum)
					Panel[i]=BonusLeft;
				else
					Panel[i]=BonusCenterEmpty;
			}
			else if(i==5)
			{
				if(i<=CurrentNum)	
				  Panel[i]=BonusRight;					
				else
				  Panel[i]=BonusRightEmpty;
			}
			else 
			{
				if(i<=CurrentNum)
					Panel[i]=BonusCenter;
				else
					Panel[i]=BonusCenterEmpty;
			}
		}
		PanelCoords = new Vector2[6];
		for(int x=0;x<6;x++)
		{
			if(x==0)
			  PanelCoords[x]=new Vector2(startX,startY);
			else
			  PanelCoords[x]=new Vector2(PanelCoords[x-1].x+90,startY);				
		}
	}
	
	
	
	/// <summary>
	/// Draws the six day panels, each with its day label. Panels after CurrentNum also get a
	/// background, shadow, reward icon and amount; passed panels show only their face.
	/// </summary>
	private void DrawPanel()
	{
		UITextStyle tstyle = new UITextStyle(labelStyle);
		tstyle.alignment = TextAnchor.MiddleRight;
		if(Panel!=null && PanelCoords!=null && PanelShadows!=null)
		{				
			// Drawing from the last panel back to the first leaves each panel drawn on top of its
			// right neighbour where they overlap.
			for(int i=5;i>=0;i--)
			{
				if(i>CurrentNum)
				{
					if(i==5)
						GUIDrawTexture(new Rect(PanelCoords[i].x,PanelCoords[i].y + 3,Panel[i].width * 0.9f,Panel[i].height * 0.8f),BonusBackgroundSquer,2);	
					else
						GUIDrawTexture(new Rect(PanelCoords[i].x,PanelCoords[i].y + 3,Panel[i].width * 0.9f,Panel[i].height * 0.8f),BonusBackground,2);
					GUIDrawTexture(new Rect(PanelCoords[i].x + 10,PanelCoords[i].y,Panel[i].width * 0.85f,Panel[i].height * 0.85f),PanelShadows[i],2);

					if((bool)isGoldBonus[i]){
						GUIDrawTexture(new Rect(PanelCoords[i].x + 55,PanelCoords[i].y + 15 ,coinsGold.width, coinsGold.height),coinsGold);
					} else if((bool)isItemBonus[i]){
						DrawBonus(i);
					} else {
						GUIDrawTexture(new Rect(PanelCoords[i].x + 55,PanelCoords[i].y + 15 ,coinsSilver.width, coinsSilver.height),coinsSilver);
					}
					if (!(bool)isItemBonus[i]) {
						if((bool)isGoldBonus[i]){
							// Gold amounts are shown scaled by Core.deflatio and truncated to int;
							// silver amounts are shown as stored.
							GUILabel(new Rect(PanelCoords[i].x + 40,PanelCoords[i].y + 15 + coinsSilver.height,70,30),"+" + (int)((int)dailyBonus[i] * Core.deflatio),new UITextStyle(labelStyle) {color = labelColor});
						} else {
							GUILabel(new Rect(PanelCoords[i].x + 40,PanelCoords[i].y + 15 + coinsSilver.height,70,30),"+" + (int)dailyBonus[i],new UITextStyle(labelStyle) {color = labelColor});
						}
					}
				}
				GUIDrawTexture(new Rect(PanelCoords[i].x,PanelCoords[i].y,Panel[i].width,Panel[i].height),Panel[i],2);
				
				// Shifts the day label per panel: 15 px by default, 25 for day 6 and 17 for day 2.
				float xOffset = 15f;
				if (i + 1 == PANEL_NUM) {
					xOffset = 25f;
				} else if (i + 1 == 2) {
					xOffset = 17f;	
				}
				Label3D(new Rect(PanelCoords[i].x +  xOffset - 10,PanelCoords[i].y + 50 + coinsSilver.height,100,30),_("day") + (i + 1),Color.white,Color.black,tstyle);
				
			}
		}	
	}
	
	/// <summary>
	/// Draws the next-part picture on the item panel, only while Marathon.State is 0, at 0.6 scale
	/// when three parts are collected and 0.45 otherwise.
	/// </summary>
	public void DrawBonus(int i) {
		if(Marathon.State == 0){		
						
			if(Marathon.PartsCollected==3){
				GUIDrawTexture(new Rect(PanelCoords[i].x + 50, PanelCoords[i].y + 35, SpecialPrize.width * 0.6f, SpecialPrize.height * 0.6f),SpecialPrize);
			}else{
				GUIDrawTexture(new Rect(PanelCoords[i].x + 45, PanelCoords[i].y + 25, SpecialPrize.width * 0.45f, SpecialPrize.height * 0.45f),SpecialPrize);
			}
		}
	}
	
	
	public override void DialogPreInit(int wnd)
	{		
		// Centres the 800 px frame in a 1024 px layout: x = (1024 - 800) / 2 - left = 112 - left.
		TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left , 10, dlgWidth - 2, dlgHeight - 4);
		DrawWindowCenter(TopDialogRealrect);			
		DrawWindowBorder(TopDialogRealrect);
	}
		
	public override void DialogInit(int wnd)	
	{
		DrawPanel();

		// Daily bonus
        Rect rTitle;
		String titleText;
	    // Day index 5 is the item day, so its title announces a train part, or all parts once
	    // PartsCollected reaches 5.
	    if (CurrentNum != 5) {
            rTitle = new Rect(startX  + 50, startY - 95, 500, 30);
            titleText = _("youReceivedDailyBonus");
        } else if (Marathon.PartsCollected < 5) {
			rTitle = new Rect(startX, startY - 95, 600, 60);
			titleText = _("youHaveUnlockNewTrainPart");
		} else {
			rTitle = new Rect(startX, startY - 95, 600, 60);
			titleText = _("youHaveUnlockAllTrainsPart");
		}
		
		DrawWindowCenter(backWnd,new Rect(startX - 60,startY - 105,700,100),8,8,8,8,new Rect(8,8,16,16),false);
		DrawWindowBorder(backWnd,new Rect(startX - 60,startY - 105, 700,100),8,8,8,8);
		
		DrawTrainMap();
		
		UITextStyle tStyle = new UITextStyle(labelStyle);
		tStyle.alignment = TextAnchor.MiddleCenter;
		tStyle.color = new Color(0.98039216f,0.90588236f,0.64705884f);
		Label3D(rTitle,titleText,Color.black,highlightColor,labelStyle,1);
        if (CurrentNum != 5) {
            // Length greater than one skips both the empty default and a bare "+"; the coin icon
            // is drawn right after the text, 20 px per character.
            if (goldCoinsValue.Length > 1)
            {
                Rect goldRect = new Rect(rTitle.x + titleRect.width * 1, rTitle.y + 50, goldCoinsValue.Length * 20, 30);
                Label3D(goldRect, goldCoinsValue, Color.black, highlightColor, tStyle, 1);
                GUIDrawTexture(new Rect(goldRect.x + goldCoinsValue.Length * 20, goldRect.y - 5, coinsGold.width, coinsGold.height), coinsGold);
            }
            if (silverCoinsValue.Length > 1) {
                Rect silverRect = new Rect(rTitle.x + titleRect.width * 1, rTitle.y + 50, silverCoinsValue.Length * 20, 30);
                Label3D(silverRect, silverCoinsValue, Color.black, highlightColor, tStyle, 1);
                GUIDrawTexture(new Rect(silverRect.x + silverCoinsValue.Length * 20, silverRect.y - 5, coinsSilver.width, coinsSilver.height), coinsSilver);
            }
        }
		
		GUILabel(new Rect(startX - 60,500,700,150),socialText);
		// Without VKontakte the two share buttons sit at x 240 and 540; with it three buttons are
		// spaced at 140, 380 and 630.
		if(canShowSocialButtons) {
			if(!MainSocialController.ShouldUseVkontakte()) {
				AddFBButton(new Vector2(240,640), rewardMoney, rewardGold, 0, false);
				AddTWButton(new Vector2(540,640), rewardMoney, rewardGold, 0, false);
			} else {
				AddFBButton(new Vector2(140,640), rewardMoney, rewardGold, 0, false);
				AddTWButton(new Vector2(380,640), rewardMoney, rewardGold, 0, false);
				AddVKButton(new Vector2(630,640), rewardMoney, rewardGold, 0, false);
			}
		}
		GUIDrawTexture(new Rect(25, 155, Girl.width * girlScale, Girl.height * girlScale),Girl, -1);
		// Credits the reward held in rewardMoney, rewardGold and rewardItem each time DialogInit
		// reaches this point.
		AddBonus();
	}
	
	 private void DrawTrainMap(){
	    float MapTop = 287;
		DrawWindowCenter(backWnd,new Rect(startX - 60,MapTop,700,245),8,8,8,8,new Rect(8,8,16,16),false);
		DrawWindowBorder(backWnd,new Rect(startX - 60,MapTop, 700,245),8,8,8,8);
		// Centre x is startX + 180 + 0.35 × width at scale 0.7, so the map's left edge lands
		// exactly at startX + 180 and its top at MapTop + 10.
		DrawTrainPuzzleInRect(new Vector2(startX + 180 + TrainMap.width * 0.35f,MapTop + 10 + TrainMap.height * 0.35f),0.70f,0.70f);
		GUILabel(new Rect(startX - 44,MapTop - 5,220,150), _("dailyBonusInfo_1"));
		GUILabel(new Rect(startX - 44,MapTop + 110,220,150),_("dailyBonusInfo_2"));

		// Starts the arrow 8 px inside the map's right edge, which is at startX + 180 + 0.7 ×
		// width.
		float ArrowLeft = startX + 155 + TrainMap.width * 0.70f + 17;		
		GUIDrawTexture(new Rect(ArrowLeft, MapTop + TrainMap.height * 0.30f + 2, Arrow.width * 1.5f, Arrow.height * 1.5f),Arrow);
		
		Vector2 coors = new Vector2(ArrowLeft + 69,MapTop + 10 + TrainMap.height * 0.30f - EmptyPanel.height * 0.30f);
		
		
		GUIDrawTexture(new Rect(coors.x,coors.y,EmptyPanel.width * 0.85f,EmptyPanel.height * 0.85f),EmptyPanel,1);
		
		GUIDrawTexture(new Rect(coors.x + 3,coors.y - 3,TrainBack.width * 0.85f,TrainBack.height * 0.85f), TrainBack,1);
		Vector2 train;
		// The train is centred on the empty panel's unscaled centre, then moved 10 px up and left.
		train.x =  coors.x + EmptyPanel.width / 2f;
		train.y = coors.y + EmptyPanel.height / 2f;
		
		GUIDrawTexture(new Rect(train.x - (TrainPic.width * 0.85f /2 ) - 10 , train.y - (TrainPic.height * 0.85f / 2) - 10, TrainPic.width* 0.85f, TrainPic.height* 0.85f), TrainPic, 1);
	}
	 
	/// <summary>
	/// Draws the marathon map scaled by coefX and coefY and centred on Center, then overlays one
	/// image for each part collected so far, each at its own fixed offset. The local startX and
	/// startY hide the fields of the same name.
	/// </summary>
	private void DrawTrainPuzzleInRect(Vector2 Center, float coefX, float coefY)
	{
		float startX =Center.x - TrainMap.width * coefX * 0.5f;
		float startY =Center.y - TrainMap.height * coefY * 0.5f;
		
		Rect rec1 = new Rect(startX, startY, TrainMap.width * coefX, TrainMap.height * coefY);
		
		GUIDrawTexture(rec1,TrainMap);
		
		
		for (int i = 0; i < Marathon.PartsCollected; i++)
		{
			if (i == 0)
			{
				GUIDrawTexture(new Rect(startX + 40, startY + 130, TrainParts[i].width * 1.15f * coefX, TrainParts[i].height * 1.15f * coefY),TrainParts[i]);
			}
			else if (i == 1) 
			{
				GUIDrawTexture(new Rect(startX + 90, startY + 75, TrainParts[i].width * 1.05f * coefX, TrainParts[i].height * 1.05f * coefY),TrainParts[i]);
			}
			else if (i == 2) 
			{
				GUIDrawTexture(new Rect(startX + 20, startY + 50, TrainParts[i].width * 1.05f * coefX, TrainParts[i].height * 1.05f * coefY),TrainParts[i]);
			}
			else if (i == 3) 
			{
				GUIDrawTexture(new Rect(startX + 6, startY + 135, TrainParts[i].width * coefX, TrainParts[i].height * coefY),TrainParts[i]);
			}
			else if (i == 4) 
			{
				GUIDrawTexture(new Rect(startX + 118, startY + 8, TrainParts[i].width * 1.05f * coefX, TrainParts[i].height * 1.05f * coefY),TrainParts[i]);
			}
		}
	}
	
	/// <summary>
	/// Holds the index passed to SetActivePanel until Start applies it, so SetActivePanel must be
	/// called before Start runs to take effect.
	/// </summary>
	private int remitted_index_for_SetActivePanel = 0;
	public void SetActivePanel(int index) {
		remitted_index_for_SetActivePanel = index;
	}
	
	/// <summary>
	/// Sets the reward fields for the given day. A gold day keeps its amount as gold and fills
	/// goldCoinsValue; an item day takes its amounts from the SHARE_DAILY_BONUS constants and sets
	/// rewardItem; a silver day fills silverCoinsValue only when its amount is non-zero.
	/// </summary>
	public void SetActivePanel_remitted (int index) {
		CurrentNum = index;
		if ((bool) isGoldBonus[CurrentNum]) {
			rewardMoney = 0;
			rewardGold = (int) dailyBonus[CurrentNum];
			rewardItem = false;
			goldCoinsValue = "+" + ((int) (rewardGold * Core.deflatio));
		} else if ((bool) isItemBonus[CurrentNum]) {
			rewardMoney = (int) Core.getConstant("SHARE_DAILY_BONUS_MONEY");
			rewardGold = (int) Core.getConstant("SHARE_DAILY_BONUS_GOLD");
			rewardItem = true;
		} else {
			rewardMoney = (int) dailyBonus[CurrentNum];
			if (rewardMoney != 0) {
				silverCoinsValue = "+" + rewardMoney;
			}
			rewardGold = 0;
			rewardItem = false;
		}
		
		
		InitPanel();
		
		// Day index 5 also opens the marathon part dialog.
		if(CurrentNum == 5) Marathon.InvokeDailyPartDialog();
	}
	
	/// <summary>
	/// For non-item rewards it credits the base amount once, then once more for each social network
	/// the player is logged into (VKontakte only when it is in use). For example, 100 silver with
	/// Facebook and Twitter logged in gives three addMoney calls and shows 300. The second argument
	/// to each call is 2151 plus the day index. An item day credits nothing here and shows 0.
	/// </summary>
	private void AddBonus ()
	{
		int coinsToAdd = rewardMoney;
		int goldCoinsToAdd = rewardGold;
		if (!rewardItem) {			
			if(rewardMoney > 0) {
				Core.addMoney(rewardMoney, 2151 + CurrentNum);
				if(this.IsLoggedOnFacebook()) {
					Core.addMoney(rewardMoney, 2151 + CurrentNum);
					coinsToAdd += rewardMoney;
				}
				if(this.IsLoggedOnTwitter()) {
					Core.addMoney(rewardMoney, 2151 + CurrentNum);
					coinsToAdd += rewardMoney;
				}
				if(this.IsLoggedOnVkontakte() && MainSocialController.ShouldUseVkontakte()) {
					Core.addMoney(rewardMoney, 2151 + CurrentNum);
					coinsToAdd += rewardMoney;
				}
			}
			
			if (rewardGold > 0) {
				Core.addGold(rewardGold, 2151 + CurrentNum);
				if(this.IsLoggedOnFacebook()) {
					Core.addGold(rewardGold, 2151 + CurrentNum);
					goldCoinsToAdd += rewardGold;
				}
				if(this.IsLoggedOnTwitter()) {
					Core.addGold(rewardGold, 2151 + CurrentNum);
					goldCoinsToAdd += rewardGold;
				}
				if(this.IsLoggedOnVkontakte() && MainSocialController.ShouldUseVkontakte()) {
					Core.addGold(rewardGold, 2151 + CurrentNum);
					goldCoinsToAdd += rewardGold;
				}
			}
		}
		
		// The silver total is shown when it is positive; otherwise the gold total is shown.
		if (coinsToAdd > 0)
			MenuPanel.Instance.VisualBonus(this, 0L, rewardItem ? 0 : coinsToAdd, false, 0f);
		else
			MenuPanel.Instance.VisualBonus(this, 0L, rewardItem ? 0 : goldCoinsToAdd, true, 0f);
        
	}
	
	public override void OnOkBtnClicked()
	{
		SoundManagerController.PlaySound(SoundType.onClick);
		Deactivate();	
	}
	
	
	/// <summary>
	/// Only fires the activation and deactivation callbacks; no base implementation is called.
	/// </summary>
	public override void Activate()
	{
		onActivated();
	}
	
	public override void Deactivate()
	{
		onDeactivated();
	}
}
