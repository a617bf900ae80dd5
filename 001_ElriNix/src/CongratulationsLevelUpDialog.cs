/*
 * Shows the level-up congratulation window: a character picture on the left, the reached level on
 * a scaled panel, the silver and gold rewards with their coin icons, and share buttons. Awake
 * sizes and centres the window and loads resources. SetInfo stores the level and rewards and asks
 * the menu panel to recheck unlocks. DialogPreInit draws the frames, or closes the dialog if the
 * player is already past that level, and DialogInit draws the content on every GUI pass.
 * Deactivate reports the level and experience to TaskController before the base deactivation.
 */
using UnityEngine;

public class CongratulationsLevelUpDialog : Dialog {
	private string NewLevelText;
	/// <summary>
	/// Assigned outside this class; Awake reads its width and height, so it must be set before
	/// Awake runs.
	/// </summary>
	public Texture Girl;
	private Vector2 GirlCoord;
	private Texture LevelPanel;
	
	private Rect GirlRect;
	private int mCoinsSilverValue;
	private string mCoinsSilverText;
	
	private int mCoinsGoldValue;
	private string mCoinsGoldText;
	
	private int LevelNumber;
	
	/// <summary>
	/// Horizontal shift, set to 50 in Awake, subtracted from Girl.width so the text column starts
	/// just left of the picture's right edge.
	/// </summary>
	private int offset;

	private int dlgWidth = 730;
	private int dlgHeight = 400;

    public CongratulationsLevelUpDialog()
    {
        
    }

	void Awake () {
		hasSpecificRegionForTouch = true;
		LoadTextures();
		
		typeDialog = 6;
		LoadResources ();
		
		height = dlgHeight;
		// Width is the 730 pixel body plus room for the picture, and left centres that total on
		// screen; a 1024 wide screen and a 200 wide picture give width 930 and left 47.
		width = dlgWidth + Girl.width ;
		left = (Screen.width - width) / 2;
		
		isNO = false;
		
		BasicStart();
		
		offset = 50;
		
		GirlCoord = new Vector2();
		GirlCoord.x = 105;
		// 400 - 292 = 108 pixels from the dialog top.
		GirlCoord.y = dlgHeight - 292; 
		
		GirlRect = new Rect(GirlCoord.x, GirlCoord.y, Girl.width, Girl.height);

		NewLevelText = _("newLevel");
		title = _("congratulations");
		GameObject.Find("Fog").SendMessage ("extClouds");
	}
	
	private void LoadResources() 
    {
		LevelPanel = Core.loadTexture("GUI/panels/gfdslll");
	}
	
	/// <summary>
	/// Money and gold are stored both as numbers and as "+ N" strings; 1500 silver becomes "+
	/// 1500", whose length later sizes the label.
	/// </summary>
	private void SetInfo(LevelUpInfo lvlInfo) {
		LevelNumber = lvlInfo.level;
		
		mCoinsSilverValue 	= lvlInfo.money;
		mCoinsSilverText 	= "+ " + lvlInfo.money.ToString() ;
		
		mCoinsGoldValue 	= lvlInfo.gold;
		mCoinsGoldText 		= "+ " + lvlInfo.gold.ToString() ;
		
		GameObject menuPanel = GameObject.Find ("MenuPanel");
		
		// Only the tab currently open in the menu is asked to recheck what the new level unlocked;
		// other menu states send nothing.
		if (MenuPanel.curState == menuStates.Trains) {
			menuPanel.SendMessage("checkUnlockedTrains");
		}
		else if (MenuPanel.curState == menuStates.Rails) {
			menuPanel.SendMessage("checkUnlockedRails");
		}
		else if (MenuPanel.curState == menuStates.Decorations) {
			menuPanel.SendMessage("checkUnlockedDecors");
		}
	}
	
	public override void DialogPreInit(int wnd){
		// A dialog for a level lower than the player's current one is closed before anything is
		// drawn.
		if (LevelNumber < Core.getLevel()) {
			Deactivate ();
			return;
		}
		
		// The layout uses a 1024 pixel wide reference space, and subtracting left turns it into
		// window-local coordinates; with left 47 the frame starts at x 100.
		TopDialogRealrect = new Rect((1024-dlgWidth)/2 - left, 10, dlgWidth-2, dlgHeight+8);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
		
		
		DrawWindowCenter (backWnd, new Rect(210, 295, dlgWidth-130, 90),8, 8, 8, 8, new Rect(8,8,16,16), false);
		DrawWindowBorder (backWnd, new Rect(210, 295, dlgWidth-130, 90),8, 8, 8, 8);
	}

