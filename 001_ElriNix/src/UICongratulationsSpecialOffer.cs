/*
 * Shows a congratulations dialog and grants the special offer's rewards as soon as it starts.
 * GivePrize runs once, right after Construct in Start: it adds gold and silver from the game
 * constants, buys five trains of id 4, raises the low building levels of every city, and unlocks
 * rail type 2. DialogInit then draws four reward cells to match these rewards. When
 * canShowSocialButtons is true, it also draws share buttons and the window grows 100 taller. Each
 * share handler plays a press sound, then connects the account if it is not logged in, or posts
 * the starter-kit message if it is.
 */
using System;
using UnityEngine;
using System.Collections;

public class UICongratulationsSpecialOffer : UIDialog
{
    /// <summary>
    /// Worked out on every read, so the height follows canShowSocialButtons at the moment it is
    /// read.
    /// </summary>
    private int dlgHeight { get { return canShowSocialButtons ? 450 : 350; } }
    private int dlgWidth = 703;

    /// <summary>
    /// The four reward cells are 115 pixels apart on the same row.
    /// </summary>
    private Vector2 pos1 = new Vector2(213, 210);
    private Vector2 pos2 = new Vector2(328, 210);
    private Vector2 pos3 = new Vector2(443, 210);
    private Vector2 pos4 = new Vector2(558, 210);

    private void Start()
    {
        LoadTextures();

        height = dlgHeight;
        width = dlgWidth;

        typeDialog = DialogTypes.STARTER_KIT_WINDOW;

        BasicStart();

        title = _("congratulations");

        Construct();

        GivePrize();
    }

    private void GivePrize()
    {
        int moneyCount = (int)Core.getConstant("SpecialOfferSilver");
        int goldCount = (int)Core.getConstant("SpecialOfferGold");

        Core.addGold(goldCount, StatType.SpecialOffer);
        Core.addMoney(moneyCount, StatType.SpecialOffer);

        int trainId = 4;
        // Each pass builds its own callback list of train id and broken time, signals the task
        // system, sends the purchase and refreshes the train count, so five trains are bought in
        // all.
        for (int i = 0; i < 5; ++i)
        {
            ArrayList buyCallback = new ArrayList();
            buyCallback.Add(trainId);
            buyCallback.Add(Train.getBrokenTime(trainId));

            TaskSignalReceiver.OnTrainBought(trainId);

            DataServerCS.buyTrain(buyCallback);
            MenuPanel.Instance.updateTrainCount();
        }

        foreach (Station st in AllStationsInfo.citys)
        {
            // A building level of 0 or 1 goes up by one, and a level of 2 or more stays as it is.
            // After the changes, animation, icons and saved state are refreshed.
            if (st.storeLevel < 2)
            {
                st.storeLevel++;
            }
            if (st.townhallLevel < 2)
            {
                st.townhallLevel++;
            }
            if (st.academyLevel < 2)
            {
                st.academyLevel++;
            }
            if (st.shopLevel < 2)
            {
                st.shopLevel++;
            }
            st.updateAnim();
            st.updateIcons();
            st.saveStationState();
        }

        int railId = 2;
        // The rail type is unlocked, the unlock state is checked again, the rail is selected and
        // visible rails are redrawn before tasks are told about the unlock.
        MenuPanel.Instance.unlockRailType(railId);
        MenuPanel.Instance.checkUnlockedRails();
        MenuPanel.Instance.SelectRail(railId);
        UpdateRailRoad.updateVisibleAllRailRoad();

        TaskSignalReceiver.OnRailsUnlocked(railId);
    }

