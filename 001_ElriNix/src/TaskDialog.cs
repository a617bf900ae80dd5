/*
 * Shows a dialog for one Task: a header, one to three state rows with a picture and description,
 * progress or a completed mark, a reward strip, a character picture and, once the task is done,
 * looping fireworks. Awake loads the shared textures and sets Instance. Callers then set State
 * with SetState and pass the task to SetTaskObj, which builds the progress strings, loads the
 * pictures and runs SetRects to lay out every rectangle. DialogInit then draws from those
 * rectangles on each GUI event. Almost all state is static and shared by every instance. Activate
 * grants coins for a done task on opening, and Deactivate grants experience and loot on closing;
 * both notify TaskController.
 */
using System.Collections.Generic;
using UnityEngine;

public class TaskDialog : Dialog
{
    #region constants
    /// <summary>
    /// Base size for resource tiles; SetRects subtracts 11.5 for a single row and 51.75 for the
    /// third of three rows before placing the tile.
    /// </summary>
    private const int resfonWidth = 115;
    private const int resfonHeight = 115;
    #endregion
    #region statics

    #region textures
    /// <summary>
    /// Textures are static and loaded once by LoadResources or SetTaskObj, so every instance draws
    /// the same objects.
    /// </summary>
    static UnityEngine.Texture Girl;
    static UnityEngine.Texture GirlDone;
    static UnityEngine.Texture Arrow;
    static UnityEngine.Texture borderItemSmall;
    static UnityEngine.Texture panel;
    static UnityEngine.Texture panelRail;
    static UnityEngine.Texture productBack;
    static UnityEngine.Texture TaskPic;
    static UnityEngine.Texture TaskPic_2;
    static UnityEngine.Texture TaskPic_3;
    #endregion

    #region rewards
    /// <summary>
    /// Reward data copied from the task by SetTaskObj; DrawRewardInfo reads it every frame and
    /// Activate and Deactivate grant it.
    /// </summary>
    static string TaskText;
    static string RewardText;
    static int CoinsReward;
    static int ExpReward;
    #endregion

    #region current task
    /// <summary>
    /// Task shown by the dialog; nearly every drawing method dereferences it, so SetTaskObj must
    /// run before the dialog is drawn or closed.
    /// </summary>
    static Task currentTask;
    #endregion

    #region offsets for controls
    /// <summary>
    /// Vertical shift added to every row, header and reward panel: 30 in most cases and 0 only for
    /// a done task when TaskController.ControllerState is not 0.
    /// </summary>
    static float socialCtrlsOffset = 0;
    #endregion

    #region full panel size including controls

    /// <summary>
    /// Full dialog size; Awake copies it into width and height, which also bound where fireworks
    /// may appear.
    /// </summary>
    int dlgWidth = 760;
    int dlgHeight = 535;
    #endregion

    #region positions of elements on taskPanels
    static int panelRewardHeight = 0; // высота панели награды
    static int panelTaskHeight = 0; // высота панели задания
    #endregion

    #region rectangles for task states
    /// <summary>
    /// Each row rectangle is the full-width background and click area of one state; the matching
    /// Panel rectangle is the right-hand box holding the progress text and button.
    /// </summary>
    static UnityEngine.Rect rectState_1, rectStatePanel_1;
    static UnityEngine.Rect rectState_2, rectStatePanel_2;
    static UnityEngine.Rect rectState_3, rectStatePanel_3;
    #endregion

    #region pictures and text of task    
    /// <summary>
    /// Texture and label rectangles for each state. A zero-size texture rectangle is used only as
    /// an anchor point for station drawing.
    /// </summary>
    static UnityEngine.Rect renderTaskTextureRect, renderTaskLabelRect;
    static UnityEngine.Rect renderTaskTextureRect_2, renderTaskLabelRect_2;
    static UnityEngine.Rect renderTaskTextureRect_3, renderTaskLabelRect_3;
    #endregion

    /// <summary>
    /// First dialog to wake; the static SetRects reaches the instance button registry through it.
    /// </summary>
    public static TaskDialog Instance;

    #region get it done buttons
    /// <summary>
    /// Rectangles of the gold button images; the hover handlers resize them in place by ref, so
    /// drawing picks up the change on the next frame.
    /// </summary>
    static UnityEngine.Rect GetItDone_1;
    static UnityEngine.Rect GetItDone_2;
    static UnityEngine.Rect GetItDone_3;
    #endregion

    #endregion

    /// <summary>
    /// Raised in Activate and lowered in Deactivate, so it counts dialogs of this type that are
    /// open.
    /// </summary>
    public static int ActiveDialogCount = 0;

    #region state flags
    /// <summary>
    /// 1 means the task is in progress and 2 means done. The starting value 3 is neither: the
    /// header uses the done text, no character picture is drawn and no fireworks run.
    /// </summary>
    public static int State = 3;
    public static bool isActive = false;
    #endregion

    #region first time flags
    /// <summary>
    /// Whether the current opening is the first view of the task, worked out in Activate before the
    /// viewed flag is set and passed to the task on close.
    /// </summary>
    static bool isFirstTimeOpened = false;
    #endregion

    #region trivalent positioning variables
    static int alignCenter = 465; // центрировка названия и описания задания в диалоге          

    /// <summary>
    /// Layout constants in pixels. Rows start at panelStartX and span panelWidth; row height
    /// depends on how many states the task has: 200 for one, 120 for two, 80 for three.
    /// </summary>
    static int textWidth = 400;
    static int panelWidth = 555;

    static int panelWidthOk = 90;
    static int panelHeightOk = 90;
    static int panelStartX = 185; // панели заданий

    static int panelSingleHeight = 200; // одно задание
    static int panelDoubleHeight = 120; // два задания

    static int panelTripleHeight = 80; // три задания 
    #endregion

    #region fireworks
    /// <summary>
    /// Per-instance working array that SetState fills from the shared cache and Update reorders; it
    /// starts with three nulls, so Update and DialogInit do nothing with it until SetState(2) runs.
    /// </summary>
    GUIParticleSystem[] fireworks = new GUIParticleSystem[3];
    static GUIParticleSystem[] fireworksCache = new GUIParticleSystem[3];
    #endregion

    /// <summary>
    /// One "current/target" string per task state, such as "3/10", rebuilt by SetTaskObj.
    /// </summary>
    static List<string> currentProgressStr = new List<string>();
    /// <summary>
    /// Zero-size fallback, so a button image drawn for an unexpected state index has no area.
    /// </summary>
    static UnityEngine.Rect NullRect = new UnityEngine.Rect(0, 0, 0, 0);
    UnityEngine.Color headerTextColor = new UnityEngine.Color(1.0f, 0.92156863f, 0.90196078f);

    /// <summary>
    /// Loads three configured systems, named with suffixes 1 to 3, into the static cache. This must
    /// run before SetState(2), which resets and positions these cached systems. They are shared by
    /// every instance and reused, not reloaded.
    /// </summary>
    public static void InitParticleSystems()
    {
        for (int i = 0; i < fireworksCache.Length; i++)
        {
            fireworksCache[i] = GUIParticleIO.loadConfiguredSystem("fireworks" + (i + 1).ToString(), Color.black);
            fireworksCache[i].setRemoveCompletedEmitters(false);
        }
    }

