/*
 * Shows the marathon reward dialog: either the train-map puzzle with the collected parts, or a won
 * decoration inside a panel, plus a character picture and congratulation text. Start loads the
 * textures, sizes and lays out the window, applies any pending decoration choice and starts
 * fireworks. DialogPreInit draws the window frames, DialogInit draws the content, and Deactivate
 * stops the fireworks that Start began.
 */
using UnityEngine;

public class UIMarathonPartDialog : UIDialog
{
    private const double TIME_HOLD = 300;
    private const double TIME_SHOW = 6000;

    private Texture Girl;
    private Vector2 GirlCoord;
    private Rect GirlRect;

    /// <summary>
    /// Start adds 120 to this width for the dialog's own width, while the frame drawn in
    /// DialogPreInit uses the bare 460.
    /// </summary>
    private int dlgWidth = 460; // Фиксированный размер окна диалога в пикселях
    private int dlgHeight = 520;

    int state;

    private UITexture TrainMap;
    private UITexture[] TrainParts = new UITexture[5];

    UITexture DecorPic;

    private UITexture panel;

    bool isDecor;

    /// <summary>
    /// Set by SetIsDecoration; only Start reads it, so the stored choice is applied once, after
    /// BasicStart and InitLayout have run.
    /// </summary>
    bool neadCall_SetIsDecoration;
    bool remitted_isDecor_for_SetIsDecoration;

    public UIMarathonPartDialog()
    {
    }

    void Start()
    {
        // Each texture below is loaded only when still null, so anything loaded earlier is kept;
        // the train parts are always reloaded.
        LoadTextures();
        typeDialog = 186;
        if (Girl == null)
        {
            Girl = Core.loadTexture("GUI/girl/deta4ca");
        }
        if (panel == null)
        {
            panel = UILoadTexture("GUI/panels/emptyPanel");
        }

        if (TrainMap == null)
        {
            TrainMap = UILoadTexture("GUI/marathon/formmarafon");
        }

        for (int i = 0; i < TrainParts.Length; ++i)
        {
            // Part files are numbered from 1, so index 0 loads "marafon1" through index 4 loading
            // "marafon5".
            TrainParts[i] = UILoadTexture("GUI/marathon/marafon" + (i + 1));
        }

        width = (int)dlgWidth + 120;
        height = (int)dlgHeight;
        isNO = false;

        BasicStart();
        // InitLayout reads Girl.width and Girl.height, so it must come after Girl is loaded above.
        InitLayout();

        title = _(@"marathon");

        if (neadCall_SetIsDecoration)
        {
            SetIsDecoration_remitted(remitted_isDecor_for_SetIsDecoration);
        }

        ParticleController.startManyFireWork(new Vector2(dlgWidth, dlgHeight), FireWorkType.smallWhite, 600);

        Construct();
    }

    public void SetIsDecoration(bool _isDecor)
    {
        // Only records the choice; the decoration texture is loaded later by
        // SetIsDecoration_remitted, called from Start.
        remitted_isDecor_for_SetIsDecoration = _isDecor;
        neadCall_SetIsDecoration = true;
    }

    public void SetIsDecoration_remitted(bool _isDecor)
    {
        // With false, DecorPic is left as it was and DialogInit takes the train-puzzle branch.
        isDecor = _isDecor;
        if (isDecor)
        {
            // An out-of-range index leaves DecorPic null; the decoration branch of DialogInit then
            // skips drawing the picture.
            if (Marathon.DecorationIndex >= 0 && Marathon.DecorationIndex < Decorations.ids.Length)
            {
                DecorPic = UILoadTexture("GUI/buttons/menu/decors/decor_"
                    + Decorations.ids[Marathon.DecorationIndex]);
            }
        }
    }

    private void InitLayout()
    {
        GirlCoord = new Vector2(0, 0);
        // The picture is drawn at 90% of its texture size, offset 40 px right and 44 px down from
        // GirlCoord.
        GirlRect = new Rect(GirlCoord.x + 15 + 25, GirlCoord.y + 44, Girl.width * 0.9f, Girl.height * 0.9f);
    }

