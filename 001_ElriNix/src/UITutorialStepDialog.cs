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
        UnityEngine.Rect rect = new UnityEngine.Rect((float)((1024 - this.dlgWidth) / 2) - (float)base.left, 10f, (float)(this.dlgWidth - 2), (float)(this.dlgHeight - 4));
        base.DrawWindowCenter(rect);
        base.DrawWindowBorder(rect);
    }

    public override void DialogInit(int wnd)
    {
        int num = 480;
        int num2 = 450;
        base.GUIDrawTexture(new UnityEngine.Rect(20f, 76f, (float)this.GirlDone.width, (float)this.GirlDone.height), this.GirlDone);
        int num3 = 0;
        // Any task other than these two leaves the texts from the previous draw, or empty on the
        // first draw.
        if (this.taskName == "addStation")
        {
            // Only this title is moved 15 units left of the centred column.
            num3 -= 15;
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
        // The column is centred on x = 480 with width 450, so it spans 255 to 705.
        base.GUILabel(new UnityEngine.Rect((float)(num - num2 / 2 + num3), 82f, (float)num2, 50f), this.TitleText);
        base.DrawWindowCenter(UIDialog.backWnd, new UnityEngine.Rect((float)(num - num2 / 2), 140f, (float)num2 * 1f, 115f), 8f, 8f, 8f, 8f, new UnityEngine.Rect(8f, 8f, 16f, 16f), false);
        base.DrawWindowBorder(UIDialog.backWnd, new UnityEngine.Rect((float)(num - num2 / 2), 140f, (float)num2 * 1f, 115f), 8f, 8f, 8f, 8f);
        base.GUILabel(new UnityEngine.Rect((float)(num - num2 / 2), 140f, (float)num2, 120f), this.InfoText);
        base.GUILabel(new UnityEngine.Rect((float)(num - num2 / 2), 230f, (float)num2, 120f), this.InfoText2);
    }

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