    #region unity messages
    /// <summary>
    /// Initialization of dialog.
    /// </summary>
    private void Awake()
    {
        // Only the first instance to wake becomes Instance; later instances keep their own fields
        // but share all static state.
        if (Instance == null)
        {
            Instance = this;
        }

        this.hasSpecificRegionForTouch = true;

        // Textures are loaded before BasicStart so they are available from the first draw.
        LoadTextures();
        LoadResources();

        typeDialog = 100500;

        width = dlgWidth;
        height = dlgHeight;

        isNO = false;
        base.BasicStart();

        // While the controller is in state 0 the guide arrow points at the task's button rather
        // than at OK; SetState(2) reverses this.
        if (TaskController.ControllerState == 0)
        {
            SetArrowOnOk(false);
            SetArrowOnGetItDone(true);
        }
    }
    #region update
    public override void Update()
    {
        // Fireworks run only for a done task. The null check stops at the first empty slot, which
        // covers the time before SetState(2) has filled the array.
        if (State == 2)
        {            
            if (fireworks != null)
            {
                for (int i = 0; i < fireworks.Length; i++)
                {
                    if (fireworks[i] == null)
                    {
                        break;
                    }

                    // The particle update takes whole milliseconds; for example a 0.0167 s frame
                    // becomes 16.
                    fireworks[i].update((int)(Time.deltaTime * 1000));

                    // A finished system is restarted at a fresh random spot inside its own third
                    // of the dialog, so the three bursts stay spread across the width.
                    if (fireworks[i].isCompleted())
                    {
                        fireworks[i].reset();

                        // With width 760, column 0 spans 50 to 253.3 after the 50 px edge margin,
                        // column 1 spans 253.3 to 506.7, and column 2 spans 506.7 to 710.
                        float minX = (float)i * width / (float)fireworks.Length;
                        float maxX = (float)(i + 1) * width / (float)fireworks.Length;

                        if (i == 0)
                        {
                            minX += 50;
                        }

                        if (i == fireworks.Length - 1)
                        {
                            maxX -= 50;
                        }

                        float minY = 50;
                        float maxY = height / 2;

                        fireworks[i].setPosition(UnityEngine.Random.Range(minX, maxX), UnityEngine.Random.Range(minY, maxY));
                        // The random 0.2 to 0.5 delay keeps the restarts from lining up into a
                        // fixed rhythm.
                        fireworks[i].setDelay(UnityEngine.Random.Range(0.2f, 0.5f));

                        // If another system is still waiting to start, the two swap positions and
                        // array slots. Column i keeps a system at its new random position and
                        // column j keeps its old position, so the systems rotate between columns
                        // while each column keeps its spot.
                        for (int j = 0; j < fireworks.Length; j++)
                        {
                            if (i == j)
                            {
                                continue;
                            }

                            if (fireworks[j].isWaiting())
                            {
                                float tmpX = fireworks[j].getPositionX();
                                float tmpY = fireworks[j].getPositionY();

                                fireworks[j].setPosition(fireworks[i].getPositionX(), fireworks[i].getPositionY());
                                fireworks[i].setPosition(tmpX, tmpY);

                                GUIParticleSystem tmpPart = fireworks[j];
                                fireworks[j] = fireworks[i];
                                fireworks[i] = tmpPart;

                                break;
                            }
                        }
                    }
                }
            }
        }

        base.Update();
    }
    #endregion

    #endregion

    #region public functions

    #region setters    
    /// <summary>
    /// State is static, so this changes the state seen by every instance. Set it before SetTaskObj,
    /// which reads State to choose the vertical offset.
    /// </summary>
    public void SetState(int newState)
    {
        State = newState;
        if (State == 2)
        {
            if (TaskController.ControllerState == 0)
            {
                SetArrowOnOk(true);
                SetArrowOnGetItDone(false);
            }

            // A fresh array is built each time, so fireworks from an earlier done state do not
            // carry over.
            fireworks = new GUIParticleSystem[3];

            // The integer Random.Range excludes its upper bound, so startSys is 0 or 1 and the
            // order is either 0,1,2 or 1,2,0.
            int startSys = UnityEngine.Random.Range(0, fireworks.Length - 1);

            for (int i = 0; i < fireworks.Length; i++)
            {
                // Each cached system is reset before use, since it may have finished during an
                // earlier showing.
                fireworks[i] = fireworksCache[(startSys + i) % 3];
                fireworks[i].reset();

                float minX = (float)i * width / (float)fireworks.Length;
                float maxX = (float)(i + 1) * width / (float)fireworks.Length;

                if (i == 0)
                {
                    minX += 50;
                }

                if (i == fireworks.Length - 1)
                {
                    maxX -= 50;
                }

                float minY = 50;
                float maxY = height / 2;

                fireworks[i].setPosition(UnityEngine.Random.Range(minX, maxX), UnityEngine.Random.Range(minY, maxY));
                // Staggered start delays of 0.5, 0.8 and 1.1 give the first three bursts in turn;
                // later restarts in Update use random delays.
                fireworks[i].setDelay(0.5f + 0.3f * i);
                // Each start raises FireworksStarted, which decides whether a sound plays.
                fireworks[i].onStarted = FireworksStarted;
            }
        }
    }

    public void FireworksStarted(object sender, System.EventArgs args)
    {
        // The sound plays only while the dialog is open and on top, so bursts behind another
        // dialog stay silent.
        if (isActive && this == DialogController.TopDialog())
        {
            SoundManagerController.PlaySound(SoundType.onFireworks);
        }
    }

    /// <summary>
    /// Requires stateNum to be 1 to 3 and the progress arrays and pics to hold at least stateNum
    /// entries. It also reads Instance through SetRects, so Awake must have run.
    /// </summary>
    public void SetTaskObj(Task tsk)
    {
        currentTask = tsk;

        // Cleared first so the list always holds exactly stateNum entries for the new task.
        currentProgressStr.Clear();

        for (int i = 0; i < currentTask.stateNum; ++i)
        {
            currentProgressStr.Add(currentTask.localCurrentVals[i].ToString() + "/"
                + currentTask.localValsToComplete[i].ToString());
        }

        RewardText = DialogBase._("bonusTutor");
        // The timed chest quest always uses three fixed chest textures whatever stateNum is. Other
        // tasks load only as many pictures as they have states, so the second and third pictures
        // may be left over from an earlier task.
        if (currentTask.quest != "timedTaskChest")
        {
            TaskPic = Core.loadTexture(currentTask.pics[0]);
            if (currentTask.stateNum >= 2)
            {
                TaskPic_2 = Core.loadTexture(currentTask.pics[1]);
            }
            if (currentTask.stateNum == 3)
            {
                TaskPic_3 = Core.loadTexture(currentTask.pics[2]);
            }
        }
        else
        {
            TaskPic = Core.loadTexture("GUI/task/sunduk1");
            TaskPic_2 = Core.loadTexture("GUI/task/sunduk2");
            TaskPic_3 = Core.loadTexture("GUI/task/sunduk3");
        }

        CoinsReward = currentTask.moneyBonus;
        ExpReward = currentTask.expBonus;

        // Only a done task outside controller state 0 drops the 30 px shift; every other case
        // keeps it.
        if (State == 2 && TaskController.ControllerState != 0)
        {
            socialCtrlsOffset = 0;
        }
        else
        {
            socialCtrlsOffset = 30;
        }

        // The layout depends on stateNum, socialCtrlsOffset and the picture sizes, so it is
        // rebuilt last, after all of these are set.
        SetRects();
    }
    #endregion


    #endregion

    #region private functions

    private void LoadResources()
    {
        // Each texture is loaded only while its static field is null, so later instances reuse the
        // first load.
        if (Girl == null)
        {
            Girl = Core.loadTexture("GUI/girl/deta4ca03");
        }

        if (GirlDone == null)
        {
            GirlDone = Core.loadTexture("GUI/girl/deta4ca");
        }

        if (Arrow == null)
        {
            Arrow = Core.loadTexture("GUI/task/arrow");
        }

        if (borderItemSmall == null)
        {
            borderItemSmall = Core.loadTexture("GUI/panels/oo01o");
        }

        if (panel == null)
        {
            panel = Core.loadTexture("GUI/panels/emptyPanel");
        }

        if (panelRail == null)
        {
            panelRail = Core.loadTexture("GUI/panels/railsPanel");
        }

        if (productBack == null)
        {
            productBack = Core.loadTexture("GUI/buttons/productback");
        }
    }

