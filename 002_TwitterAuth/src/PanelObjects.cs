/*
 * Builds and runs a row of status panels at the top of the screen: silver and gold counters with
 * plus buttons, the player name, an experience bar with level, a sheriff star badge, a sale flag,
 * up to three promo loot counters, and countdown and reset buttons for timed events. Awake
 * publishes the instance and the screen scale, and Start loads textures and builds the touch
 * rects. Each UIDrawPanelObjects call then creates missing widgets and keeps references to them,
 * so the Set* methods can later change their text or size in place. Rebuild destroys the promo and
 * sale widgets and clears isInited so the next draw recreates them. All click handlers pass
 * through CheckClickPermission, and Update turns the first touch into the same hover and click
 * state that mouse callbacks use.
 */
using UnityEngine;

public class PanelObjects : UIDialog
{
    /// <summary>
    /// Gold taken by OnBtnPackInvoke and shown, multiplied by Core.deflatio and truncated, on the
    /// birds reset label; RESET_SANTA_COST is only displayed on the Santa label here.
    /// </summary>
    const int RESET_BIRDS_COST = 2;
    const int RESET_SANTA_COST = 2;
    /// <summary>
    /// Assigned in Awake, so it refers to whichever instance woke last; null until then.
    /// </summary>
    public static PanelObjects Instance = null;
    /// <summary>
    /// Used when the Santa countdown has run out or the Santa button is disabled: true shows the
    /// Ready text in textBirdsRestart, false destroys the timer text instead.
    /// </summary>
    public bool isReadyTimer = false;
    #region Declaration
    string playerName = "John Doe";
    /// <summary>
    /// Base vertical position of the money, name and experience panels; each Draw* method and
    /// InitRects add their own small offsets to it.
    /// </summary>
    int yOffset = 5;
    /// <summary>
    /// points for deploying images at dependence on screen resolution  
    /// </summary>
    private static float screenScale = 1;
    /// <summary>
    /// Horizontal base of the sheriff badge; with the fixed 75 + 120 added in DrawSheriff the star
    /// icon lands at x = -65 + 75 + 120 = 130.
    /// </summary>
    public static int startX = -65;
    /// <summary>
    /// Horizontal positions of the name, silver, gold and experience panels; InitRects reuses them,
    /// so changing one moves both the drawing and its touch area.
    /// </summary>
    int nameOffset = 760;
    int silverOffset = 50;
    int goldOffset = 305;
    int expOffset = 480;

    UITexture playerNamePanel;

    bool flySanta = false;

    // money panels & adding loot form
    UITexture moneyPanelSilver;
    UITexture moneyPlusBtn;
    UITexture moneyPanelGold;
    UITexture expPanel;
    UITexture expPanelFiller;
    UITexture expPanelLight;
    UITextInstance expLabel;
    UITextInstance silverLabel;
    UITextInstance goldLabel;
    UITextInstance playerNameLabel;
    UITextInstance addLootLabel;
    UITextInstance addLootLabel_2;
    UITextInstance addLootLabel_3;
    UISprite expPanelFillerSprite;
    UISprite addLootPic;
    UIZoomButton addLootBtn;
    UISprite addLootPic_2;
    UIZoomButton addLootBtn_2;
    UISprite addLootPic_3;
    UIZoomButton addLootBtn_3;
    public Texture addLootTexture_1;
    public Texture addLootTexture_2;
    public Texture addLootTexture_3;
    //moneypanelquestsale
    Texture saleFlag;
    /// <summary>
    /// Cached values: a label created after a Set* call is built from these, so values set before
    /// the first draw are not lost.
    /// </summary>
    long silverValue;
    double goldValue;
    int addLootValue;
    int addLootValue_2;
    int addLootValue_3;
    int playerLevel;
    float expPercentage;
    /// <summary>
    /// Static, so it is shared by every instance; Rebuild compares it with its new value to decide
    /// whether the event counter widgets must be torn down.
    /// </summary>
    public static bool drawAddLootPanel = false;
    /// <summary>
    /// When equal to NewRedsDaySale, the bird pack counter is drawn and all three loot icons use
    /// 0.7 scale instead of 0.6/0.4/0.4.
    /// </summary>
    public static string actionQuestString = string.Empty;
    public static Color panelObjectColor = new Color(0.2549019f, 0.1372549f, 0.09019608f);
    /// <summary>
    /// Set after the first UIDrawPanelObjects call; the money, name and experience panels are drawn
    /// only on that first call and afterwards are changed only through the Set* methods.
    /// </summary>
    bool fullInit = false;
    /// <summary>
    /// Touch state flags holding 0 or 1: isOver tracks whether the touch is over a panel, and
    /// isClicked whether it began on one; Update and the mouse callbacks drive both.
    /// </summary>
    int isOver = 0;
    int isClicked = 0;
    bool isMouseDown = false;

    /// <summary>
    /// False means the promo loot panel and sale icon must be drawn on the next UIDrawPanelObjects;
    /// Rebuild clears it and the draw sets it again.
    /// </summary>
    private bool _isInited = false;
    public bool isInited { get { return _isInited; } set { _isInited = value; } }
    bool isSaleActive = false;

    /// <summary>
    /// Touch hit areas used only by Update; they are scaled differently from the drawn textures,
    /// e.g. the silver rect is 1.4x the texture width while the drawn panel is 1.1x.
    /// </summary>
    Rect moneyPanelSilverRect;
    Rect moneyPanelGoldRect;
    Rect playerNamePanelRect;
    Rect expPanelRect;

    UISprite saleIcon;

    public long resetSantaSilver = 0;
    /// <summary>
    /// Time the bird pack appeared, in the same seconds as Core.getTime() / 1000; 0 means no pack,
    /// and DrawBirdsPackCounter then draws nothing.
    /// </summary>
    public double lastTimeBirdPackAppeared = 0.0;
    /// <summary>
    /// Shared by DrawTimerForAction, DrawSendSantaButton and DrawBirdsPackCounter; whichever of
    /// them runs updates or replaces the same text set.
    /// </summary>
    UITextInstance[] textBirdsRestart;
    UITextInstance[] textLabelAction;
    UISprite coinsBirdsRestart;
    UISprite coinsGoldRestart;
    UISprite coinsSilverRestart;
    UITextInstance resetBagTextInst;
    /// <summary>
    /// Shared by the Santa button and the bird pack button; only one of them is created, because
    /// each creates the button only while the reference is null.
    /// </summary>
    public UIZoomButton birdPackBtn;
    UITextInstance resetBagSilverTextInst;
    UIZoomButton SilverBtn;
    public bool btnSantaEnabled = true;

