/*
 * Asks the player to confirm quitting. Confirming saves the player preferences, notifies the Java
 * side and terminates the process.
 */
using System.Diagnostics;
using UnityEngine;

public class UIExitGameDialog : UIDialog
{

    private string UpsText;
    private Texture Girl;
    private Vector2 GirlCoord;
    private Rect GirlRect;
    private int offsetX, offsetY;
    private Rect btnRect;

    int dlgWidth = 450;
    int dlgHeight = 294;

    void Start()
    {
        LoadTextures();
        typeDialog = 35;

        Girl = (Texture)Core.loadTexture("GUI/girl/deta4ca02");
        title = _("warning");
        UpsText = _("sureWantQuit");

        // Size and offsets come from the girl at 0.9 scale. For example, a 300×360 picture scales
        // to 270×324, giving width 720, height 294 + 108 = 402, offsetY 54 and offsetX 45.
        width = dlgWidth + (int)(Girl.width*0.9f);
        height = dlgHeight + (int)(Girl.height*0.9f)/3;
        offsetY = (int)(Girl.height*0.9f) / 6;
        offsetX = (int)(Girl.width*0.9f) / 6;
        BasicStart();
        posFonY = (Girl.height*0.9f) / 3 - 12;

        GirlRect = new Rect(offsetX + 30, offsetY - 6, Girl.width * 0.9f, Girl.height * 0.9f);

        Construct();
    }

    public override void DialogPreInit(int wnd)
    {
        TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, offsetY + 2, (dlgWidth - 2), dlgHeight + 8);
        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);
    }

    public override void DialogInit(int wnd)
    {
        GUIDrawTexture(GirlRect, Girl);
        DrawWindowCenter(backWnd, new Rect(270 + offsetX, offsetY + 60, 245, 180), 8, 8, 8, 8, new Rect(8, 8, 16, 16));
        DrawWindowBorder(backWnd, new Rect(270 + offsetX, offsetY + 60, 245, 180), 8, 8, 8, 8);
        GUILabel(new Rect(270 + offsetX, offsetY + 60, 245, 180), UpsText);//text
    }

    public override void OnOkBtnClicked()
    {
        // Saving comes first because Process.Kill ends the process at once, without normal
        // shutdown.
        PlayerPrefs.Save();
        JavaConnector.OnUnityExit();
        Process.GetCurrentProcess().Kill();
    }
}
