/*
 * Shows the daily marathon bonus: a row of six day panels with each day's reward, today's reward
 * in coins, share buttons and a character picture. Awake reads each day's reward from the shop
 * constants into three lists kept parallel by day index: the amount, whether it is gold, and
 * whether it is the item reward of the last day. SetActivePanel must then be called with today's
 * zero-based index. It credits the reward, sets the share amounts and builds the panel textures
 * and positions through InitPanel, which DrawPanel needs before it can draw anything. DialogInit
 * redraws everything on each GUI pass, and Activate opens the decoration prize dialog when the
 * last day is reached.
 */
using UnityEngine;
using System;
using System.Collections;

public class DailyDecorationBonusDialog : Dialog
{
	private const int PANEL_NUM = 6;
	/// <summary>
	/// Zero-based index of today's panel; panels at or below it count as reached.
	/// </summary>
	private int CurrentNum;
	
	public Texture Girl;
	/// <summary>
	/// These stay empty until SetActivePanel fills one of them with "+N"; DialogInit shows a value
	/// only when it is longer than one character.
	/// </summary>
	private string silverCoinsValue = string.Empty;
	private string goldCoinsValue = string.Empty;
	
	/// <summary>
	/// Amounts passed to the share buttons. SetActivePanel sets them, and both stay 0 until it
	/// runs.
	/// </summary>
	private int shareMoney = 0;
	private int shareGold = 0;
	
	private string TodayText;
	private string TomorrowText;
	private string CongratulationText;
	private string CongratulationText_2;

	private string socialText;
	
	private Texture BonusLeft;
	private Texture BonusCenter;
	private Texture BonusRight;
	
	private Texture BonusCenterEmpty;
	private Texture BonusRightEmpty;
	
	private Texture BonusLeftShadow;
	private Texture BonusCenterShadow;
	private Texture BonusRightShadow;
	
	private Texture BonusBackground;
	private Texture BonusBackgroundSquer;
	
	private Texture EmptyPanel;
	private Texture TrainBack;
	private Texture TrainPic;
	
	private Texture[] TrainParts = new Texture[5];
	private Texture TrainMap;
	
	private Texture[] Panel;
	private Texture[] PanelShadows;
	private Vector2[]   PanelCoords;
	private int startX;
	private int startY;
	private Texture Arrow;
	private Texture SpecialPrize;
	
	/// <summary>
	/// These three lists are kept in step by day index: dailyBonus holds the amount, and
	/// isGoldBonus and isItemBonus say which kind of reward it is. Awake adds exactly six entries
	/// to each.
	/// </summary>
	ArrayList dailyBonus = new ArrayList();
	ArrayList isGoldBonus = new ArrayList();
    ArrayList isItemBonus = new ArrayList();
    
    /// <summary>
    /// Decoration index taken from Marathon. When it falls outside the Decorations.textures range,
    /// DecorPic stays null and DrawBonus draws nothing.
    /// </summary>
    private int decorIndex;
    private Texture DecorPic;

	private int dlgWidth = 690;
	private int dlgHeight = 550;

    public DailyDecorationBonusDialog()
    {
        
    }
	