    /// <summary>
    /// 0 blocks clicks, hover and the promo redraw in UIDrawPanelObjects; any other value allows
    /// them. Starts at 1.
    /// </summary>
    int PanelTaskControllerState = 1;
    //Task and promotions
    //Sheriff VarRECT of the player near money and player level on main panel
    //And Sprite
    Texture sheriff;
    UITexture sheriffPanel;
    UISprite sheriffSprite;
    UISprite sheriffPanelSprite;
    UITextInstance sheriffLabelSprite;
    Rect sheriffBtnRect;
    Rect sheriffLabelRect;
    public void SetTaskControllerState(int newState)
    {
        PanelTaskControllerState = newState;
    }

    bool TaskControllerAfterTutorial = false; // check if tutorial is closed, to resume analize of tasks or promotions
    /// <summary>
    /// While true, CheckClickPermission and OnMouseOver refuse input and UIDrawPanelObjects skips
    /// the promo block.
    /// </summary>
    public void SetTaskControllerAfterTutorialState(bool isAfter)
    {
        TaskControllerAfterTutorial = isAfter;
    }

    //Need to store the current value of sheriff stars, because when the dialogue was opened this value could
    //have been changed
    int prevSherifStarsCount = -1;

    /// <summary>
    /// x offset of the last action timer label; DrawTimerForAction rebuilds the label when the
    /// sheriff count changes this offset.
    /// </summary>
    float prevPanelOffset = 0;
    //End Task n promotions
    #endregion
    #region Start
    //---------------------------------------------------------------------
    protected override void Awake()
    {
        // The base Awake runs first, then the instance and scale are set before Start uses them.
        base.Awake();
        Instance = this;
        // Scale relative to a 1024 px wide layout, e.g. a 2048 px wide screen gives 2 and a 768 px
        // screen gives 0.75; Start uses it as scaleNorm.
        screenScale = ((float)Screen.width / 1024);
    }
    //---------------------------------------------------------------------
    void Start()
    {
        keepOpenedOnTouchedOutside = true;
        // LoadResources must run before InitRects, because InitRects reads the panel texture sizes
        // and would fail on null textures.
        LoadTextures();
        LoadResources();
        InitRects();
        isScaledToMax = true;

        // The dialog animates to the screen scale over scaleToNormDuration; position is reset to
        // the origin after Appear and then applied with UIUpdatePosition.
        animationTime = scaleToNormDuration;
        scaleNorm = screenScale;

        Appear();
        position = new Vector3(0, 0, 0);
        UIUpdatePosition();
    }

    private void InitRects()
    {
        // Silver hit rect example: x = 50, y = 5 + 7 = 12, width 1.4x and height 1.5x the silver
        // panel texture.
        moneyPanelSilverRect = new Rect(silverOffset, yOffset + 7, moneyPanelSilver.width * 1.4f, moneyPanelSilver.height * 1.5f);
        moneyPanelGoldRect = new Rect(goldOffset, yOffset + 7, moneyPanelGold.width * 1.3f, moneyPanelGold.height * 1.5f);
        playerNamePanelRect = new Rect(nameOffset, yOffset - 3, playerNamePanel.width, playerNamePanel.height * 1.35f);
        expPanelRect = new Rect(expOffset, yOffset, expPanel.width, expPanel.height);
    }

    private void LoadResources()
    {
        playerNamePanel = UILoadTexture("GUI/buttons/plaiiica01");
        moneyPanelSilver = UILoadTexture("GUI/buttons/plaiiica00");
        moneyPanelGold = UILoadTexture("GUI/buttons/plaiiica");
        moneyPlusBtn = UILoadTexture("GUI/buttons/plus");
        expPanel = UILoadTexture("GUI/progressBars/PRuroven");
        expPanelFiller = UILoadTexture("GUI/progressBars/filler");
        expPanelLight = UILoadTexture("GUI/progressBars/expBarLight");

        // Promo loot textures are loaded only when PromoActions gives a name; DrawAddLootPanel
        // loads them again later if a name appears or changes.
        if (PromoActions.LootTextureName1 != string.Empty)
        {
            addLootTexture_1 = Core.loadTexture(PromoActions.LootTextureName1);
        }
        if (PromoActions.LootTextureName2 != string.Empty)
        {
            addLootTexture_2 = Core.loadTexture(PromoActions.LootTextureName2);
        }
        if (PromoActions.LootTextureName3 != string.Empty)
        {
            addLootTexture_3 = Core.loadTexture(PromoActions.LootTextureName3);
        }
    }
    #endregion

