/*
 * Shows a congratulations dialog for one of two task events, picked by checking the task names
 * "NewElvisDaySale" and "NewIndependentDaySale". Start sizes and centres the window, places the
 * girl picture, builds the explanation text, starts fireworks and calls Construct. For the Elvis
 * event, SetBaseStationId, SetExtraBonus and SetGoldBonus feed both the drawing and the rewards.
 * DialogInit draws the reward layout for each event whose check passes. Deactivate pays out: gold,
 * a camera move and a station salute for the Elvis event, or decoration 95 plus 2 gold and task
 * progress for the other.
 */
using UnityEngine;

public class UICongratulationsNewDecoration : UIDialog
{
    private int dlgWidth = 730;
    private int dlgHeight = 400;
    private string ExplanationText;

    public UITexture Girl;
    public UITexture Panel;
    public UITexture decorIcon; 
    
    private Vector2 GirlCoord;
    private Rect GirlRect;
        
    private int offset;
        
    private bool soundPlayed = false;
        

    /// <summary>
    /// -1 means no station was set; both DialogInit and Deactivate skip the station parts in that
    /// case.
    /// </summary>
    private int baseStationId = -1;
    private uint decorId = 95;

    double goldBonus = 0;
    int extraBonus = 0;
        
    private int mCoinsSilverValue = -1;
    private string mCoinsSilverText;
        
    private int mCoinsGoldValue = -1;
    private string mCoinsGoldText;
        

    private void Start()
    {
        keepOpenedOnTouchedOutside = true;
        LoadTextures();
        typeDialog = DialogTypes.NEW_CONGRATULATIONS;

        LoadResources();

        height = dlgHeight;
        width = dlgWidth;

        // Centres the dialog horizontally; for example, a screen width of 1024 gives left = (1024
        // - 730) / 2 = 147.
        left = (Screen.width - width) / 2f;

        isNO = false;

        BasicStart();


        // GirlRect must be built after the textures are loaded, because it reads Girl.width and
        // Girl.height.
        offset = 50;

        GirlCoord = new Vector2();
        // Centres the girl on x = 112 and puts her top 299 above the dialog's bottom edge, so y =
        // 400 - 299 = 101.
        GirlCoord.x = 112 - Girl.width / 2;
        GirlCoord.y = dlgHeight - 299;
        GirlRect = new Rect(GirlCoord.x, GirlCoord.y, Girl.width, Girl.height);

        // The two task checks are separate ifs, so if both names match, the second text replaces
        // the first.
        if (TaskController.CheckTaskName("NewIndependentDaySale"))
        {
            ExplanationText = string.Format(
                _("NewDecorExplanation"),
                Decorations.titles[Decorations.GetIndexById(decorId)]
                );
        }

        if (TaskController.CheckTaskName("NewElvisDaySale"))
        {
            ExplanationText = _("ElvisPrizeExplanation");
        }

        title = _("congratulations");




        ParticleController.startManyFireWork(new Vector2(dlgWidth, dlgHeight), FireWorkType.bigBang, 600);
        Construct();
    }

    public void SetBaseStationId(int pBaseStationId)
    {
        baseStationId = pBaseStationId;
    }

    public void SetExtraBonus(int pExtraBonus)
    {
        extraBonus = pExtraBonus;
    }

    public void SetGoldBonus(double pGoldBonus)
    {
        goldBonus = pGoldBonus;
    }

    private void LoadResources()
    {
        Girl = UILoadTexture("GUI/girl/deta4ca00");
        Panel = UILoadTexture("emptyPanel");
        decorIcon = UILoadTexture("decor_" + decorId);
    }

