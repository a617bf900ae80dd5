/*
 * Shows the marathon daily-reward dialog as six day panels, each holding silver coins, gold or, on
 * the last day, a decoration picture. Start reads the per-day amounts from the shop constants into
 * three parallel lists. It then applies the day index that SetActivePanel stored earlier, through
 * SetActivePanel_remitted, which picks the reward and lets InitPanel build the panel textures and
 * positions. DialogInit draws the texts, the panels via DrawPanel, the reward amounts and the
 * share buttons on each GUI pass. OnOkBtnClicked credits the reward once, plus once more for each
 * connected social network, plays the bonus animation and closes.
 */
using System.Collections;
using UnityEngine;
using System;
public class UIDailyDecorationBonusDialog : UIDialog
{
    /// <summary>
    /// Number of day panels. Index 5 is the final decoration day, and the lists, the panel arrays
    /// and every loop assume exactly this count.
    /// </summary>
    private const int PANEL_NUM = 6;
    /// <summary>
    /// Zero-based index of the current day, set by SetActivePanel_remitted. Panels at or below it
    /// are drawn as reached, and 5 selects the decoration reward.
    /// </summary>
    private int CurrentNum;
    public Texture Girl;   
    /// <summary>
    /// Silver and gold to credit on OK. On the decoration day these hold the share bonus constants
    /// instead, and rewardItem is true.
    /// </summary>
    private int rewardMoney;
    private int rewardGold;
    private bool rewardItem;
    /// <summary>
    /// Text shown beside the coin icons, such as "+50". It stays empty unless that kind of reward
    /// applies, which hides its label in DialogInit.
    /// </summary>
    private String silverCoinsValue = String.Empty;
    private String goldCoinsValue = String.Empty;
    private String CongratulationText;
    private string CongratulationText_2;
    private String socialText;
    /// <summary>
    /// Parallel lists with one entry per day, in order: the amount, whether it is gold, and whether
    /// it is the decoration item.
    /// </summary>
    private ArrayList dailyBonus = new ArrayList();
    private ArrayList isGoldBonus = new ArrayList();
    private ArrayList isItemBonus = new ArrayList();
    private UITexture BonusLeft;
    private UITexture BonusCenter;
    private UITexture BonusRight;
    private UITexture BonusCenterEmpty;
    private UITexture BonusRightEmpty;
    private UITexture BonusLeftShadow;
    private UITexture BonusCenterShadow;
    private UITexture BonusRightShadow;
    private UITexture BonusBackground;
    private UITexture BonusBackgroundSquer;
    private UITexture[] Panel;
    private UITexture[] PanelShadows;
    private Vector2[] PanelCoords;
    private UITexture TrainMap;
    /// <summary>
    /// Top-left of the first panel in dialog coordinates. It also anchors the share text box.
    /// </summary>
    private int startX;
    private int startY;
    private int dlgWidth = 690;
    private int dlgHeight = 550;
    private float girlScale = 0.85f;
    /// <summary>
    /// Index into Decorations.ids, read from Marathon. A value out of range means no picture is
    /// loaded or drawn.
    /// </summary>
    private int decorIndex;
    private UITexture DecorPic;
    /// <summary>
    /// Day index given to SetActivePanel, held until Start has filled the lists it indexes.
    /// </summary>
    private int remitted_index_for_SetActivePanel;
    void Start()
    {
        keepOpenedOnTouchedOutside = true;

        title = _("marathon");
        LoadTextures();
        typeDialog = 305;
        isNO = false;

        Girl = (Texture)Core.loadTexture("GUI/girl/deta4ca");       
        BonusLeft = UILoadTexture("GUI/congratulation_panel/dailyBonus00");
        BonusCenter = UILoadTexture("GUI/congratulation_panel/dailyBonus01");
        BonusRight = UILoadTexture("GUI/congratulation_panel/dailyBonus06");
        BonusCenterEmpty = UILoadTexture("GUI/congratulation_panel/dailyBonus05");
        BonusRightEmpty = UILoadTexture("GUI/congratulation_panel/dailyBonus03");
        BonusLeftShadow = UILoadTexture("GUI/congratulation_panel/fff");
        BonusCenterShadow = UILoadTexture("GUI/congratulation_panel/fff1");
        BonusRightShadow = UILoadTexture("GUI/congratulation_panel/fff2");
        BonusBackground = UILoadTexture("GUI/congratulation_panel/dailyBonus04");
        BonusBackgroundSquer = UILoadTexture("GUI/congratulation_panel/dailyBonus07");
        CongratulationText = _("uVeGotDailyBonus_1");
        CongratulationText_2 = _("uVeGotDailyBonus_2");
        socialText = _("dailyBonusShare");
        
        startX = 170;
        startY = 265;
        // The window size adds 170 to dlgWidth, while DialogPreInit draws the frame with dlgWidth
        // alone.
        width = dlgWidth + 170;
        height = dlgHeight;

        posFonX -= 15;
        BasicStart();
        
        // Each constant is a string. Convert.ToInt32 turns a missing (null) entry into 0 and
        // throws FormatException on non-numeric text.
        Hashtable constants = (Hashtable)Core.getShopInfo()["constants"];
        string moneyStr = string.Empty;
        string goldStr = string.Empty;
        for (int idx = 0; idx < PANEL_NUM; ++idx)
        {            
            // There is no case 5, so on the last pass moneyStr and goldStr still hold the DAY_5
            // strings; that day is always sent to the item branch below regardless of them.
            switch (idx)
            {
                case 0:
                    moneyStr = (string)constants["DAY_1_MONEY"];
                    goldStr = (string)constants["DAY_1_VOTES"];
                    break;
                case 1:
                    moneyStr = (string)constants["DAY_2_MONEY"];
                    goldStr = (string)constants["DAY_2_VOTES"];
                    break;
                case 2:
                    moneyStr = (string)constants["DAY_3_MONEY"];
                    goldStr = (string)constants["DAY_3_VOTES"];
                    break;
                case 3:
                    moneyStr = (string)constants["DAY_4_MONEY"];
                    goldStr = (string)constants["DAY_4_VOTES"];
                    break;
                case 4:
                    moneyStr = (string)constants["DAY_5_MONEY"];
                    goldStr = (string)constants["DAY_5_VOTES"];
                    break;
            }            

            int money = Convert.ToInt32(moneyStr);
            int gold = Convert.ToInt32(goldStr);
            // A nonzero silver amount wins; a day with zero silver falls back to its gold amount.
            // For example, DAY_3_MONEY "0" with DAY_3_VOTES "5" gives a gold entry of 5. Index 5
            // never takes the first branch.
            if (money != 0 && idx != 5)
            {
                dailyBonus.Add(money);                
                isGoldBonus.Add(false);
                isItemBonus.Add(false);
            }
            else if (idx == 5)
            {
                dailyBonus.Add(0);
                isGoldBonus.Add(false);
                isItemBonus.Add(true);                
            }
            else
            {
                dailyBonus.Add(gold);
                isGoldBonus.Add(true);
                isItemBonus.Add(false);
            }            
        }

        decorIndex = Marathon.DecorationIndex;
        // The picture is loaded only for a valid index, and DrawBonus checks the same range before
        // it touches DecorPic.
        if (decorIndex >= 0 && decorIndex < Decorations.ids.Length)
        {
            DecorPic = UILoadTexture("GUI/buttons/menu/decors/decor_" + Decorations.ids[decorIndex]);
        }
        // Must follow the list-filling loop, because it reads the lists at CurrentNum. Construct
        // then builds the dialog with the chosen reward.
        SetActivePanel_remitted(remitted_index_for_SetActivePanel);
        Construct();
    }