    #region Values_Gets/Sets
    //------------------------------------
    public void SetPlayerName(string _newName)
    {
        playerName = _newName;
        // The label exists only after the first draw; before that only playerName is stored and
        // DrawPlayerNamePanel uses it. A null or empty name shows the noPlayerName text.
        if (playerNameLabel != null)
            playerNameLabel.text = (playerName != null && playerName != "") ? playerName : _("noPlayerName");
    }
    //------------------------------------
    public void SetGoldCoins(double _gold)
    {
        goldValue = _gold;
        // The shown value is Core.deflatio * gold cast to int, which truncates toward zero, so if
        // deflatio were 1, 2.9 would show as 2.
        if (goldLabel != null)
            goldLabel.text = ((int)(Core.deflatio * goldValue)).ToString();
    }
    //------------------------------------
    public void SetSilverCoins(long _silver)
    {
        silverValue = _silver;
        if (silverLabel != null)
        {
            silverLabel.text = Functions.SplitNumber(silverValue);
            // changing text scale if value is great. BUG FIX 46731
            if (silverValue.ToString().Length > 6)
            {
                silverLabel.textScale = 0.75f;
            }
            else
            {
                silverLabel.textScale = 1;
            }
        }
    }
    //------------------------------------
    public void SetAdditionalLoot(int _addLoot, int _addLoot_2, int _addLoot_3)
    {
        // Only existing labels are updated; after Rebuild the labels are null and DrawAddLootPanel
        // recreates them from these stored values.
        addLootValue = _addLoot;
        addLootValue_2 = _addLoot_2;
        addLootValue_3 = _addLoot_3;
        if (addLootLabel != null)
            addLootLabel.text = _addLoot.ToString();
        if (addLootLabel_2 != null)
            addLootLabel_2.text = _addLoot_2.ToString();
        if (addLootLabel_3 != null)
            addLootLabel_3.text = _addLoot_3.ToString();
    }
    //------------------------------------
    public void SetExpPercentage(float percentage)
    {
        expPercentage = percentage;
        // An infinite ratio is clamped to a full bar; other values, including ones above 1 or
        // below 0, are used as given.
        if (float.IsInfinity(percentage))
            expPercentage = 1.0f;
        if (expPanelFillerSprite != null)
            expPanelFillerSprite.resize(((float)(expPanelFiller.width) * 0.592f) * expPercentage, expPanelFillerSprite.height);
    }
    //------------------------------------
    public void SetLevel(int level)
    {
        playerLevel = level;
        // Until DrawExpPanel creates the label, the level is only stored.
        if (expLabel != null)
            expLabel.text = playerLevel.ToString();
    }
    //------------------------------------
    #endregion
    #region Drawing
    //---------------------PanelObjects-------------------------------
    public void UIDrawPanelObjects()
    {
        // Money panels are drawn before the promo block, so they are created first on the first
        // call; name and experience follow below.
        if (!fullInit)
        {
            DrawMoneyPanels(7);
        }

        // Drawn only when not yet inited and input is allowed, so a Rebuild during the tutorial or
        // with state 0 waits until both allow it.
        if (!isInited && PanelTaskControllerState!=0 && !TaskControllerAfterTutorial)
        {
            if (drawAddLootPanel) DrawAddLootPanel(7);

            // The discount is refreshed here, and this result replaces whatever sale flag the last
            // Rebuild stored.
            Bank.UpdatePaymentDiscount();
            isSaleActive = Bank.GetPaymentDiscount() != 0;
            DrawSaleIcon();
            
            isInited = true;
        }

        if (!fullInit)
        {
            // player panel
            DrawPlayerNamePanel(-3);
            DrawExpPanel(0);
            fullInit = true;
        }

        // Event.current is only set while GUI events are processed; restricting this to Repaint
        // keeps the sheriff from being handled again for other event types such as Layout.
        if (Event.current.type.Equals(EventType.Repaint))
        {
            DrawSheriff();
        }

        // The bird pack counter runs on every call while the sale action is active; it returns at
        // once when no pack time is set.
        if (drawAddLootPanel && actionQuestString == "NewRedsDaySale")
        {
            DrawBirdsPackCounter();
        }
    }
    //---------------------Sheriff-------------------------------
    //----------------------------------------------------
    public void LoadSheriff()
    {
        // Rebuild keeps the current flags but clears isInited, so the promo block is redrawn with
        // the offset that now includes the sheriff badge.
        sheriff = Core.loadTexture("GUI/buttons/sherif");
        sheriffPanel = UILoadTexture("plaiiica00");
        Rebuild(drawAddLootPanel, isSaleActive);
    }
    //----------------------------------------------------
    public void CheckSheriff()
    {
        int sheriffStars = DataServerCS.GetSheriffStarsCount();
        // Runs only when the count drops to 0 while the badge exists; it assumes the panel and
        // label sprites exist whenever sheriffSprite does.
        if (sheriffStars <= 0 && sheriffSprite != null)
        {
            sheriffSprite.hidden = true;
            sheriffSprite = null;
            sheriffPanelSprite.hidden = true;
            sheriffPanelSprite = null;
            sheriffLabelSprite.hidden = true;
            sheriffLabelSprite = null;
            // Clearing the texture makes DrawSheriff skip all drawing from now on, and Rebuild
            // shifts the promo items back 120 px to the left.
            sheriff = null;

            Rebuild(drawAddLootPanel, isSaleActive);
        }
    }
    //----------------------------------------------------
    public void ReInvokeSheriff() // used when star count was not load from the server (to display the star count)
    {
        int sheriffStars = DataServerCS.GetSheriffStarsCount();
        // With no stars only Rebuild runs; with stars the three sprites are created here at once,
        // without the lazy checks that DrawSheriff uses.
        if (sheriffStars > 0)
        {
            LoadSheriff();
            float sheriffOffsetX = 75;
            // Same layout as DrawSheriff: icon at x = startX + 195, panel 10 px further right and
            // trimmed 65 px in width, count label at startX + 235.
            sheriffBtnRect = new Rect(startX + sheriffOffsetX + 120, 45, sheriff.width, sheriff.height);
            Rect sheriffPanelRect = new Rect(startX + sheriffOffsetX + 130, 60, sheriffPanel.width - 65, sheriffPanel.height);
            sheriffLabelRect = new Rect(startX + sheriffOffsetX + 160, 47, sheriff.width, sheriff.height);
            GUIDrawTexture(ref sheriffSprite, sheriffBtnRect, sheriff, 27);
            GUIDrawTexture(ref sheriffPanelSprite, sheriffPanelRect, sheriffPanel, 27);
            UITextStyle sheriffLabelNewRedStyle = new UITextStyle(UIDialog.labelStyle);
            sheriffLabelNewRedStyle.color = DialogBase.shadowColor;
            sheriffLabelSprite = GUILabel(sheriffLabelRect, sheriffStars.ToString(), sheriffLabelNewRedStyle, 27);
        }
        Rebuild(drawAddLootPanel, isSaleActive);
    }
    //-----------------------------------
    private void DrawSheriff()
    {
        // Without a texture nothing new is drawn; existing sprites are only unhidden and the promo
        // block rebuilt.
        if (sheriff == null)
        {
            if (sheriffSprite != null)
            {
                sheriffPanelSprite.hidden = false;
                sheriffSprite.hidden = false;
                sheriffLabelSprite.hidden = false;
                Rebuild(drawAddLootPanel, isSaleActive);
            }

            return;
        }

        // May clear the texture when the star count has dropped to zero, hence the second null
        // check.
        CheckSheriff();
        if (sheriff == null)
            return;
        float sheriffOffsetX = 75;
        sheriffBtnRect = new Rect(startX + sheriffOffsetX + 120, 45, sheriff.width, sheriff.height);
        Rect sheriffPanelRect = new Rect(startX + sheriffOffsetX + 130, 60, sheriffPanel.width - 65, sheriffPanel.height);
        // Each sprite is created only while its reference is null, so repeated Repaint calls reuse
        // the same sprites.
        if (sheriffPanelSprite == null)
            GUIDrawTexture(ref sheriffPanelSprite, sheriffPanelRect, sheriffPanel, 27);

        if (sheriffSprite == null)
            GUIDrawTexture(ref sheriffSprite, sheriffBtnRect, sheriff, 26);
        if (sheriffLabelSprite == null)
        {
            sheriffLabelRect = new Rect(startX + sheriffOffsetX + 160, 47, sheriff.width, sheriff.height);
            UITextStyle sheriffLabelNewRedStyle = new UITextStyle(UIDialog.labelStyle);
            sheriffLabelNewRedStyle.color = DialogBase.shadowColor;
            sheriffLabelSprite = GUILabel(sheriffLabelRect, DataServerCS.GetSheriffStarsCount().ToString(), sheriffLabelNewRedStyle, 26);
        }

        // Queries the server count and compares it with the cached one, so the label text is
        // rewritten only when the count changes; the cache starts at -1, so the first comparison
        // always updates it.
        if (prevSherifStarsCount != DataServerCS.GetSheriffStarsCount())
        {
            prevSherifStarsCount = DataServerCS.GetSheriffStarsCount();
            GUILabel(sheriffLabelSprite, DataServerCS.GetSheriffStarsCount().ToString());
        }
    }

