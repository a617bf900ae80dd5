/*
 * Shows a tutorial step message beside a girl picture. SetTask picks the text by task name, and
 * DialogInit turns it into a title and two info lines in a framed column. Only "addStation" and
 * "setTrain" set texts; any other name keeps the previous texts, which start empty.
 */
using UnityEngine;

public class UITutorialStepDialog : UIDialog
{
    public UITutorialStepDialog()
    {
    }

    private void Start()
    {
        base.LoadTextures();
        this.LoadResources();
        base.width = this.dlgWidth;
        base.height = this.dlgHeight;
        base.BasicStart();
        base.Construct();
    }

    private void LoadResources()
    {
        this.GirlDone = base.UILoadTexture("GUI/girl/deta4ca03");
    }

    public override void DialogPreInit(int wnd)
    {
        // Builds a local rect instead of setting TopDialogRealrect, but centres it on a 1024-wide
        // layout the same way.
        UnityEngine.Rect rect = new UnityEngine.Rect((1024 - this.dlgWidth) / 2 - base.left, 10f, this.dlgWidth - 2, this.dlgHeight - 4);
        base.DrawWindowCenter(rect);
        base.DrawWindowBorder(rect);
    }

    public override void DialogInit(int wnd)
    {
        // The column is 450 wide centred on x = 480, so its left edge is 480 - 225 = 255.
        int columnCenterX = 480;
        int columnWidth = 450;
        base.GUIDrawTexture(new UnityEngine.Rect(20f, 76f, this.GirlDone.width, this.GirlDone.height), this.GirlDone);
        int titleOffsetX = 0;
        // Texts are chosen on every DialogInit, so SetTask must be called before the dialog draws.
        if (this.taskName == "addStation")
        {
            // The "addStation" title moves 15 pixels left, and its second line is a single space.
            titleOffsetX -= 15;
            this.TitleText = DialogBase.@_("youDoingWell");
            this.InfoText = DialogBase.@_("nowConstractNewRailForFurnitureMall");
            this.InfoText2 = " ";
        }
        else if (this.taskName == "setTrain")
        {
            this.TitleText = DialogBase.@_("wellDone");
            this.InfoText = DialogBase.@_("fineDragTrain");
            this.InfoText2 = DialogBase.@_("itCouldStartTranspGoods");
        }
        base.GUILabel(new UnityEngine.Rect(columnCenterX - columnWidth / 2 + titleOffsetX, 82f, columnWidth, 50f), this.TitleText);
        base.DrawWindowCenter(UIDialog.backWnd, new UnityEngine.Rect(columnCenterX - columnWidth / 2, 140f, columnWidth * 1f, 115f), 8f, 8f, 8f, 8f, new UnityEngine.Rect(8f, 8f, 16f, 16f), false);
        base.DrawWindowBorder(UIDialog.backWnd, new UnityEngine.Rect(columnCenterX - columnWidth / 2, 140f, columnWidth * 1f, 115f), 8f, 8f, 8f, 8f);
        base.GUILabel(new UnityEngine.Rect(columnCenterX - columnWidth / 2, 140f, columnWidth, 120f), this.InfoText);
        base.GUILabel(new UnityEngine.Rect(columnCenterX - columnWidth / 2, 230f, columnWidth, 120f), this.InfoText2);
    }

    /// <summary>
    /// Only stores the name; no text changes until the next DialogInit.
    /// </summary>
    public void SetTask(string task)
    {
        this.taskName = task;
    }

    private void OnLongButtonClicked()
    {
        this.Deactivate();
    }

    public override void Activate()
    {
        base.onActivated();
    }

    public override void Deactivate()
    {
        this.onDeactivated();
    }

    private UITexture GirlDone;

    private int dlgWidth = 734;

    private int dlgHeight = 416;

    private string taskName = string.Empty;

    private string TitleText = string.Empty;

    private string InfoText = string.Empty;

    private string InfoText2 = string.Empty;
}