	private bool soundPlayed = false;
	public override void DialogInit(int wnd){
        if ((Core.isAndroidPlatform && Core.isFreeVersion))
        {
            title = Initializer.Localize("congratulationsAndroid");
        }
        // soundPlayed limits the level-up sound to one play, even though DialogInit runs on every
        // GUI pass.
        if (isActive && !soundPlayed)
        {
            SoundManagerController.PlaySound(SoundType.onLevel);
            soundPlayed = true;
        }
        GUIStyle centerStyle = new GUIStyle();
		centerStyle.alignment = TextAnchor.UpperCenter;
		centerStyle.font = skin.window.font;
		
		GUI.DrawTexture(GirlRect, Girl);
		
		// The shared label alignment is changed for the level and coin labels below and restored
		// afterwards, so other labels keep theirs.
		TextAnchor tmpAnchor = GUI.skin.label.alignment;
		
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
        if (Core.isAndroidPlatform && Core.isFreeVersion)
        {
            Functions.Label3D(new Rect(Girl.width - offset + 7, 50, dlgWidth, 50), string.Format(NewLevelText, LevelNumber), Color.black, highlightColor, centerStyle);
        }
        else
        {
            Functions.Label3D(new Rect(Girl.width - offset+7, 50, dlgWidth, 50), NewLevelText, Color.black, highlightColor, centerStyle);
        }
		GUI.DrawTexture(new Rect( Girl.width - offset+ (dlgWidth - LevelPanel.width*0.8f)/2, 100, LevelPanel.width*0.8f, LevelPanel.height*0.8f), LevelPanel);
		// The level number contains no format placeholders, so this draws just its digits.
		Functions.Label3D(new Rect( Girl.width - offset, 120, dlgWidth, 50), string.Format(LevelNumber.ToString(), ""), Color.white, new Color(0.2352941f, 0.08235294f, 0.04313726f), centerStyle);
		
		GUI.skin.label.alignment = TextAnchor.MiddleRight;
		// Each label is 16 pixels per character wide. The silver label ends 60 pixels left of the
		// text column's centre, the gold label starts at that centre, and each coin icon sits 5
		// pixels right of its label and 5 lower.
		Rect labelRectForSilver = new Rect( Girl.width - offset +dlgWidth/2 - mCoinsSilverText.Length*16 - 60, 200, mCoinsSilverText.Length*16,50);
		GUI.Label(labelRectForSilver, mCoinsSilverText);
		
		Rect silverIconRect = new Rect(labelRectForSilver.x + labelRectForSilver.width + 5, labelRectForSilver.y + 5, coinsSilver.width, coinsSilver.height);
		GUI.DrawTexture(silverIconRect, coinsSilver);
			
		Rect labelRectForGold = new Rect( Girl.width - offset +dlgWidth/2, 200, mCoinsGoldText.Length*16,50);
		GUI.Label(labelRectForGold, mCoinsGoldText);
		
		Rect goldIconRect = new Rect(labelRectForGold.x + labelRectForGold.width + 5, labelRectForGold.y + 5, coinsGold.width, coinsGold.height);
		GUI.DrawTexture(goldIconRect, coinsGold);
		
		GUI.skin.label.alignment = tmpAnchor;
		
		// Share line
		GUI.Label(new Rect(Girl.width - offset, 250, dlgWidth, 50), Initializer.Localize("share"));
		
		// Social buttons
		float paddingForFBSmallPrize = (mCoinsSilverValue < 100000) ? 30 : 0;
		// Prizes below 100000 silver push both share buttons 30 pixels further apart.
		AddFBButton(new Vector2(labelRectForSilver.x - FbBtn.width*1.5f - paddingForFBSmallPrize, 340), mCoinsSilverValue);
		AddTWButton(new Vector2(labelRectForGold.x + 10 + paddingForFBSmallPrize, 340), mCoinsSilverValue);
		
	}

    protected override void OnShareFacebook()
    {
        // The new level is inserted into the localized post text.
        string fbText = string.Format(_("fbLevelUpAndroid"), LevelNumber);
        base.ShareFacebook(fbText, _("gameNameAndroid"), _("fbLinkAndroid"),
                        string.Empty, _("fbIconLinkAndroid"), false, _("fbLevelUpCaptionAndroid"), 0);
    }

    protected override void OnShareTwitter()
    {
        string twText = string.Format(_("twLevelUpAndroid"), LevelNumber);
        base.ShareTwitter(twText, 0);
    }
	
	public override void Deactivate(){
		// Before the base deactivation, TaskController receives the level and the current
		// experience as text.
		TaskController.OnRefreshInfo(LevelNumber, Core.getExp().ToString());
		onDeactivated();
	}
}