    public override void DialogPreInit(int wnd)
    {
        // Centres the window on a 1024-wide layout: (1024 - 760) / 2 = 132, less the base left
        // offset. The drawn size is 2 px narrower and 4 px shorter than the dialog.
        TopDialogRealrect = new UnityEngine.Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight - 4);
        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);
    }

    private void DrawTaskPanels()
    {
        UnityEngine.GUIStyle btnStyleTask = new UnityEngine.GUIStyle();
        btnStyleTask.alignment = UnityEngine.TextAnchor.MiddleCenter;

        // stateNum picks the big, medium or small row layout; a value outside 1 to 3 draws no
        // rows.
        if (currentTask.stateNum == 1)
        {
            // Backgrounds and pictures are drawn only during Repaint. The buttons below are drawn
            // on every event, because IMGUI handles clicks on the non-repaint events.
            if (UnityEngine.Event.current.type.Equals(UnityEngine.EventType.Repaint))
            {
                DrawBackPanel(rectState_1);
                DrawBackPanel(rectStatePanel_1);

                SetTaskLookStateNumOne();
            }

            DrawBigStateButton(0, rectStatePanel_1, btnStyleTask);
        }
        else if (currentTask.stateNum == 2)
        {
            if (UnityEngine.Event.current.type.Equals(UnityEngine.EventType.Repaint))
            {
                DrawBackPanel(rectState_1);
                DrawBackPanel(rectStatePanel_1);
                DrawBackPanel(rectState_2);
                DrawBackPanel(rectStatePanel_2);

                SetTaskLookStateNumTwo();
            }

            DrawMediumStateButton(0, rectStatePanel_1, btnStyleTask);
            DrawMediumStateButton(1, rectStatePanel_2, btnStyleTask);
        }
        else if (currentTask.stateNum == 3)
        {
            if (UnityEngine.Event.current.type.Equals(UnityEngine.EventType.Repaint))
            {
                DrawBackPanel(rectState_1);
                DrawBackPanel(rectStatePanel_1);
                DrawBackPanel(rectState_2);
                DrawBackPanel(rectStatePanel_2);
                DrawBackPanel(rectState_3);
                DrawBackPanel(rectStatePanel_3);

                SetTaskLookStateNumThree();
            }

            DrawSmallStateButton(0, rectStatePanel_1, btnStyleTask);
            DrawSmallStateButton(1, rectStatePanel_2, btnStyleTask);
            DrawSmallStateButton(2, rectStatePanel_3, btnStyleTask);
        }
    }

    private void DrawBackPanel(UnityEngine.Rect rect)
    {
        DrawWindowCenter(backWnd, rect, 8, 8, 8, 8, new UnityEngine.Rect(8, 8, 16, 16));
        DrawWindowBorder(backWnd, rect, 8, 8, 8, 8);
    }

    /// <summary>
    /// GUI.color is saved and restored so the dark brown tint applies only to this label.
    /// </summary>
    private void DrawColoredLabel(UnityEngine.Rect rect)
    {
        UnityEngine.Color buf = UnityEngine.GUI.color;
        UnityEngine.GUI.color = new UnityEngine.Color(0.31f, 0.13f, 0.01f);
        UnityEngine.GUI.Label(rect, DialogBase._("getItDone"));
        UnityEngine.GUI.color = buf;
    }

    /// <summary>
    /// Draws the right-hand box of a single-state task. A complete task gets only the completed
    /// mark and no clickable button, so clicking the row then does nothing.
    /// </summary>
    private void DrawBigStateButton(int stateIndex, UnityEngine.Rect rect, UnityEngine.GUIStyle btnStyleTask)
    {
        float dy = 4;
        float dx = 2;

        float tmpDown = 0;

        // A task counts as complete when its main value reaches the target, or when the value is
        // -1.
        if (currentTask.currentValToComplete >= currentTask.valToComplete
            || currentTask.currentValToComplete == -1)
        {
            UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(rect.x + rect.width * 0.31f - dx + 4.5f,
                                                                rect.y + rect.height * 0.18f + dy - 4,
                                                                CompletedButton.width, CompletedButton.height), CompletedButton);
        }
        else
        {
            // For the bird task, once birds have been introduced, only the progress text is shown,
            // at its own position, with no gold image or label; the row stays clickable.
            if (currentTask.DailyId == "catchBirds" && QuestCreator.birdsIntroduced)
            {
                UnityEngine.GUI.Label(
                    new UnityEngine.Rect(panelStartX + panelWidth * 0.71f, 205 + socialCtrlsOffset, panelWidthOk * 1.45f, panelHeightOk * 1.15f),
                    currentProgressStr[0].ToString());
            }
            else
            {
                // A target of 1 gets no "0/1" text, and the button label moves up 22 px to fill
                // the gap.
                if (currentTask.localValsToComplete[stateIndex] == 1)
                {
                    tmpDown = 22;
                }
                else
                {
                    UnityEngine.GUI.Label(
                        new UnityEngine.Rect(panelStartX + panelWidth * 0.735f - dx - 5, 184 + socialCtrlsOffset + dy, panelWidthOk * 1.45f, panelHeightOk * 1.15f),
                        currentProgressStr[0].ToString());
                }

                UnityEngine.GUI.DrawTexture(GetItDone_1, btnGold1);

                DrawColoredLabel(new UnityEngine.Rect(rect.x - 35 - dx + 1, rect.y + 47 + dy - tmpDown, rect.width * 1.45f, rect.height * 0.45f));
            }

            // The invisible button covers the whole row, not just the gold image, so a click
            // anywhere on the row triggers the task action.
            if (UnityEngine.GUI.Button(rectState_1, string.Empty, btnStyleTask))
            {
                TaskDialogSignals.UIOnTaskButtonClicked(stateIndex, currentTask, State, this);
            }
        }
    }

    /// <summary>
    /// Two-state version. Completion is decided per state by TaskDialogConstructor, so one row can
    /// show the completed mark while the other stays clickable.
    /// </summary>
    private void DrawMediumStateButton(int stateIndex, UnityEngine.Rect rect, UnityEngine.GUIStyle btnStyleTask)
    {
        float dy = 0;

        UnityEngine.Rect dstRect = new UnityEngine.Rect(NullRect);

        if (TaskDialogConstructor.NoStateButtonAtStateIndex(stateIndex, currentTask) == true)
        {
            UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(rect.x + rect.width * 0.31f,
                                                                rect.y + rect.height * 0.25f - 5,
                                                                CompletedButton.width, CompletedButton.height), CompletedButton);
        }
        else
        {
            if (currentTask.localValsToComplete[stateIndex] == 1)
            {
                dy = 22;
            }
            else
            {
                // Progress text rows are 127 px apart; for state 1 with the 30 px offset the label
                // top is 135 + 127 + 30 = 292.
                UnityEngine.GUI.Label(
                    new UnityEngine.Rect(panelStartX + panelWidth * 0.74f, 135 + 127 * stateIndex + socialCtrlsOffset,
                        panelWidthOk * 1.5f, panelHeightOk),
                    currentProgressStr[stateIndex].ToString());
            }

            if (stateIndex == 0)
            {
                if (UnityEngine.GUI.Button(rectState_1, string.Empty, btnStyleTask))
                {
                    TaskDialogSignals.UIOnTaskButtonClicked(stateIndex, currentTask, State, this);
                }
                dstRect = GetItDone_1;
            }
            else if (stateIndex == 1)
            {
                if (UnityEngine.GUI.Button(rectState_2, string.Empty, btnStyleTask))
                {
                    TaskDialogSignals.UIOnTaskButtonClicked(stateIndex, currentTask, State, this);
                }
                dstRect = GetItDone_2;
            }

            // For a state index other than 0 or 1, dstRect stays the zero-size NullRect and the
            // image is not visible.
            UnityEngine.GUI.DrawTexture(dstRect, btnGold1);

            DrawColoredLabel(new UnityEngine.Rect(rect.x - 35, rect.y + 52 - dy, rect.width * 1.45f, rect.height * 0.45f));
        }
    }

    /// <summary>
    /// Three-state version, with smaller rows and a 19 px shift when the state's target is 1.
    /// </summary>
    private void DrawSmallStateButton(int stateIndex, UnityEngine.Rect rect, UnityEngine.GUIStyle btnStyleTask)
    {
        float dy = 0;
        float coeffIntervalStartX = 0.8f;

        float coeffPanelWidthX = 0.9f;

        UnityEngine.Rect dstRect = new UnityEngine.Rect(NullRect);

        if (TaskDialogConstructor.NoStateButtonAtStateIndex(stateIndex, currentTask) == true)
        {

            UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(rect.x + rect.width * 0.31f,
                                                                rect.y + rect.height * 0.18f,
                                                                CompletedButton.width, CompletedButton.height), CompletedButton);
        }
        else
        {
            if (currentTask.localValsToComplete[stateIndex] == 1)
            {
                dy = 19;
            }
            else
            {
                // Rows are 85 px apart here; for state 2 with the 30 px offset the label top is
                // 125 + 170 + 30 = 325.
                UnityEngine.GUI.Label(
                    new UnityEngine.Rect(panelStartX + panelWidth * coeffIntervalStartX, 125 + 85 * stateIndex + socialCtrlsOffset,
                        panelWidthOk * coeffPanelWidthX, panelHeightOk * 0.9f),
                    currentProgressStr[stateIndex]);
            }

            if (stateIndex == 0)
            {
                if (UnityEngine.GUI.Button(rectState_1, string.Empty, btnStyleTask))
                {
                    TaskDialogSignals.UIOnTaskButtonClicked(stateIndex, currentTask, State, this);
                }
                dstRect = GetItDone_1;
            }
            else if (stateIndex == 1)
            {
                if (UnityEngine.GUI.Button(rectState_2, string.Empty, btnStyleTask))
                {
                    TaskDialogSignals.UIOnTaskButtonClicked(stateIndex, currentTask, State, this);
                }
                dstRect = GetItDone_2;

            }
            else if (stateIndex == 2)
            {
                if (UnityEngine.GUI.Button(rectState_3, string.Empty, btnStyleTask))
                {
                    TaskDialogSignals.UIOnTaskButtonClicked(stateIndex, currentTask, State, this);
                }
                dstRect = GetItDone_3;
            }

            UnityEngine.GUI.DrawTexture(dstRect, btnGold1);

            DrawColoredLabel(new UnityEngine.Rect(rect.x - 35, rect.y + 47 - dy, rect.width * 1.45f, rect.height * 0.45f));
        }
    }

    /// <summary>
    /// Named buttons from any earlier layout are removed first, so calling SetTaskObj again does
    /// not register duplicates. Each branch then registers one name per state.
    /// </summary>
    private static void SetRects()
    {
        Instance.RemoveButtonIfExists("GetItDone_1");
        Instance.RemoveButtonIfExists("GetItDone_2");
        Instance.RemoveButtonIfExists("GetItDone_3");
        float offsetY;
        if (currentTask.stateNum == 1)
        {
            // Single row: with the 30 px offset, rectState_1 is (185, 185, 555, 200). Its panel
            // sits at x = 185 + 399.6 - 12 = 572.6, y = 185 + 100 - 40 - 2 = 243, with size 159 by
            // 92.
            offsetY = 155 + socialCtrlsOffset;

            rectState_1       = new UnityEngine.Rect(panelStartX, offsetY, panelWidth, panelSingleHeight);
            rectStatePanel_1  = new UnityEngine.Rect(panelStartX + panelWidth * 0.72f - 12, offsetY + panelSingleHeight * 0.5f - panelTripleHeight * 0.5f - 2,
                                                                             panelWidthOk * 1.7f + 6, panelTripleHeight + 12);


            // These branches are checked in the same order as SetTaskLookStateNumOne, so each
            // rectangle matches what that method draws. Station tasks get a zero-size anchor at
            // 10% of the row width and half its height.
            if (currentTask.stateIndexToRenderStation == 0 && currentTask.stationId != -1)
            {
                renderTaskTextureRect = new UnityEngine.Rect(rectState_1.x + rectState_1.width * 0.1f,
                                                                rectState_1.y + rectState_1.height * 0.5f,
                                                                0, 0);
            }
            else if (currentTask.stateIndexToRenderResource == 0 && currentTask.specificValue != -1)
            {
                renderTaskTextureRect = TaskDialogConstructor.PlaceTextureInRect(rectState_1, resfonWidth - 11.5f, resfonHeight - 11.5f, 0.2f);
            }
            else if (currentTask.stateIndexToRenderComposition == 0)
            {
                // Composition and special contract tasks need both the station anchor and a
                // resource tile rectangle for the items drawn after the station.
                renderTaskTextureRect = new UnityEngine.Rect(rectState_1.x + rectState_1.width * 0.1f,rectState_1.y + rectState_1.height * 0.5f, 0, 0);
                renderTaskTextureRect_2 = TaskDialogConstructor.PlaceTextureInRect(rectState_1, resfonWidth - 11.5f, resfonHeight - 11.5f, 0.2f);
            }
            else if (currentTask.stateIndexToRenderSpecialContract == 0)
            {
                renderTaskTextureRect = new UnityEngine.Rect(rectState_1.x + rectState_1.width * 0.1f,rectState_1.y + rectState_1.height * 0.5f,0, 0);
                renderTaskTextureRect_2 = TaskDialogConstructor.PlaceTextureInRect(rectState_1, resfonWidth - 11.5f, resfonHeight - 11.5f, 0.2f);
            }
            else if (currentTask.IsDaily && currentTask.DailyId == "unlockTrain")
            {
                renderTaskTextureRect = TaskDialogConstructor.PlaceTextureInRect(rectState_1, TaskPic.width * 0.75f, TaskPic.height * 0.75f, 0.3f);
            }
            else if (currentTask.IsDaily && currentTask.DailyId == "unlockRails")
            {
                renderTaskTextureRect = TaskDialogConstructor.PlaceTextureInRect(rectState_1, TaskPic.width, TaskPic.height, 0.28f);
            }
            else
            {
                renderTaskTextureRect = TaskDialogConstructor.PlaceTextureInRect(rectState_1, TaskPic.width, TaskPic.height, 0.2f);
            }

            // Label x is 465 - 200 + 10 = 275, and the label is centred on the row vertically with
            // a height of 135.
            renderTaskLabelRect  = new UnityEngine.Rect(alignCenter - textWidth / 2 + 10,
                                                                         rectState_1.y + rectState_1.height * 0.5f - 135f / 2, 300, 135);

            GetItDone_1          = TaskDialogConstructor.SetBigGetItDoneRect(0, rectStatePanel_1, currentTask);
            // The button names match the GetItDone_N mouse handlers below.
            Instance.AddButton("GetItDone_1", GetItDone_1);
        }
        else if (currentTask.stateNum == 2)
        {
            // Two rows, each 120 px high, starting at 131 and 259 plus the offset, which leaves an
            // 8 px gap.
            offsetY = 131 + socialCtrlsOffset;
            float offsetY_2 = 259 + socialCtrlsOffset;

            rectState_1 = new UnityEngine.Rect(panelStartX, offsetY, panelWidth, panelDoubleHeight);
            rectStatePanel_1 = new UnityEngine.Rect(panelStartX + panelWidth * 0.725f - 12, offsetY + panelDoubleHeight * 0.5f - panelTripleHeight * 0.5f - 2,
                                                                             panelWidthOk * 1.7f, panelTripleHeight + 12);

            rectState_2 = new UnityEngine.Rect(panelStartX, offsetY_2, panelWidth, panelDoubleHeight);
            rectStatePanel_2 = new UnityEngine.Rect(panelStartX + panelWidth * 0.725f - 12, offsetY_2 + panelDoubleHeight * 0.5f - panelTripleHeight * 0.5f - 2,
                                                                             panelWidthOk * 1.7f, panelTripleHeight + 12);         

            if (currentTask.stateIndexToRenderStation == 0 && currentTask.stationId != -1)
            {
                renderTaskTextureRect = new UnityEngine.Rect(rectState_1.x + rectState_1.width * 0.1f,
                                                                rectState_1.y + rectState_1.height * 0.5f,
                                                                0, 0);
            }
            else
            {
                renderTaskTextureRect = TaskDialogConstructor.PlaceTextureInRect(rectState_1, TaskPic.width, TaskPic.height, 0.2f);
            }

            renderTaskLabelRect = new UnityEngine.Rect(alignCenter - textWidth / 2 + 25, offsetY + 37, 270, 50);

            renderTaskTextureRect_2 = TaskDialogConstructor.PlaceTextureInRect(rectState_2, TaskPic_2.width, TaskPic_2.height, 0.2f);
            renderTaskLabelRect_2 = new UnityEngine.Rect(alignCenter - textWidth / 2 + 20, offsetY_2 + 37, 270, 50);

            GetItDone_1 = TaskDialogConstructor.SetMediumGetItDoneRect(0, rectStatePanel_1, currentTask);
            GetItDone_2 = TaskDialogConstructor.SetMediumGetItDoneRect(1, rectStatePanel_2, currentTask);

            Instance.AddButton("GetItDone_1", GetItDone_1);
            Instance.AddButton("GetItDone_2", GetItDone_2);

        }
        else if (currentTask.stateNum == 3)
        {
            // Three rows, each 80 px high, starting at 130, 215 and 300 plus the offset, which
            // leaves a 5 px gap. Only the third row may show a resource tile instead of a picture.
            offsetY = 130 + socialCtrlsOffset;
            float offsetY_2 = 215 + socialCtrlsOffset;
            float offsetY_3 = 300 + socialCtrlsOffset;

            rectState_1 = new UnityEngine.Rect(panelStartX, offsetY, panelWidth, panelTripleHeight);
            rectStatePanel_1 = new UnityEngine.Rect(panelStartX + panelWidth * 0.73f - 2, offsetY, panelWidthOk * 1.7f, panelTripleHeight);

            rectState_2 = new UnityEngine.Rect(panelStartX, offsetY_2, panelWidth, panelTripleHeight);
            rectStatePanel_2 = new UnityEngine.Rect(panelStartX + panelWidth * 0.73f - 2, offsetY_2, panelWidthOk * 1.7f, panelTripleHeight);

            rectState_3 = new UnityEngine.Rect(panelStartX, offsetY_3, panelWidth, panelTripleHeight);
            rectStatePanel_3 = new UnityEngine.Rect(panelStartX + panelWidth * 0.73f - 2, offsetY_3, panelWidthOk * 1.7f, panelTripleHeight);

            renderTaskTextureRect = TaskDialogConstructor.PlaceTextureInRect(rectState_1, TaskPic.width, TaskPic.height, 0.2f);
            renderTaskLabelRect = new UnityEngine.Rect(alignCenter - textWidth / 2, offsetY + 15, 320, 50);

            renderTaskTextureRect_2 = TaskDialogConstructor.PlaceTextureInRect(rectState_2, TaskPic_2.width, TaskPic_2.height, 0.2f);
            renderTaskLabelRect_2 = new UnityEngine.Rect(alignCenter - textWidth / 2, offsetY_2 + 25, 320, 50);

            if (currentTask.stateIndexToRenderResource == 2 && currentTask.specificValue != -1)
            {
                renderTaskTextureRect_3 = TaskDialogConstructor.PlaceTextureInRect(rectState_3, resfonWidth - 51.75f, resfonHeight - 51.75f, 0.2f);
            }
            else
            {
                renderTaskTextureRect_3 = TaskDialogConstructor.PlaceTextureInRect(rectState_3, TaskPic_3.width, TaskPic_3.height, 0.2f);
            }

            renderTaskLabelRect_3 = new UnityEngine.Rect(alignCenter - textWidth / 2, offsetY_3 + 20, 320, 50);

            GetItDone_1 = TaskDialogConstructor.SetSmallGetItDoneRect(0, rectStatePanel_1, currentTask);
            GetItDone_2 = TaskDialogConstructor.SetSmallGetItDoneRect(1, rectStatePanel_2, currentTask);
            GetItDone_3 = TaskDialogConstructor.SetSmallGetItDoneRect(2, rectStatePanel_3, currentTask);

            Instance.AddButton("GetItDone_1", GetItDone_1);
            Instance.AddButton("GetItDone_2", GetItDone_2);
            Instance.AddButton("GetItDone_3", GetItDone_3);
        }
    }

    /// <summary>
    /// Draws the picture side of a single-state task, choosing in order among station, resource,
    /// composition, special contract, decoration, timed chest, the two unlock dailies and a plain
    /// picture. Nothing is drawn for the station kinds when the station lookup returns null.
    /// </summary>
    private void SetTaskLookStateNumOne()
    {
        if (currentTask.stateIndexToRenderStation == 0 && currentTask.stationId != -1)
        {
            Station st = AllStationsInfo.getStation(currentTask.stationId);

            if (st != null)
            {
                UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(renderTaskTextureRect.x - 44, renderTaskTextureRect.y - 54, panel.width * 0.6f, panel.height * 0.6f), panel);

                // Cities are nudged 8 px right.
                UnityEngine.Vector2 pos = new UnityEngine.Vector2(renderTaskTextureRect.x + 17 + (st.isCity ? 8 : 0), renderTaskTextureRect.y + 4);
                UnityEngine.Vector2 size = new UnityEngine.Vector2(panel.width * 0.5f, panel.height * 0.5f);

                RenderStation(st, pos, size);
            }
        }
        else if (currentTask.stateIndexToRenderResource == 0 && currentTask.specificValue != -1)
        {
            DrawResourceInRect(renderTaskTextureRect, 1f, 1f);
        }
        else if (currentTask.stateIndexToRenderComposition == 0)
        {
            Station st = AllStationsInfo.getStation(currentTask.stationId);

            if (st != null)
            {
                UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(renderTaskTextureRect.x - 44, renderTaskTextureRect.y - 54, panel.width * 0.6f, panel.height * 0.6f), panel);

                UnityEngine.Vector2 pos = new UnityEngine.Vector2(renderTaskTextureRect.x + 17, renderTaskTextureRect.y + 4);
                UnityEngine.Vector2 size = new UnityEngine.Vector2(panel.width * 0.5f, panel.height * 0.5f);

                RenderStation(st, pos, size);

                // Composition layout: the station on its panel, then an arrow, then the task's
                // resource tile.
                DrawArrowInRect(new UnityEngine.Vector2(renderTaskTextureRect_2.x + 165,
                    rectStatePanel_1.y + rectStatePanel_1.height * 0.5f - Arrow.width * 1.5f * 0.5f - 10), 1.5f, 1.5f);

                DrawResourceInRect(new UnityEngine.Rect(renderTaskTextureRect_2.x + 250, renderTaskTextureRect_2.y + 4,
                    renderTaskTextureRect_2.width, renderTaskTextureRect_2.height), 1f, 1f);
            }
        }
        else if (currentTask.stateIndexToRenderSpecialContract == 0)
        {
            Station st = AllStationsInfo.getStation(currentTask.stationId);
            if (st != null)
            {
                UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(renderTaskTextureRect.x - 51 + panel.width * 0.05f, renderTaskTextureRect.y - 54 + panel.height * 0.05f,
                    panel.width * 0.5f, panel.height * 0.5f), panel);

                UnityEngine.Vector2 pos = new UnityEngine.Vector2(renderTaskTextureRect.x + 17, renderTaskTextureRect.y + 4);
                UnityEngine.Vector2 size = new UnityEngine.Vector2(panel.width * 0.4f, panel.height * 0.4f);

                RenderStation(st, pos, size);
            }

            DrawArrowInRect(new UnityEngine.Vector2(renderTaskTextureRect_2.x + 110,
                    rectStatePanel_1.y + rectStatePanel_1.height * 0.5f - Arrow.width * 1.2f * 0.5f - 5), 1.2f, 1.2f);

            // Special contract layout: station, arrow, the resource with id specificValue - 1,
            // another arrow, then the resource specificValue. The arrows and resources are drawn
            // even when the station is null.
            DrawResourceInRectByID(currentTask.specificValue - 1, new UnityEngine.Rect(renderTaskTextureRect_2.x + 140, renderTaskTextureRect_2.y + 6,
                    renderTaskTextureRect_2.width, renderTaskTextureRect_2.height), 0.8f, 0.8f);

            DrawArrowInRect(new UnityEngine.Vector2(renderTaskTextureRect_2.x + 242,
                    rectStatePanel_1.y + rectStatePanel_1.height * 0.5f - Arrow.width * 1.2f * 0.5f - 5), 1.2f, 1.2f);

            DrawResourceInRect(new UnityEngine.Rect(renderTaskTextureRect_2.x + 272, renderTaskTextureRect_2.y + 6,
                    renderTaskTextureRect_2.width, renderTaskTextureRect_2.height), 0.8f, 0.8f);
        }
        else if (currentTask.stateIndexToRenderDecoration == 0)
        {
            DrawDecoration(renderTaskTextureRect, currentTask.decorId, 0.6f, 0.6f);
        }
        else if (currentTask.quest == "timedTaskChest")
        {
            // Timed chest layout: the three chest pictures in a row, 130 px apart, with arrows
            // placed between them from the picture widths.
            UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(renderTaskTextureRect.x, renderTaskTextureRect.y,
                TaskPic.width, TaskPic.height), TaskPic);

            DrawArrowInRect(new UnityEngine.Vector2(renderTaskTextureRect.x + TaskPic.width + 30 - Arrow.width * 1.2f * 0.5f, renderTaskTextureRect.y + Arrow.height * 1.2f * 0.5f - 5), 1.2f, 1.2f);

            UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(renderTaskTextureRect.x + 130, renderTaskTextureRect.y,
                TaskPic_2.width, TaskPic_2.height), TaskPic_2);

            DrawArrowInRect(new UnityEngine.Vector2(renderTaskTextureRect.x + TaskPic_2.width + 160 - Arrow.width * 1.2f * 0.5f + 2, renderTaskTextureRect.y + Arrow.height * 1.2f * 0.5f - 5), 1.2f, 1.2f);

            UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(renderTaskTextureRect.x + 260, renderTaskTextureRect.y,
                TaskPic_3.width, TaskPic_3.height), TaskPic_3);
        }
        else if (currentTask.IsDaily && currentTask.DailyId == "unlockRails")
        {
            UnityEngine.Rect backPlate = new UnityEngine.Rect(renderTaskTextureRect.x - 20, renderTaskTextureRect.y - 20, renderTaskTextureRect.width * 1.3f, renderTaskTextureRect.height * 1.8f);

            UnityEngine.GUI.DrawTexture(backPlate, panel);
            UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(renderTaskTextureRect.x - 6, renderTaskTextureRect.y  + 3, renderTaskTextureRect.width, renderTaskTextureRect.height), TaskPic);
        }
        else if (currentTask.IsDaily && currentTask.DailyId == "unlockTrain")
        {
            UnityEngine.Rect backPlate = new UnityEngine.Rect(renderTaskTextureRect.x + 2, renderTaskTextureRect.y + 3, renderTaskTextureRect.width * 0.8f, renderTaskTextureRect.height * 1f);
            UnityEngine.GUI.DrawTexture(backPlate, panel);
            UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(backPlate.x + 7, backPlate.y - 6, backPlate.width * 0.9f, backPlate.height), panelRail);
            UnityEngine.GUI.DrawTexture(renderTaskTextureRect, TaskPic);
        }
        else
        {
            UnityEngine.GUI.DrawTexture(renderTaskTextureRect, TaskPic);
        }

        // Composition, special contract and chest layouts carry no description text; other kinds
        // get the first state text, shifted and narrowed to leave room for their picture.
        if (currentTask.stateIndexToRenderComposition != 0 && currentTask.stateIndexToRenderSpecialContract != 0 && currentTask.quest != "timedTaskChest")
        {
            if (currentTask.stateIndexToRenderDecoration == 0 || currentTask.stateIndexToRenderStation == 0)
            {
                UnityEngine.GUI.Label(new UnityEngine.Rect(renderTaskLabelRect.x + 45,
                    renderTaskLabelRect.y,
                    renderTaskLabelRect.width * 0.85f, renderTaskLabelRect.height), currentTask.stateText[0]);
            }
            else if (currentTask.stateIndexToRenderResource == 0)
            {
                UnityEngine.GUI.Label(new UnityEngine.Rect(renderTaskLabelRect.x + 50,
                    renderTaskLabelRect.y,
                    renderTaskLabelRect.width * 0.7f, renderTaskLabelRect.height), currentTask.stateText[0]);
            }
            else
            {
                if (currentTask.IsDaily && (currentTask.DailyId == "unlockRails" || currentTask.DailyId == "unlockTrain"))
                {
                    UnityEngine.GUI.Label(new UnityEngine.Rect(renderTaskLabelRect.x + 18, renderTaskLabelRect.y,
                        renderTaskLabelRect.width, renderTaskLabelRect.height), currentTask.stateText[0]);
                }
                else
                {
                    UnityEngine.GUI.Label(renderTaskLabelRect, currentTask.stateText[0]);
                }
            }
        }
    }

    private void SetTaskLookStateNumTwo()
    {
        // DrawTaskComposition returns false when the state has no station or resource to show, and
        // only then is the plain picture drawn.
        if (!DrawTaskComposition(renderTaskTextureRect, 0))
        {
            UnityEngine.GUI.DrawTexture(renderTaskTextureRect, TaskPic);
        }

        UnityEngine.GUI.Label(renderTaskLabelRect, currentTask.stateText[0]);

        if (!DrawTaskComposition(renderTaskTextureRect_2, 1))
        {
            UnityEngine.GUI.DrawTexture(renderTaskTextureRect_2, TaskPic_2);
        }

        UnityEngine.GUI.Label(renderTaskLabelRect_2, currentTask.stateText[1]);
    }

    private void SetTaskLookStateNumThree()
    {
        UnityEngine.GUI.DrawTexture(renderTaskTextureRect, TaskPic);
        UnityEngine.GUI.Label(renderTaskLabelRect, currentTask.stateText[0]);

        UnityEngine.GUI.DrawTexture(renderTaskTextureRect_2, TaskPic_2);
        UnityEngine.GUI.Label(renderTaskLabelRect_2, currentTask.stateText[1]);

        if (currentTask.stateIndexToRenderResource == 2 && currentTask.specificValue != -1)
        {
            DrawResourceInRect(renderTaskTextureRect_3, 1f, 1f);
        }
        else
        {
            UnityEngine.GUI.DrawTexture(renderTaskTextureRect_3, TaskPic_3);
        }

        UnityEngine.GUI.Label(renderTaskLabelRect_3, currentTask.stateText[2]);
    }

    /// <summary>
    /// Draws the whole dialog each GUI event in this order: header band, state rows, header text,
    /// rewards, character picture, then fireworks on top.
    /// </summary>
    public override void DialogInit(int wnd)
    {
        UnityEngine.GUIStyle style;
        // This holds a reference to the skin's label style, so the centring and highlight colour
        // apply to every later GUI.Label drawn with the default skin, not only here.
        style = UnityEngine.GUI.skin.label;

        style.alignment = UnityEngine.TextAnchor.MiddleCenter;
        style.normal.textColor = DialogBase.highlightColor;

        DrawWindowCenter(backWnd, new UnityEngine.Rect(panelStartX, 45 + socialCtrlsOffset, panelWidth, 80), 8, 8, 8, 8,
            new UnityEngine.Rect(8, 8, 16, 16));
        DrawWindowBorder(backWnd, new UnityEngine.Rect(panelStartX, 45 + socialCtrlsOffset, panelWidth, 80), 8, 8, 8, 8);

        DrawTaskPanels();

        // The header shows the task's normal text only in state 1; any other state, including the
        // initial 3, shows the done text.
        if (State == 1)
        {
            UnityEngine.Rect lblRectHeader = new UnityEngine.Rect(panelStartX + panelWidth * 0.02f, 38 + socialCtrlsOffset, panelWidth * 0.95f, 90);
            Functions.Label3D(lblRectHeader, currentTask.HeaderText, UnityEngine.Color.black, headerTextColor);
        }
        else
        {
            UnityEngine.Rect lblRectHeader = new UnityEngine.Rect(panelStartX + panelWidth * 0.02f, 38 + socialCtrlsOffset, panelWidth * 0.95f, 90);
            Functions.Label3D(lblRectHeader, currentTask.HeaderDoneText, UnityEngine.Color.black, headerTextColor);
        }

        DrawRewardInfo();

        if (State == 1)
        {
            UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(0, 205, Girl.width * 0.95f, Girl.height * 0.95f), Girl);
        }
        else if (State == 2)
        {
            UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(20, 47, GirlDone.width * 0.9f, GirlDone.height * 0.9f), GirlDone);
        }

        // Fireworks are rendered last so they appear above everything else in the dialog.
        if (State == 2 && fireworks != null)
        {
            for (int i = 0; i < fireworks.Length; i++)
            {
                if (fireworks[i] != null)
                {
                    fireworks[i].render();
                }
            }
        }
    }

    /// <summary>
    /// Skipped entirely when both rewards are 0, which leaves the bottom strip empty.
    /// </summary>
    private void DrawRewardInfo()
    {
        if (CoinsReward == 0 && ExpReward == 0)
        {
            return;
        }

        float offsetY = 400 + socialCtrlsOffset;

        DrawWindowCenter(backWnd, new UnityEngine.Rect(panelStartX, 385 + socialCtrlsOffset, panelWidth, 78), 8, 8, 8, 8,
            new UnityEngine.Rect(8, 8, 16, 16));
        DrawWindowBorder(backWnd, new UnityEngine.Rect(panelStartX, 385 + socialCtrlsOffset, panelWidth, 78), 8, 8, 8, 8);

        UnityEngine.GUI.Label(new UnityEngine.Rect(230, offsetY, 100, 50), RewardText);

        // The skin alignment is switched to right-aligned for the amounts and restored at the end,
        // so later labels keep the centring set in DialogInit.
        UnityEngine.TextAnchor baseAlign = UnityEngine.GUI.skin.label.alignment;
        UnityEngine.GUI.skin.label.alignment = UnityEngine.TextAnchor.MiddleRight;


        // Amounts sit at x 355 and 560, with each icon about 100 px to the right of its label's
        // left edge.
        UnityEngine.Rect coinsLabelRect = new UnityEngine.Rect(355, offsetY, 100, 50);
        UnityEngine.Rect coinTexRect = new UnityEngine.Rect(coinsLabelRect.x + 105, coinsLabelRect.y + 5, Dialog.coinsSilver.width, Dialog.coinsSilver.height);

        UnityEngine.Rect expLabelRect = new UnityEngine.Rect(560, offsetY, 100, 50);
        UnityEngine.Rect expTexRect = new UnityEngine.Rect(expLabelRect.x + 100, expLabelRect.y + 5, Dialog.ExpTexture.width, Dialog.ExpTexture.height);


        UnityEngine.GUI.Label(coinsLabelRect, "+ " + CoinsReward.ToString());
        UnityEngine.GUI.DrawTexture(coinTexRect, coinsSilver);
        UnityEngine.GUI.Label(expLabelRect, "+ " + ExpReward.ToString());
        UnityEngine.GUI.DrawTexture(expTexRect, ExpTexture);


        UnityEngine.GUI.skin.label.alignment = baseAlign;
    }

    public override void Activate()
    {
        // Opening without a task does nothing, which skips base activation and the counters below.
        if (currentTask == null)
        {
            return;
        }

        if (TaskController.ControllerState == 1)
        {
            ArrowController.ShowArrowOnRes(false);
        }

        if (TaskController.isAfterTutorialState)
        {
            ArrowController.SetArrowOnQuests(false);
            TaskController.isAfterTutorialState = false;
        }

        if (State == 1)
        {
            title = currentTask.title;
        }
        else if (State == 2)
        {
            title = currentTask.titleDone;
            // A done task pays its coins when the dialog opens; experience and loot are granted
            // only when it closes.
            Core.addMoney(CoinsReward, true);
        }

        base.onActivated();

        TaskController.OnTaskDialogOpened(currentTask, State);

        // The viewed flag is read before it is set to true, so isFirstTimeOpened is true only on
        // the first opening of this task.
        if (!currentTask.isViewed)
        {
            isFirstTimeOpened = true;
        }
        else
        {
            isFirstTimeOpened = false;
        }

        currentTask.IsViewed = true;

        isActive = true;

        ActiveDialogCount++;
    }

    public override void Deactivate()
    {
        // Closing a done sell-resource task marks the end of the tutorial, which triggers the
        // tutorial-ended dialog further down.
        if (State == 2 && currentTask.quest == "sellResource")
        {
            TaskController.isAfterTutorialState = true;
        }

        // Unlike Activate there is no null check, so this requires a task to have been set.
        currentTask.OnTaskDialogClosed(isFirstTimeOpened, State);
        TaskController.OnTaskDialogClosed(currentTask, State);

        int index = (TaskController.currentTasks.IndexOf(currentTask.quest));

        // Closing rewards and removes a done task, or one whose value is -1 even while in state 1.
        if (State == 2 || currentTask.currentValToComplete == -1)
        {
            TaskController.OnTaskAboutToBeClosed(currentTask);

            Core.addExp(ExpReward);

            // Loot starts at the task's button in the side list: rows are 90 px apart from the
            // first visible index. For example, list index 4 with startIndex 2 gives startY + 180.
            UnityEngine.Vector2 startOfLoot = new UnityEngine.Vector2(TaskBtnHandler.startX,
                (TaskBtnHandler.startY + 90 * (TaskController.currentTasks.IndexOf(currentTask.quest) - TaskBtnHandler.Instance.startIndex)));

            CollectionController.TryGetItem(currentTask, startOfLoot, 20, false);
        }

        isActive = false;

        if (TaskController.isAfterTutorialState)
        {
            TaskController.InvokeTutorialEndedDialog();
        }

        base.onDeactivated();

        ActiveDialogCount--;
    }

    /// <summary>
    /// Hover handlers resize the static button rectangle by ref, growing it on enter (true) and
    /// restoring it on exit (false).
    /// </summary>
    void GetItDone_1OnMouseEnter()
    {
        TransformBtnRect(ref GetItDone_1, true);
    }

    void GetItDone_1OnMouseOut()
    {
        TransformBtnRect(ref GetItDone_1, false);
    }

    void GetItDone_2OnMouseEnter()
    {
        TransformBtnRect(ref GetItDone_2, true);
    }

    void GetItDone_2OnMouseOut()
    {
        TransformBtnRect(ref GetItDone_2, false);
    }

    void GetItDone_3OnMouseEnter()
    {
        TransformBtnRect(ref GetItDone_3, true);
    }

    void GetItDone_3OnMouseOut()
    {
        TransformBtnRect(ref GetItDone_3, false);
    }   

   #endregion

    #region drawing elements in task

    /// <summary>
    /// Handles a state shown as a station or a resource and returns true for either, even when the
    /// station lookup is null or the event is not Repaint. This stops the caller from drawing the
    /// fallback picture for that state.
    /// </summary>
    private bool DrawTaskComposition(UnityEngine.Rect renderRect, int currentStateIndex)
    {
        if (currentTask.stateIndexToRenderStation == currentStateIndex && currentTask.stationId != -1)
        {
            Station st = AllStationsInfo.getStation(currentTask.stationId);

            if (st != null && UnityEngine.Event.current.type.Equals(UnityEngine.EventType.Repaint))
            {
                UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(renderRect.x - 44, renderRect.y - 48, panel.width * 0.5f, panel.height * 0.5f), panel);

                // Cities are shifted 9 px right and 2 px up.
                float stationCoordH = (st.isCity ? 9 : 0);
                float stationCoordK = (st.isCity ? -2 : 0);

                UnityEngine.Vector2 pos = new UnityEngine.Vector2(renderRect.x + 5 + stationCoordH, renderRect.y + stationCoordK);
                UnityEngine.Vector2 size = new UnityEngine.Vector2(panel.width * 0.5f, panel.height * 0.5f);

                RenderStation(st, pos, size);
            }
        }
        else if (currentTask.stateIndexToRenderResource == currentStateIndex && currentTask.specificValue != -1)
        {
            if (UnityEngine.Event.current.type.Equals(UnityEngine.EventType.Repaint))
            {
                DrawResourceInRect(renderRect, 1.5f, 1.5f);
            }
        }
        else
        {
            return false;
        }

        return true;
    }

    public void RenderStation(Station st, UnityEngine.Vector2 stationPos, UnityEngine.Vector2 maxSize)
    {
        // Non-city farm stations get a level-specific icon loaded once and cached on the task, for
        // example the farm path with "2" appended at level 2. Other stations render through their
        // own renderOnGUI.
        if (!st.isCity && currentTask.specialIcon == null)
        {
            if (st.libraryItemName == "Agfarm")
            {
                currentTask.specialIcon = Core.loadTexture("GUI/task/agfarm" + st.getLevel());
            }
            else if (st.libraryItemName == "Farm")
            {
                currentTask.specialIcon = Core.loadTexture("GUI/task/farm" + st.getLevel());
            }
        }

        if (currentTask.specialIcon != null)
        {
            UnityEngine.Vector2 origSize = new UnityEngine.Vector2(currentTask.specialIcon.width, currentTask.specialIcon.height);

            // The scale is the larger of the two size ratios, raised to at least 1, so the icon
            // only ever shrinks to fit. For example, 200x100 into 100x100 gives ratios 2 and 1, so
            // the icon is drawn at 100x50, centred on stationPos.
            float coeffX = origSize.x / maxSize.x;
            float coeffY = origSize.y / maxSize.y;

            float coeff = coeffX;
            if (coeffY >= coeffX)
            {
                coeff = coeffY;
            }

            if (coeff < 1f)
            {
                coeff = 1f;
            }

            UnityEngine.Vector2 size = new UnityEngine.Vector2(origSize.x / coeff, origSize.y / coeff);
            UnityEngine.Rect dstRect = new UnityEngine.Rect(stationPos.x - (size.x / 2.0f), stationPos.y - (size.y / 2.0f), size.x, size.y);

            UnityEngine.GUI.DrawTexture(dstRect, currentTask.specialIcon);
        }
        else
        {
            st.renderOnGUI(stationPos, maxSize, !st.isCity);
        }
    }

    public void DrawDecoration(UnityEngine.Rect dstRect, int decorId, float coefX, float coefY)
    {
        // A decorId of -1 means no decoration and draws nothing; other ids index
        // Decorations.textures directly.
        if (decorId == -1)
        {
            return;
        }

        float backW = panel.width * coefX;
        float backH = panel.height * coefY;

        float dx = -10;
        float dy = -15;

        UnityEngine.Rect panelRect = new UnityEngine.Rect(dstRect.x + dx, dstRect.y + dy, backW, backH);

        float decoW = Decorations.textures[decorId].width;
        float decoH = Decorations.textures[decorId].height;

        UnityEngine.GUI.DrawTexture(panelRect, panel);
        float fixDecor = 0;
        // Decoration 0 is nudged 5 px right; every decoration is drawn at its own size, centred in
        // the scaled panel.
        if (decorId == 0)
        {
            fixDecor = 5;
        }
        UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(panelRect.x + (panelRect.width - decoW) * 0.5f + fixDecor, panelRect.y + (panelRect.height - decoH) * 0.5f, decoW, decoH), Decorations.textures[decorId]);
    }

    /// <summary>
    /// Draws the task's own resource, specificValue.
    /// </summary>
    private static void DrawResourceInRect(UnityEngine.Rect parentRect, float coefX = 1f, float coefY = 1f)
    {
        DrawResourceInRectByID(currentTask.specificValue, parentRect, coefX, coefY);
    }

    public static void DrawResourceInRectByID(int resId, UnityEngine.Rect parentRect, float coefX = 1f, float coefY = 1f)
    {
        // Scales the rectangle about its centre. For example, 100x100 with coefficients 0.8
        // becomes 80x80, inset by 10 on each side.
        parentRect = new UnityEngine.Rect(parentRect.x + parentRect.width * (1f - coefX) * 0.5f,
            parentRect.y + parentRect.height * (1f - coefY) * 0.5f,
            parentRect.width * coefX,
            parentRect.height * coefY);

        UnityEngine.GUI.DrawTexture(parentRect, resfon);

        // The border starts 4 px up and left and is 10% larger than the tile.
        UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(parentRect.x - 4, parentRect.y - 4, parentRect.width * 1.1f, parentRect.height * 1.1f), borderItemSmall);

        // The resource is one cell of a shared atlas; its pixel rectangle is looked up by id and
        // turned into UV coordinates for Graphics.DrawTexture.
        UnityEngine.Rect resRect = (UnityEngine.Rect)AllStationsInfo.imageNameOfResourse[resId];
        float whRatio = resRect.width / resRect.height;
        UnityEngine.Rect destRect = new UnityEngine.Rect(
            parentRect.x + parentRect.width * 0.25f,
            parentRect.y + parentRect.height * 0.25f,
            parentRect.width * 0.5f,
            parentRect.height * 0.5f);

        float dstWidth = destRect.width;
        float dstHeight = destRect.height;

        // Fits the cell's aspect ratio into the half-size box, then enlarges it 1.6 times. For
        // example, a 64x32 cell in a 50x50 box becomes 50x25, then 80x40.
        if (whRatio > dstWidth / dstHeight)
        {
            dstHeight = dstWidth / whRatio;
        }
        else
        {
            dstWidth = dstHeight * whRatio;
        }

        destRect.width = dstWidth * 1.6f;
        destRect.height = dstHeight * 1.6f;

        destRect.x += 0.5f * (parentRect.width - destRect.width) - parentRect.height * 0.25f;
        destRect.y += 0.5f * (parentRect.height - destRect.height) - parentRect.width * 0.25f;

        UnityEngine.Graphics.DrawTexture(destRect, AllStationsInfo.resTexture, Functions.PixelsToUV(resRect, AllStationsInfo.resTexture), 0, 0, 0, 0);
    }

    /// <summary>
    /// coords is the top-left corner; the arrow is drawn at its texture size times the
    /// coefficients.
    /// </summary>
    private static void DrawArrowInRect(UnityEngine.Vector2 coords, float coefX = 1.5f, float coefY = 1.5f)
    {
        UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(coords.x, coords.y, Arrow.width * coefX, Arrow.height * coefY), Arrow);
    }

    #endregion
}
