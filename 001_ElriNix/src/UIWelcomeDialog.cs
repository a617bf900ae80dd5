/*
 * Shows a welcome dialog that stays open when touched outside, with one continue button marked by
 * the OK arrow. Closing it runs the base Deactivate, then flags the tutorial as started and
 * notifies TaskController.
 */
using UnityEngine;

public class UIWelcomeDialog : UIDialog
{
  private UITexture GirlDone;
  private Rect btnRect;

  private int dlgWidth = 734;
  private int dlgHeight = 416;

  private void Start()
  {
    keepOpenedOnTouchedOutside = true;
    isNO = false;

    LoadTextures();
    LoadResources();

    width = dlgWidth;
    height = dlgHeight;

    BasicStart();

    // The button sits at 48% of the dialog width, about 1.44 times the silver button's width and
    // 0.75 times its height.
    btnRect = new Rect(dlgWidth * 0.48f,
                       350f,
                       1.15f * btnSilver1.width * 1.25f,
                       1.15f * btnSilver1.height * 0.65f);

    AddButton("ContinueBtn", btnRect);

    title = _("welcomeTitle");

    Construct();

    SetArrowOnOk(true);
    // The arrow target is set to the same rect as the registered button.
    OkBtnRect = btnRect;
  }

  public void LoadResources()
  {
    GirlDone = UILoadTexture("GUI/girl/deta4ca00");
  }

  public override void DialogPreInit(int wnd)
  {
    TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight - 4);

    DrawWindowCenter(TopDialogRealrect);
    DrawWindowBorder(TopDialogRealrect);
  }

  public override void Deactivate()
  {
    base.Deactivate();

    TaskController.isTutorialStarted = true;
    TaskController.OnWelcomeDialogClosed();
  }
}