	void Awake () {
		title = _("marathon");
        hasSpecificRegionForTouch = true;
		LoadTextures();
		typeDialog = 305;
		isNO = false;
		Girl 				= Core.loadTexture("GUI/girl/deta4ca");
		Arrow 				= Core.loadTexture("GUI/task/arrow");
		BonusLeft 			= Core.loadTexture("GUI/congratulation_panel/dailyBonus00");
		BonusCenter 		= Core.loadTexture("GUI/congratulation_panel/dailyBonus01");
		BonusRight 			= Core.loadTexture("GUI/congratulation_panel/dailyBonus06");
		BonusCenterEmpty 	= Core.loadTexture("GUI/congratulation_panel/dailyBonus05");
		BonusRightEmpty 	= Core.loadTexture("GUI/congratulation_panel/dailyBonus03");
		BonusLeftShadow 	= Core.loadTexture("GUI/congratulation_panel/fff");
		BonusCenterShadow 	= Core.loadTexture("GUI/congratulation_panel/fff1");
		BonusRightShadow 	= Core.loadTexture("GUI/congratulation_panel/fff2");
		BonusBackground 	= Core.loadTexture("GUI/congratulation_panel/dailyBonus04");
		BonusBackgroundSquer = Core.loadTexture("GUI/congratulation_panel/dailyBonus07");
		
		EmptyPanel 			= Core.loadTexture("GUI/panels/emptyPanel");
		TrainBack 			= Core.loadTexture("GUI/panels/railsPanel");
		TrainPic 			= Core.loadTexture("GUI/trains/parr10");
		
         LoadSpecialPrize();
		CongratulationText 			= _("uVeGotDailyBonus_1");
		CongratulationText_2 			= _("uVeGotDailyBonus_2");
		socialText							= _("dailyBonusShare");
		TodayText							= _("Today");
		TomorrowText						= _("Tomorrow");
		
		startX = 170; // нулевая точка начала линии
		startY = 265;
		// The extra 170 pixels leave room for the character picture drawn at the left.
		width = dlgWidth + 170;
		height = dlgHeight;
		
		posFonX = posFonX - 15;
		
		BasicStart();
		
		// Данные по бонусам
		Hashtable constants 	= (Hashtable) Core.getShopInfo()[(object)"constants"];
		string dayMoney = string.Empty;
		string dayVotes = string.Empty;
		
		// Days one to five read their money and vote constants. For i == 5 no case matches and the
		// strings from day five remain, but that day takes the item branch and ignores them.
		for( int i = 0; i < 6; i++)
		{
            switch (i)
            {
                case 0:
                    dayMoney = (string)constants[(object)"DAY_1_MONEY"];
                    dayVotes = (string)constants[(object)"DAY_1_VOTES"];
                    break;
                case 1:
                    dayMoney = (string)constants[(object)"DAY_2_MONEY"];
                    dayVotes = (string)constants[(object)"DAY_2_VOTES"];
                    break;
                case 2:
                    dayMoney = (string)constants[(object)"DAY_3_MONEY"];
                    dayVotes = (string)constants[(object)"DAY_3_VOTES"];
                    break;
                case 3:
                    dayMoney = (string)constants[(object)"DAY_4_MONEY"];
                    dayVotes = (string)constants[(object)"DAY_4_VOTES"];
                    break;
                case 4:
                    dayMoney = (string)constants[(object)"DAY_5_MONEY"];
                    dayVotes = (string)constants[(object)"DAY_5_VOTES"];
                    break;

            }
			// Convert.ToInt32 returns 0 for a null string, so a missing constant counts as zero;
			// non-numeric text throws FormatException.
			int moneyCount 			= Convert.ToInt32(dayMoney);
			int votesCount 			= Convert.ToInt32(dayVotes);
			
			// A day with nonzero money pays silver. A day with zero money pays its vote count as
			// gold, so DAY_3_MONEY "0" and DAY_3_VOTES "5" store 5 with the gold flag.
			if ( moneyCount != 0 && i != 5 )
			{
				dailyBonus.Add( moneyCount );
				isGoldBonus.Add( false );
                isItemBonus.Add(false);
				
			}
			else 
			{
                if (i == 5)
                {
                    dailyBonus.Add(0);
                    isGoldBonus.Add(false);
                    isItemBonus.Add(true);
                }
                else
                {
                    dailyBonus.Add(votesCount);
                    isGoldBonus.Add(true);
                    isItemBonus.Add(false);
                }
			}
		}
 
		// Read once here; later changes to Marathon.DecorationIndex do not reach this dialog.
		decorIndex = Marathon.DecorationIndex;
		if ((decorIndex >= 0) && (decorIndex < Decorations.textures.Length))
        {
            DecorPic = Decorations.textures[decorIndex];	
        }
	}

	
    private void LoadSpecialPrize()
    {
        SpecialPrize = Core.loadTexture("GUI/buttons/menu/ikucraiiienie");
    }
	
