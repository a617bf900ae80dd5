/*
 * Offers a city station a timed or permanent trader or treasurer for gold, or sells sheriff star
 * packs, depending on the mode passed to setParam. setParam must run before the dialog draws,
 * since it fills the station, prices, text and portrait that DialogInit reads. DialogInit draws
 * either two star purchase buttons or a timed and a permanent hire button. The hire handlers
 * charge gold through Core.addGold and, on success, stamp the station with Core.getTime, save it
 * and refresh any open UICityDialog. Activate can show a guiding arrow for the hireScrooge task,
 * which each hire handler hides first.
 */
using UnityEngine;
using System.Collections;
using System;

public class UIScroogeDialog : UIDialog
{
    #region Constants
    #endregion

    #region Private data fields

    private int dlgWidth = 513;
    private int dlgHeight = 380;

    /// <summary>
    /// Prices are kept as text from Core.getConstant and turned back into numbers with
    /// Convert.ToInt32 where drawn or charged.
    /// </summary>
    private string mCoinsValue;

    #endregion

    public UITexture scrooge;
    /// <summary>
    /// Whether the permanent option can be bought; it picks the button texture and gates both
    /// permanent handlers.
    /// </summary>
    bool immortalTrsAvlible = false;
    string mCoinsValueImmortal;

    public Vector2 SellPicCoords;
    Station city;


    bool isTrader = false;
    bool isSheriff=false;
    UITexture sheriffStar;
    #region DialogWindowBase implementation

    private void Start()
    {
        LoadTextures();
        height = dlgHeight;
        width = dlgWidth;
        typeDialog = 20;
        isNO = false;
        BasicStart();
        Construct();
    }
    string info;
    /// <summary>
    /// param holds the Station, the permanent-option flag and an int mode: 1 trader, 0 treasurer, 2
    /// sheriff stars. The casts unbox, so other types throw InvalidCastException; a mode outside 0
    /// to 2 leaves every field as it was.
    /// </summary>
    public void setParam(ArrayList param)
    {
        ESDebug.Log("!!!!!!!!!!!!!!!!!!!!!!!! setParam");
        city = ((Station)param[0]);
        immortalTrsAvlible = ((bool)param[1]);

        if ((int)param[2] == 1)// is Trader
        {
            isTrader = true;
            mCoinsValue = Core.getConstant("TRADER_COST").ToString();
            mCoinsValueImmortal = Core.getConstant("TRADER_IMMORTAL_COST").ToString();
            title = _("addTrader");
            info = _("traderInfo");
            scrooge = traderActive;
        }
        else if ((int)param[2] == 0) //is Scrooge
        {
            isTrader = false;
            mCoinsValue = Core.getConstant("SCROOGE_COST").ToString();
            mCoinsValueImmortal = Core.getConstant("SCROOGE_IMMORTAL_COST").ToString();
            info = _("treasurerInfo");
            title = _("addScrooge");
            scrooge = UILoadTexture("GUI/shopkeeper/shopkeeper");
        }
        else if ((int)param[2] == 2) //is shrif
        {
            // Sheriff mode sets no prices; its buttons show fixed amounts.
            isSheriff = true;
            info = _("shriffStarBuyText");
            title = _("shriffStarBuyTitle");
            scrooge = new UITexture(Core.loadTexture("GUI/Bandits/sheriff_avatar"));
            sheriffStar = new UITexture(Core.loadTexture("GUI/buttons/sherif"));
        }
    }