    public override void DialogPreInit(int wnd)
    {
        // The x position is shifted back by left, so a 1024-wide screen gives 147 - 147 = 0.
        TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight + 8);
        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);

        DrawWindowCenter(backWnd, new Rect(190, 305, 500, 90), 8, 8, 8, 8, new Rect(8, 8, 16, 16));
        DrawWindowBorder(backWnd, new Rect(190, 305, 500, 90), 8, 8, 8, 8);
    }

    public override void Update()
    {
        base.Update();

        // soundPlayed makes the treasure sound play only once, on the first Update in which the
        // dialog is active.
        if (isActive && !soundPlayed)
        {
            SoundManagerController.PlaySound(SoundType.onTreasure);
            soundPlayed = true;
        }

    }

    public override void DialogInit(int wnd)
    {
        if (TaskController.CheckTaskName("NewElvisDaySale"))
        {
            GUIDrawTexture(GirlRect, Girl, -5);
            // In the Elvis layout, every element below is shifted by lOffset = -40; the station
            // block is drawn only when a station id was given.
            Label3D(new Rect(Girl.width / 2 - offset + 80, 75, dlgWidth - 150, 50), ExplanationText, Color.black, highlightColor, labelStyle, 1);


            float lOffset = -40;
            if (baseStationId != -1)
            {
                DrawWindowCenter(backWnd, new Rect(230 + lOffset, 150, 500, 150), 8, 8, 8, 8, new Rect(8, 8, 16, 16));
                DrawWindowBorder(backWnd, new Rect(230 + lOffset, 150, 500, 150), 8, 8, 8, 8);


                GUIDrawTexture(new Rect(275 + lOffset, 170, Panel.width * 0.6f, Panel.height * 0.6f), Panel);

                Vector2 stationPos = new Vector2(340 + lOffset, 223);
                Vector2 panelMaxSize = new Vector2(Panel.width * 0.5f, Panel.height * 0.5f);
                
                // The station texture is shrunk to fit half the panel size and is centred on
                // stationPos.
                stRenderOnGUI(stationPos, panelMaxSize, AllStationsInfo.getStation(baseStationId));
                
                Label3D(new Rect(430 + lOffset, 185, 270, 50), string.Format(_("elvisActionBonusCity"), AllStationsInfo.getStation(baseStationId).getName()), Color.black, highlightColor, labelStyle, 1);
                Label3D(new Rect(520 + lOffset, 250, 100, coinsGold.height), "+ " + extraBonus + " %", Color.black, highlightColor, labelStyle, 1);
            }
   
            Rect rect4 = new Rect(510 + lOffset, 333, coinsGold.width, coinsGold.height);
            GUIDrawTexture(rect4, coinsGold);
            // The gold amount is scaled by Core.deflatio and cut to an int; for example, goldBonus
            // 3 with deflatio 10 shows "+ 30".
            Label3D(new Rect(430 + lOffset, 333, 80, coinsGold.height), "+ " + (int)(goldBonus * Core.deflatio), Color.black, highlightColor, labelStyle, 1);
        }

        if (TaskController.CheckTaskName("NewIndependentDaySale"))
        {
            GUIDrawTexture(GirlRect, Girl);
            Label3D(new Rect(Girl.width / 2 - offset + 80, 75, dlgWidth - 150, 50), ExplanationText, Color.black, highlightColor, labelStyle, 1);

            Rect rect = new Rect(330, 162, Panel.width / 1.5f, Panel.height / 1.5f);
            GUIDrawTexture(rect, Panel);


            // The decoration icon is fitted inside the panel rect by PlaceTextureInRect.
            Rect decorRect = TaskDialogConstructor.PlaceTextureInRect(rect, decorIcon.width, decorIcon.height, 1f);
            GUIDrawTexture(decorRect, decorIcon);

            Rect rect4 = new Rect(390, 333, coinsGold.width, coinsGold.height);
            GUIDrawTexture(rect4, coinsGold);
            Label3D(new Rect(340, 333, 50, coinsGold.height), "+ " + (int)(2d * Core.deflatio), Color.black, highlightColor, labelStyle, 1);

        }

    }

    /// <summary>
    /// Scales the station texture to fit maxSize while keeping its aspect ratio, and never enlarges
    /// it. The larger of the two size ratios becomes the divisor. Example: a 200x100 texture with a
    /// 100x80 limit gives ratios 2 and 1.25, so it is divided by 2 and drawn at 100x50. If both
    /// ratios are below 1, the divisor is clamped to 1 and the texture keeps its size.
    /// </summary>
    public void stRenderOnGUI(Vector2 stationPos, Vector2 maxSize, Station st)
    {
        Texture baseStationTexture = st.getTexture();
        Vector2 scale = st.getTexScale();
        Vector2 startSize = new Vector2(scale.x * baseStationTexture.width, scale.y * baseStationTexture.height);

        float horCoef = startSize.x / maxSize.x;
        float verCoef = startSize.y / maxSize.y;

        float scaleCoef = horCoef;
        if (verCoef >= horCoef)
        {
            scaleCoef = verCoef;
        }

        if (scaleCoef < 1)
        {
            scaleCoef = 1;
        }

        Vector2 texSize = new Vector2(startSize.x / scaleCoef, startSize.y / scaleCoef);
        stRenderOnGUIWithParams(stationPos, texSize, scale, baseStationTexture, scaleCoef, st);
    }

    private void stRenderOnGUIWithParams(Vector2 stationPos, Vector2 texSize, Vector2 texScale, Texture tex, float scaleCoef, Station st)
    {
        // Centres a rect of size texSize on stationPos.
        Rect rect = new Rect(stationPos.x - texSize.x / 2, stationPos.y - texSize.y / 2, texSize.x, texSize.y);
        GUIDrawTexture(new Rect(rect.x, rect.y, rect.width, rect.height), tex, -1);

    }


    public override void Deactivate()
    {
        // Fireworks stop and the deactivation hook runs before any reward is given.
        ParticleController.stopManyFireWork();
        onDeactivated();

        if (TaskController.CheckTaskName("NewElvisDaySale"))
        {
            Core.addGold(goldBonus, StatType.BonusQuest);
            MenuPanel.Instance.VisualBonus(this, 0, goldBonus, true, 0);
        
            // The camera move and the salute happen only for a given station; the salute is also
            // skipped when the lookup returns null.
            if (baseStationId != -1)
            {
                TaskCamera.MoveToStation(baseStationId, false);
                Station st = AllStationsInfo.getStation(baseStationId);
                if (st != null)
                {
                    st.StartSalute();
                }
            }

            GameInfo.Instance.OnNewElvisQuest(false, baseStationId);
        }

        if (TaskController.CheckTaskName("NewIndependentDaySale"))
        {
            Task elvisTask = QuestCreator.GetTaskById("CustomSellResourceIndependenceQuest");

            // The reward is given only while the quest exists, its first local value is still -1
            // and it has exactly two completion values.
            if (elvisTask != null && elvisTask.localCurrentVals[0] == -1 &&
                elvisTask.localValsToComplete.Count == 2)
            {
                
                int ind = Decorations.GetIndexById(95);
                // The index is range-checked so that a missing decoration id does not buy the
                // decoration or write outside the counts array.
                if (ind >= 0 && ind < Decorations.counts.Length)
                {
                    DataServerCS.buyDecor(95);
                    Decorations.counts[ind]++;
                    MenuPanel.Instance.updateDecorCount();
                }

                Core.addGold(2, StatType.BonusQuest);
                // Records progress of 1 on local step 1, after the decoration and the gold are
                // granted.
                elvisTask.ProgressIncreasedForLocalStep(1, 1);

                ObstaclesController.DestroyClickableObject();
            }
        }


    }
}