	/// <summary>
	/// Must run after CurrentNum is set, because the choice between filled and empty textures
	/// depends on it.
	/// </summary>
	private void InitPanel(){
		PanelShadows  = new Texture[6];
		for (int i = 0; i < 6; i++){
			if (i == 0)
				PanelShadows[i] = BonusLeftShadow;
			else if (i == 5)
				PanelShadows[i] = BonusRightShadow;
			else 
				PanelShadows[i] = BonusCenterShadow;
		}
		
		 
		Panel = new Texture[6];
		// The first and last panels have their own filled textures, while an unreached first panel
		// falls back to the empty centre texture.
		for (int i = 0; i < 6; i++){
			if (i == 0){
				if (i <= CurrentNum)
					Panel[i] = BonusLeft;
				else
					Panel[i] = BonusCenterEmpty;
			}
			else if(i == 5){
				if (i <= CurrentNum)
					Panel[i] = BonusRight;
				else
					Panel[i] = BonusRightEmpty;
			}
			else {
				if (i <= CurrentNum)
					Panel[i] = BonusCenter;
				else
					Panel[i] = BonusCenterEmpty;
			}
		}
		// заполнение массива координат BGs
		PanelCoords  = new Vector2[6];
		// Panels are 90 pixels apart starting at startX, giving x positions 170, 260, 350, 440,
		// 530 and 620, all at y 265.
		for (int i = 0; i < 6; i++){
			if (i == 0){
				PanelCoords[i] = new Vector2(startX, startY);
			}
			else{
				PanelCoords[i]  = new Vector2(PanelCoords[i-1].x + 90, startY);
			}
		}
		
	}
	
	

	/// <summary>
	/// Draws nothing until InitPanel has built the three arrays.
	/// </summary>
	private void DrawPanel(){
        if ((Panel != null) && (PanelCoords != null) && (PanelShadows != null))
        {

            // Panels are drawn right to left, so each left panel is painted over its right
            // neighbour where they overlap.
            for (int i = 5; i >= 0; --i)
            {
                // Only unreached days show a background, shadow, reward icon and amount. Reached
                // days show only the filled frame and the day label.
                if (i > CurrentNum)
                {//если не активен
                    if (i == 5)
                        GUI.DrawTexture(new Rect(PanelCoords[i].x, PanelCoords[i].y + 3, Panel[i].width * 0.9f, Panel[i].height * 0.8f), BonusBackgroundSquer);
                    else
                        GUI.DrawTexture(new Rect(PanelCoords[i].x, PanelCoords[i].y + 3, Panel[i].width * 0.9f, Panel[i].height * 0.8f), BonusBackground);
                    GUI.DrawTexture(new Rect(PanelCoords[i].x + 10, PanelCoords[i].y, Panel[i].width * 0.85f, Panel[i].height * 0.85f), PanelShadows[i]);

                    if ((bool)isGoldBonus[i] == true)
                    {
                        GUI.DrawTexture(new Rect(PanelCoords[i].x + 55, PanelCoords[i].y + 15, coinsGold.width, coinsGold.height), coinsGold);
                    }
                    else if ((bool)isItemBonus[i])
                    {
                        DrawBonus(i);
                    }
                    else
                    {
                        GUI.DrawTexture(new Rect(PanelCoords[i].x + 55, PanelCoords[i].y + 15, coinsSilver.width, coinsSilver.height), coinsSilver);
                    }

                    // The shared label style gets the text field font and labelColor for the
                    // amount and is restored right after, so later labels are unaffected.
                    GUIStyle labelStyle = GUI.skin.label;
                    Font fontCache = labelStyle.font;
                    labelStyle.font = GUI.skin.textField.font;
                    Color colorCache = labelStyle.normal.textColor;
                    labelStyle.normal.textColor = labelColor;

                    // The item day has no amount, so no "+N" label is drawn for it.
                    if ((bool)isItemBonus[i] == false)
                    {
                        GUI.Label(new Rect(PanelCoords[i].x + 40, PanelCoords[i].y + 15 + coinsSilver.height, 70, 30), "+" + ((int)dailyBonus[i]).ToString());                    
                    }

                    labelStyle.font = fontCache;
                    labelStyle.normal.textColor = colorCache;
                }
                GUI.DrawTexture(new Rect(PanelCoords[i].x, PanelCoords[i].y, Panel[i].width, Panel[i].height), Panel[i]);

                // The day label's left padding is 25 for day six, 17 for day two and 15 for the
                // others.
                float paddingForDayLabel = 15;

                if (i + 1 == 6)
                {
                    paddingForDayLabel = 25;
                }
                else if (i + 1 == 2)
                {
                    paddingForDayLabel = 17;
                }
                // Day numbers are shown one-based, so index 0 reads as day 1.
                Functions.Label3D(new Rect(PanelCoords[i].x + paddingForDayLabel, PanelCoords[i].y + 50 + coinsSilver.height, 90, 30), _("day") + " " + (i + 1), Color.white, Color.black);

            }
        }
	}