    public override void DialogPreInit(int wnd)
    {
        // Centres the frame horizontally in a 1024-wide space, then shifts by the dialog's left:
        // with dlgWidth 460 the x is (1024 - 460) / 2 = 282 minus left.
        TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight - 4);
        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);

        Rect r = new Rect(120, 345, 390, 160);

        DrawWindowCenter(backWnd, r, 8, 8, 8, 8, new Rect(8, 8, 16, 16));
        DrawWindowBorder(backWnd, r, 8, 8, 8, 8);
    }

    public override void DialogInit(int wnd)
    {
        if (!isDecor)
        {
            // Puzzle centred at (350, 185) and drawn at 90% scale.
            DrawTrainPuzzleInRect(new Vector2(350, 185), 0.9f, 0.9f);

            GUILabel(new Rect(160, 310, 300, 125), _(@"dailyTrainPartWon_1"));
            // Collecting all five parts switches the second line of text from "_2" to "_3".
            if (Marathon.PartsCollected < 5)
            {
                GUILabel(new Rect(145, 385, 350, 125), _(@"dailyTrainPartWon_2"));
            }
            else
            {
                GUILabel(new Rect(145, 385, 350, 125), _(@"dailyTrainPartWon_3"));
            }
        }
        else
        {
            float xx = 232f;

            GUIDrawTexture(new Rect(xx - rect.xMin - 20, 100 - rect.yMin, panel.width, panel.height), panel,
                  (2));

            if (DecorPic != null && DecorPic.height < DecorPic.width)
            {
                // Landscape decoration: fitted to 80% of the panel width and centred vertically;
                // e.g. a 150x150 panel and a 100x50 picture give width 120, height 50 * 1.2 = 60
                // and a top offset of (150 - 60) / 2 = 45.
                float height = DecorPic.height * (panel.width * 0.8f / DecorPic.width);

                GUIDrawTexture(
                    new Rect(xx - rect.xMin - 20 + panel.width * 0.1f, 100 - rect.yMin + (panel.height - height) / 2,
                    panel.width * 0.8f, height),
                    DecorPic,
                    (0));
            }
            else if (DecorPic != null)
            {
                // Portrait or square decoration: fitted to 80% of the panel height with width
                // scaled to keep the aspect ratio.
                float width = DecorPic.width * (panel.height * 0.8f / DecorPic.height);

                // Pictures narrower than 50 px are drawn at half the fitted size, at a different x
                // (+18 instead of -20) and 20 px lower.
                if (DecorPic.width < 50)
                {
                    GUIDrawTexture(
                    new Rect(xx - rect.xMin + 18 + (panel.width - width) / 2,
                    120 - rect.yMin + panel.height * 0.1f,
                    width / 2, panel.height * 0.8f / 2),
                    DecorPic,
                    (0));
                }
                else
                {
                    GUIDrawTexture(
                    new Rect(xx - rect.xMin - 20 + (panel.width - width) / 2, 
                    100 - rect.yMin + panel.height * 0.1f,
                    width, panel.height * 0.8f),
                    DecorPic,
                    (0));
                }
            }

            GUILabel(new Rect(160, 315, 300, 125), _(@"dailyTrainPartWon_1"));

            // Same index guard as SetIsDecoration_remitted, so the title lookup never indexes
            // outside the arrays.
            if (Marathon.DecorationIndex >= 0 && Marathon.DecorationIndex < Decorations.ids.Length)
            {
                GUILabel(new Rect(160, 380, 300, 125),
                    string.Format(_(@"dailyDecorWonCongr"),
                        Decorations.titles[Marathon.DecorationIndex]));
            }
        }

        GUIDrawTexture(GirlRect, Girl);
    }

    private void DrawTrainPuzzleInRect(Vector2 center, float coefX, float coefY)
    {
        // Computes the top-left corner so the scaled map is centred on the given point.
        float leftX = center.x - (TrainMap.width * coefX * 0.5f);
        float topY = center.y - (TrainMap.height * coefY * 0.5f);

        Rect mapRect = new Rect(leftX, topY, TrainMap.width * coefX, TrainMap.height * coefY);
        GUIDrawTexture(mapRect, TrainMap, 1);

        // Draws parts 0 to PartsCollected - 1; a count above 5 matches no branch for the extra
        // indices, so nothing more is drawn than for 5.
        int limiter = Marathon.PartsCollected;

        for (int i = 0; i < limiter; ++i)
        {
            if (i == 0)
            {
                // Each part has its own fixed offset from the map corner and its own extra scale
                // (1.1, 1.05 or 1.0); the offsets are not multiplied by coefX or coefY.
                Rect r = new Rect(leftX + 54, topY + 172, TrainParts[i].width * 1.1f * coefX, TrainParts[i].height * 1.1f * coefY);
                UISprite s = GUIDrawTexture(r, TrainParts[i]);

                // Only the most recently collected part gets the 3.3-second quartic-eased COORDS
                // animation, started from its current state on the sprite's manager coroutine.
                if (i == limiter - 1)
                {
                    UIAnimation anim = new UIAnimation(s, 3.3f, UIAnimationProperty.COORDS, 0, 1, Easing.Quartic.easeInOut);
                    anim.setBeginStateToCurrent();
                    s.manager.StartCoroutine(anim.animate());
                }
            }
            else if (i == 1)
            {
                Rect r = new Rect(leftX + 110, topY + 100, TrainParts[i].width * 1.05f * coefX, TrainParts[i].height * 1.05f * coefY);
                UISprite s = GUIDrawTexture(r, TrainParts[i]);

                if (i == limiter - 1)
                {
                    UIAnimation anim = new UIAnimation(s, 3.3f, UIAnimationProperty.COORDS, 0, 1, Easing.Quartic.easeInOut);
                    anim.setBeginStateToCurrent();
                    s.manager.StartCoroutine(anim.animate());
                }
            }
            else if (i == 2)
            {
                Rect r = new Rect(leftX + 30, topY + 60, TrainParts[i].width * 1.05f * coefX, TrainParts[i].height * 1.05f * coefY);
                UISprite s = GUIDrawTexture(r, TrainParts[i]);

                if (i == limiter - 1)
                {
                    UIAnimation anim = new UIAnimation(s, 3.3f, UIAnimationProperty.COORDS, 0, 1, Easing.Quartic.easeInOut);
                    anim.setBeginStateToCurrent();
                    s.manager.StartCoroutine(anim.animate());
                }
            }
            else if (i == 3)
            {
                Rect r = new Rect(leftX + 14, topY + 169, TrainParts[i].width * coefX, TrainParts[i].height * coefY);
                UISprite s = GUIDrawTexture(r, TrainParts[i]);

                if (i == limiter - 1)
                {
                    UIAnimation anim = new UIAnimation(s, 3.3f, UIAnimationProperty.COORDS, 0, 1, Easing.Quartic.easeInOut);
                    anim.setBeginStateToCurrent();
                    s.manager.StartCoroutine(anim.animate());
                }
            }
            else if (i == 4)
            {
                Rect r = new Rect(leftX + 146, topY + 12, TrainParts[i].width * 1.05f * coefX, TrainParts[i].height * 1.05f * coefY);
                UISprite s = GUIDrawTexture(r, TrainParts[i]);

                if (i == limiter - 1)
                {
                    UIAnimation anim = new UIAnimation(s, 3.3f, UIAnimationProperty.COORDS, 0, 1, Easing.Quartic.easeInOut);
                    anim.setBeginStateToCurrent();
                    s.manager.StartCoroutine(anim.animate());
                }
            }
        }
    }

    public override void Activate()
    {
        onActivated();
    }

    public override void Deactivate()
    {
        // Stops the fireworks started in Start before the dialog's own deactivation handling.
        ParticleController.stopManyFireWork();
        onDeactivated();
    }

}
