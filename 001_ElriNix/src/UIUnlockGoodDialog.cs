/*
 * Offers to unlock a new good at a station for silver or gold. setParam supplies the resource ids,
 * station, currency flag and price, and Start then loads the product picture and lays out a framed
 * icon with the price below it. On OK, the good is opened on the station and the price is charged.
 * A fabric dialog now on top is refreshed, and the task and collection systems are notified.
 */
using System.Collections;
using UnityEngine;

public class UIUnlockGoodDialog : UIDialog
{
    public UIUnlockGoodDialog()
    {
    }

    private void Start()
    {
        // LoadResources runs before BasicStart and reads resId, so setParam must be called first.
        // It also reads base.width and base.height, which are set just above.
        base.LoadTextures();
        base.width = this.dlgWidth;
        base.height = this.dlgHeight;
        base.typeDialog = 22;
        this.LoadResources();
        base.title = DialogBase.@_("unlockGoodTitle");
        base.BasicStart();
        this.Text_1 = DialogBase.@_("wontBuildWorkshopForNewGoods");
        base.Construct();
    }

    /// <summary>
    /// Expects five entries in order: int, int, Station, bool, int. Unboxing a value of another
    /// type throws InvalidCastException.
    /// </summary>
    public void setParam(ArrayList param)
    {
        this.resLocalId = (int)param[0];
        this.resId = (int)param[1];
        this.fabric = (Station)param[2];
        this.isGold = (bool)param[3];
        this.mCoinsValue = (int)param[4];
        this.mObjectName = DialogBase.@_("goodTitle" + this.resId);
    }

    private void LoadResources()
    {
        this.ObjectBackPic = base.UILoadTexture("GUI/panels/resfon");
        this.PanelPic = base.UILoadTexture("GUI/panels/oo01o");
        // resId is 1-based: resId 1 picks entry 0 of RealImageNameOfResourse.
        string text = "GUI/product/" + AllStationsInfo.RealImageNameOfResourse[this.resId - 1];
        ESDebug.Log("texture_to_Load = " + text + "\n");
        this.ObjectPic = base.UILoadTexture("GUI/product/" + AllStationsInfo.RealImageNameOfResourse[this.resId - 1]);
        this.PanelPicCoords = default(Vector2);
        // For 513 × 360 this gives (161, 120).
        this.PanelPicCoords.x = (float)base.width / 3f - 10f;
        this.PanelPicCoords.y = (float)base.height / 3f;
    }

    public override void DialogPreInit(int wnd)
    {
        base.TopDialogRealrect = new UnityEngine.Rect((float)((1024 - this.dlgWidth) / 2) - (float)base.left, 10f, (float)(this.dlgWidth - 2), (float)(this.dlgHeight - 4));
        base.DrawWindowCenter(base.TopDialogRealrect);
        base.DrawWindowBorder(base.TopDialogRealrect);
    }