    public void DrawPanelObjects()
    {
        // Public entry point that draws the whole panel set.
        UIDrawPanelObjects();
    }
    //---------------------PlayerPANEL---------------------------
    void DrawExpPanel(int offset)
    {
        // exp panel
        GUIDrawTexture(new Rect(expOffset, yOffset + offset, expPanel.width, expPanel.height), expPanel, 41);
        // The filler sprite is kept so SetExpPercentage can resize it later; its width is filler
        // width * 0.592 * percentage.
        if (expPanelFillerSprite == null)
            expPanelFillerSprite = GUIDrawTexture(new Rect(expOffset + 12, yOffset + offset + 3, (expPanelFiller.width * 0.592f) * expPercentage, expPanelFiller.height), expPanelFiller, 40);
        GUIDrawTexture(new Rect(expOffset + 25, yOffset + offset + 10, expPanelLight.width, expPanelLight.height), expPanelLight, 40);
        // A button with no text covers the whole bar and opens the player info dialog.
        GUIButton(new Rect(expOffset, yOffset + offset, expPanel.width * 1.0f, expPanel.height * 1.0f), string.Empty, this.OnExpPanelClicked);
        if (expLabel == null)
            expLabel = GUILabel(new Rect(expOffset + expPanel.width * 0.80f - 4, yOffset + offset - 3, 50, expPanel.height), playerLevel.ToString(), new UITextStyle(labelStyle) { color = panelObjectColor }, 40);
    }

    void DrawMoneyPanels(int offset)
    {
        // silver panel
        GUIDrawTexture(new Rect(silverOffset, yOffset + offset, moneyPanelSilver.width * 1.1f, moneyPanelSilver.height * 1.1f), moneyPanelSilver, 41);
        // coinsSilver and coinsGold are not set in this class and are expected to be loaded before
        // the first draw, since their sizes are read here.
        GUIDrawTexture(new Rect(silverOffset - 20, yOffset - 5 + offset, coinsSilver.width, coinsSilver.height), coinsSilver, 41);
        // Plus button at the right edge of the 1.1x panel; both it and the full panel button call
        // OnSilverMoneyPanelClicked, and only the plus button zooms on hover.
        GUIButton(new Rect(silverOffset + (moneyPanelSilver.width * 1.1f) * 0.985f - 1, yOffset + offset - 6, moneyPlusBtn.width, moneyPlusBtn.height), moneyPlusBtn, string.Empty, null, this.OnSilverMoneyPanelClicked, MoneyPanelOnMouseEnter, 41);
        GUIButton(new Rect(silverOffset, yOffset + offset, moneyPanelSilver.width * 1.1f, moneyPanelSilver.height * 1.5f), string.Empty, this.OnSilverMoneyPanelClicked);
        Rect silverLabelRect = new Rect(silverOffset + (moneyPanelSilver.width * 0.1f), yOffset - 2 + offset, moneyPanelSilver.width * 0.9f, moneyPanelSilver.height);
        // Created only once; later changes go through SetSilverCoins, which applies the same
        // 6-digit scale rule.
        if (silverLabel == null)
        {
            silverLabel = GUILabel(silverLabelRect, Functions.SplitNumber(silverValue), new UITextStyle(labelStyle) { color = panelObjectColor }, 40);
            // changing text scale if value is great. BUG FIX 46731
            if (silverValue.ToString().Length > 6)
            {
                silverLabel.textScale = 0.75f;
            }
            else
            {
                silverLabel.textScale = 1;
            }
        }

        // gold panel
        GUIDrawTexture(new Rect(goldOffset, yOffset + offset, moneyPanelGold.width * 1.1f, moneyPanelGold.height * 1.1f), moneyPanelGold, 41);
        GUIDrawTexture(new Rect(goldOffset - 23, yOffset - 5 + offset, coinsGold.width, coinsGold.height), coinsGold, 41);
        GUIButton(new Rect(goldOffset + moneyPanelGold.width * 1.07f - 1, yOffset + offset - 6, moneyPlusBtn.width, moneyPlusBtn.height), moneyPlusBtn, string.Empty, null, this.OnGoldMoneyPanelClicked, MoneyPanelOnMouseEnter, 41);
        GUIButton(new Rect(goldOffset, yOffset + offset, moneyPanelGold.width * 1.1f, moneyPanelGold.height * 1.5f), string.Empty, this.OnGoldMoneyPanelClicked);
        Rect goldLabelRect = new Rect(goldOffset + (moneyPanelGold.width * 0.1f), yOffset - 2 + offset, moneyPanelGold.width * 0.9f, moneyPanelGold.height);
        // Uses the same truncating deflatio conversion as SetGoldCoins.
        if (goldLabel == null)
            goldLabel = GUILabel(goldLabelRect, ((int)(goldValue * Core.deflatio)).ToString(), new UITextStyle(labelStyle) { color = panelObjectColor }, 40);
    }