    public override void DialogPreInit(int wnd)
    {
        TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight - 4);
        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);
    }

    public override void DialogInit(int wnd)
    {
        // Back plate at x = 513 / 2.32, about 221, behind the text and buttons.
        DrawWindowCenter(backWnd, new Rect(dlgWidth / 2.32f, SellPicCoords.y + 24, 270.58823f, 270), 8, 8, 8, 8, new Rect(8, 8, 16, 16), false);
        DrawWindowBorder(backWnd, new Rect(dlgWidth / 2.32f, SellPicCoords.y + 24, 270.58823f, 270), 8, 8, 8, 8);
        if (isSheriff)
        {
            Rect rectCent = new Rect(SellPicCoords.x + scrooge.width + 130, 80, 250, 100);
            GUILabel(rectCent, info);
            GUIDrawTexture(new Rect(SellPicCoords.x - rect.xMin + 90, dlgHeight - scrooge.height - 100, scrooge.width, scrooge.height), scrooge, -3);
            // Star counts come from Core constants and the price text is fixed; each click calls
            // MainSocialController.ChangeCoins with its own product id.
            GUIButton(new Rect(SellPicCoords.x + scrooge.width + 140, SellPicCoords.y + 140, 245, 50), btnGold1, ((int)Core.getConstant("SHERIFF_STARS_COUNT_PAYMENT_2")) + "      =  4.99$", buySheriffStar2);
            GUIDrawTexture(new Rect(SellPicCoords.x + scrooge.width + 210, SellPicCoords.y + 135, sheriffStar.width, sheriffStar.height), sheriffStar, -3);

            GUIButton(new Rect(SellPicCoords.x + scrooge.width + 140, SellPicCoords.y + 215, 245, 50), btnGold1, ((int)Core.getConstant("SHERIFF_STARS_COUNT_PAYMENT_1")) + "      =  1.99$", buySheriffStar1);
            GUIDrawTexture(new Rect(SellPicCoords.x + scrooge.width + 210, SellPicCoords.y + 210, sheriffStar.width, sheriffStar.height), sheriffStar, -3);
        }
        else
        {
            // Hire layout; the portrait moves 15 to the right for a trader.
            Rect rectCent = new Rect(SellPicCoords.x + scrooge.width + 60, SellPicCoords.y - 55, scrooge.width * 1.3f, scrooge.height);
            GUILabel(rectCent, info);
            int addWidth = 0;
            if (isTrader) addWidth = 15;
            GUIDrawTexture(new Rect(SellPicCoords.x - rect.xMin + 20 + addWidth, dlgHeight - scrooge.height, scrooge.width, scrooge.height), scrooge, -3);
            // The shown price is the cost times Core.deflatio cut to an int, so 100 at 0.8 shows
            // 80. The button turns silver when the permanent option is unavailable but stays
            // clickable, leading to the info dialog.
            GUIButton(new Rect(SellPicCoords.x + scrooge.width + 80, SellPicCoords.y + 215, 200, 50), (immortalTrsAvlible) ? btnGold1 : btnSilver1, _("immortalTresurer") + " " + (int)(Convert.ToInt32(mCoinsValueImmortal) * Core.deflatio), buyImmClick);
            GUIDrawTexture(new Rect(SellPicCoords.x + scrooge.width + 260, SellPicCoords.y + 215, coinsGold.width, coinsGold.height), coinsGold);

            // The timed hire label joins the readable TRESURER_TIME duration and the deflated
            // cost.
            GUIButton(new Rect(SellPicCoords.x + scrooge.width + 90, SellPicCoords.y + 145, 200, 50), btnGold1, Initializer.ToReadableTime(Convert.ToInt32(Core.getConstant("TRESURER_TIME"))) + "   " + (int)(Convert.ToInt32(mCoinsValue) * Core.deflatio), buyClick);
            GUIDrawTexture(new Rect(SellPicCoords.x + scrooge.width + 260, SellPicCoords.y + 145, coinsGold.width, coinsGold.height), coinsGold);
        }


    }

    void buySheriffStar1()
    {
        MainSocialController.ChangeCoins("com.talritec.myrailway.sheriffstars1");
    }

    void buySheriffStar2()
    {
        MainSocialController.ChangeCoins("com.talritec.myrailway.sheriffstars2");
    }

    /// <summary>
    /// Both clicks route by isTrader, so mode 0 reaches the treasurer handlers.
    /// </summary>
    void buyImmClick()
    {
        if (isTrader) buyImmortalTrader(); else buyImmortalTres();
    }

    void buyClick()
    {
        if (isTrader) buyTrader(); else buyTres();
    }

    /// <summary>
    /// Hides the task arrow; when the permanent option is unavailable it shows an info dialog and
    /// returns with this dialog still open. Otherwise it charges the stored cost, and only on
    /// success stamps the trader, marks it permanent, sets its working time, saves and runs the
    /// collection check. The dialog closes whether or not the gold was taken.
    /// </summary>
    void buyImmortalTrader()
    {
        SetCustomArrow(false);
        if (!immortalTrsAvlible)
        {
            DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("cantBuyImmortalTressMsg"), "deta4ca03", Initializer.Localize("cantBuyImmortalTressTitle"));
            return;
        }
        if (Core.addGold(-Convert.ToInt32(mCoinsValueImmortal), StatType.CityTrader) == true)
        {
            city.trader = Core.getTime();
            city.immortalTrader = true;
            city.traderLastWorkingTime = Core.getTime();
            city.saveStationState();

            CollectionController.TryGetItem(city, new Vector2(Screen.width / 2, Screen.height / 2), 65);
            UICityDialog cityDialog = DialogController.GetDialogByType<UICityDialog>();
            if (cityDialog != null)
            {
                cityDialog.setInfoCity();
            }
        }
        Deactivate();
    }

    /// <summary>
    /// Same as buyImmortalTrader without the availability check or the permanent flag, and passing
    /// 30 instead of 65 to TryGetItem.
    /// </summary>
    void buyTrader()
    {
        SetCustomArrow(false);

        if (Core.addGold(-Convert.ToInt32(mCoinsValue), StatType.CityTrader) == true)
        {
            city.trader = Core.getTime();
            city.traderLastWorkingTime = Core.getTime();
            city.saveStationState();

            CollectionController.TryGetItem(city, new Vector2(Screen.width / 2, Screen.height / 2), 30);
            UICityDialog cityDialog = DialogController.GetDialogByType<UICityDialog>();
            if (cityDialog != null)
            {
                cityDialog.setInfoCity();
            }
        }
        Deactivate();
    }


    /// <summary>
    /// Unavailable shows the info dialog and leaves this dialog open; success stamps the treasurer,
    /// marks it permanent and sells the city's resources, then closes, saves and signals
    /// OnScroogeHired; a failed charge just closes.
    /// </summary>
    void buyImmortalTres()
    {

        SetCustomArrow(false);

        if (!immortalTrsAvlible)
        {
            DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("cantBuyImmortalTressMsg"), "deta4ca03", Initializer.Localize("cantBuyImmortalTressTitle"));
        }
        else if (Core.addGold(-Convert.ToInt32(mCoinsValueImmortal), StatType.CityShopkeeper) == true)
        {
            
            city.treasurer = Core.getTime();
            city.immortalTreasurer = true;
            city.sellAllResInCity();
            Deactivate();

            city.saveStationState();
            CollectionController.TryGetItem(city, new Vector2(Screen.width / 2, Screen.height / 2), 65);
            TaskSignalReceiver.OnScroogeHired();
            UICityDialog cityDialog = DialogController.GetDialogByType<UICityDialog>();
            if (cityDialog != null)
            {
                cityDialog.setInfoCity();
            }
        }
        else Deactivate();

    }

    /// <summary>
    /// Timed version of buyImmortalTres: the same order of steps without the availability check or
    /// the permanent flag.
    /// </summary>
    void buyTres()
    {
        
        SetCustomArrow(false);

        if (Core.addGold(-Convert.ToInt32(mCoinsValue), StatType.CityShopkeeper) == true)
        {
            

            city.treasurer = Core.getTime();
            city.sellAllResInCity();
            Deactivate();

            city.saveStationState();
            CollectionController.TryGetItem(city, new Vector2(Screen.width / 2, Screen.height / 2), 65);
            TaskSignalReceiver.OnScroogeHired();
            UICityDialog cityDialog = DialogController.GetDialogByType<UICityDialog>();
            if (cityDialog != null)
            {
                cityDialog.setInfoCity();
            }
        }
        else Deactivate();
    }

    public override void OnOkBtnClicked()
    {
        SoundManagerController.PlaySound(SoundType.onClick);
        Deactivate();
    }

    /// <summary>
    /// When the hireScrooge task exists and its get-it-done flag is set, shows the arrow at (328,
    /// 227) and clears the flag, so the arrow appears once per such click.
    /// </summary>
    public override void Activate()
    {
        base.Activate();
        if (TaskController.CheckTaskName("hireScrooge"))
        {
            Task task = TaskController.GetTask("hireScrooge");
            if (task != null && task.isGetItDoneClicked)
            {
                SetCustomArrowParameters(new Vector2(328, 227), string.Empty, string.Empty, 180);
                SetCustomArrow(true);
                task.isGetItDoneClicked = false;
            };
        }
    }

    #endregion
}