    /// <summary>
    /// Builds the per-panel shadow, frame and position arrays from CurrentNum, so it has to run
    /// again whenever the active day changes.
    /// </summary>
    private void InitPanel()
    {
        PanelShadows = new UITexture[PANEL_NUM];
        for (int i = 0; i < PANEL_NUM; i++)
        {
            if (i == 0)
            {
                PanelShadows[i] = BonusLeftShadow;
            }
            else if (i == 5)
            {
                PanelShadows[i] = BonusRightShadow;
            }
            else
            {
                PanelShadows[i] = BonusCenterShadow;
            }
        }

        // Reached days (index up to CurrentNum) get the filled frame and later days an empty one;
        // only the last day has its own right-end empty variant. For example, CurrentNum 2 fills
        // days 1 to 3 and leaves days 4 to 6 empty.
        Panel = new UITexture[PANEL_NUM];
        for (int i = 0; i < PANEL_NUM; i++)
        {
            if (i == 0)
            {
                if (i <= CurrentNum)
                    Panel[i] = BonusLeft;
                else
                    Panel[i] = BonusCenterEmpty;
            }
            else if (i == 5)
            {
                if (i <= CurrentNum)
                    Panel[i] = BonusRight;
                else
                    Panel[i] = BonusRightEmpty;
            }
            else
            {
                if (i <= CurrentNum)
                    Panel[i] = BonusCenter;
                else
                    Panel[i] = BonusCenterEmpty;
            }
        }

        PanelCoords = new Vector2[PANEL_NUM];
        for (int i = 0; i < PANEL_NUM; i++)
        {
            if (i == 0)
            {
                PanelCoords[i] = new Vector2(startX, startY);
            }
            else
            {
                // Panels sit 90 px apart on one row: x = 170, 260, 350, 440, 530, 620.
                PanelCoords[i] = new Vector2(PanelCoords[i - 1].x + 90, startY);
            }
        }
    }

