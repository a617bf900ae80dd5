/*
 * Shows the level-up dialog: the new level number, its silver and gold reward, and optional share
 * buttons. Start sizes the dialog, taller when social buttons can be shown, centres it, clears
 * clouds and starts fireworks. SetInfo copies a LevelUpInfo into the level and reward fields and
 * refreshes the unlocked items for the current menu screen. Update plays the level sound once, OK
 * animates the rewards, and Deactivate stops the fireworks and refreshes tasks.
 */
using UnityEngine;
using System;


public class UICongratulationsLevelUpDialog : UIDialog
{

    public UITexture Girl = null;
    Vector2 GirlCoord;

    Texture LevelPanel = null;
    private Rect GirlRect = new Rect();

    private int mCoinsSilverValue;
    private string mCoinsSilverText;
    private int mCoinsGoldValue;
    private string mCoinsGoldText;

    string NewLevelText = null;
    int LevelNumber;

    private int offset;

    private int dlgWidth = 730;
    /// <summary>
    /// Computed on every read, so it follows the current value of canShowSocialButtons: 400 with
    /// share buttons, 300 without.
    /// </summary>
    private int dlgHeight
    {
        get
        {
            return canShowSocialButtons ? 400 : 300;
        }
    }

    private bool soundPlayed;

    private void Start()
    {
		useShareReward = false;
        keepOpenedOnTouchedOutside = true;
        LoadTextures();
        typeDialog = 6;

        LoadResources();

        height = dlgHeight;
        width = dlgWidth;
        // Centres the dialog on screen; DialogPreInit subtracts left again to place its frame.
        left = (Screen.width - width)/2f;
        isNO = false;

        BasicStart();

        offset = 50;
        NewLevelText = _("newLevel");
        title = _("congratulations");

        FogOfWar fogOfWar = FogOfWar.Instance;
        fogOfWar.extClouds();

        ParticleController.startManyFireWork(new Vector2(dlgWidth, dlgHeight), FireWorkType.bigBang, 600);

        Construct();
    }

    private void LoadResources()
    {
        Girl = UILoadTexture("GUI/girl/deta4ca00");
		LevelPanel = Core.loadTexture("GUI/panels/gfdslll");		
    }

    /// <summary>
    /// Silver text shows the raw amount, while gold text is scaled by Core.deflatio and truncated;
    /// the raw gold value is kept for OnOkBtnClicked.
    /// </summary>
    private void SetInfo(LevelUpInfo lvlInfo)
    {
        LevelNumber = lvlInfo.level;
        mCoinsSilverValue = lvlInfo.money;
        mCoinsSilverText = "+ " + lvlInfo.money;
        mCoinsGoldValue = lvlInfo.gold;
        mCoinsGoldText = "+ " + (int)(lvlInfo.gold * Core.deflatio);

        MenuPanel menuPanel = MenuPanel.Instance;
        if (MenuPanel.curState == menuStates.Trains)
        {
            menuPanel.checkUnlockedTrains();
        }
        else if (MenuPanel.curState == menuStates.Rails)
        {
            menuPanel.checkUnlockedRails();
        }
        else if (MenuPanel.curState == menuStates.Decorations)
        {
            menuPanel.checkUnlockedDecors();
        }
    }
    public override void DialogPreInit(int wnd)
    {
        // x = (1024 - 730) / 2 - left = 147 - left; the height adds 8 px below the content.
        TopDialogRealrect = new Rect((1024 - dlgWidth)/2 - left, 10, dlgWidth - 2, dlgHeight + 8);

        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);

