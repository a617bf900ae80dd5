/*
 * Shows a troll-feeding dialog for one railway obstacle. It has a silver option whose price scales
 * with player level and a fixed 3-gold option. setParam must supply the railway name and load the
 * troll texture before the dialog draws or a button is pressed. A paid feed charges the player,
 * stores the current time in seconds as the troll's start time on both the server record and the
 * TrollScript, closes the dialog and raises the troll-fed task signal. A player who can't pay gets
 * the shortage dialog with the missing amount.
 */
using System.Collections;
using UnityEngine;

public class UITrollDialog : UIDialog
{
    public UITrollDialog()
    {
    }

    /// <summary>
    /// The price is level squared times 40, passed through Functions.Round with 100. It is halved
    /// once more for levels 10 and below, halved again for everyone, and floored at 100. For level
    /// 3 the product is 360; halving twice leaves about a quarter of the rounded value, which is
    /// below 100, so the result is 100. Casts through float truncate.
    /// </summary>
    public int getCostSilver()
    {
        int level = Core.getLevel();
        int num = Functions.Round((double)(level * level * 40), 100);
        if (Core.getLevel() <= 10)
        {
            num = (int)((float)num * 0.5f);
        }
        num = (int)((float)num / 2f);
        int result;
        if (num < 100)
        {
            result = 100;
        }
        else
        {
            result = num;
        }
        return result;
    }

    public int getCostGold()
    {
        return 3;
    }

    /// <summary>
    /// Uses the price cached in Start, so the label matches the amount onSilverButton charges.
    /// </summary>
    public string getSilverCostLabel()
    {
        return this.costSilver.ToString();
    }

    public string getGoldCostLabel()
    {
        return this.getCostGold().ToString();
    }

    private void Start()
    {
        base.LoadTextures();
        base.width = this.dlgWidth;
        base.height = this.dlgHeight;
        base.typeDialog = 22;
        base.BasicStart();
        base.title = DialogBase.@_("Troll");
        // Cached once per dialog, so a level change while the dialog is open does not change the
        // price.
        this.costSilver = this.getCostSilver();
        base.Construct();
    }

    public void setParam(Hashtable obstData)
    {
        // Hashtable returns null for a missing key, so obstData without "railway" throws here.
        this.railwayName = obstData["railway"].ToString();

        this.TrollTexture = Core.loadTexture("GUI/Troll/Troll");
    }

    public override void DialogPreInit(int wnd)
    {
        // Centres on a 1024-wide layout: (1024 - 720) / 2 = 152, minus base.left.
        base.TopDialogRealrect = new UnityEngine.Rect((float)((1024 - this.dlgWidth) / 2) - (float)base.left, 10f, (float)(this.dlgWidth - 2), (float)(this.dlgHeight - 4));
        base.DrawWindowCenter(base.TopDialogRealrect);
        base.DrawWindowBorder(base.TopDialogRealrect);
    }

    public override void DialogInit(int wnd)
    {
        UITextStyle myTextStyle = new UITextStyle(UIDialog.buttonStyle)
        {
            alignment = TextAnchor.MiddleCenter
        };
        // Two 260-wide panels sit at x = 170 (silver) and x = 440 (gold), each with its button,
        // price label and coin icon.
        UnityEngine.Rect absoluteRect = new UnityEngine.Rect(170f, 60f, 260f, 250f);
        base.DrawWindowCenter(UIDialog.backWnd, absoluteRect, 8f, 8f, 8f, 8f, new UnityEngine.Rect(8f, 8f, 16f, 16f), false);
        base.DrawWindowBorder(UIDialog.backWnd, absoluteRect, 8f, 8f, 8f, 8f);
        UnityEngine.Rect absoluteRect2 = new UnityEngine.Rect(440f, 60f, 260f, 250f);
        base.DrawWindowCenter(UIDialog.backWnd, absoluteRect2, 8f, 8f, 8f, 8f, new UnityEngine.Rect(8f, 8f, 16f, 16f), false);
        base.DrawWindowBorder(UIDialog.backWnd, absoluteRect2, 8f, 8f, 8f, 8f);
        // TrollTexture comes from setParam; the troll is drawn at 1/1.2 of its size.
        base.GUIDrawTexture(new UnityEngine.Rect(-10f, 108f, (float)this.TrollTexture.width / 1.2f, (float)this.TrollTexture.height / 1.2f), this.TrollTexture, -1);
        UIZoomButton button = (UIZoomButton)base.GUIButton(new UnityEngine.Rect(190f, 245f, 230f, 55f), UIDialog.btnSilver1, new UIDialog.ButtonHandler(this.onSilverButton));
        base.GUILabel(new UnityEngine.Rect(230f, 245f, 160f, 50f), DialogBase.@_("TrollFeed") + " " + this.getSilverCostLabel(), myTextStyle);
        button.animationTargetScale = new UnityEngine.Vector3(1.1f, 1.1f, 1.1f);
        base.GUIDrawTexture(new UnityEngine.Rect(380f, 247f, (float)UIDialog.coinsSilver.width, (float)UIDialog.coinsSilver.height), UIDialog.coinsSilver);
        base.GUILabel(new UnityEngine.Rect(170f, 140f, 260f, 50f), DialogBase.@_("TrollExplanation"), UIDialog.labelStyle);
        UIZoomButton button2 = (UIZoomButton)base.GUIButton(new UnityEngine.Rect(460f, 245f, 230f, 55f), UIDialog.btnGold1, new UIDialog.ButtonHandler(this.onGoldButton));
        base.GUILabel(new UnityEngine.Rect(490f, 245f, 160f, 50f), DialogBase.@_("TrollFeed") + "   " + this.getGoldCostLabel(), myTextStyle);
        button2.animationTargetScale = new UnityEngine.Vector3(1.1f, 1.1f, 1.1f);
        base.GUIDrawTexture(new UnityEngine.Rect(640f, 247f, (float)UIDialog.coinsGold.width, (float)UIDialog.coinsGold.height), UIDialog.coinsGold);
        UITextStyle myTextStyle2 = new UITextStyle(UIDialog.titleStyle)
        {
            alignment = TextAnchor.MiddleCenter
        };
        base.GUILabel(new UnityEngine.Rect(440f, 100f, 260f, 125f), DialogBase.@_("TrollExplanationGold"), UIDialog.labelStyle);
    }