    public override void DialogInit(int wnd)
    {
        UnityEngine.Rect rect = new UnityEngine.Rect(50f, 20f, 450f, 100f);
        base.GUILabel(rect, this.Text_1);
        UnityEngine.Rect rect2 = new UnityEngine.Rect(0f, 65f, 550f, 100f);
        base.GUILabel(rect2, this.mObjectName);
        base.DrawWindowCenter(UIDialog.backWnd, new UnityEngine.Rect(this.PanelPicCoords.x + 3f, this.PanelPicCoords.y + 17f, 230f, 184.45001f), 8f, 8f, 8f, 8f, new UnityEngine.Rect(8f, 8f, 16f, 16f), false);
        base.DrawWindowBorder(UIDialog.backWnd, new UnityEngine.Rect(this.PanelPicCoords.x + 3f, this.PanelPicCoords.y + 17f, 230f, 184.45001f), 8f, 8f, 8f, 8f);
        // Layers the 115 × 115 backing, then a 1.1× frame shifted up-left by (5, 4), then the
        // product centred on the frame. For example, x = 161 + 55 + 63.25 - width / 2.
        base.GUIDrawTexture(new UnityEngine.Rect(this.PanelPicCoords.x + 60f, this.PanelPicCoords.y + 30f, (float)this.resfonWidth, (float)this.resfonHeight), this.ObjectBackPic);
        base.GUIDrawTexture(new UnityEngine.Rect(this.PanelPicCoords.x + 60f - 5f, this.PanelPicCoords.y + 30f - 4f, (float)this.resfonWidth * 1.1f, (float)this.resfonHeight * 1.1f), this.PanelPic);
        base.GUIDrawTexture(new UnityEngine.Rect(this.PanelPicCoords.x + 55f + (float)this.resfonWidth * 1.1f * 0.5f - (float)this.ObjectPic.width * 0.5f, this.PanelPicCoords.y + 26f + (float)this.resfonHeight * 1.1f * 0.5f - (float)this.ObjectPic.height * 0.5f, (float)this.ObjectPic.width, (float)this.ObjectPic.height), this.ObjectPic);
        // labelStyle is a shared static, so its alignment is set back to MiddleCenter after the
        // price label.
        UIDialog.labelStyle.alignment = TextAnchor.MiddleRight;
        UnityEngine.Rect rect3 = new UnityEngine.Rect(170f, 270f, 100f, 50f);
        if (this.isGold)
        {
            // The gold figure shown is mCoinsValue times Core.deflatio, truncated.
            base.GUILabel(rect3, ((int)((float)this.mCoinsValue * Core.deflatio)).ToString());
        }
        else
        {
            base.GUILabel(rect3, this.mCoinsValue.ToString());
        }
        UIDialog.labelStyle.alignment = TextAnchor.MiddleCenter;
        if (this.isGold)
        {
            base.GUIDrawTexture(new UnityEngine.Rect(280f, 275f, (float)UIDialog.coinsGold.width, (float)UIDialog.coinsGold.height), UIDialog.coinsGold);
        }
        else
        {
            base.GUIDrawTexture(new UnityEngine.Rect(280f, 275f, (float)UIDialog.coinsSilver.width, (float)UIDialog.coinsSilver.height), UIDialog.coinsSilver);
        }
    }

    /// <summary>
    /// The charge tag is 400 + resId, e.g. resId 3 gives 403.
    /// </summary>
    public override void OnOkBtnClicked()
    {
        this.fabric.openResourse(this.resLocalId);
        if (this.isGold)
        {
            Core.addGold((double)(-(double)this.mCoinsValue), 400 + this.resId);
        }
        else
        {
            Core.addMoney(-this.mCoinsValue, 400 + this.resId);
        }
        base.OnOkBtnClicked();
        // After base.OnOkBtnClicked the top dialog is the one underneath. It is refreshed only if
        // it has a component named UIFabricDialog or FabricDialog.
        DialogBase dialogBase = DialogController.TopDialog();
        if (dialogBase.GetComponent("UIFabricDialog") != null || dialogBase.GetComponent("FabricDialog") != null)
        {
            dialogBase.SendMessage("setInfoFabric");
        }
        TaskSignalReceiver.OnUnlockGoods(this.resId, this.fabric.getLevel(), this.fabric.idOnServer, this.fabric.getDetailedLevel());
        // The collection check is anchored at screen centre, e.g. (640, 360) on 1280 × 720.
        CollectionController.TryGetItem(this.fabric, new UnityEngine.Vector2((float)(Screen.width / 2), (float)(Screen.height / 2)), 40f);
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

    private UITexture PanelPic;

    private Vector2 PanelPicCoords;

    private UITexture ObjectBackPic;

    private UITexture ObjectPic;

    private string Text_1;

    private string mObjectName;

    private int mCoinsValue;

    private int resLocalId;

    private int resId;

    private Station fabric;

    private bool isGold;

    private int resfonWidth = 115;

    private int resfonHeight = 115;

    private int dlgWidth = 513;

    private int dlgHeight = 360;
}