    public override void DialogPreInit(int wnd)
    {
        TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight - 4);
        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);
    }

    public override void DialogInit(int wnd)
    {
        DrawWindowCenter(backWnd, new Rect(180, 60, 500, 260), 8, 8, 8, 8, new Rect(8, 8, 16, 16));
        DrawWindowBorder(backWnd, new Rect(180, 60, 500, 260), 8, 8, 8, 8);
        GUILabel(new Rect(248, 120, 380, 30), _("StartKitCongrExpl"), labelStyle);

        UITexture emptyCell = UILoadTexture("emptyPanel");

        GUIDrawTexture(new Rect(pos1.x, pos1.y, emptyCell.width / 2, emptyCell.height / 2), emptyCell);
        GUIDrawTexture(new Rect(getMoneyPos(pos1).x, getMoneyPos(pos1).y, coinsSilver.width, coinsSilver.height), coinsSilver);
        // The silver amount is read from the same constant that GivePrize used and formatted with
        // SplitNumber.
        Label3D(new Rect(getlblPos(pos1).x, getlblPos(pos1).y, 100, 50), Functions.SplitNumber((long)(int)Core.getConstant("SpecialOfferSilver")), shadowColor);

        GUIDrawTexture(new Rect(pos2.x, pos2.y, emptyCell.width / 2, emptyCell.height / 2), emptyCell);
        UITexture trainTexture = UILoadTexture("GUI/trains/parr4");
        GUIDrawTexture(new Rect(getTrainPos(pos2).x, getTrainPos(pos2).y, trainTexture.width / 1.9f, trainTexture.height / 1.9f), trainTexture);
        Label3D(new Rect(getlblPos(pos2).x, getlblPos(pos2).y, 100, 50), "x5", shadowColor);

        GUIDrawTexture(new Rect(pos3.x, pos3.y, emptyCell.width / 2, emptyCell.height / 2), emptyCell);
        GUIDrawTexture(new Rect(getMoneyPos(pos3).x, getMoneyPos(pos3).y, coinsGold.width, coinsGold.height), coinsGold);
        // The gold shown is scaled by Core.deflatio and rounded to the nearest ten; for example,
        // 37 becomes 3.7, then 4, then 40. Math.Round rounds halves to even, so 25 shows as 20.
        Label3D(new Rect(getlblPos(pos3).x, getlblPos(pos3).y, 100, 50), Math.Round(((int)Core.getConstant("SpecialOfferGold") * Core.deflatio) / 10) * 10 + "", shadowColor);

        GUIDrawTexture(new Rect(pos4.x, pos4.y, emptyCell.width / 2, emptyCell.height / 2), emptyCell);
        UITexture cityTexture = UILoadTexture("GUI/task/townhall_upgrade");
        GUIDrawTexture(new Rect(getCityPos(pos4).x, getCityPos(pos4).y, cityTexture.width / 1.1f, cityTexture.height / 1.1f), cityTexture);
        Label3D(new Rect(getlblPos(pos4).x, getlblPos(pos4).y, 100, 50), _("Upgrade"), shadowColor);

        UITexture girl = UILoadTexture("deta4ca00");
        // Moves the girl down 100 pixels when the window is 100 taller for the social block.
        int girlPosY = canShowSocialButtons ? 191 : 91;
        GUIDrawTexture(new Rect(35, girlPosY, girl.width / 1.2f, girl.height / 1.2f), girl);

        int facebookBonus = 5000;

        if (canShowSocialButtons)
        {

            DrawWindowCenter(backWnd, new Rect(180, 330, 500, 100), 8, 8, 8, 8, new Rect(8, 8, 16, 16));
            DrawWindowBorder(backWnd, new Rect(180, 330, 500, 100), 8, 8, 8, 8);

            if (!MainSocialController.ShouldUseVkontakte())
            {
                AddFBButton(new Vector2(200, 380), facebookBonus, 0, 0);
                AddTWButton(new Vector2(440, 380), facebookBonus, 0, 0);
            }
            else
            {
                // With the three-button layout, the buttons are raised 20 pixels when the bonus is
                // positive.
                AddFBButton(new Vector2(220, 380 - (facebookBonus > 0 ? 20 : 0)), facebookBonus, 0, 0, true, facebookBonus > 0);
                AddTWButton(new Vector2(385, 380 - (facebookBonus > 0 ? 20 : 0)), facebookBonus, 0, 0, true, facebookBonus > 0);
                AddVKButton(new Vector2(550, 380 - (facebookBonus > 0 ? 20 : 0)), facebookBonus, 0, 0, true, facebookBonus > 0);
            }
        }
    }

    protected override void OnShareFacebook()
    {
        SoundManagerController.PlaySound(SoundType.onPress);
        // A user who is not logged in is sent to connect with a sharing bonus code instead of
        // posting.
        if (!IsLoggedOnFacebook())
        {
            ConnectFacebook(MainSocialController.GetBonusCodeForSharing());
        }
        else
        {
            ShareFacebook(_Social("BuyStarterKitFacebook"), _Social("gameName"),
                _Social("fbLink"), string.Empty, _Social("fbIconLink"), false, _Social("Hurray"), SocialPostTypes.BUY_STARTER_KIT);
        }
    }

    protected override void OnShareTwitter()
    {
        SoundManagerController.PlaySound(SoundType.onPress);
        if (!IsLoggedOnTwitter())
        {
            ConnectTwitter(MainSocialController.GetBonusCodeForSharing());
        }
        else
        {
            ShareTwitter(string.Format(_Social("BuyStarterKitTwitter")), SocialPostTypes.BUY_STARTER_KIT);
        }
    }

    protected override void OnShareVkontakte()
    {
        SoundManagerController.PlaySound(SoundType.onPress);
        if (!IsLoggedOnVkontakte())
        {
            ConnectVkontakte(MainSocialController.GetBonusCodeForSharing());
        }
        else
        {
            ShareVkontakte(_Social("BuyStarterKitFacebook"), _Social("gameName"), _Social("fbLink"), string.Empty,
                _Social("fbIconLink"), _Social("Hurray"), SocialPostTypes.BUY_STARTER_KIT);
        }
    }

    private Vector2 getMoneyPos(Vector2 pos)
    {
        return new Vector2(pos.x + 30, pos.y + 15);
    }
    private Vector2 getTrainPos(Vector2 pos)
    {
        return new Vector2(pos.x, pos.y + 5);
    }
    private Vector2 getCityPos(Vector2 pos)
    {
        return new Vector2(pos.x + 15, pos.y + 5);
    }
    private Vector2 getlblPos(Vector2 pos)
    {
        // Labels sit 50 pixels below the top of their cell and 2 pixels to its left.
        return new Vector2(pos.x - 2, pos.y + 50);
    }

    public override void Deactivate()
    {
        // Only the base hooks run on close; the rewards were already given in Start.
        onDeactivated();
    }
    public override void Activate()
    {
        onActivated();
    }
}