    void DrawPlayerNamePanel(int offset)
    {
        // player panel
        GUIButton(new Rect(nameOffset, yOffset + offset, playerNamePanel.width, playerNamePanel.height * 1.35f), string.Empty, this.OnPanelNameClicked);
        GUIDrawTexture(new Rect(nameOffset, yOffset + offset, playerNamePanel.width, playerNamePanel.height), playerNamePanel, 41);
        Rect playerNameLabelRect = new Rect(nameOffset, yOffset + offset + 5, playerNamePanel.width, playerNamePanel.height);
        if (playerNameLabel == null)
            playerNameLabel = GUILabel(playerNameLabelRect, ((playerName != null && playerName != "") ? playerName : _("noPlayerName")), new UITextStyle(labelStyle) { color = panelObjectColor }, 40);
    }
    //--------------------SalePanel------------------------------
    public bool IsSaleActive
    {
        get
        {
            return isSaleActive;
        }
    }
    //--------------------------------------------------
    public void Rebuild(bool _canDrawAdditionalLoot)
    {
        // This overload always turns the sale flag off; the next draw then rereads the discount
        // from Bank.
        Rebuild(_canDrawAdditionalLoot, false);
    }
    //--------------------------------------------------
    //Sheriff
    //--------------------------------------------------
    public void Rebuild(bool _drawAddLootPanel, bool startSale)
    {
        // The flag is stored first; DrawSaleIcon runs only after isInited is cleared, so the
        // change shows on the next draw.
        isSaleActive = startSale;
        bool rebuildCounter = false;
        // Counter widgets are destroyed only when the add-loot flag flips; otherwise the timer,
        // coin, reset label and button persist across rebuilds.
        if (drawAddLootPanel != _drawAddLootPanel)
        {
            rebuildCounter = true;
        }
        drawAddLootPanel = _drawAddLootPanel;

        //Если блок не очищен, то текстуринг не перезагружается
        if (addLootPic != null) addLootPic.destroy();
        // Labels are also nulled so DrawAddLootPanel creates fresh ones and SetAdditionalLoot
        // skips them until then; the pic and button references are overwritten on the next draw.
        if (addLootBtn != null) addLootBtn.destroy();
        if (addLootLabel != null)
        {
            addLootLabel.destroy();
            addLootLabel = null;
        }

        if (addLootPic_2 != null) addLootPic_2.destroy();
        if (addLootBtn_2 != null) addLootBtn_2.destroy();
        if (addLootLabel_2 != null)
        {
            addLootLabel_2.destroy();
            addLootLabel_2 = null;
        }

        if (addLootPic_3 != null) addLootPic_3.destroy();
        if (addLootBtn_3 != null) addLootBtn_3.destroy();
        if (addLootLabel_3 != null)
        {
            addLootLabel_3.destroy();
            addLootLabel_3 = null;
        }
        if (rebuildCounter)
        {
            if (textBirdsRestart != null)
            {
                foreach (UITextInstance textAdditionalLoot in textBirdsRestart)
                {
                    textAdditionalLoot.destroy();
                }
            }
            if (textLabelAction != null)
            {
                foreach (UITextInstance textAdditionalLoot in textLabelAction)
                {
                    textAdditionalLoot.destroy();
                }
            }
            if (coinsBirdsRestart != null)
                coinsBirdsRestart.destroy();
            if (resetBagTextInst != null)
                resetBagTextInst.destroy();
            if (birdPackBtn != null)
                birdPackBtn.destroy();
        }
        if (saleIcon != null)
            saleIcon.destroy();
        // Forces the promo and sale block to be drawn again on the next UIDrawPanelObjects.
        isInited = false;
    }
    //--------------------------------------------------
    private void DrawSaleIcon()
    {
        // The flag texture is loaded once on the first need and reused; if loading fails, no icon
        // is drawn.
        if (!isSaleActive)
        {
            return;
        }
        if (saleFlag == null)
        {
            saleFlag = Core.loadTexture("GUI/buttons/sale_flag");
        }
        if (saleFlag != null)
        {
            int buttonTop = 10;
            // Placed at x = 50 + 210 = 260, y = 10, at 35% of the texture size.
            float x = silverOffset + 210;
            saleIcon = GUIDrawTexture(new Rect(x, buttonTop, saleFlag.width * 0.35f, saleFlag.height * 0.35f), saleFlag, 40);
        }
    }
    //--------------------------------------------------
    //--------------------New Reds Day------------------
    //--------------------------------------------------

    public void DrawTimerForAction()
    {
        //Changing offset if there are any sheriff starts
        float offsetAction = silverOffset + 90 + (DataServerCS.GetSheriffStarsCount() == 0 ? 0 : 120) + 15;
        // Seconds left of a 180 s window since the lastTimeSnowdrift task value, which must be a
        // number string in seconds; if it were 1000 and Core.getTime() 1100000 ms, this gives 180
        // - (1100 - 1000) = 80.
        double timer = 0;
        if (!string.IsNullOrEmpty(TaskData.GetString("lastTimeSnowdrift")))
            timer = 180 - (Core.getTime() / 1000.0 - double.Parse(TaskData.GetString("lastTimeSnowdrift")));
        // Expired or missing timers destroy the text but keep the array reference; the next active
        // timer reuses it through Label3D.
        if (timer <= 0)
        {
            if (textBirdsRestart != null)
            {
                foreach (UITextInstance text in textBirdsRestart)
                {
                    text.destroy();
                }
            }
            return;
        }

        string timerString = Functions.TimeToShortString((int)timer);
        if (string.IsNullOrEmpty(timerString))
            return;
        if (textBirdsRestart != null)
        {
            // The x position depends on the sheriff count (155 without stars, 275 with), so a
            // changed offset recreates the text at offsetAction + 340 (495 or 615) instead of only
            // updating it.
            if (prevPanelOffset != offsetAction)
            {
                foreach (UITextInstance text in textBirdsRestart)
                {
                    text.destroy();
                }
                textBirdsRestart = Label3D(new Rect(offsetAction + 340, 25, 150, 100), timerString, Color.black, DialogBase.highlightColor, labelStyle, 1, 40);
                prevPanelOffset = offsetAction;
            }
            else
            {
                textBirdsRestart = Label3D(textBirdsRestart, timerString);
            }
        }
        else
        {
            textBirdsRestart = Label3D(new Rect(offsetAction + 340, 25, 150, 100), timerString, Color.black, DialogBase.highlightColor, labelStyle, 1, 40);
            prevPanelOffset = offsetAction;
        }
    }
    public void DrawSendSantaButton()
    {
        // The label and the button with its coin icon are created once; the label includes the
        // cost after deflatio conversion.
        if (resetBagTextInst == null)
            resetBagTextInst = GUILabel(new Rect(350, 60, 260, 30), _("ResetSanta") + " " + (int)(RESET_SANTA_COST * Core.deflatio), buttonStyle, 40);
        if(birdPackBtn == null)
        {
            GUIDrawTexture(ref coinsGoldRestart, new Rect(580, 60, coinsGold.width * 0.6f, coinsGold.height * 0.6f), coinsGold, 40);
            birdPackBtn = (UIZoomButton)GUIButton(new Rect(350, 60, 280, 30), btnGold1, this.OnSendSantaGold, 41);
        }

        // The frame is reset on every call, so after the first call the button sits at (488, 74)
        // rather than at its creation rect; enabled uses the gold texture with a 1.1 zoom,
        // disabled the silver one without zoom.
        if(btnSantaEnabled)
        {
            birdPackBtn.beginUpdates();
            birdPackBtn.disabled = false;
            birdPackBtn.sourceTexture = btnGold1;
            birdPackBtn.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
            birdPackBtn.setFrame(new Rect(488, 74, 280, 30), btnGold1);
            birdPackBtn.endUpdates();
        }
        else
        {
            birdPackBtn.beginUpdates();
            birdPackBtn.disabled = true;
            birdPackBtn.sourceTexture = btnSilver1;
            birdPackBtn.animationTargetScale = new Vector3(1.0f, 1.0f, 1.0f);
            birdPackBtn.setFrame(new Rect(488, 74, 280, 30), btnSilver1);
            birdPackBtn.endUpdates();
        }

        if(btnSantaEnabled) // if santa is in progress, do not show timer
        {
            // Counts 300 s from the lastTimeSantaFly task value; with no stored time no timer is
            // drawn.
            if (string.IsNullOrEmpty(TaskData.GetString("lastTimeSantaFly")))
                return;

            double timer = 300 - (Core.getTime() / 1000.0 - double.Parse(TaskData.GetString("lastTimeSantaFly")));
            if (timer < 0)
            {
                // When the countdown is over, the Ready text replaces the timer if isReadyTimer is
                // set; otherwise the timer text is removed.
                if (isReadyTimer)
                {
                    textBirdsRestart = Label3D(textBirdsRestart, _("Ready"));
                }
                else if (textBirdsRestart != null)
                {
                    foreach (UITextInstance counterText in textBirdsRestart)
                    {
                        counterText.destroy();
                    }
                }
                return;
            }

            // Remaining time is truncated to whole seconds before formatting; an empty result
            // leaves the old text in place.
            string timerString = Functions.TimeToShortString((int)timer);
            if (string.IsNullOrEmpty(timerString))
                return;
            if (textBirdsRestart != null)
            {
                textBirdsRestart = Label3D(textBirdsRestart, timerString);
            }
            else
            {
                // First creation puts the timer at x = 600, y = 25.
                textBirdsRestart = Label3D(new Rect(350 + 250, 25, 150, 100), timerString, Color.black, DialogBase.highlightColor, labelStyle, 1, 40);
            }
        }
        else
        {
            if (isReadyTimer)
            {
                textBirdsRestart = Label3D(textBirdsRestart, _("Ready"));
            }
            else if (textBirdsRestart != null)
            {
                foreach (UITextInstance counterText in textBirdsRestart)
                {
                    counterText.destroy();
                }
            }
            return;
        }
    }

