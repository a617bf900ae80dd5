/*
 * Shows the closing dialog of the tutorial. It stays open when the player touches outside it and
 * has no No button. It plays the quest sound once when it first becomes active. Pressing OK shows
 * the summed social-share rewards as visual bonuses, and closing it tells TaskController that the
 * tutorial-ended dialog is gone.
 */
using UnityEngine;

public class UITutorialEndedDialog : UIDialog
{
    public UITutorialEndedDialog()
    {
    }

    private void Start()
    {
        base.keepOpenedOnTouchedOutside = true;
        base.isNO = false;
        base.LoadTextures();
        this.LoadResources();
        base.width = this.dlgWidth;
        base.height = this.dlgHeight;
        base.BasicStart();
        // The button's left edge is 0.455 of the width (about 334 for 734). Its size is the silver
        // button texture scaled by 1.15 × 1.25 across and 1.15 × 0.65 down.
        this.btnRect = new UnityEngine.Rect((float)this.dlgWidth * 0.455f, 250f, 1.15f * (float)UIDialog.btnSilver1.width * 1.25f, 1.15f * (float)UIDialog.btnSilver1.height * 0.65f);
        this.AddButton("OkayBtn", this.btnRect);
        base.title = DialogBase.@_("tutorialEndedTitle");
        base.Construct();
    }

    private void LoadResources()
    {
        this.GirlDone = base.UILoadTexture("GUI/girl/deta4ca00");
    }

    public override void DialogPreInit(int wnd)
    {
        base.TopDialogRealrect = new UnityEngine.Rect((float)((1024 - this.dlgWidth) / 2) - (float)base.left, 10f, (float)(this.dlgWidth - 2), (float)(this.dlgHeight - 4));
        base.DrawWindowCenter(base.TopDialogRealrect);
        base.DrawWindowBorder(base.TopDialogRealrect);
    }

    public override void Update()
    {
        base.Update();
        // soundPlayed is never reset here, so the sound plays once per dialog instance, on the
        // first active frame.
        if (base.isActive && !this.soundPlayed)
        {
            SoundManagerController.PlaySound(SoundType.onQuest);
            this.soundPlayed = true;
        }
    }

    public override void Deactivate()
    {
        // The task controller is notified before the dialog's own deactivation runs.
        TaskController.OnTutorialEndedDialogClosed();
        this.onDeactivated();
    }

    public override void OnOkBtnClicked()
    {
        // The first call shows the silver total from all three networks. The second shows the
        // summed experience and gold, flagged true and offset by 30.
        MenuPanel.Instance.VisualBonus(this, 0L, (long)(this.fbSilverReward + this.twSilverReward + this.vkSilverReward), false, 0f);
        MenuPanel.Instance.VisualBonus(this, this.fbExpReward + this.twExpReward + this.vkExpReward, this.fbGoldReward + this.twGoldReward + this.vkGoldReward, true, 30f);
        base.OnOkBtnClicked();
    }

    protected override void OnShareFacebook()
    {
        base.ShareFacebook(DialogBase._Social("fbTutorial"), DialogBase._Social("gameName"), DialogBase._Social("fbLink"), string.Empty, DialogBase._Social("fbIconLink"), false, DialogBase._Social("fbTutorialCaption"), 7);
    }

    protected override void OnShareTwitter()
    {
        base.ShareTwitter(DialogBase._Social("twTutorial"), 7);
    }

    /// <summary>
    /// VKontakte reuses the Facebook text keys; all three shares pass 7.
    /// </summary>
    protected override void OnShareVkontakte()
    {
        base.ShareVkontakte(DialogBase._Social("fbTutorial"), DialogBase._Social("gameName"), DialogBase._Social("fbLink"), string.Empty, DialogBase._Social("fbIconLink"), DialogBase._Social("fbTutorialCaption"), 7);
    }

    private UITexture GirlDone;

    private UnityEngine.Rect btnRect;

    private int dlgWidth = 734;

    private int dlgHeight = 316;

    private bool soundPlayed;
}