    /// <summary>
    /// Mode 1 marks a silver feed; the same mode goes to the server and to the TrollScript. The
    /// railway is found by the name from setParam, and its obstacle must carry both Obstacle and
    /// TrollScript.
    /// </summary>
    private void onSilverButton()
    {
        SoundManagerController.PlaySound(SoundType.onClick);
        if (Core.getMoney() >= this.costSilver)
        {
            Core.addMoney(-this.costSilver, 2801);
            // Core.getTime divided by 1000 and truncated to an int.
            this.startTime = (int)(Core.getTime() / 1000.0);
            GameObject gameObject_railway = GameObject.Find(this.railwayName);
            RailWay component = gameObject_railway.GetComponent<RailWay>();
            GameObject obstacle = component.obstacle;
            Obstacle component2 = obstacle.GetComponent<Obstacle>();
            DataServerCS.ChangeTrollStartTime(component2.getObstData(), this.startTime, 1);
            TrollScript component3 = obstacle.GetComponent<TrollScript>();
            component3.SetStartTime(this.startTime, 1);
            this.Deactivate();
            TaskSignalReceiver.OnTrollFeeded();
        }
        else
        {
            // Passes the shortfall, e.g. price 400 with 150 silver gives 250.
            DialogController.ShowUpsDialog(false, (double)(this.costSilver - Core.getMoney()));
        }
    }

    /// <summary>
    /// Gold version of onSilverButton, using mode 2 and a fixed price of 3.
    /// </summary>
    private void onGoldButton()
    {
        SoundManagerController.PlaySound(SoundType.onClick);
        if (Core.getGold() >= this.getCostGold())
        {
            Core.addGold(-this.getCostGold(), 2800);
            this.startTime = (int)(Core.getTime() / 1000.0);
            GameObject gameObject_railway = GameObject.Find(this.railwayName);
            RailWay component = gameObject_railway.GetComponent<RailWay>();
            GameObject obstacle = component.obstacle;
            Obstacle component2 = obstacle.GetComponent<Obstacle>();
            DataServerCS.ChangeTrollStartTime(component2.getObstData(), this.startTime, 2);
            TrollScript component3 = obstacle.GetComponent<TrollScript>();
            component3.SetStartTime(this.startTime, 2);
            this.Deactivate();
            TaskSignalReceiver.OnTrollFeeded();
        }
        else
        {
            DialogController.ShowUpsDialog(true, (double)(this.getCostGold() - Core.getGold()));
        }
    }

    public override void OnNoBtnClicked()
    {
        base.OnNoBtnClicked();
    }

    public override void Activate()
    {
        ArrowController.ShowArrowOnRes(false);
        base.onActivated();
    }

    public override void Deactivate()
    {
        this.onDeactivated();
    }

    private string mObjectName;

    private string railwayName;

    private int startTime;

    private int costSilver;

    private Obstacle obstacle;

    private Texture TrollTexture;

    private Texture SherifTexture;

    private Texture BanditTexture;

    private int dlgWidth = 720;

    private int dlgHeight = 340;
}