    /// <summary>
    /// Not-yet-reached days also show their background, shadow, reward icon and amount, while every
    /// day gets its frame and day number. Nothing is drawn until InitPanel has built the arrays.
    /// </summary>
    private void DrawPanel()
    {
        UITextStyle textStyle = new UITextStyle(labelStyle);
        textStyle.alignment = TextAnchor.MiddleRight;
        if (Panel != null && PanelCoords != null && PanelShadows != null)
        {
            // Draws right to left, so each panel lands over its right neighbour wherever they
            // overlap.
            for (int i = PANEL_NUM - 1; i >= 0; i--)
            {
                if (i > CurrentNum)
                {
                    if (i == 5)
                    {
                        GUIDrawTexture(new Rect(PanelCoords[i].x, PanelCoords[i].y + 3, Panel[i].width * 0.9f, Panel[i].height * 0.8f), BonusBackgroundSquer);
                    }
                    else
                    {
                        GUIDrawTexture(new Rect(PanelCoords[i].x, PanelCoords[i].y + 3, Panel[i].width * 0.9f, Panel[i].height * 0.8f), BonusBackground);
                    }
                    GUIDrawTexture(new Rect(PanelCoords[i].x + 10, PanelCoords[i].y, Panel[i].width * 0.85f, Panel[i].height * 0.85f), PanelShadows[i]);

                    if ((bool)isGoldBonus[i])
                    {
                        GUIDrawTexture(new Rect(PanelCoords[i].x + 55, PanelCoords[i].y + 15, coinsGold.width, coinsGold.height), coinsGold);
                    }
                    else if ((bool)isItemBonus[i])
                    {
                        DrawBonus(i);
                    }
                    else
                    {
                        GUIDrawTexture(new Rect(PanelCoords[i].x + 55, PanelCoords[i].y + 15, coinsSilver.width, coinsSilver.height), coinsSilver);
                    }

                    if (!(bool)isItemBonus[i])
                    {
                        if ((bool)isGoldBonus[i])
                        {
                            // Gold amounts are multiplied by Core.deflatio and truncated; if it
                            // were 0.5, a stored 5 would show as "+2". Silver is shown as stored.
                            GUILabel(new Rect(PanelCoords[i].x + 40, PanelCoords[i].y + 15 + coinsSilver.height, 70, 30), "+" + ((int)((int)dailyBonus[i] * Core.deflatio)).ToString(), new UITextStyle(labelStyle) { color = labelColor });
                        }
                        else
                        {
                            GUILabel(new Rect(PanelCoords[i].x + 40, PanelCoords[i].y + 15 + coinsSilver.height, 70, 30), "+" + ((int)dailyBonus[i]).ToString(), new UITextStyle(labelStyle) { color = labelColor });
                        }
                    }
                }

                // The frame is drawn for every panel, after its contents, so it sits on top.
                GUIDrawTexture(new Rect(PanelCoords[i].x, PanelCoords[i].y, Panel[i].width, Panel[i].height), Panel[i]);

                // Day-label nudge: in English, day 6 shifts 25, day 2 shifts 17 and the others 15.
                // In other locales, day 6 shifts 35 and the rest 15. The label then starts offsetX
                // - 13 px from the panel's left edge.
                float offsetX = Initializer.locale == "en" ? ((i + 1 == 6) ? 25 : (i + 1 == 2) ? 17 : 15) : (((i + 1 == 6) ? 35 : 15));
                Label3D(new Rect(PanelCoords[i].x + offsetX -  13, PanelCoords[i].y + 50 + coinsSilver.height, 100, 30), _("day") + (i + 1), Color.white, Color.black, textStyle);
            }
        }
    }