    /// <summary>
    /// Draws the decoration prize at 60% size, centred on panel i. An out-of-range decoration index
    /// draws nothing.
    /// </summary>
    public void DrawBonus(int i)
    {
        if ((decorIndex < 0) ||
            (decorIndex >= Decorations.textures.Length))
            return;
        
        Vector2 vector = new Vector2(PanelCoords[i].x + Panel[i].width * 0.5f, PanelCoords[i].y + Panel[i].height * 0.5f);
        DrawDecoration(vector, decorIndex, 0.6f, 0.6f);
    }

    /// <summary>
    /// The scaled texture is centred on dstVector and then moved 15 pixels right and 10 up. A 100
    /// by 80 texture at 0.6 becomes 60 by 48, with its corner at dstVector.x - 15 and dstVector.y -
    /// 34.
    /// </summary>
    private void DrawDecoration(Vector2 dstVector, int decorId, float coefX, float coefY)
    {
        float shiftX = 15;
        float shiftY = -10;
        
        float w = Decorations.textures[decorId].width * coefX;
        float h = Decorations.textures[decorId].height * coefY;
        GUI.DrawTexture(new Rect(dstVector.x - w * 0.5f + shiftX, dstVector.y - h * 0.5f + shiftY,
                                     w, h), Decorations.textures[decorId]);   
    }
	
	public override void DialogPreInit(int wnd){
		// (1024 - 690) / 2 = 167; subtracting left converts that reference position to window
		// coordinates.
		TopDialogRealrect = new Rect((1024-dlgWidth)/2 - left, 10, dlgWidth-2, dlgHeight-4);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}
	