    private void OnSendSantaGold()
    {
        #region common
        // Disabled state still forwards the message; only the click sound depends on
        // btnSantaEnabled.
        if (!CheckClickPermission())
        {
            return;
        }
        if (btnSantaEnabled)
            SoundManagerController.PlaySound(SoundType.onClick);
        // The action is delegated to the scene object named Santa by message; nothing happens here
        // if that object is absent.
        GameObject go = GameObject.Find("Santa");
        if (go != null)
        {
            go.SendMessage("ResetSantaGold");
        }
        #endregion common
    }
    private void OnSendSantaSilver()
    {
        #region common
        if (!CheckClickPermission())
        {
            return;
        }
        GameObject go = GameObject.Find("Santa");
        if (go != null)
        {
            go.SendMessage("ResetSantaSilver");
        }
        #endregion common
    }
    //---------------------------------------------------------------------
    //---------------------------------------------------------------------
    #region New Reds Day [Современный вариант]
    //-----------------------------------------------------
    private void DrawBirdsPackCounter()
    {
        // Counts 180 s from lastTimeBirdPackAppeared; the label goes at (705, 15) with the fixed
        // -55 y shift.
        if (lastTimeBirdPackAppeared == 0) return;
        float labelOffsetX = 600;
        float labelOffsetY = -55;
        double timer = 180 - (Core.getTime() / 1000.0 - lastTimeBirdPackAppeared);
        string timerString = Functions.TimeToShortString((int)timer);
        if (string.IsNullOrEmpty(timerString))
            return;
        if (textBirdsRestart != null)
        {
            textBirdsRestart = Label3D(textBirdsRestart, timerString);
        }
        else
        {
            // The reset label, coin and button are built only together with the first timer text;
            // later calls just refresh the timer string.
            textBirdsRestart = Label3D(new Rect(105 + labelOffsetX, 70 + labelOffsetY, 150, 100), timerString, Color.black, DialogBase.highlightColor, labelStyle, 1, 40);

            UITextStyle textStylePost = new UITextStyle(textStyle);
            textStylePost.color = new Color(0.291f, 0.227f, 0.007f, 1);
            textStylePost.alignment = TextAnchor.UpperCenter;

            GUIDrawTexture(ref coinsBirdsRestart, new Rect(242 + labelOffsetX, 131 + labelOffsetY, coinsGold.width * 0.6f, coinsGold.height * 0.6f), coinsGold, 40);
            if (resetBagTextInst == null)
                resetBagTextInst = GUILabel(new Rect(100 + labelOffsetX, 132 + labelOffsetY, 150, 30), _("ResetBirdPacks") + " " + (int)(RESET_BIRDS_COST * Core.deflatio), textStylePost, 40);
            else
                resetBagTextInst = GUILabel(resetBagTextInst, _("ResetBirdPacks") + " " + (int)(RESET_BIRDS_COST * Core.deflatio));
            if (birdPackBtn == null)
            {
                // Creates the button only when neither this counter nor the Santa button has made
                // it already.
                birdPackBtn = (UIZoomButton)GUIButton(new Rect(98 + labelOffsetX, 130 + labelOffsetY, 175, 30), btnGold1, this.OnBtnPackInvoke, 41);
                birdPackBtn.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
            }
        }
    }
    //-----------------------------------------------------
    #endregion // New Reds Day
    //---------------------------------------------------------------------
    //---------------------------------------------------------------------
    private void OnBtnPackInvoke()
    {
        #region common
        if (!CheckClickPermission())
        {
            return;
        }
        // Gold is deducted first through Core.addGold; only when it reports success is
        // TaskController told to bring the pack.
        if (Core.addGold(-RESET_BIRDS_COST, 2105))
        {
            GameObject go = GameObject.Find("TaskController");
            if (go != null)
            {
                go.SendMessage("OnInvokeBirdsPackForGold");
            }
        }
        #endregion common
    }
    //---------------------------------------------------------------------
    //---------------------------------------------------------------------
    /// <summary>
    ///    Additional panel.
    /// </summary>
    void DrawAddLootPanel(int offset)
    {
        //Проверка на кол-во шерифов перенесевшая элементы выше их к каждому другому нижу (130)
        float offsetAction = silverOffset + 90 + (DataServerCS.GetSheriffStarsCount() == 0 ? 0 : 120) + 15;
        // Promo row sits 47 px below the passed offset: called with 7, the row starts at y = 5 +
        // 54 = 59.
        int panelOffset = 45 + 2;
        offset += panelOffset;
        // Each texture is reloaded when it is missing or when its object name differs from the
        // current PromoActions name; an empty name keeps whatever texture is loaded.
        if (addLootTexture_1 == null)
        {
            if (PromoActions.LootTextureName1 != string.Empty)
            {
                addLootTexture_1 = Core.loadTexture(PromoActions.LootTextureName1);
            }
        }
        else if (PromoActions.LootTextureName1 != string.Empty && addLootTexture_1.name != PromoActions.LootTextureName1)
        {
            addLootTexture_1 = Core.loadTexture(PromoActions.LootTextureName1);
        }
        if (addLootTexture_2 == null)
        {
            if (PromoActions.LootTextureName2 != string.Empty)
            {
                addLootTexture_2 = Core.loadTexture(PromoActions.LootTextureName2);
            }
        }
        else if (PromoActions.LootTextureName2 != string.Empty && addLootTexture_2.name != PromoActions.LootTextureName2)
        {
            addLootTexture_2 = Core.loadTexture(PromoActions.LootTextureName2);
        }
        if (addLootTexture_3 == null)
        {
            if (PromoActions.LootTextureName3 != string.Empty)
            {
                addLootTexture_3 = Core.loadTexture(PromoActions.LootTextureName3);
            }
        }
        else if (PromoActions.LootTextureName3 != string.Empty && addLootTexture_3.name != PromoActions.LootTextureName3)
        {
            addLootTexture_3 = Core.loadTexture(PromoActions.LootTextureName3);
        }
        float currScaleButtonF = 1.0f;
        float currScaleButtonT = 1.0f;
        float currScaleButtonB = 1.0f;
        // The sale action draws all icons at 0.7; other actions use 0.6 for the first and 0.4 for
        // the other two.
        if (actionQuestString == "NewRedsDaySale")
        {
            currScaleButtonF = 0.7f;
            currScaleButtonT = 0.7f;
            currScaleButtonB = 0.7f;
        }
        else
        {
            currScaleButtonF = 0.6f;
            currScaleButtonT = 0.4f;
            currScaleButtonB = 0.4f;
        }

        if (addLootTexture_1 != null)
        {
            // Example without sheriff stars: offsetAction = 155, so button 1 is at x = 125 and its
            // icon at 117.
            addLootBtn = (UIZoomButton)GUIButton(new Rect(offsetAction - 30, yOffset + offset, moneyPanelGold.width * 0.8f, moneyPanelGold.height * 1.1f), moneyPanelGold, this.OnAddLootClicked, 41);
            addLootBtn.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
            addLootPic = GUIDrawTexture(new Rect(offsetAction - 38, yOffset + offset - 5, addLootTexture_1.width * currScaleButtonF, addLootTexture_1.height * currScaleButtonF), addLootTexture_1, 40);
            Rect silverLabelRect = new Rect(offsetAction - 27, yOffset - 2 + offset, moneyPanelGold.width * 0.9f, moneyPanelGold.height);

            if (addLootLabel != null) addLootLabel.destroy();

            if (addLootLabel == null)
                addLootLabel = GUILabel(silverLabelRect, addLootValue.ToString(), new UITextStyle(labelStyle) { color = panelObjectColor }, 40);
        }

        if (addLootTexture_2 != null)
        {
            // Slot 2 shifts right 100 px only when its texture exists; with 155 its button lands
            // at 155 + 100 + 10 = 265.
            offsetAction = offsetAction + 100;
            addLootBtn_2 = (UIZoomButton)GUIButton(new Rect(offsetAction - 30 + 40, yOffset + offset, moneyPanelGold.width * 0.8f, moneyPanelGold.height * 1.1f), moneyPanelGold, this.OnAddLoot2Clicked, 41);
            addLootBtn_2.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
            addLootPic_2 = GUIDrawTexture(new Rect(offsetAction - 7, yOffset + offset - 7, addLootTexture_2.width * currScaleButtonT, addLootTexture_2.height * currScaleButtonT), addLootTexture_2, 40);
            Rect silverLabelRect_2 = new Rect((offsetAction + 15), yOffset - 2 + offset, moneyPanelGold.width * 0.9f, moneyPanelGold.height);

            if (addLootLabel_2 != null) addLootLabel_2.destroy();

            if (addLootLabel_2 == null)
                addLootLabel_2 = GUILabel(silverLabelRect_2, addLootValue_2.ToString(), new UITextStyle(labelStyle) { color = panelObjectColor }, 40);
        }

        if (addLootTexture_3 != null)
        {
            // Slot 3 adds 140 px to the current offset, so its position depends on whether slot 2
            // was drawn: 405 with it, 305 without.
            offsetAction = offsetAction + 140;
            addLootBtn_3 = (UIZoomButton)GUIButton(new Rect(offsetAction - 30 + 40, yOffset + offset, moneyPanelGold.width * 1.0f, moneyPanelGold.height * 1.1f), moneyPanelGold, this.OnAddLoot3Clicked, 41);
            addLootBtn_3.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
            addLootPic_3 = GUIDrawTexture(new Rect(offsetAction, yOffset + offset - 8, addLootTexture_3.width * currScaleButtonB, addLootTexture_3.height * currScaleButtonB), addLootTexture_3, 40);
            Rect silverLabelRect_3 = new Rect((offsetAction + 19), yOffset - 2 + offset, moneyPanelGold.width * 0.9f, moneyPanelGold.height);

            if (addLootLabel_3 != null) addLootLabel_3.destroy();

            if (addLootLabel_3 == null)
                addLootLabel_3 = GUILabel(silverLabelRect_3, addLootValue_3.ToString(), new UITextStyle(labelStyle) { color = panelObjectColor }, 40);
        }
    }
    //---------------------------------------------------------------------
    private void OnAddLootClicked()
    {
        // Clicking a loot slot only checks permission here and does nothing else.
        if (!CheckClickPermission())
        {
            return;
        }
    }
    //---------------------------------------------------------------------
    private void OnAddLoot2Clicked()
    {
        if (!CheckClickPermission())
        {
            return;
        }
    }
    //---------------------------------------------------------------------
    private void OnAddLoot3Clicked()
    {
        if (!CheckClickPermission())
        {
            return;
        }
    }
    #endregion
    #region ShowProfile_Btns
    GameObject _menuPanel;
    /// <summary>
    /// Looks the menu object up by name and caches it; while it is missing, the search repeats on
    /// each access.
    /// </summary>
    GameObject menuPanel
    {
        get
        {
            if (_menuPanel == null)
            {
                _menuPanel = GameObject.Find("MenuPanel");
            }
            return _menuPanel;
        }
    }
    //-----------------------------------------Отслеживание кликов---------------------------------------------
    private void OnMoneyPanelClicked()
    {
        #region common
        // Each panel handler follows the same order: check permission, hide the menu panel, play
        // the click sound, then open a dialog.
        if (!CheckClickPermission())
        {
            return;
        }
        if (menuPanel != null)
        {
            menuPanel.SendMessage("HideMenuPanel");
        }
        SoundManagerController.PlaySound(SoundType.onClick);
        DialogController.ShowMoneyDialog();
        #endregion common
    }