    /// <summary>
    /// Centers the decoration on panel i at 60% size. It draws nothing for an invalid decorIndex,
    /// which is the same case in which DecorPic was never loaded.
    /// </summary>
    public void DrawBonus(int i)
    {
        if (decorIndex < 0 || decorIndex >= Decorations.ids.Length)
        {
            return;
        }

        DrawDecoration(new Vector2(PanelCoords[i].x + Panel[i].width * 0.5f, PanelCoords[i].y + Panel[i].height * 0.5f), decorIndex, 0.6f, 0.6f);
    }

    /// <summary>
    /// Scales DecorPic by coefX and coefY, centers it on dstVector, then moves it 15 px right and
    /// 10 px up. For example, a 100×80 picture at 0.6 becomes 60×48, and its left edge lands at
    /// center.x - 30 + 15.
    /// </summary>
    private void DrawDecoration(Vector2 dstVector, int decorId, float coefX, float coefY)
    {
        float dx = 15;
        float dy = -10;
        float width = DecorPic.width * coefX;
        float height = DecorPic.height * coefY;
        GUIDrawTexture(new Rect(dstVector.x - width * 0.5f + dx, dstVector.y - height * 0.5f + dy, width, height), DecorPic, 1);
    }

    public override void DialogPreInit(int wnd)
    {
        // Centers the frame on a 1024-wide layout: (1024 - 690) / 2 = 167, then shifts it left by
        // left.
        TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight - 4);
        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);
    }

    public override void DialogInit(int wnd)
    {
        Rect congrRect = new Rect(195, 30, 550, 120);
        UITextStyle textStyle = new UITextStyle(labelStyle);
        textStyle.alignment = TextAnchor.MiddleCenter;
        textStyle.color = new Color(0.98039215686f, 0.90588235294f, 0.64705882353f);
        // On day 6 the headline is replaced by the decoration-won text, placed 25 px lower.
        if (CurrentNum != 5)
        {
            Label3D(congrRect, CongratulationText, Color.black, highlightColor, textStyle, 1); // Congratulation label           
        }
        else
        {
            Label3D(new Rect(congrRect.x, congrRect.y + 25, congrRect.width, congrRect.height), DialogBase._("dailyDecorWon"), Color.black, highlightColor, textStyle, 1); // Congratulation label
        }

        GUILabel(new Rect(240, 170, 450, 120), CongratulationText_2);

        DrawPanel();
        if (CurrentNum != 5)
        {
            // Length > 1 means the value was filled as "+" followed by digits; an empty string
            // skips the label. Each character is given 20 px, the coin icon follows the text, and
            // gold starts 40 px right of where silver starts.
            if (goldCoinsValue.Length > 1)
            {
                Rect goldLabel = new Rect(congrRect.x + titleRect.width * 1.0f + 40, congrRect.y + 110, goldCoinsValue.Length * 20, 30);
                Label3D(goldLabel, goldCoinsValue, Color.black, highlightColor, textStyle, 1); // Money value    
                GUIDrawTexture(new Rect(goldLabel.x + goldCoinsValue.Length * 20, goldLabel.y - 5, coinsGold.width, coinsGold.height), coinsGold);
            }

            if (silverCoinsValue.Length > 1)
            {
                Rect moneyLabel = new Rect(congrRect.x + titleRect.width * 1.0f, congrRect.y + 110, silverCoinsValue.Length * 20, 30);
                Label3D(moneyLabel, silverCoinsValue, Color.black, highlightColor, textStyle, 1); // Money value    
                GUIDrawTexture(new Rect(moneyLabel.x + silverCoinsValue.Length * 20, moneyLabel.y - 5, coinsSilver.width, coinsSilver.height), coinsSilver);
            }
        }

        DrawWindowCenter(backWnd, new Rect(startX - 5, startY - 205, 600, 130), 8, 8, 8, 8, new Rect(8, 8, 16, 16));
        DrawWindowBorder(backWnd, new Rect(startX - 5, startY - 205, 600, 130), 8, 8, 8, 8);
        GUILabel(new Rect(startX - 70, 360, 700, 150), socialText);

        // Without VK, two buttons are placed 300 px apart. With VK, three buttons are fitted
        // further left. All of them pass the current reward for the share.
        if (canShowSocialButtons)
        {
            if (!MainSocialController.ShouldUseVkontakte())
            {
                AddFBButton(new Vector2(100 + 80, 500), rewardMoney, rewardGold, 0, false); // Facebook
                AddTWButton(new Vector2(400 + 80, 500), rewardMoney, rewardGold, 0, false); // Twitter
            }
            else
            {
                AddFBButton(new Vector2(40 + 100, 500), rewardMoney, rewardGold, 0, false); // Facebook
                AddTWButton(new Vector2(240 + 100, 500), rewardMoney, rewardGold, 0, false); // Twitter
                AddVKButton(new Vector2(450 + 100, 500), rewardMoney, rewardGold, 0, false); // VK
            }
        }

        GUIDrawTexture(new Rect(60, 100, Girl.width * girlScale, Girl.height * girlScale), Girl);
    }

    /// <summary>
    /// Only records the day. Start applies it once the reward lists exist, so this call has to come
    /// before Start runs to take effect.
    /// </summary>
    public void SetActivePanel(int index)
    {
        remitted_index_for_SetActivePanel = index;
    }

    /// <summary>
    /// Picks the reward for index: gold, the decoration (which pays the share bonus constants), or
    /// silver. The index must be 0 to 5, since the lists have six entries.
    /// </summary>
    public void SetActivePanel_remitted(int index)
    {
        CurrentNum = index;

        if ((bool)isGoldBonus[CurrentNum])
        {
            rewardMoney = 0;
            rewardGold = (int)dailyBonus[CurrentNum];
            rewardItem = false;
            goldCoinsValue = "+" + rewardGold.ToString();
        }
        else if ((bool)isItemBonus[CurrentNum])
        {
            rewardMoney = (int)Core.getConstant("SHARE_DAILY_BONUS_MONEY");
            rewardGold = (int)Core.getConstant("SHARE_DAILY_BONUS_GOLD");
            rewardItem = true;
        }
        else
        {
            // rewardGold is not touched here, and a zero amount leaves the label text empty.
            rewardMoney = (int)dailyBonus[CurrentNum];
            if (rewardMoney != 0)
            {
                silverCoinsValue = "+" + rewardMoney.ToString();
            }
        }        

        // Rebuilds the panels so the new CurrentNum decides which frames look reached.
        InitPanel();
        if (CurrentNum == 5)
        {
            Marathon.InvokeDailyDecorationWonDialog();
        }
    }

    public override void OnOkBtnClicked()
    {
        SoundManagerController.PlaySound(SoundType.onClick);
        int money = rewardMoney;
        int gold = rewardGold;
        // The decoration day credits no coins here.
        if (!rewardItem)
        {
            if (rewardMoney > 0)
            {
                // The base reward is credited once, then again for each connected network, with
                // source code 2151 plus the day index (day 3 gives 2153). For example, 100 silver
                // with Facebook and Twitter connected is credited three times, so money ends at
                // 300. VK counts only while VK is in use.
                Core.addMoney(rewardMoney, 2151 + CurrentNum);
                if (IsLoggedOnFacebook()) { Core.addMoney(rewardMoney, 2151 + CurrentNum); money += rewardMoney; }
                if (IsLoggedOnTwitter()) { Core.addMoney(rewardMoney, 2151 + CurrentNum); money += rewardMoney; }
                if (IsLoggedOnVkontakte() && MainSocialController.ShouldUseVkontakte()) { Core.addMoney(rewardMoney, 2151 + CurrentNum); money += rewardMoney; } 
            }
            if (rewardGold > 0)
            {
                Core.addGold(rewardGold, 2151 + CurrentNum);
                if (IsLoggedOnFacebook()) { Core.addGold(rewardGold, 2151 + CurrentNum); gold += rewardGold; }
                if (IsLoggedOnTwitter()) { Core.addGold(rewardGold, 2151 + CurrentNum); gold += rewardGold; }
                if (IsLoggedOnVkontakte() && MainSocialController.ShouldUseVkontakte()) { Core.addGold(rewardGold, 2151 + CurrentNum); gold += rewardGold; } 
            }
        }

        // A positive silver total is shown as silver, otherwise gold is shown; the decoration day
        // shows 0.
        if (money > 0) MenuPanel.Instance.VisualBonus(this, 0, rewardItem ? 0 : money, false);
        else MenuPanel.Instance.VisualBonus(this, 0, rewardItem ? 0 : gold, true);

        Deactivate();
    }

    public override void Activate()
    {
        onActivated();
    }

    public override void Deactivate()
    {
        onDeactivated();
    }
}
