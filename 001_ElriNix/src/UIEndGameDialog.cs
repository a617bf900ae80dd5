/*
 * Shows the end-of-game congratulations. Start loads the girl picture, sizes and centers the
 * window, clears the clouds, starts fireworks and builds the dialog. Update plays the level sound
 * once, when the dialog first becomes active, and DialogInit draws the girl and message on each
 * GUI pass. Deactivate stops the fireworks and passes LevelNumber and the current experience to
 * TaskController.
 */
using UnityEngine;

public class UIEndGameDialog  : UIDialog {

    private string NewLevelText;
    public UITexture Girl;
    private Vector2 GirlCoord;
    private Rect GirlRect;
    private int LevelNumber;

    private int dlgWidth = 730;
    private int dlgHeight = 400;

    public UIEndGameDialog()
    {
    }

    void Start()
    {
        keepOpenedOnTouchedOutside = true;
        LoadTextures();
        typeDialog = 6;
        
        LoadResources();
        
        height = dlgHeight;
        width = dlgWidth;
        left = (Screen.width - width) / 2f;
        isNO = false;
        
        BasicStart();

        offset = 50;
        // The girl is centered on x = 112, at y = 400 - 299 = 101.
        GirlCoord = new Vector2
        {
            x = 112 - Girl.width / 2,
            y = dlgHeight - 299
        };
        GirlRect = new Rect(GirlCoord.x, GirlCoord.y, Girl.width, Girl.height);
        
        NewLevelText = _("endGameText");
        title = _("congratulations");
        
        FogOfWar.Instance.extClouds();
        ParticleController.startManyFireWork(new Vector2(dlgWidth, dlgHeight), FireWorkType.bigBang, 600);
        
        Construct();
    }

    private void LoadResources()
    {
        Girl = UILoadTexture("GUI/girl/deta4ca00");
    }

    /// <summary>
    /// Records the reached level and rechecks unlocks for whichever menu list (trains, rails or
    /// decorations) is currently open.
    /// </summary>
    private void SetInfo(LevelUpInfo lvlInfo)
    {
        LevelNumber = lvlInfo.level;

        if (MenuPanel.curState == menuStates.Trains)
        {
            MenuPanel.Instance.checkUnlockedTrains();
        }
        else if (MenuPanel.curState == menuStates.Rails)
        {
            MenuPanel.Instance.checkUnlockedRails();
        }
        else if (MenuPanel.curState == menuStates.Decorations)
        {
            MenuPanel.Instance.checkUnlockedDecors();
        }
    }

    public override void DialogPreInit(int wnd)
    {
        // Centers the frame on a 1024-wide layout: (1024 - 730) / 2 = 147, shifted by left.
        TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight + 8);
        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);
    }

    private int offset;
    private bool soundPlayed;
    
    public override void Update()
    {
        base.Update();

        // soundPlayed limits the level sound to one play per dialog instance.
        if (isActive && !soundPlayed)
        {
            SoundManagerController.PlaySound(SoundType.onLevel);
            soundPlayed = true;
        }
    }

    public override void DialogInit(int wnd)
    {
        UITextStyle textStyle = new UITextStyle(UIDialog.labelStyle);
        textStyle.alignment = TextAnchor.MiddleCenter;

        GUIDrawTexture(GirlRect, Girl);
        // The text starts at Girl.width / 2 + 125 (offset 50) and spans the dialog width minus the
        // girl's width minus 30.
        Label3D(new Rect(Girl.width / 2 - offset + 175, 180, dlgWidth - Girl.width - 30, 50), NewLevelText, Color.black, highlightColor, titleStyle, 1); // New level text
    }

    public override void Deactivate()
    {                
        ParticleController.stopManyFireWork();
        TaskController.OnRefreshInfo(LevelNumber, Core.getExp().ToString());
        onDeactivated();
    }
}