	public override void DialogInit(int wnd){
		SetLabelHighlightStyle();
		
		Rect labelRect;
		
		GUIStyle centerStyle = new GUIStyle();
		centerStyle.alignment = TextAnchor.MiddleCenter;
		centerStyle.font = skin.window.font;
		centerStyle.normal.textColor = new Color(250.0f / 255.0f, 230.0f / 255.0f, 165.0f / 255.0f);
		
		// надпись
		labelRect = new Rect(195, 30, 550, 120);
		
		// On the last day the decoration won message replaces the first congratulation line and
		// sits 25 pixels lower.
		if(CurrentNum != 5)
		{
			Functions.Label3D(labelRect, CongratulationText, Color.black, highlightColor, centerStyle);
		}
		else
		{
			Functions.Label3D (new Rect(labelRect.x, labelRect.y + 25, labelRect.width, labelRect.height), _("dailyDecorWon"), 
								Color.black, highlightColor, centerStyle);	
		}
		GUI.Label(new Rect(240, 170, 450, 120), CongratulationText_2);
		
        DrawPanel();

		// Количество монет за день
		if(CurrentNum != 5)
		{
			// Amounts are shown only before the last day. The gold label sits 40 pixels right of
			// the silver one, each label is 20 pixels per character wide, and its coin icon
			// follows right after it, 5 pixels higher.
			if(goldCoinsValue.Length > 1)
			{
				Rect labelRect1 = new Rect(labelRect.x + titleRect.width*1 + 40, labelRect.y+110, goldCoinsValue.Length*20, 30);
				Functions.Label3D(labelRect1,goldCoinsValue,Color.black,highlightColor,centerStyle);
				GUI.DrawTexture( new Rect(labelRect1.x+goldCoinsValue.Length*20, labelRect1.y-5, coinsGold.width, coinsGold.height),coinsGold);
					
			}
			if(silverCoinsValue.Length > 1)
			{
				Rect labelRect1 = new Rect(labelRect.x + titleRect.width*1, labelRect.y+110, silverCoinsValue.Length*20, 30);
				Functions.Label3D(labelRect1,silverCoinsValue,Color.black,highlightColor,centerStyle);
				GUI.DrawTexture( new Rect(labelRect1.x+silverCoinsValue.Length*20, labelRect1.y-5, coinsSilver.width, coinsSilver.height),coinsSilver);
			}
		}
		
		// This frame spans x 165 to 765 and y 60 to 190, covering the text area above the panel
		// row.
		DrawWindowCenter (backWnd, new Rect(startX - 5, startY - 205, 600, 130),8, 8, 8, 8, new Rect(8,8,16,16), false);
		DrawWindowBorder (backWnd, new Rect(startX - 5, startY - 205, 600, 130),8, 8, 8, 8);
		
		
		GUI.Label(new Rect(startX - 70, 360, 700, 150), socialText);		
		// Both buttons carry the share amounts from SetActivePanel. A silver day fills only
		// shareMoney and a gold day fills only shareGold.
		AddFBButton(new Vector2(180, 500), shareMoney, shareGold, 0, false);
        AddTWButton(new Vector2(480, 500), shareMoney, shareGold, 0, false);
		
 		// Drawn last, so the picture lies over the frames; it is scaled by girlScale, which is
 		// 85%.
 		GUI.DrawTexture(new Rect(30, 10, Girl.width * girlScale, Girl.height * girlScale), Girl);   
	}

    private float girlScale = 0.85f;

	void DrawTrainMap(){
		float posY = 290;
		
		DrawWindowCenter (backWnd, new Rect(startX - 60, posY, 700, 270),8, 8, 8, 8, new Rect(8,8,16,16), false);
		DrawWindowBorder (backWnd, new Rect(startX - 60, posY, 700, 270),8, 8, 8, 8);
		
		DrawTrainPuzzleInRect(new Vector2(startX + 180 + TrainMap.width * 0.35f, posY + 10 + TrainMap.height * 0.35f), 0.7f, 0.7f);
		
		GUI.Label(new Rect(startX - 44, posY-5, 220, 150), _("dailyBonusInfo_1"));
		GUI.Label(new Rect(startX - 44, posY+110, 220, 150), _("dailyBonusInfo_2"));
		
		float posX = startX + 155 + TrainMap.width*0.7f + 17;
		GUI.DrawTexture(new Rect(posX, posY + TrainMap.height*0.3f + 2, Arrow.width*1.5f, Arrow.height*1.5f), Arrow);

		Vector2 trainPoint = new Vector2(posX + 69, posY + 10 + TrainMap.height*0.3f - EmptyPanel.height*0.3f);
		GUI.DrawTexture(new Rect(trainPoint.x, trainPoint.y, EmptyPanel.width*0.85f, EmptyPanel.height*0.85f), EmptyPanel);
		GUI.DrawTexture(new Rect(trainPoint.x + 3, trainPoint.y - 3, TrainBack.width*0.85f, TrainBack.height*0.85f), TrainBack);
		
		Vector2 newPos;
		newPos.x = trainPoint.x + EmptyPanel.width/2f;
		newPos.y = trainPoint.y + EmptyPanel.height/2f;
		GUI.DrawTexture(new Rect(newPos.x - TrainPic.width*0.85f/2, newPos.y - TrainPic.height*0.85f/2 - 18, TrainPic.width*0.85f, TrainPic.height*0.85f), TrainPic);
	}
	