    private void OnGoldMoneyPanelClicked()
    {
        #region common
        if (!CheckClickPermission())
        {
            return;
        }
        if (menuPanel != null)
        {
            menuPanel.SendMessage("HideMenuPanel");
        }
        SoundManagerController.PlaySound(SoundType.onClick);
        // With useElriNix, separate silver and gold dialogs open; otherwise both open the shared
        // money dialog.
        if (DataServerCS.useElriNix)
        {
            DialogController.ShowGoldMoneyDialog();
        }
        else
        {
            DialogController.ShowMoneyDialog();
        }
        #endregion common
    }

    private void OnSilverMoneyPanelClicked()
    {
        #region common
        if (!CheckClickPermission())
        {
            return;
        }
        if (menuPanel != null)
        {
            menuPanel.SendMessage("HideMenuPanel");
        }
        SoundManagerController.PlaySound(SoundType.onClick);
        if (DataServerCS.useElriNix)
        {
            DialogController.ShowSilverMoneyDialog();
        }
        else
        {
            DialogController.ShowMoneyDialog();
        }
        #endregion common
    }

    void MoneyPanelOnMouseEnter(UIButton button)
    {
        // Casts to UIZoomButton, so it only suits zoom buttons; the plus buttons grow to 1.3x on
        // hover only when clicks are allowed.
        if (!CheckClickPermission())
        {
            ((UIZoomButton)button).animationTargetScale = new Vector3(1.0f, 1.0f, 1.0f);
            return;
        }
        ((UIZoomButton)button).animationTargetScale = new Vector3(1.3f, 1.3f, 1.3f);
    }