        // A share reward widens the button backing by 150 px on each side when VKontakte is not
        // used.
        int offset_height = useShareReward ? 150 : 0;
        if (canShowSocialButtons)
        {
            if(!MainSocialController.ShouldUseVkontakte()) {
            DrawWindowCenter(backWnd, new Rect((370 - Girl.width / 2) - offset_height, 295, dlgWidth - 430 + offset_height * 2, 90), 8, 8, 8, 8,
                             new Rect(8, 8, 16, 16), false);
            DrawWindowBorder(backWnd, new Rect((370 - Girl.width / 2) - offset_height, 295, dlgWidth - 430 + offset_height * 2, 90), 8, 8, 8, 8);
            } else {
				// With VKontakte the backing is 100 px wider for the third button, plus 160 px
				// wider and 20 px taller when a share reward is shown, kept centred by moving it
				// back half of each.
				float offset_height_x = useShareReward ? 160 : 0;
                float offset_height_y = useShareReward ? 20 : 0;
			    float offset_x = 100.0f;
                DrawWindowCenter(backWnd, new Rect((370 - Girl.width / 2) - offset_x / 2.0f - offset_height_x / 2.0f, 295 - offset_height_y / 2.0f, dlgWidth - 430 + offset_x + offset_height_x, 90 + offset_height_y), 8, 8, 8, 8,
                                 new Rect(8, 8, 16, 16), false);
                DrawWindowBorder(backWnd, new Rect((370 - Girl.width / 2) - offset_x / 2.0f - offset_height_x / 2.0f, 295 - offset_height_y / 2.0f, dlgWidth - 430 + offset_x + offset_height_x, 90 + offset_height_y), 8, 8, 8, 8);
			}
        }
    }

    public override void Update()
    {
        base.Update();
        // soundPlayed keeps the level sound to the first update in which the dialog is active.
        if (isActive && soundPlayed == false)
        {
            SoundManagerController.PlaySound(SoundType.onLevel);
            soundPlayed = true;
        }
    }
	
    public override void DialogInit(int wnd)
    {
        UITextStyle tstyle = new UITextStyle(labelStyle);
        tstyle.alignment = TextAnchor.MiddleCenter;

        GirlRect = new Rect((float)(112 - Girl.width / 2), (float)(canShowSocialButtons ? 100 : 1), Girl.width, Girl.height);
        GUIDrawTexture(GirlRect, Girl);
		
		Label3D(new Rect((Girl.width / 2 - offset) + 7 , 50, dlgWidth, 50),
                NewLevelText,
                Color.black,
                highlightColor,
                titleStyle, 1);

        GUIDrawTexture(new Rect(Girl.width / 2 - offset + (dlgWidth - LevelPanel.width * 0.8f)/2.0f , 100, LevelPanel.width * 0.8f, LevelPanel.height * 0.8f),LevelPanel, 1);		
		
		
        Label3D(new Rect(Girl.width / 2 - offset, 120, dlgWidth, 50),
                LevelNumber.ToString(),
                Color.white,
                new Color(0.23529412f, 0.08235294f, 0.043137256f),
                titleStyle, 1);

        tstyle.alignment = TextAnchor.MiddleRight;
        // Silver text is right-aligned at 16 px per character and ends 60 px left of the point
        // where the gold text begins, leaving room for the silver icon. For example "+ 500" is 5
        // characters and 80 px wide.
        Rect silverCoinsRect = new Rect(Girl.width / 2 - offset + dlgWidth / 2 - mCoinsSilverText.Length * 16 - 60, 200, mCoinsSilverText.Length * 16, 50);
        GUILabel(silverCoinsRect, mCoinsSilverText, tstyle);
        Rect iconRect = new Rect(silverCoinsRect.x + silverCoinsRect.width + 5, silverCoinsRect.y + 5, coinsSilver.width, coinsSilver.height);
        GUIDrawTexture(iconRect, coinsSilver);

        Rect textRect = new Rect(Girl.width / 2 - offset + dlgWidth / 2, 200, mCoinsGoldText.Length * 16, 50);
        GUILabel(textRect, mCoinsGoldText, tstyle);
        Rect iconRect2 = new Rect(textRect.x + textRect.width + 5, textRect.y + 5, coinsGold.width, coinsGold.height);
        GUIDrawTexture(iconRect2, coinsGold);

        tstyle.alignment = TextAnchor.MiddleCenter;

        // Silver amounts below 100000 move the Twitter button 30 px right.
        float offsetForButton = mCoinsSilverValue < 100000 ? 30 : 0;

	    int offset_height = useShareReward ? 150 : 0;
	     
        if(canShowSocialButtons) {
            GUILabel(new Rect(Girl.width / 2 - offset, dlgHeight - 150, dlgWidth, 50), _("share"), tstyle);
            if(!MainSocialController.ShouldUseVkontakte()) {
                // The buttons carry the silver reward as a share reward only when useShareReward
                // is set; otherwise they pass 0.
                AddFBButton(new Vector2(textRect.x - UIDialog.FbBtn.width * 2 - offset_height, 340), useShareReward ? mCoinsSilverValue : 0, 0, 0);
                AddTWButton(new Vector2(textRect.x + 10 + offsetForButton, 340), useShareReward ? mCoinsSilverValue : 0, 0, 0);
            } else {
                float offset_height_x = 50 + ( useShareReward ? (15) : 0 );
                AddFBButton(new Vector2(textRect.x - UIDialog.FbBtn.width * 2 - offset_height_x - ( useShareReward ? 20 : 0 ), 340 - ( useShareReward ? 15 : 0 )), useShareReward ? mCoinsSilverValue : 0, 0, 0, true, useShareReward);
                AddTWButton(new Vector2(textRect.x + 10 + offsetForButton - offset_height_x - 10, 340 - ( useShareReward ? 15 : 0 )), useShareReward ? mCoinsSilverValue : 0, 0, 0, true, useShareReward);
                
                float offset_height_x_extra = 50 + ( useShareReward ? (15) : 0 );
                AddVKButton(new Vector2(textRect.x + 10 + offsetForButton + offset_height_x_extra + 15, 340 - ( useShareReward ? 15 : 0 )), useShareReward ? mCoinsSilverValue : 0, 0, 0, true, useShareReward);
            }
        }
    }

    /// <summary>
    /// Uses a Facebook action post when actions are enabled; otherwise posts the level-up text with
    /// the level number.
    /// </summary>
    protected override void OnShareFacebook() {
        if(DataServerCS.ShouldUseActionsOnFacebook()) {
            PostActionFacebook("level", "reach", _("level") + " " + LevelNumber, _SocialId("fbLevelUp"), LevelNumber.ToString());
        } else {
            ShareFacebook(String.Format(_Social("fbLevelUp"), LevelNumber), _Social("gameName"),
                          _Social("fbLink"), String.Empty, _Social("fbIconLink"), false, _Social("fbLevelUpCaption"), 0);
        }
    }

    protected override void OnShareTwitter() {
        ShareTwitter(String.Format(_Social("twLevelUp"), LevelNumber), 0);
    }

    /// <summary>
    /// Uses the Facebook level-up text, link, icon and caption for the VKontakte post.
    /// </summary>
    protected override void OnShareVkontakte() {
        ShareVkontakte(String.Format(_Social("fbLevelUp"), LevelNumber), _Social("gameName"),
                       _Social("fbLink"), String.Empty, _Social("fbIconLink"), _Social("fbLevelUpCaption"), 0);
    }

    public override void OnOkBtnClicked()
    {
        // Animates the silver reward plus each network's share reward, counted only when its
        // button was clicked and the player is logged into that network.
        MenuPanel.Instance.VisualBonus(this, 0L,
                    (fbClicked && this.IsLoggedOnFacebook() ? fbSilverReward : 0) + (twClicked && this.IsLoggedOnTwitter() ? twSilverReward : 0) + (vkClicked && this.IsLoggedOnVkontakte() ? vkSilverReward : 0) + mCoinsSilverValue,
                    false, 0f);

        MenuPanel.Instance.VisualBonus(this, 0L, mCoinsGoldValue, true, 30f);

        DialogController.ShowPlayerInfoDialog(true);

        base.OnOkBtnClicked();
    }

    /// <summary>
    /// Refreshes tasks with the new level and current experience before the deactivation callback.
    /// </summary>
    public override void Deactivate()
    {
        ParticleController.stopManyFireWork();
        TaskController.OnRefreshInfo(LevelNumber, Core.getExp().ToString());
        onDeactivated();
    }
}