	void DrawTrainPuzzleInRect(Vector2 center, float coefX, float coefY){
		float posX = center.x - TrainMap.width * coefX * 0.5f;
		float posY = center.y - TrainMap.height * coefY * 0.5f;
		
		Rect labelRect = new Rect(posX, posY, TrainMap.width * coefX, TrainMap.height * coefY);
		GUI.DrawTexture(labelRect,TrainMap);
		
		for(int i=0;i<Marathon.PartsCollected;i++){
			if (i == 0)
			{
				GUI.DrawTexture(new Rect(posX + 40, posY + 130, TrainParts[i].width*1.15f*coefX, TrainParts[i].height*1.15f*coefY), TrainParts[i]);	
			}
			else if (i == 1)
			{				
                GUI.DrawTexture(new Rect(posX + 90, posY + 75, TrainParts[i].width*1.05f*coefX, TrainParts[i].height*1.05f*coefY), TrainParts[i]);
			}
			else if (i == 2)
			{				
				GUI.DrawTexture(new Rect(posX + 20, posY + 50, TrainParts[i].width*1.05f*coefX, TrainParts[i].height*1.05f*coefY), TrainParts[i]);
			}
			else if (i == 3)
			{
				GUI.DrawTexture(new Rect(posX + 6 , posY + 135, TrainParts[i].width*coefX, TrainParts[i].height*coefY), TrainParts[i]);
			}
			else if (i == 4)
			{				
				GUI.DrawTexture(new Rect(posX + 118, posY + 8, TrainParts[i].width*1.05f*coefX, TrainParts[i].height*1.05f*coefY), TrainParts[i]);
			}
		}
	}
	
	
	
	/// <summary>
	/// index must be 0 to 5, because it indexes the lists filled in Awake, so Awake must already
	/// have run. Each call credits that day's reward again.
	/// </summary>
	public void SetActivePanel(int index){
		CurrentNum = index;
		// Gold days add the amount to the player's gold and share it as gold.
		if((bool)isGoldBonus[CurrentNum] == true){
			int coinsVal = (int)dailyBonus[CurrentNum];
			goldCoinsValue = "+"+coinsVal.ToString();
			Core.addGold(coinsVal, true);
			shareGold = coinsVal;
        }
        else if ((bool)isItemBonus[CurrentNum])
        {
            shareMoney = (int)Core.getConstant("SHARE_DAILY_BONUS_MONEY");
            shareGold = (int)Core.getConstant("SHARE_DAILY_BONUS_GOLD");

        }
        else
        {
            int coinsVal = (int)dailyBonus[CurrentNum];
            // A zero silver amount is still passed to Core.addMoney, but the label stays empty, so
            // nothing is shown for it.
            if (coinsVal != 0)
            {
                silverCoinsValue = "+" + coinsVal.ToString();
            }
            Core.addMoney(coinsVal, true);
            shareMoney = coinsVal;
		}
		// Rebuilt here because the filled or empty textures depend on the new CurrentNum.
		InitPanel();
	}
	
	public override void Activate(){
		onActivated();
		// Reaching the last day also opens the decoration won dialog from Marathon, after the base
		// activation.
		if ( CurrentNum == 5 ){
			Marathon.InvokeDailyDecorationWonDialog();
		}
	}
	
	public override void Deactivate(){
		onDeactivated();
	}
}
