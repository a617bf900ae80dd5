/*
 * Shows a dialog for an unfinished bridge, with a countdown and a button that pays to finish it at
 * once. setParam takes the bridge button and looks up its shop entry to pick the worker picture,
 * the text key and whether the price is in gold or silver, then sets the price. Start then loads
 * the picture, so setParam must come first. Update rewrites the timer each frame while the bridge
 * is building and closes the dialog once it is not. onForceButton charges the player and calls
 * ForceBridgeBuilding.
 */
using UnityEngine;
using System.Collections;
using System;

//класс выводит окно, позволяющее форсировать строительство моста
public class UIForceBuildBridgeDialog : UIDialog {

    private UITexture ObjectPic;
    /// <summary>
    /// имя рабочего
    /// </summary>
    private string ObjectPicName;
    private string Text_1;
    private string mObjectName;
    //цена ускорения
    private int coinsPermomentValue;
    private bool isGoldPermoment;

    /// <summary>
    /// The bridge supplies the timing state that Update reads and is the target of the forced
    /// completion.
    /// </summary>
    private BridgeBuildButton bridge;
    //надпись с таймером
    private UITextInstance timeLabel;

    private bool isCountingTime;
    int dlgWidth = 720;
    int dlgHeight = 395;

    void Start() {
        LoadTextures();
        width = dlgWidth; height = dlgHeight;
        typeDialog = 22;
        LoadResources();
        BasicStart();
        title = _("noncomleteBridgeBuildingTitle");
        Construct();
    }


    /// <summary>
    /// The price comes from the bridge's mapId: zero gives 1, and any other value is doubled, so
    /// mapId 3 costs 6.
    /// </summary>
    void getCostTime() {
        int durationTime = bridge.mapId;
        if (durationTime == 0)
            coinsPermomentValue = 1;
        else coinsPermomentValue = durationTime * 2;
    }

    public void setParam(BridgeBuildButton _bridge) {
        bridge = _bridge;
        ArrayList bridges = (ArrayList)Core.shopInfo["bridges"];
        // Bridge ids count from 1, so id 1 reads the first entry of the shop's bridges list.
        Hashtable bridgeItem = (Hashtable)bridges[bridge.id - 1];
        string bridgeName = (string)bridgeItem["res"];
        ObjectPicName = (string)bridgeItem["worker"];

        int silver = System.Convert.ToInt32(bridgeItem["workerVotes"]);
        // A nonzero workerVotes entry makes the price gold. Zero, or a missing entry that
        // Convert.ToInt32 turns into 0, makes it silver.
        isGoldPermoment = silver != 0;
        Text_1 = _("noncomleteBridgeBuilding_" + bridgeName);
        getCostTime();
    }

    void LoadResources() {
        ObjectPic = UILoadTexture(ObjectPicName + "-on");
    }
    public override void DialogPreInit(int wnd){
        // Centres the frame on a 1024-wide layout: (1024 - 720) / 2 = 152, then shifted by left.
        TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight - 4 );
        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);
    }

    public override void Update() {
        base.Update();
        if(bridge.buildInProcess){
            // Times are in milliseconds: remaining time is the build length minus the elapsed
            // time, truncated to whole seconds. Example: a 600000 ms build started 125000 ms ago
            // shows 475 seconds.
            double dTime = bridge.TIME_BRIDGE_BUILD - (Core.getTime() - bridge.startTime);
            int time = (int)(dTime / 1000);
            GUILabel(timeLabel, Functions.TimeToShortString(time));
        }else{
            // Closes as soon as the bridge stops reporting a build in progress.
            Deactivate();
        }
    }

    public override void DialogInit(int wnd){

        #region styles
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
        #endregion



        Rect textRect = new Rect(190, 100  , dlgWidth - 220, 100);
        GUILabel(textRect, Text_1, labelDialogTextStyle);
        DrawWindowCenter(backWnd, new Rect(180, 60  , dlgWidth - 200, 220), 8, 8, 8, 8, new Rect(8, 8, 16, 16), false);
        DrawWindowBorder(backWnd, new Rect(180, 60  , dlgWidth - 200, 220), 8, 8, 8, 8);

        DrawWindowCenter(backWnd, new Rect(180, dlgHeight - 105, dlgWidth - 200, 90), 8, 8, 8, 8, new Rect(8, 8, 16, 16), false);
        DrawWindowBorder(backWnd, new Rect(180, dlgHeight - 105 , dlgWidth - 200, 90), 8, 8, 8, 8);

        GUIDrawTexture(new Rect(30, 60  , ObjectPic.width * 1.3f, ObjectPic.height * 1.3f), ObjectPic, -1);
        // 600 seconds is only the first text. Update overwrites it with the real remaining time
        // while the build runs.
        string timerLabel = Functions.TimeToShortString(600);
        timeLabel = GUILabel(new Rect(180, dlgHeight - 105 + 40 , dlgWidth - 200, 30), timerLabel, highlightTextStyle);
        string beforeCompletionString = _("beforeCompletion");
        GUILabel(new Rect(180, dlgHeight - 105  , dlgWidth - 200, 30), beforeCompletionString, cardTextStyle);
        Rect LeftButtonTextRect = new Rect(265, dlgHeight - 177, 280, 50);
        UIZoomButton rightButton = (UIZoomButton)GUIButton(new Rect(290, dlgHeight - 175, 300, 50), btnGold1, onForceButton);
        GUILabel(new Rect(280, dlgHeight - 175, 280, 50), _("helpKaty"), rightButtonTextStyle);
        rightButton.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);

        // The shown price is scaled by Core.deflatio and truncated; for example, 6 with a factor
        // of 1.5 shows 9.
        GUILabel(LeftButtonTextRect, ((int)(coinsPermomentValue * Core.deflatio)).ToString(), leftButtonTextStyle);
        if (isGoldPermoment){
            GUIDrawTexture(new Rect(545, dlgHeight - 173, coinsGold.width, coinsGold.height), coinsGold);
        }
        else{
            GUIDrawTexture(new Rect(545, dlgHeight - 173, coinsSilver.width, coinsSilver.height), coinsSilver);
        }
    }
    void onForceButton() {
        SoundManagerController.PlaySound((SoundType.onClick));
        // The currency follows isGoldPermoment. In both branches money is deducted only when the
        // balance covers the price; otherwise the shortfall goes to
        // DialogController.ShowUpsDialog, so a price of 6 with 4 on hand passes 2.
        if (isGoldPermoment){
            if (Core.getGold() >= coinsPermomentValue) {
                Core.addGold(- coinsPermomentValue, 2404);
                DoForce();
                Deactivate();
            } else {
                DialogController.ShowUpsDialog(true, coinsPermomentValue - Core.getGold());
            }
        }
        else{
            if (Core.getMoney() >= coinsPermomentValue) {
                Core.addMoney(- coinsPermomentValue, 2404);
                DoForce();
                Deactivate();
            } else {
                DialogController.ShowUpsDialog(false, coinsPermomentValue - Core.getMoney());
            }
        }

    }
	
    void DoForce() {
        this.bridge.ForceBridgeBuilding();
    }
    public override void Activate(){
        ArrowController.ShowArrowOnRes(false);
        onActivated();
    }
    public override void Deactivate() {
        onDeactivated();
    }
}