    private void OnExpPanelClicked()
    {
        #region common
        if (!CheckClickPermission())
        {
            return;
        }
        if (menuPanel != null)
        {
            menuPanel.SendMessage("HideMenuPanel");
        }
        SoundManagerController.PlaySound(SoundType.onClick);
        // Opens the player info dialog with false as its flag.
        DialogController.ShowPlayerInfoDialog(false);
        #endregion common
    }

    //---------------------------------------------------------------------
    private void OnPanelNameClicked()
    {
        #region common
        if (!CheckClickPermission())
        {
            return;
        }
        if (menuPanel != null)
        {
            menuPanel.SendMessage("HideMenuPanel");
        }
        SoundManagerController.PlaySound(SoundType.onClick);
        DialogController.ShowProfileDialog();
        #endregion common
    }
    #endregion // ShowProfile_Btns
    //---------------------------------------------------------------------
    //---------------------------------------------------------------------
    //-----------------------Проверка общими кнопками------------------------------------------
    private bool CheckClickPermission()
    {
        // Input is refused during a user info reset, while the task controller is off (state 0) or
        // after the tutorial, while mouse input is blocked, or while the camera is dragged.
        if (Core.userInfoReset)
            return false;
        if (PanelTaskControllerState == 0 || TaskControllerAfterTutorial || MouseHandler.blocked || CameraState.isDragged)
            return false;
        return true;
    }
    //---------------------------------------------------------------------
    #region MouseEvents
    private void OnMouseEnter()
    {
        // Parameterless callbacks forward with index -1; the index is not used by the handlers.
        OnMouseEnter(-1);
    }
    //---------------------------------------------------------------------
    private void OnMouseEnter(int index)
    {
        if (MouseHandler.blocked || CameraState.isDragged)
            return;
        if (Core.userInfoReset)
            return;
        // Camera movement stays off while a panel is hovered and is turned back on by OnMouseExit.
        CameraController.Instance.DeactivateMove();
        isOver = 1;
    }
    //---------------------------------------------------------------------
    private void OnMouseOver()
    {
        OnMouseOver(-1);
    }
    //---------------------------------------------------------------------
    private void OnMouseOver(int index)
    {
        if (MouseHandler.blocked || CameraState.isDragged)
            return;
        if (PanelTaskControllerState == 0 || TaskControllerAfterTutorial || Core.userInfoReset)
            return;
        isOver = 1;
    }
    //---------------------------------------------------------------------
    private void OnMouseExit()
    {
        OnMouseExit(-1);
    }
    //---------------------------------------------------------------------
    private void OnMouseExit(int index)
    {
        // Unlike entering, exiting ignores camera dragging, so movement is restored even when a
        // drag ends over a panel.
        if (MouseHandler.blocked)
        {
            return;
        }
        CameraController.Instance.ActivateMove();
        isOver = 0;
    }
    //---------------------------------------------------------------------
    private void OnMouseUp()
    {
        if (MouseHandler.blocked)
            return;
        // Only the click flag is cleared; isOver and the camera lock stay until a later exit.
        isClicked = 0;
    }
    #endregion

    public override void Update()
    {
        if (MouseHandler.blocked)
            return;
        // Only the first touch is read, and its y is flipped because touch positions start at the
        // bottom left while the GUI rects start at the top left.
        if (Input.touchCount > 0)
        {
            Vector2 tempTouch = new Vector2();
            tempTouch.x = Input.GetTouch(0).position.x;
            tempTouch.y = Screen.height - Input.GetTouch(0).position.y;
            if (Input.GetTouch(0).phase.Equals(TouchPhase.Began))
            {
                // Rects are tested in the order silver, gold, name, experience; the first hit
                // marks a click and sends enter and over.
                for (int i = 0; i < 4; i++)
                {
                    Rect tempRect = new Rect(0, 0, 0, 0);
                    if (i == 0)
                        tempRect = moneyPanelSilverRect;
                    else if (i == 1)
                        tempRect = moneyPanelGoldRect;
                    else if (i == 2)
                        tempRect = playerNamePanelRect;
                    else if (i == 3)
                        tempRect = expPanelRect;
                    if (tempRect.Contains(new Vector2(tempTouch.x, tempTouch.y)))
                    {
                        isClicked = 1;
                        OnMouseEnter(i);
                        OnMouseOver(i);
                        break;
                    }
                }
            }
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                // On move, each rect missed before a hit can call OnMouseExit while isOver is 1;
                // e.g. a touch over the experience panel exits at rects 0 to 2 and then enters
                // again at rect 3.
                for (int i = 0; i < 4; i++)
                {
                    Rect tempRect = new Rect(0, 0, 0, 0);
                    if (i == 0)
                        tempRect = moneyPanelSilverRect;
                    else if (i == 1)
                        tempRect = moneyPanelGoldRect;
                    else if (i == 2)
                        tempRect = playerNamePanelRect;
                    else if (i == 3)
                        tempRect = expPanelRect;
                    if (tempRect.Contains(new Vector2(tempTouch.x, tempTouch.y)))
                    {
                        if (isOver == 0)
                        {
                            OnMouseEnter(i);
                        }
                        OnMouseOver(i);
                        break;
                    }
                    else
                    {
                        if (isOver == 1)
                        {
                            OnMouseExit(i);
                            isClicked = 0;
                        }
                    }
                }
            }
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                // A touch that began on a panel and is still over one ends as a mouse up; a hover
                // without a click ends as an exit.
                if (isOver == 1 && isClicked == 1)
                {
                    OnMouseUp();
                }
                else if (isOver == 1)
                {
                    OnMouseExit();
                }
            }
        }
    }
}
