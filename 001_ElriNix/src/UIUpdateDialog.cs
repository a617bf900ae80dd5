/*
 * Shows a "new version available" message beside a girl picture. OK closes it and sends the player
 * to the Android market. Its size and the offsets of every drawn element are derived in Start from
 * the girl texture scaled by 0.9.
 */
using UnityEngine;

public class UIUpdateDialog : UIDialog
{
    public UIUpdateDialog()
    {
    }

    private void Start()
    {
        base.LoadTextures();
        base.typeDialog = 35;
        this.Girl = Core.loadTexture("GUI/girl/deta4ca02");
        base.title = DialogBase.@_("newVersionAvailableTitle");
        this.UpsText = DialogBase.@_("newVersionAvailableMsg");
        // For a 300 × 400 girl the width is 450 + 270 = 720 and the height is 294 + 360 / 3 = 414.
        // The offsets below become 270 / 6 = 45 and 360 / 6 = 60, each truncated to int.
        base.width = this.dlgWidth + (int)((float)this.Girl.width * 0.9f);
        base.height = this.dlgHeight + (int)((float)this.Girl.height * 0.9f / 3f);
        this.offsetY = (int)((float)this.Girl.height * 0.9f) / 6;
        this.offsetX = (int)((float)this.Girl.width * 0.9f) / 6;
        base.BasicStart();
        this.posFonY = (float)this.Girl.height * 0.9f / 3f - 12f;
        this.GirlRect = new UnityEngine.Rect((float)(this.offsetX + 30), (float)(this.offsetY - 6), (float)this.Girl.width * 0.9f, (float)this.Girl.height * 0.9f);
        base.Construct();
    }

    public override void DialogPreInit(int wnd)
    {
        // Uses dlgWidth, not the enlarged base.width, for centring, and moves down by offsetY so
        // the picture can sit above the panel's top.
        base.TopDialogRealrect = new UnityEngine.Rect((float)((1024 - this.dlgWidth) / 2) - (float)base.left, (float)(this.offsetY + 2), (float)(this.dlgWidth - 2), (float)(this.dlgHeight + 8));
        base.DrawWindowCenter(base.TopDialogRealrect);
        base.DrawWindowBorder(base.TopDialogRealrect);
    }

    public override void DialogInit(int wnd)
    {
        base.GUIDrawTexture(this.GirlRect, this.Girl, -1);
        // The text panel sits at (270, 60) shifted by the offsets; the label inside is inset by 4
        // so it stays within the 245-wide frame.
        base.DrawWindowCenter(UIDialog.backWnd, new UnityEngine.Rect((float)(270 + this.offsetX), (float)(60 + this.offsetY), 245f, 180f), 8f, 8f, 8f, 8f, new UnityEngine.Rect(8f, 8f, 16f, 16f), false);
        base.DrawWindowBorder(UIDialog.backWnd, new UnityEngine.Rect((float)(270 + this.offsetX), (float)(60 + this.offsetY), 245f, 180f), 8f, 8f, 8f, 8f);
        base.GUILabel(new UnityEngine.Rect((float)(270 + this.offsetX + 4), (float)(60 + this.offsetY), 237f, 180f), this.UpsText);
    }

    public override void Activate()
    {
        base.onActivated();
    }

    public override void Deactivate()
    {
        this.onDeactivated();
    }

    public override void OnOkBtnClicked()
    {
        // Deactivates before redirecting, so the dialog is closed whatever the redirect does.
        this.Deactivate();
        MainSocialController.RedirectToAndroidMarket();
    }

    private string UpsText;

    private Texture Girl;

    private Vector2 GirlCoord;

    private UnityEngine.Rect GirlRect;

    private int offsetX;

    private int offsetY;

    private UnityEngine.Rect btnRect;

    private int dlgWidth = 450;

    private int dlgHeight = 294;
}
