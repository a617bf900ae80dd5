/*
 * Shows a paid dialog that clears an obstacle from a named railway. setParam supplies the railway
 * name and loads the picture, and Start fixes the silver price from the player level. DialogInit
 * draws the picture, the explanation and a pay button, and onSilverButton charges the player and
 * calls RemoveChanges on the railway's Obstacle. setParam has to run before DialogInit, which
 * reads the texture it loads.
 */
using UnityEngine;
using System.Collections;

public class UIFallenTreeDialog:UIDialog {
    private string         mObjectName;
    private string         railwayName;
    private int            startTime;
    private int            costSilver;
    private Obstacle       obstacle;
    private Texture BanditTexture;

    /// <summary>
    /// The price grows with the square of the level. For level 5 the product is 5*5*40 = 1000; if
    /// Functions.Round leaves it at 1000, halving twice gives 250, and any result below 100 is
    /// raised to 100. Above level 10 only the second halving applies.
    /// </summary>
    public int getCostSilver() {
        int level = Core.getLevel();
        int baseCost = Functions.Round(level * level * 40, 100);

        // if level <= 10 remove cost = 50% and then 50% again for all levels
        if (Core.getLevel() <= 10)
            baseCost = (int)(baseCost * 0.5f);

        baseCost = (int)(baseCost / 2f);

        if (baseCost < 100)
            baseCost = 100;

        return baseCost;
    }

    public string getSilverCostLabel() {
        return costSilver.ToString();
    }

    int dlgWidth = 490;
    int dlgHeight = 370;

    void Start() {
        LoadTextures();
        width = dlgWidth; height = dlgHeight;
        typeDialog = 22;
        BasicStart();
        title = _("Logger");
        // The price is computed once here, so the label and the charge stay the same for the
        // dialog's life even if the level changes meanwhile.
        costSilver = getCostSilver();
        Construct();
    }
    public void setParam(Hashtable obstData){
        // obstData must hold a "railway" entry. Its text is later passed to GameObject.Find, so it
        // has to match the railway object's name.
        railwayName = obstData["railway"].ToString();
        BanditTexture = Core.loadTexture("GUI/FallenTree/Logger");
    }

    public override void DialogPreInit(int wnd)
    {
        // Centres the frame on a 1024-wide layout: (1024 - 490) / 2 = 267, then shifted by left.
        TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight - 4 );
        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);
    }
    public override void DialogInit(int wnd)
    {
        UITextStyle leftButtonTextStyle = new UITextStyle(buttonStyle);
        leftButtonTextStyle.alignment = TextAnchor.MiddleRight;
        UITextStyle labelDialogTextStyle = new UITextStyle(labelStyle);
        labelDialogTextStyle.alignment = TextAnchor.MiddleCenter;
        UITextStyle highlightTextStyle = new UITextStyle(titleStyle);		//title
        highlightTextStyle.color = highlightColor;
        highlightTextStyle.alignment = TextAnchor.MiddleCenter;
        UITextStyle rightButtonTextStyle = new UITextStyle(buttonStyle);
        rightButtonTextStyle.alignment = TextAnchor.MiddleCenter;
        UITextStyle cardTextStyle = new UITextStyle(labelStyle);
        cardTextStyle.alignment = TextAnchor.MiddleLeft;
        UITextStyle placeTextStyle = new UITextStyle(labelStyle);
        placeTextStyle.alignment = TextAnchor.UpperLeft;
        UITextStyle cityTextStyle = new UITextStyle(labelStyle);
        cityTextStyle.alignment = TextAnchor.UpperCenter;
        UITextStyle nameArtTextStyle = new UITextStyle(labelStyle);
        nameArtTextStyle.alignment = TextAnchor.UpperRight;

        Rect textRect = new Rect(160, 60  , dlgWidth - 190, 280);
        DrawWindowCenter(backWnd, textRect, 8, 8, 8, 8, new Rect(8, 8, 16, 16), false);
        DrawWindowBorder(backWnd, textRect, 8, 8, 8, 8);
        GUIDrawTexture(new Rect(40, 60  , BanditTexture.width, BanditTexture.height),BanditTexture, -1);
        UIZoomButton SilverButton = (UIZoomButton)GUIButton(new Rect(200, 265, 230, 55), btnSilver1, onSilverButton);
        GUILabel(new Rect(240, 265, 140, 50), _("Pay") + " " + getSilverCostLabel(), rightButtonTextStyle);
        SilverButton.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);

        GUIDrawTexture(new Rect(380, 267, coinsSilver.width, coinsSilver.height), coinsSilver);

        GUILabel(new Rect(160, 140  , dlgWidth - 195, 50), _("FallenTreeExplantaion"), labelStyle);

    }
    void onSilverButton() {
        SoundManagerController.PlaySound((SoundType.onClick));
        // Money is taken only when the balance covers the full price. Otherwise the shortfall goes
        // to DialogController.ShowUpsDialog; for example, a price of 250 with 180 on hand passes
        // 70.
        if (Core.getMoney() >= costSilver){
            Core.addMoney(- costSilver, 2801);
            Deactivate();
            // The obstacle is reached through the railway object: its RailWay component holds the
            // obstacle GameObject, whose Obstacle component removes the changes for this railway.
            GameObject rw = GameObject.Find(railwayName);
            RailWay CRailWay = rw.GetComponent<RailWay>();
            GameObject obs = CRailWay.obstacle;
            Obstacle obstcl = obs.GetComponent<Obstacle>();
            obstcl.RemoveChanges(railwayName, false);
        }else{
            DialogController.ShowUpsDialog(false, costSilver - Core.getMoney());
        }
    }
    public override void OnNoBtnClicked(){
        base.OnNoBtnClicked();
    }
    public override void Activate(){
        ArrowController.ShowArrowOnRes(false);
        onActivated();
    }
    public override void Deactivate() {
        onDeactivated();
    }
}
