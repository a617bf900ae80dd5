/*
 * Builds and drives a dialog for one production station. It shows ten resource slots in two rows
 * of five, arrows and swipes to page between stations, an unlock flow, contract start and stop
 * flows, and a live timer, progress bar and running light on the slot being produced. Start lays
 * out the arrow rects and calls setInfoFabric, which loads the station for idFabric, refills the
 * per-slot rects, tickers, ResButton entries and open flags, and rebuilds the view. DialogPreInit
 * then draws the panel and creates each slot's widgets through CreateResButton, which reads those
 * arrays, so setInfoFabric must run first for the current station. Clicks go through ResClicked
 * into callForceStopGoodDialog, train selection or UnlockResButtonClicked, and Update reads the
 * shared fabric state each frame to refresh the working slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIFabricDialog : UIDialog
{
    /// <summary>
    /// Holds every widget drawn for one resource slot, together with the slot's resource record and
    /// full info, so Update can refresh the slot and destroy can tear it down as a unit.
    /// </summary>
    private class ResButton
    {
        public ResourseInfo r;

        public FullResInfo fri;

        public UISprite resfonSprite;

        public UISprite resfonQuestionSprite;

        public UISprite resSprite;

        public UISprite progressSprite;

        public UISprite resfonLockedSprite;

        public UITextInstance levelfriendsLabel;

        public UITextInstance timeLabel;

        /// <summary>
        /// True while timeLabel shows a live countdown rather than the static production time.
        /// Update uses it to switch the label, progress bar and overlay back exactly once when the
        /// slot stops being the working one.
        /// </summary>
        public bool isCountingTime;

        public UISprite borderItemSprite;

        public UISprite borderItemCostExpSprite;

        public UITextInstance moneyLabel;

        public UITextInstance expLabel;

        public UITextInstance titleLabel;

        public UISprite lockSprite;

        public UIButton clickButton;

        public UISprite resSpriteBonus;

        public UITextInstance decorBonus;

        /// <summary>
        /// Destroys each widget that exists and nulls its field. A slot built with only some
        /// widgets, for example with no bonus label, tears down without touching the missing ones,
        /// and a second call finds every field null and does nothing.
        /// </summary>
        public void destroy()
        {
            // The cast to object makes each test a plain reference comparison, bypassing any
            // overloaded equality operator on the widget types.
            if ((object)decorBonus != null)
            {
                decorBonus.destroy();
                decorBonus = null;
            }
            if ((object)resSpriteBonus != null)
            {
                resSpriteBonus.destroy();
                resSpriteBonus = null;
            }
            if ((object)resfonSprite != null)
            {
                resfonSprite.destroy();
                resfonSprite = null;
            }
            if ((object)resfonQuestionSprite != null)
            {
                resfonQuestionSprite.destroy();
                resfonQuestionSprite = null;
            }

            if ((object)resSprite != null)
            {
                resSprite.destroy();
                resSprite = null;
            }
            if ((object)progressSprite != null)
            {
                progressSprite.destroy();
                progressSprite = null;
            }
            if ((object)resfonLockedSprite != null)
            {
                resfonLockedSprite.destroy();
                resfonLockedSprite = null;
            }
            if ((object)levelfriendsLabel != null)
            {
                levelfriendsLabel.destroy();
                levelfriendsLabel = null;
            }
            if ((object)timeLabel != null)
            {
                timeLabel.destroy();
                timeLabel = null;
            }
            if ((object)borderItemSprite != null)
            {
                borderItemSprite.destroy();
                borderItemSprite = null;
            }
            if ((object)borderItemCostExpSprite != null)
            {
                borderItemCostExpSprite.destroy();
                borderItemCostExpSprite = null;
            }
            if ((object)moneyLabel != null)
            {
                moneyLabel.destroy();
                moneyLabel = null;
            }
            if ((object)expLabel != null)
            {
                expLabel.destroy();
                expLabel = null;
            }
            if ((object)titleLabel != null)
            {
                titleLabel.destroy();
                titleLabel = null;
            }
            if ((object)lockSprite != null)
            {
                lockSprite.destroy();
                lockSprite = null;
            }
            if ((object)clickButton != null)
            {
                clickButton.destroy();
                clickButton = null;
            }
        }
    }

    private Rect leftBtnRect;

    private Rect rightBtnRect;

    /// <summary>
    /// These enlarged hit areas are twice the arrow size. They back the invisible buttons drawn in
    /// DialogPreInit and are also checked in TouchOutside, so a touch near an arrow still pages
    /// stations.
    /// </summary>
    private Rect bigLeftBtnRect;

    private Rect bigRightBtnRect;

    /// <summary>
    /// This is the left origin of the panel content, set in Awake to half the left-arrow width.
    /// Slot centres and arrow rects are all offsets from it and from fabricbgY.
    /// </summary>
    private float fabricbgX;

    private float fabricbgY;

    /// <summary>
    /// The fixed panel size sets the dialog's width and height in Start, and it also drives the
    /// vertical placement of the rows, the arrows and the swipe threshold.
    /// </summary>
    private int fabricaPanel00width = 733;

    private int fabricaPanel00height = 550;

    private int resfonWidth = 115;

    private int resfonHeight = 115;

    private int resProgressWidth = 106;

    private int resProgressHeight = 85;

    /// <summary>
    /// Hit rect of each slot, indexed by the station's resource list index, not by screen position.
    /// setInfoFabric rebuilds it for every station.
    /// </summary>
    private ArrayList resButtonRect = new ArrayList();

    /// <summary>
    /// Widgets for the ten slots, indexed by resource list index. setInfoFabric replaces each entry
    /// with an empty ResButton before CreateResButton fills it.
    /// </summary>
    private ResButton[] resButton = new ResButton[10];

    private bool isDragStarted;

    private Vector2 controllerPosOnStopDrag;

    private Vector2 controllerPosOnStartDrag;

    /// <summary>
    /// Ten open flags indexed by slot position 0..9. Entry n is true when n + 1 appears in
    /// fabric.resources_opened.
    /// </summary>
    private ArrayList flags = new ArrayList();

    /// <summary>
    /// Centre of each slot by position, filled once in Awake. Entries 0..4 are the top row and 5..9
    /// the row below, so position p and p + 5 share a column.
    /// </summary>
    private ArrayList coordOfRes = new ArrayList();

    private int idFabric;

    private Station fabric;

    private Vector3 oldscaleFon;

    private Vector3 oldscale;

    private Forex forex;

    /// <summary>
    /// Forex ticker per resource list index. CreateResButton uses its price for the money and
    /// experience figures.
    /// </summary>
    private ArrayList tickerOfRes = new ArrayList();

    public UITexture resBonus;

    /// <summary>
    /// Parts of the station picture drawn in the panel. Update animates them every frame, and they
    /// are destroyed before each rebuild.
    /// </summary>
    private UIDialog.StationPart[] stationParts;

    /// <summary>
    /// Four sprites that form the light running round the working slot's border. They are created
    /// hidden and are placed only by Update.
    /// </summary>
    private UISprite[] lightLine;

    /// <summary>
    /// Column number (pos - 4, so 1..5) of the bottom-row slot that got a background because its
    /// contract was running at build time, or 0 if there is none. Update uses it to show that
    /// slot's question overlay again once work stops.
    /// </summary>
    private int specialContractResId;

    private Vector2 drawFabricRect;

    /// <summary>
    /// Evaluated once when the dialog object is created. It is true on screens 480 pixels wide or
    /// narrower and selects the larger text style and the short SmScr text keys throughout.
    /// </summary>
    private bool useBigFonts = Screen.width <= 480;

    /// <summary>
    /// Set by setInfoFabric and onPopUp while the runSpecialContract task is active. It lets
    /// Deactivate close in task states that would otherwise block it, and makes Deactivate clear
    /// the task's isGetItDoneClicked flag.
    /// </summary>
    private bool canSkipContractTask;

    public UIFabricDialog()
    {
    }

    /// <summary>
    /// Precomputes the ten slot centres. Columns are borderItem.height + 12 apart, starting 30 past
    /// fabricbgX plus half a border width. The bottom row sits 35 + borderItem.width + 4 below the
    /// top row. Example: with a 100 by 100 border and fabricbgX 40, the top-row x values are 120,
    /// 232, 344, 456 and 568.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        fabricbgX = UIDialog.leftBtnTexture.width / 2;
        fabricbgY = 30f;
        for (int i = 0; i < 5; i++)
        {
            // The row base is fabricbgY + 526 / 2.3, about 258.7 with fabricbgY 30. The top row
            // then adds half the border height minus 8.
            coordOfRes.Add(new Vector2(fabricbgX + 30f + (float)((UIDialog.borderItem.height + 12) * i) + UIDialog.borderItem.width / 2, fabricbgY + (float)((fabricaPanel00height - 24) / 2.3f) + UIDialog.borderItem.height / 2 - 8f));
        }
        for (int j = 5; j < 10; j++)
        {
            // j - 5 reuses the top row's column spacing, so position j lies straight below
            // position j - 5.
            coordOfRes.Add(new Vector2(fabricbgX + 30f + (float)((UIDialog.borderItem.height + 12) * (j - 5)) + UIDialog.borderItem.width / 2, fabricbgY + (float)((fabricaPanel00height - 24) / 2.3f) + 35f + (float)UIDialog.borderItem.width + UIDialog.borderItem.height / 2 - 4f));
        }
    }

    /// <summary>
    /// Sets the dialog's fixed properties before BasicStart, then derives the arrow rects. Both
    /// arrows sit at fabricbgY + 526 / 6, and the integer division gives 87, so y is 117 with
    /// fabricbgY 30. The dialog width is the panel width plus half an arrow, minus 10.
    /// </summary>
    private void Start()
    {
        keepOpenedOnTouchedOutside = true;
        LoadTextures();
        typeDialog = 9;
        width = fabricaPanel00width + UIDialog.leftBtnTexture.width / 2 - 10;
        height = fabricaPanel00height;
        isNO = false;
        BasicStart();
        leftBtnRect = new Rect(fabricbgX - UIDialog.leftBtnTexture.width / 2 + 4f, fabricbgY + (float)((fabricaPanel00height - 24) / 6), (float)UIDialog.leftBtnTexture.width, (float)UIDialog.leftBtnTexture.height);
        rightBtnRect = new Rect(fabricbgX + (float)fabricaPanel00width - UIDialog.rightBtnTexture.width / 2 - 14f, fabricbgY + (float)((fabricaPanel00height - 24) / 6), (float)UIDialog.rightBtnTexture.width, (float)UIDialog.rightBtnTexture.height);
        // The big left rect spans one arrow width further left, and the big right rect starts at
        // the arrow's own x and extends one width further right. Each adds half an arrow height
        // above and below.
        bigLeftBtnRect = new Rect(leftBtnRect.x - leftBtnRect.width, leftBtnRect.y - leftBtnRect.height * 0.5f, leftBtnRect.width * 2f, leftBtnRect.height * 2f);
        bigRightBtnRect = new Rect(rightBtnRect.x, rightBtnRect.y - rightBtnRect.height * 0.5f, rightBtnRect.width * 2f, rightBtnRect.height * 2f);
        MenuPanel.Instance.HideMenuPanel();
        // The bonus marker texture is loaded only when nothing was assigned to the public field.
        if ((object)resBonus == null)
        {
            resBonus = UILoadTexture("bonusmarker");
        }
        // Builds the content for whatever idFabric holds at this point, including a value stored
        // earlier by setId.
        setInfoFabric();
    }

    /// <summary>
    /// Lets a touch outside the dialog's own area still page stations when it lands in an enlarged
    /// arrow rect. The two tests are independent.
    /// </summary>
    public override void TouchOutside(Vector2 pos)
    {
        if (bigLeftBtnRect.Contains(pos))
        {
            OnLeftBtnClicked();
        }
        if (bigRightBtnRect.Contains(pos))
        {
            OnRightBtnClicked();
        }
    }

    public override void DialogInit(int wnd)
    {
    }

    /// <summary>
    /// Stores the station id. The view is rebuilt at once only while the dialog is active;
    /// otherwise the id waits for the next setInfoFabric call, such as the one in Start.
    /// </summary>
    public void setId(int id)
    {
        idFabric = id;
        if (isActive)
        {
            setInfoFabric();
        }
    }

    protected override void DrawGUI()
    {
        base.DrawGUI();
    }

    /// <summary>
    /// Decides whether a top-row position may be unlocked with money once its level and friend
    /// requirements are met. It returns false for position 4, for any station with mapId 8, and for
    /// positions above 2 on any mapId above 0; callers then charge gold. Example: position 3 gives
    /// true on mapId 0 and false on mapId 1.
    /// </summary>
    private bool resAvelibleUnlockForFriends(int resId)
    {
        if (resId == 4 || fabric.mapId == 8 || (fabric.mapId > 0 && resId > 2))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Draws the static panel parts and creates all slot widgets, the hidden light sprites, the
    /// unlock button for the first locked top-row slot and the paging controls. It reads fabric,
    /// flags, coordOfRes and resButton as setInfoFabric left them.
    /// </summary>
    public override void DialogPreInit(int wnd)
    {
        TopDialogRealrect = new Rect(fabricbgX - 5f, fabricbgY - 16f, fabricaPanel00width, fabricaPanel00height - 4);
        // The lower panel starts at fabricbgY + 516 / 2.9, about 177.9 below the origin, and runs
        // to the bottom of TopDialogRealrect.
        DrawWindowCenter(new Rect(TopDialogRealrect.x, fabricbgY + (float)((fabricaPanel00height - 34) / 2.9f), TopDialogRealrect.width, TopDialogRealrect.yMax - (fabricbgY + (float)((fabricaPanel00height - 34) / 2.9f))));
        Vector2 panelSize = new Vector2((float)UIDialog.fabricbg.width * 1.4f, (float)UIDialog.fabricbg.height * 1.4f);
        // The station background is drawn at 1.4 times its texture size and centred horizontally
        // in the dialog rect.
        Rect fabricRect = new Rect(TopDialogRealrect.x + (TopDialogRealrect.width - panelSize.x) / 2f, fabricbgY, panelSize.x, panelSize.y);
        GUIDrawTexture(fabricRect, UIDialog.fabricbg, 3);
        // The station picture is centred 10 units below the background's centre.
        drawFabricRect = new Vector2(fabricRect.x + fabricRect.width / 2f, fabricRect.y + fabricRect.height / 2f + 10f);
        stationParts = renderStationOnGUI(base.gameObject, drawFabricRect, 2);
        DrawWindowBorder(TopDialogRealrect);
        GUIDrawTexture(new Rect(fabricbgX + 6f, fabricbgY + (float)((fabricaPanel00height - 34) / 2.9f), UIDialog.gorodPanel02.width, UIDialog.gorodPanel02.height), UIDialog.gorodPanel02);
        // The upgrade table is keyed first by the station's server id, then by slot position + 1
        // as a string.
        Hashtable upgrades = (Hashtable)((Hashtable)Core.getShopItems("stat_upgr"))[fabric.idOnServer.ToString()];
        for (int i = 0; i < 10; i++)
        {
            CreateResButton(i);
        }
        lightLine = new UISprite[4];
        for (int j = 0; j < lightLine.Length; j++)
        {
            lightLine[j] = GUIDrawTexture(new Rect(0f, 0f, 0.8f * UIDialog.resLight.width, 0.8f * UIDialog.resLight.height), UIDialog.resLight, -1);
            lightLine[j].hidden = true;
        }
        // IndexOf(false) finds the lowest unopened position. The unlock button appears only when
        // that position is in the top row, so nothing is offered once positions 0..4 are all open.
        int lockedPos = flags.IndexOf(false);
        if (lockedPos != -1 && lockedPos < 5)
        {
            // The gold button sits under the locked slot, 75 units below its centre less a quarter
            // of the button height.
            GUIButton(new Rect(((Vector2)coordOfRes[lockedPos]).x - (float)UIDialog.borderItem.width / 2f, ((Vector2)coordOfRes[lockedPos]).y - (float)(UIDialog.btnGold1.height / 4) + 75f, UIDialog.borderItem.width, UIDialog.btnGold1.height - 23), UIDialog.btnGold1, UnlockResButtonClicked, UnlockResButtonOnMouseOver);
            Hashtable upgrade = (Hashtable)upgrades[(lockedPos + 1).ToString()];
            int needLevel = Convert.ToInt32((string)upgrade["need_level"]);
            int needFriends = Convert.ToInt32((string)upgrade["friends"]);
            // There are three label layouts. A gold price (votes scaled by Core.deflatio) is used
            // when money unlock is allowed but the level or friend count falls short. A silver
            // price (cost times GOODS_UNLOCK_COEF) is used when both are met. A gold price is used
            // again whenever money unlock is not allowed.
            if (resAvelibleUnlockForFriends(lockedPos))
            {
                if (needFriends > Core.getFriendsCount() || needLevel > Core.getLevel())
                {
                    GUIDrawTexture(new Rect(((Vector2)coordOfRes[lockedPos]).x - (float)UIDialog.coinsGold.width / 4f + 50f, ((Vector2)coordOfRes[lockedPos]).y - (float)UIDialog.coinsGold.height / 4f + 77f, (float)(UIDialog.coinsGold.width / 2), (float)(UIDialog.coinsGold.height / 2)), UIDialog.coinsGold);
                    // The int cast truncates the scaled vote count. Example: 10 votes with
                    // deflatio 1.5 shows 15.
                    GUILabel(new Rect(((Vector2)coordOfRes[lockedPos]).x - (float)UIDialog.btnGold1.width / 4f - 20f, ((Vector2)coordOfRes[lockedPos]).y - (float)(UIDialog.btnGold1.height / 5) + 77f, (float)UIDialog.btnGold1.width / 1.6f, (float)UIDialog.btnGold1.height / 2.5f), (useBigFonts ? _("unlockSmScr") : _("unlock")) + " " + (int)(Convert.ToInt32((string)upgrade["votes"]) * Core.deflatio), new UITextStyle(useBigFonts ? UIDialog.textStyle : UIDialog.smallStyle)
                    {
                        color = labelColor
                    });
                }
                else
                {
                    GUIDrawTexture(new Rect(((Vector2)coordOfRes[lockedPos]).x - (float)UIDialog.coinsGold.width / 4f + 44f, ((Vector2)coordOfRes[lockedPos]).y - (float)UIDialog.coinsGold.height / 4f + 77f, (float)(UIDialog.coinsGold.width / 2), (float)(UIDialog.coinsGold.height / 2)), UIDialog.coinsSilver);
                    // The money amount goes through numberToShortStr; the gold amounts above are
                    // shown as plain integers.
                    GUILabel(new Rect(((Vector2)coordOfRes[lockedPos]).x - (float)UIDialog.btnGold1.width / 4f - 10f, ((Vector2)coordOfRes[lockedPos]).y - (float)(UIDialog.btnGold1.height / 5) + 77f, (float)(UIDialog.btnGold1.width / 2), (float)UIDialog.btnGold1.height / 2.5f), (useBigFonts ? _("unlockSmScr") : (_("unlock") + " ")) + Functions.numberToShortStr((double)(Convert.ToInt32((string)upgrade["cost"]) * Core.getConstant("GOODS_UNLOCK_COEF"))), new UITextStyle(useBigFonts ? UIDialog.textStyle : UIDialog.smallStyle)
                    {
                        color = labelColor
                    });
                }
            }
            else
            {
                GUIDrawTexture(new Rect(((Vector2)coordOfRes[lockedPos]).x - (float)UIDialog.coinsGold.width / 4f + 50f, ((Vector2)coordOfRes[lockedPos]).y - (float)UIDialog.coinsGold.height / 4f + 77f, (float)(UIDialog.coinsGold.width / 2), (float)(UIDialog.coinsGold.height / 2)), UIDialog.coinsGold);
                GUILabel(new Rect(((Vector2)coordOfRes[lockedPos]).x - (float)UIDialog.btnGold1.width / 4f - 20f, ((Vector2)coordOfRes[lockedPos]).y - (float)(UIDialog.btnGold1.height / 5) + 77f, (float)UIDialog.btnGold1.width / 1.6f, (float)UIDialog.btnGold1.height / 2.5f), (useBigFonts ? _("unlockSmScr") : _("unlock")) + " " + (int)(Convert.ToInt32((string)upgrade["votes"]) * Core.deflatio), new UITextStyle(useBigFonts ? UIDialog.textStyle : UIDialog.smallStyle)
                {
                    color = labelColor
                });
            }
        }
        // With a single station there is nothing to page to, so the arrows, the big hit rects and
        // swipe tracking are all skipped.
        if (AllStationsInfo.getFabricCount() == 1)
        {
            return;
        }
        GUIButton(leftBtnRect, UIDialog.leftBtnTexture, OnLeftBtnClicked, LeftBtnOnMouseEnter);
        GUIButton(rightBtnRect, UIDialog.rightBtnTexture, OnRightBtnClicked, RightBtnOnMouseEnter);
        // Invisible buttons over the enlarged rects make near misses around the arrows count as
        // clicks.
        GUIButton(bigLeftBtnRect, string.Empty, OnLeftBtnClicked);
        GUIButton(bigRightBtnRect, string.Empty, OnRightBtnClicked);
        // A press starts a drag and the release finishes it. On every other pass the current
        // pointer position is stored, so OnFinishDrag compares the press point with the last
        // position seen before release.
        if (GUIMouseHandler.GetMousePhase() == GUIMouseHandler.mouseStates.PHASE_BEGAN && !isDragStarted)
        {
            OnStartDrag();
        }
        if (GUIMouseHandler.GetMousePhase() == GUIMouseHandler.mouseStates.PHASE_ENDED && isDragStarted)
        {
            OnFinishDrag();
        }
        else
        {
            controllerPosOnStopDrag = MouseHandler.GetControllerPosition();
        }
    }

    /// <summary>
    /// Uses the default text keys for the arrow hint.
    /// </summary>
    public static void SetArrowOnResParams(int resId)
    {
        SetArrowOnResParams(resId, "clickOnThePanel", "toLaunchTheContract");
    }

    /// <summary>
    /// Works only when the top dialog is a fabric dialog. It reloads that dialog's fabric from its
    /// idFabric, finds the resource whose typeID is resId, and places a custom arrow 74 units above
    /// the top of that slot's border. If no resource matches, nothing is set.
    /// </summary>
    public static void SetArrowOnResParams(int resId, string text_1, string text_2)
    {
        UIFabricDialog dialog = DialogController.TopDialog() as UIFabricDialog;
        if (dialog == null)
        {
            return;
        }
        // This reassigns the dialog's fabric field as a side effect, before the resource list is
        // read.
        dialog.fabric = AllStationsInfo.getFabric(dialog.idFabric);
        ArrayList resources = (ArrayList)AllStationsInfo.factProd[dialog.fabric.getLibraryName()];
        for (int i = 0; i < resources.Count; i++)
        {
            if (resId == ((ResourseInfo)resources[i]).typeID)
            {
                Vector2 pos = new Vector2(((Vector2)dialog.coordOfRes[((ResourseInfo)resources[i]).pos]).x - UIDialog.borderItem.width / 2 + (UIDialog.borderItem.width - 68) / 2, ((Vector2)dialog.coordOfRes[((ResourseInfo)resources[i]).pos]).y - UIDialog.borderItem.height / 2 - 74f);
                DialogBase.SetCustomArrowParameters(pos, DialogBase._(text_1), DialogBase._(text_2), 0f);
                break;
            }
        }
    }

    /// <summary>
    /// Marks the dialog active before the onActivated hook runs, then refreshes the market data.
    /// </summary>
    public override void Activate()
    {
        isActive = true;
        onActivated();
        Forex.UpdateMarket();
    }

    /// <summary>
    /// Closing is refused while runSpecialContract is in local state 2 or 6 with get-it-done
    /// clicked, unless canSkipContractTask is set. That early return leaves isActive, the station's
    /// specialContractResId and the close signal untouched.
    /// </summary>
    public override void Deactivate()
    {
        if (TaskController.CheckTaskName("runSpecialContract"))
        {
            Task task = TaskController.GetTask("runSpecialContract");
            if (task != null && (task.localState == 2 || task.localState == 6) && !canSkipContractTask && task.isGetItDoneClicked)
            {
                return;
            }
            if (task != null && canSkipContractTask)
            {
                task.isGetItDoneClicked = false;
            }
        }
        isActive = false;
        // Every completed close resets the station's special contract column to 0. A bottom-row
        // slot therefore matches it in CreateResButton only after something sets it again.
        fabric.specialContractResId = 0;
        TaskSignalReceiver.OnFabricDialogClosed(fabric.idOnServer);
        onDeactivated();
    }

    /// <summary>
    /// Hides the Forex child while another dialog covers this one; onPopUp shows it again.
    /// </summary>
    public override void onPushDown()
    {
        if (forex != null)
        {
            forex.SetActive(false);
        }
    }

    public override void onPopUp()
    {
        if (forex != null)
        {
            forex.SetActive(true);
        }
        // When the dialog returns to the top during runSpecialContract on the station with server
        // id 4, closing is allowed from then on.
        if (TaskController.CheckTaskName("runSpecialContract") && fabric.idOnServer == 4)
        {
            canSkipContractTask = true;
        }
    }

    /// <summary>
    /// Reloads everything for station idFabric. It ensures a Forex child exists, looks up the
    /// station and its resource list, and refills resButtonRect, tickerOfRes and resButton in list
    /// order. It then rebuilds flags, initialises the tickers, signals the task system, destroys
    /// the old station picture and rebuilds the view.
    /// </summary>
    public void setInfoFabric()
    {
        // The Forex object is created only once per dialog and parented to it, so it is reused
        // across station changes.
        if ((object)forex == null)
        {
            GameObject forexObject = new GameObject("Forex");
            forexObject.transform.parent = base.transform;
            forex = forexObject.AddComponent<Forex>();
        }
        // Cleared here so that CreateResButton, which sets it again only for a running bottom-row
        // contract, starts from 0.
        specialContractResId = 0;
        fabric = AllStationsInfo.getFabric(idFabric);
        title = fabric.getName();
        ArrayList resources = (ArrayList)AllStationsInfo.factProd[fabric.getLibraryName()];
        resButtonRect.Clear();
        tickerOfRes.Clear();
        // The resource list needs at least ten entries. Each rect is placed by the entry's pos, so
        // a list index and a screen position can differ.
        for (int i = 0; i < 10; i++)
        {
            resButtonRect.Add(new Rect(((Vector2)coordOfRes[((ResourseInfo)resources[i]).pos]).x - (float)UIDialog.borderItem.width / 2f, ((Vector2)coordOfRes[((ResourseInfo)resources[i]).pos]).y - (float)UIDialog.borderItem.height / 2f, UIDialog.borderItem.width, UIDialog.borderItem.height));
            tickerOfRes.Add(Forex.GetTicker(((ResourseInfo)resources[i]).typeID));
            resButton[i] = new ResButton();
        }
        flags.Clear();
        for (int j = 0; j < 10; j++)
        {
            flags.Add(false);
        }
        // resources_opened holds 1-based positions, so a value of 3 opens flags[2]. A value
        // outside 1..10 makes the ArrayList indexer throw.
        foreach (int opened in fabric.resources_opened)
        {
            flags[opened - 1] = true;
        }
        forex.InitTickers(fabric);
        TaskSignalReceiver.OnFabricDialog(fabric.idOnServer);
        // Any active conversion other than resource 12 during runSpecialContract allows the dialog
        // to close despite the task gate.
        if (TaskController.CheckTaskName("runSpecialContract") && fabric.convers_resource != 12 && fabric.convers_resource > 0)
        {
            canSkipContractTask = true;
        }
        // The old station picture is destroyed before the rebuild, so that DialogPreInit's
        // renderStationOnGUI does not stack a second copy.
        destroyStation(ref stationParts);
        Destruct();
        Construct();
    }

    /// <summary>
    /// The click is ignored while ControllerState is 0. On station 4 it is also ignored while
    /// runSpecialContract is in local state 2, 3 or 6 after get-it-done was clicked. Otherwise it
    /// steps to the previous station id and rebuilds. Swipes and TouchOutside use the same path.
    /// </summary>
    public void OnLeftBtnClicked()
    {
        if (TaskController.ControllerState == 0)
        {
            return;
        }
        if (TaskController.CheckTaskName("runSpecialContract") && fabric.idOnServer == 4)
        {
            Task task = TaskController.GetTask("runSpecialContract");
            if (task != null && (task.localState == 2 || task.localState == 6 || task.localState == 3) && task.isGetItDoneClicked)
            {
                return;
            }
        }
        SoundManagerController.PlaySound(SoundType.onPress);
        idFabric = AllStationsInfo.getPrevFabricId(idFabric);
        setInfoFabric();
    }

    /// <summary>
    /// The hover zoom is suppressed while ControllerState is 0, matching the click being ignored
    /// then.
    /// </summary>
    private void LeftBtnOnMouseEnter(UIButton button)
    {
        if (TaskController.ControllerState == 0)
        {
            ((UIZoomButton)button).animationTargetScale = Vector3.one;
        }
        else
        {
            ((UIZoomButton)button).animationTargetScale = buttonZoom;
        }
    }

    /// <summary>
    /// Mirror of OnLeftBtnClicked with the same gates, stepping to the next station id. A
    /// right-to-left swipe also lands here.
    /// </summary>
    public void OnRightBtnClicked()
    {
        if (TaskController.ControllerState == 0)
        {
            return;
        }
        if (TaskController.CheckTaskName("runSpecialContract") && fabric.idOnServer == 4)
        {
            Task task = TaskController.GetTask("runSpecialContract");
            if (task != null && (task.localState == 2 || task.localState == 6 || task.localState == 3) && task.isGetItDoneClicked)
            {
                return;
            }
        }
        SoundManagerController.PlaySound(SoundType.onPress);
        idFabric = AllStationsInfo.getNextFabricId(idFabric);
        setInfoFabric();
    }

    private void RightBtnOnMouseEnter(UIButton button)
    {
        if (TaskController.ControllerState == 0)
        {
            ((UIZoomButton)button).animationTargetScale = Vector3.one;
        }
        else
        {
            ((UIZoomButton)button).animationTargetScale = buttonZoom;
        }
    }

    /// <summary>
    /// During the setConverse tutorial task, closing is blocked until the task reaches local state
    /// 2. Otherwise all data is saved before the base close.
    /// </summary>
    public override void OnOkBtnClicked()
    {
        if (TaskController.IsTutorial() && TaskController.GetTaskName() == "setConverse" && TaskController.GetCurrentTask().localState != 2)
        {
            return;
        }
        DataServerCSHelper.SaveAll();
        base.OnOkBtnClicked();
    }

    /// <summary>
    /// Same tutorial block as OnOkBtnClicked, but closes without saving.
    /// </summary>
    public override void OnNoBtnClicked()
    {
        if (TaskController.IsTutorial() && TaskController.GetTaskName() == "setConverse" && TaskController.GetCurrentTask().localState != 2)
        {
            return;
        }
        base.OnNoBtnClicked();
    }

    /// <summary>
    /// The base hover handling runs only when the button would accept a click.
    /// </summary>
    protected override void OkBtnOnMouseEnter(UIButton button)
    {
        if (TaskController.IsTutorial() && TaskController.GetTaskName() == "setConverse" && TaskController.GetCurrentTask().localState != 2)
        {
            ((UIZoomButton)button).animationTargetScale = Vector3.one;
        }
        else
        {
            ((UIZoomButton)button).animationTargetScale = buttonZoom;
            base.OkBtnOnMouseEnter(button);
        }
    }

    /// <summary>
    /// Builds every widget for resource list index i at screen position pos. Top-row slots always
    /// get a background, icon, time label and title. Bottom-row slots get them only while their
    /// contract runs, and otherwise show a question overlay. Lock overlays follow flags, and the
    /// money and experience figures come from the Forex price.
    /// </summary>
    private void CreateResButton(int i)
    {
        ArrayList resources = (ArrayList)AllStationsInfo.factProd[fabric.getLibraryName()];
        Hashtable upgrades = (Hashtable)((Hashtable)Core.getShopItems("stat_upgr"))[fabric.idOnServer.ToString()];
        // These are localised format strings for the requirement label; small screens use the
        // SmScr variants.
        string levelFormat = _("levelSmall");
        string friendsFormat = _("friendsSmall");
        if (useBigFonts)
        {
            levelFormat = _("levelSmallSmScr");
            friendsFormat = _("friendsSmallSmScr");
        }
        ResourseInfo resourseInfo = (ResourseInfo)resources[i];
        FullResInfo fri = new FullResInfo(resourseInfo.typeID, fabric);
        resButton[i].r = resourseInfo;
        resButton[i].fri = fri;
        Rect fonRect = new Rect(((Vector2)coordOfRes[resourseInfo.pos]).x - (float)resfonWidth / 2f, ((Vector2)coordOfRes[resourseInfo.pos]).y - (float)resfonHeight / 2f, resfonWidth, resfonHeight);
        bool showQuestion = false;
        // A bottom-row slot matches when its column (pos - 4) equals the station's
        // specialContractResId or its typeID is the resource being converted. It gets a background
        // only while the station works, and only then is the column recorded. Example: pos 7 with
        // specialContractResId 3 on a working station records 3.
        if (resourseInfo.pos < 5)
        {
            resButton[i].resfonSprite = GUIDrawTexture(new Rect(fonRect.x, fonRect.y, fonRect.width, fonRect.height - 2f), UIDialog.resfon, 10);
        }
        else if (fabric.specialContractResId == resourseInfo.pos - 4 || fabric.convers_resource == resourseInfo.typeID)
        {
            if (fabric.isWorking)
            {
                resButton[i].resfonSprite = GUIDrawTexture(new Rect(fonRect.x, fonRect.y, fonRect.width, fonRect.height - 2f), UIDialog.resfon, 10);
                specialContractResId = resourseInfo.pos - 4;
            }
            else
            {
                showQuestion = true;
            }
        }
        else
        {
            showQuestion = true;
        }
        // The icon, time label and title share this condition: a top-row slot, or a bottom-row
        // slot whose contract is running.
        if ((fabric.specialContractResId == resourseInfo.pos - 4 && fabric.isWorking) || resourseInfo.pos < 5 || (fabric.convers_resource == resourseInfo.typeID && fabric.isWorking))
        {
            // The icon box is half the background size, 57 by 57 after integer division of 115.
            Rect iconRect = new Rect(((Vector2)coordOfRes[resourseInfo.pos]).x - (float)resfonWidth / 4f, ((Vector2)coordOfRes[resourseInfo.pos]).y - (float)resfonHeight / 4f - 7f, resfonWidth / 2, resfonHeight / 2);
            float iconWidth = iconRect.width;
            float iconHeight = iconRect.height;
            // The source rects are indexed by typeID - 1, so typeIDs start at 1.
            Rect iconSource = (Rect)AllStationsInfo.imageNameOfResourse[resourseInfo.typeID - 1];
            // Fits the source aspect into the box. A wider source keeps the width and shrinks the
            // height; a taller one keeps the height. Example: a 100 by 50 source in the 57 box
            // gives 57 by 28.5, and the icon moves down 14.25 to stay centred.
            float aspect = iconSource.width / iconSource.height;
            if (aspect > iconWidth / iconHeight)
            {
                iconHeight = iconWidth / aspect;
            }
            else
            {
                iconWidth = iconHeight * aspect;
            }
            iconRect.x += (iconRect.width - iconWidth) / 2f;
            iconRect.y += (iconRect.height - iconHeight) / 2f;
            iconRect.width = iconWidth;
            iconRect.height = iconHeight;
            resButton[i].resSprite = GraphicsDrawTexture(iconRect, UIDialog.resTexture, iconSource, 0, 0, 0, 0, 2);
        }
        if (resourseInfo.typeID == fabric.convers_resource && fabric.isWorking)
        {
            // Elapsed milliseconds divided by 60000 give minutes, then a percent of convTime,
            // clamped to 0..100. Example: 12 of 30 minutes gives 40, and the bar height becomes 85
            // * 60 / 100 = 51, shrinking as work advances.
            int progress = (int)(((double)Core.getTime() - fabric.convers_start) / 60000.0 * 100.0 / fri.convTime);
            progress = Math.Max(0, Math.Min(100, progress));
            resButton[i].progressSprite = GUIDrawTexture(new Rect(((Vector2)coordOfRes[resourseInfo.pos]).x - (float)resProgressWidth / 2f, ((Vector2)coordOfRes[resourseInfo.pos]).y - (float)resProgressHeight / 2f - 10f, resProgressWidth, resProgressHeight * (100 - progress) / 100), UIDialog.resProgress, 1);
        }
        else
        {
            // Idle slots still get a zero-height hidden bar, so Update can resize and show it
            // without creating one.
            resButton[i].progressSprite = GUIDrawTexture(new Rect(((Vector2)coordOfRes[resourseInfo.pos]).x - (float)resProgressWidth / 2f, ((Vector2)coordOfRes[resourseInfo.pos]).y - (float)resProgressHeight / 2f - 10f, resProgressWidth, 0f), UIDialog.resProgress, 1);
            resButton[i].progressSprite.hidden = true;
        }
        // A top-row slot uses its own flag, and a bottom-row slot uses flags[pos - 5], the flag of
        // the top slot in the same column. A bottom slot is therefore drawn locked exactly while
        // the slot above it is locked.
        if (resourseInfo.pos < 5)
        {
            if (!(bool)flags[resourseInfo.pos])
            {
                resButton[i].resfonLockedSprite = GUIDrawTexture(fonRect, UIDialog.resfon_locked, 1);
            }
        }
        else if (!(bool)flags[resourseInfo.pos - 5])
        {
            resButton[i].resfonLockedSprite = GUIDrawTexture(fonRect, UIDialog.resfon_locked);
            resButton[i].resfonLockedSprite.color = new Color(0.9f, 0.9f, 0.9f, 1f);
        }
        // The upgrade entry is looked up for every slot, bottom row included, with key pos + 1.
        Hashtable upgrade = (Hashtable)upgrades[(resourseInfo.pos + 1).ToString()];
        int needLevel = Convert.ToInt32((string)upgrade["need_level"]);
        int needFriends = Convert.ToInt32((string)upgrade["friends"]);
        float labelOffset = ((!useBigFonts) ? 0f : 18f);
        // The requirement label appears only for a locked top slot where money unlock is allowed
        // and the player strictly exceeds at least one requirement. A requirement of 0 or less
        // leaves its line blank.
        if (!(bool)flags[resourseInfo.pos] && resourseInfo.pos < 5 && (needFriends < Core.getFriendsCount() || needLevel < Core.getLevel()) && resAvelibleUnlockForFriends(resourseInfo.pos))
        {
            resButton[i].levelfriendsLabel = GUILabel(new Rect(fonRect.x, fonRect.y - labelOffset - 4f, fonRect.width, fonRect.height), ((needLevel <= 0) ? string.Empty : string.Format(levelFormat, (string)upgrade["need_level"])) + "\n" + ((needFriends <= 0) ? string.Empty : string.Format(friendsFormat, (string)upgrade["friends"])), new UITextStyle(useBigFonts ? UIDialog.textStyle : UIDialog.smallStyle)
            {
                color = labelColor
            });
        }
        string timeText = string.Empty;
        // The working slot shows seconds remaining, from minutes left times 60 and then truncated.
        // Example: 12.5 of 30 minutes elapsed leaves 17.5 minutes, which is 1050 seconds. Other
        // slots show convTime in readable form.
        if (fabric.isWorking && resourseInfo.typeID == fabric.convers_resource)
        {
            double minutesLeft = fri.convTime - ((double)Core.getTime() - fabric.convers_start) / 60000.0;
            timeText = Functions.TimeToShortString((int)(minutesLeft * 60.0));
            resButton[i].isCountingTime = true;
        }
        else
        {
            timeText = ((!useBigFonts) ? Initializer.ToReadableTime(fri.convTime) : Initializer.ToReadableTimeShort(fri.convTime));
            resButton[i].isCountingTime = false;
        }
        float timeLabelOffset = (!useBigFonts) ? 32 : 35;
        if ((fabric.specialContractResId == resourseInfo.pos - 4 && fabric.isWorking) || resourseInfo.pos < 5 || (fabric.convers_resource == resourseInfo.typeID && fabric.isWorking))
        {
            resButton[i].timeLabel = GUILabel(new Rect(((Vector2)coordOfRes[resourseInfo.pos]).x - (float)resfonWidth / 2f, ((Vector2)coordOfRes[resourseInfo.pos]).y - timeLabelOffset, (float)resfonWidth, (float)resfonHeight), timeText, new UITextStyle(useBigFonts ? UIDialog.textStyle : UIDialog.smallStyle)
            {
                color = labelColor
            }, 1);
        }
        if ((fabric.specialContractResId == resourseInfo.pos - 4 && fabric.isWorking) || resourseInfo.pos < 5 || (fabric.convers_resource == resourseInfo.typeID && fabric.isWorking))
        {
            // On small screens a top-row title is drawn only once that position is open
            // (resources_opened holds pos + 1). Bottom-row titles, and all titles on larger
            // screens, are drawn whenever the slot shows.
            if (!useBigFonts || fabric.resources_opened.Contains(((ResourseInfo)resources[i]).pos + 1) || resourseInfo.pos >= 5)
            {
                ResButton item = resButton[i];
                Rect titleRect = new Rect(((Vector2)coordOfRes[((ResourseInfo)resources[i]).pos]).x - (float)UIDialog.borderItem.width / 2f + 8f, ((Vector2)coordOfRes[((ResourseInfo)resources[i]).pos]).y - (float)UIDialog.borderItem.height / 2f - 35f, UIDialog.borderItem.width - 16, UIDialog.borderItem.height);
                string titleText = _("goodTitle" + ((ResourseInfo)resources[i]).typeID);
                UITextStyle textStyle;
                // On small screens the larger style is kept only for localised titles of at most 8
                // characters; longer titles fall back to the small style.
                if (useBigFonts && !(_("goodTitle" + ((ResourseInfo)resources[i]).typeID).Length > 8))
                {
                    textStyle = UIDialog.textStyle;
                }
                else
                {
                    textStyle = UIDialog.smallStyle;
                }
                item.titleLabel = GUILabel(titleRect, titleText, new UITextStyle(textStyle)
                {
                    color = labelColor
                });
            }
        }
        // The question overlay is always created and only its visibility follows showQuestion, so
        // Update can reveal it later without rebuilding.
        resButton[i].resfonQuestionSprite = GUIDrawTexture(new Rect(fonRect.x, fonRect.y, fonRect.width, fonRect.height - 2f), UIDialog.resfon_question, 0);
        resButton[i].resfonQuestionSprite.hidden = !showQuestion;

        // The border, the cost and experience frame and an invisible click button all share the
        // slot rect. The handler carries the list index i, not the position.
        resButton[i].borderItemSprite = GUIDrawTexture((Rect)resButtonRect[i], UIDialog.borderItem);
        resButton[i].borderItemCostExpSprite = GUIDrawTexture((Rect)resButtonRect[i], UIDialog.borderItemCostExp);
        resButton[i].clickButton = GUIButton((Rect)resButtonRect[i], string.Empty, ResClickedHandler(i));
        ForexTicker forexTicker = (ForexTicker)tickerOfRes[i];
        // Money is price × cost × PRICE_CONST / (20 × convTime), truncated; experience uses
        // fullExp in the same way and is raised to at least 1. Example: price 2, cost 300,
        // PRICE_CONST 1 and convTime 30 give 600 / 600 = 1.
        int moneyValue = (int)(forexTicker.price * fri.cost * Core.getConstant("PRICE_CONST") / (20.0 * fri.convTime));
        int expValue = (int)(forexTicker.price * fri.fullExp * Core.getConstant("PRICE_CONST") / (20.0 * fri.convTime));
        if (expValue < 1)
        {
            expValue = 1;
        }
        resButton[i].moneyLabel = GUILabel(new Rect(((Vector2)coordOfRes[resourseInfo.pos]).x - (float)resfonWidth / 2f - 12f, ((Vector2)coordOfRes[resourseInfo.pos]).y - 11f + (float)((!useBigFonts) ? 1 : 2), resfonWidth / 2, resfonHeight), moneyValue.ToString(), new UITextStyle(useBigFonts ? UIDialog.textStyle : UIDialog.smallStyle)
        {
            color = labelColor
        });
        resButton[i].expLabel = GUILabel(new Rect(((Vector2)coordOfRes[resourseInfo.pos]).x - 8f, ((Vector2)coordOfRes[resourseInfo.pos]).y - 11f + (float)((!useBigFonts) ? 1 : 2), resfonWidth / 2, resfonHeight), expValue.ToString(), new UITextStyle(useBigFonts ? UIDialog.textStyle : UIDialog.smallStyle)
        {
            color = labelColor
        });
        // Only opened top-row slots can show a bonus. The percent is the sum of the decoration and
        // collection price bonuses. A production bonus alone shows the marker without a percent
        // label.
        if (resourseInfo.pos < 5 && (bool)flags[resourseInfo.pos])
        {
            Rect buttonRect = (Rect)resButtonRect[i];
            float bonusScale = 1.1f;
            int typeID = ((ResourseInfo)resources[i]).typeID;
            float bonusPercent = Decorations.GetTotalBonusOnResource(typeID);
            bonusPercent += CollectionController.GetPriceBonusOnResource(typeID, fabric.idOnServer);
            bool hasBonus = bonusPercent > 0f;
            if (CollectionController.GetProductionBonusOnResource(typeID) > 0f)
            {
                hasBonus = true;
            }
            if (hasBonus)
            {
                Rect bonusRect = new Rect(buttonRect.x + 10f, buttonRect.y + buttonRect.height + 2f, (float)resBonus.width / bonusScale, (float)resBonus.height / bonusScale);
                resButton[i].resSpriteBonus = GUIDrawTexture(bonusRect, resBonus);
                if (bonusPercent > 0f)
                {
                    Rect bonusLabelRect = new Rect(buttonRect.x + 60f, buttonRect.y + buttonRect.height + 3f, (float)resBonus.width / bonusScale, (float)resBonus.height / bonusScale);
                    resButton[i].decorBonus = GUILabel(bonusLabelRect, "+" + bonusPercent + "%");
                }
            }
        }
        // The lock icon follows the same flag rule as the locked background above.
        if (resourseInfo.pos < 5)
        {
            if (!(bool)flags[resourseInfo.pos])
            {
                resButton[i].lockSprite = GUIDrawTexture(new Rect(((Vector2)coordOfRes[resourseInfo.pos]).x - (float)UIDialog.resLock.width / 2f + 45f, ((Vector2)coordOfRes[resourseInfo.pos]).y - (float)UIDialog.resLock.height / 2f - 45f, UIDialog.resLock.width, UIDialog.resLock.height), UIDialog.resLock);
            }
        }
        else if (!(bool)flags[resourseInfo.pos - 5])
        {
            resButton[i].lockSprite = GUIDrawTexture(new Rect(((Vector2)coordOfRes[resourseInfo.pos]).x - (float)UIDialog.resLock.width / 2f + 45f, ((Vector2)coordOfRes[resourseInfo.pos]).y - (float)UIDialog.resLock.height / 2f - 45f, UIDialog.resLock.width, UIDialog.resLock.height), UIDialog.resLock);
        }
    }

    private void DestroyResButton(int i)
    {
        resButton[i].destroy();
    }

    /// <summary>
    /// Wraps the index in a closure. Since i is a method parameter, each handler keeps its own
    /// value instead of sharing a loop variable.
    /// </summary>
    private ButtonHandler ResClickedHandler(int i)
    {
        return delegate
        {
            ResClicked(i);
        };
    }

    /// <summary>
    /// Opens the stop/force dialog for the running contract and returns true, or returns false
    /// without a dialog. It returns false when the station is idle, or when the clicked slot is
    /// neither the working slot nor a top-row slot.
    /// </summary>
    private bool callForceStopGoodDialog(int i)
    {
        if (!fabric.isWorking)
        {
            return false;
        }
        ArrayList resources = (ArrayList)AllStationsInfo.factProd[fabric.getLibraryName()];
        int resLocalId = -1;
        int resPos = -1;
        int pos = ((ResourseInfo)resources[i]).pos;
        // Finds the list index and position of the resource being converted; if none matches, both
        // stay -1.
        for (int j = 0; j < 10; j++)
        {
            if (fabric.convers_resource == ((ResourseInfo)resources[j]).typeID)
            {
                resLocalId = j;
                resPos = ((ResourseInfo)resources[j]).pos;
                break;
            }
        }
        ArrayList dialogParams = new ArrayList();
        ESDebug.Log("resLocalId =" + resLocalId);
        ESDebug.Log("res_Pos =" + resPos);
        ESDebug.Log("i = " + i);
        ESDebug.Log("i_pos = " + pos);
        ESDebug.Log("fabric.isWorking " + fabric.isWorking);
        if (pos != resPos && (pos < 0 || pos > 4))
        {
            return false;
        }
        // Parameter order: working list index, converted resource, station, then an isGold flag
        // and cost for stopping, the same pair for forcing, and last the target.
        dialogParams.Add(resLocalId);
        dialogParams.Add(fabric.convers_resource);
        dialogParams.Add(fabric);
        // Columns 0 and 1 (positions 0, 1, 5, 6) use the _12 constants, and columns 2 to 4 use the
        // _345 constants. All values except the gold stop price are scaled by 1 + mapId / 2 in
        // integer division: mapId 0 or 1 gives ×1, 2 or 3 gives ×2, 4 gives ×3.
        if ((resPos >= 0 && resPos <= 1) || (resPos >= 5 && resPos <= 6))
        {
            float goldStop = Core.getConstant("goldStopContractColumn_12");
            float moneyStop = Core.getConstant("moneyStopContractColumn_12") * (float)(1 + fabric.mapId / 2);
            float goldForce = Core.getConstant("goldForceContractColumn_12") * (float)(1 + fabric.mapId / 2);
            float moneyForce = Core.getConstant("moneyForceContractColumn_12") * (float)(1 + fabric.mapId / 2);
            // A gold price is used whenever its truncated value is nonzero; otherwise the money
            // price is used. In this column group a missing pair is only logged and the dialog
            // still opens.
            if ((int)goldStop != 0)
            {
                dialogParams.Add(true);
                dialogParams.Add((int)goldStop);
            }
            else if ((int)moneyStop != 0)
            {
                dialogParams.Add(false);
                dialogParams.Add((int)moneyStop);
            }
            else
            {
                ESDebug.Log("Error in itemparec by type");
            }
            if ((int)goldForce != 0)
            {
                dialogParams.Add(true);
                dialogParams.Add((int)goldForce);
            }
            else if ((int)moneyForce != 0)
            {
                dialogParams.Add(false);
                dialogParams.Add((int)moneyForce);
            }
            else
            {
                ESDebug.Log("Error in itemparec by type");
            }
        }
        else if ((resPos >= 2 && resPos <= 4) || (resPos >= 7 && resPos <= 9))
        {
            float goldStop = Core.getConstant("goldStopContractColumn_345");
            float moneyStop = Core.getConstant("moneyStopContractColumn_345") * (float)(1 + fabric.mapId / 2);
            float goldForce = Core.getConstant("goldForceContractColumn_345") * (float)(1 + fabric.mapId / 2);
            float moneyForce = Core.getConstant("moneyForceContractColumn_345") * (float)(1 + fabric.mapId / 2);
            // Here a missing stop or force price returns false, so no dialog is shown.
            if ((int)goldStop != 0)
            {
                dialogParams.Add(true);
                dialogParams.Add((int)goldStop);
            }
            else if ((int)moneyStop != 0)
            {
                dialogParams.Add(false);
                dialogParams.Add((int)moneyStop);
            }
            else
            {
                ESDebug.Log("Error in itemparec by type");
                return false;
            }
            if ((int)goldForce != 0)
            {
                dialogParams.Add(true);
                dialogParams.Add((int)goldForce);
            }
            else if ((int)moneyForce != 0)
            {
                dialogParams.Add(false);
                dialogParams.Add((int)moneyForce);
            }
            else
            {
                ESDebug.Log("Error in itemparec by type");
                return false;
            }
        }
        // The target is -1 when the working slot itself was clicked, otherwise the clicked index
        // i.
        if (pos == resPos)
        {
            dialogParams.Add(-1);
        }
        else
        {
            dialogParams.Add(i);
        }
        DialogController.ShowForceStopGoodDialog(dialogParams);
        return true;
    }

    /// <summary>
    /// Handles a click on list index i. Tutorial and runSpecialContract gates come first. An open
    /// slot, or the bottom slot of the current special contract column, then either opens the
    /// stop/force dialog or starts production with a train. A locked bottom slot shows contract
    /// info, and a locked top slot can start the unlock flow.
    /// </summary>
    public void ResClicked(int i)
    {
        ArrayList resources = (ArrayList)AllStationsInfo.factProd[fabric.getLibraryName()];
        if (TaskController.IsTutorial())
        {
            // During the setConverse tutorial only index 0 reacts, and only in local state 1.
            if (TaskController.GetTaskName() == "setConverse")
            {
                if (TaskController.GetCurrentTask().localState != 1)
                {
                    return;
                }
                if (i != 0)
                {
                    return;
                }
            }
        }
        // After get-it-done in runSpecialContract, local states 2 and 3 accept only index 0, and
        // state 6 accepts only index 5.
        if (TaskController.CheckTaskName("runSpecialContract"))
        {
            Task task = TaskController.GetTask("runSpecialContract");
            if (task != null && task.isGetItDoneClicked)
            {
                if ((task.localState == 2 || task.localState == 3) && i != 0)
                {
                    return;
                }
                if (task.localState == 6 && i != 5)
                {
                    return;
                }
            }
        }
        ArrowController.ShowArrowOnRes(false);
        // Note that a bottom-row slot's own flag is flags[pos], indices 5..9.
        if ((bool)flags[((ResourseInfo)resources[i]).pos] || (((ResourseInfo)resources[i]).pos >= 5 && ((ResourseInfo)resources[i]).pos - 4 == fabric.specialContractResId))
        {
            SoundManagerController.PlaySound(SoundType.onPress);
            if (callForceStopGoodDialog(i))
            {
                return;
            }
            ESDebug.Log("fabric.specialContractResId = " + fabric.specialContractResId);
            // On an idle station, a bottom-row click tries for a collection item at the slot's
            // lower-right corner, converted to screen space through uiMatrix.
            if (((ResourseInfo)resources[i]).pos >= 5 && !fabric.isWorking)
            {
                Vector2 drawCoord = (Vector2)coordOfRes[((ResourseInfo)resources[i]).pos];
                drawCoord.x += UIDialog.borderItem.width / 2;
                drawCoord.y += UIDialog.borderItem.height / 2;
                drawCoord = uiMatrix.MultiplyPoint(new Vector3(drawCoord.x, drawCoord.y, 0f));
                CollectionController.TryGetItem(fabric, drawCoord, 25f);
            }
            List<Train> trains = new List<Train>();
            for (int j = 0; j < fabric.railWays.Count; j++)
            {
                Train train = ((RailWay)fabric.railWays[j]).GetTrain();
                if (train != null)
                {
                    trains.Add(train);
                }
            }
            // Production starts with an existing train when any railway has one, otherwise by
            // placing one on a free railway.
            if (trains.Count > 0)
            {
                // Train choice is skipped for index 0 on station 4 during runSpecialContract.
                // Otherwise, when idle, a random train is taken; candidates not at the factory are
                // discarded until one fits or none remain. isClearOrStart is set even when no
                // train fits.
                if (fabric.idOnServer != 4 || i != 0 || !TaskController.CheckTaskName("runSpecialContract"))
                {
                    if (!fabric.isWorking)
                    {
                        Train train = null;
                        while (trains.Count > 0 && train == null)
                        {
                            Train candidate = trains[UnityEngine.Random.Range(0, trains.Count)];
                            if (candidate.IsAtFactory())
                            {
                                train = candidate;
                            }
                            else
                            {
                                trains.Remove(candidate);
                            }
                        }
                        if (train != null)
                        {
                            GameInfo.SetCurrentTrain(train);
                        }
                        fabric.isClearOrStart = true;
                    }
                }
                fabric.setClickedOnRes(((ResourseInfo)resources[i]).pos);
                // Deactivate may still refuse to close under its own task gate.
                Deactivate();
            }
            else
            {
                // The first railway without a train is used; if there is none, the click is only
                // logged.
                RailWay railWay = null;
                for (int k = 0; k < fabric.railWays.Count; k++)
                {
                    if (((RailWay)fabric.railWays[k]).GetTrain() == null)
                    {
                        railWay = (RailWay)fabric.railWays[k];
                        break;
                    }
                }
                if (railWay == null)
                {
                    ESDebug.Log("Error: Free railWay not found!");
                    return;
                }
                // The last unlocked train type for that railway is used. With none in storage, the
                // buy dialog opens with this index and the flow stops there. Otherwise a stored
                // train is placed on the railway and becomes current under the same task exception
                // as above.
                int trainType = RailwayInfo.GetLastUnlockedTrainForRailway(railWay);
                int trainCount = GameInfo.GetTrainCountById(trainType);
                if (trainCount == 0)
                {
                    DialogController.ShowBuySellTrainDialog(trainType, fabric, railWay, true, i);
                    return;
                }
                RailwayInfo.SetTrainFromStoreOnRailwayByType(trainType, railWay);
                if (fabric.idOnServer != 4 || i != 0 || !TaskController.CheckTaskName("runSpecialContract"))
                {
                    GameInfo.SetCurrentTrain(railWay.GetTrain());
                }
                fabric.setClickedOnRes(i);
                Deactivate();
            }
        }
        else if (((ResourseInfo)resources[i]).pos > 4)
        {
            SoundManagerController.PlaySound(SoundType.onPress);
            if (!callForceStopGoodDialog(((ResourseInfo)resources[i]).pos))
            {
                DialogController.ShowSpecialContractInfoDialog(_("specialContractInfo"));
            }
        }
        else if ((bool)flags[((ResourseInfo)resources[i]).pos - 1])
        {
            UnlockResButtonClicked();
        }
    }

    /// <summary>
    /// Unlocks the lowest closed position. The gold button and ResClicked both route here, behind
    /// the ControllerState and runSpecialContract gates.
    /// </summary>
    public void UnlockResButtonClicked()
    {
        if (TaskController.ControllerState == 0)
        {
            return;
        }
        SoundManagerController.PlaySound(SoundType.onPress);
        if (TaskController.CheckTaskName("runSpecialContract") && fabric.idOnServer == 4)
        {
            Task task = TaskController.GetTask("runSpecialContract");
            if (task != null && (task.localState == 2 || task.localState == 6 || task.localState == 3) && task.isGetItDoneClicked)
            {
                return;
            }
        }
        // unlockPos becomes the 1-based number of the first false flag. Example: flags 0 and 1
        // open gives unlockPos 3. When it exceeds 5, the top row is fully open and nothing
        // happens.
        int unlockPos = -1;
        for (int i = 0; i < 10; i++)
        {
            if (!(bool)flags[i] && unlockPos == -1)
            {
                unlockPos = i;
            }
        }
        unlockPos++;
        if (unlockPos > 5)
        {
            return;
        }
        Hashtable shopUpgrades = (Hashtable)Core.getShopInfo()["stat_upgr"];
        Hashtable stationUpgrades = (Hashtable)shopUpgrades[fabric.idOnServer.ToString()];
        Hashtable upgrade = (Hashtable)stationUpgrades[unlockPos.ToString()];
        int needLevel = Convert.ToInt32((string)upgrade["need_level"]);
        int needFriends = Convert.ToInt32((string)upgrade["friends"]);
        int resourseCoint;
        long available;
        bool isGold;
        // The price rules follow DialogPreInit's branches. The gold price here is the raw votes
        // value, while the money price is cost × GOODS_UNLOCK_COEF, truncated.
        if (resAvelibleUnlockForFriends(unlockPos - 1))
        {
            if (needLevel > Core.getLevel() || needFriends > Core.getFriendsCount())
            {
                available = (long)Core.getGold();
                isGold = true;
                resourseCoint = Convert.ToInt32((string)upgrade["votes"]);
            }
            else
            {
                available = (long)Core.getMoney();
                isGold = false;
                resourseCoint = (int)(Convert.ToInt32((string)upgrade["cost"]) * Core.getConstant("GOODS_UNLOCK_COEF"));
            }
        }
        else
        {
            available = (long)Core.getGold();
            isGold = true;
            resourseCoint = Convert.ToInt32((string)upgrade["votes"]);
        }
        // When the player can pay, the unlock dialog receives the 1-based position, the typeID at
        // position unlockPos - 1 (0 if none), the station, the currency flag and the price.
        // Otherwise the shortfall dialog gets the missing amount: a price of 500 against 320 money
        // sends 180.
        if (resourseCoint <= available)
        {
            ArrayList resources = (ArrayList)AllStationsInfo.factProd[fabric.getLibraryName()];
            ArrayList dialogParams = new ArrayList();
            dialogParams.Add(unlockPos);
            int typeId = 0;
            for (int j = 0; j < 10; j++)
            {
                if (unlockPos - 1 == ((ResourseInfo)resources[j]).pos)
                {
                    typeId = ((ResourseInfo)resources[j]).typeID;
                }
            }
            dialogParams.Add(typeId);
            dialogParams.Add(fabric);
            dialogParams.Add(isGold);
            dialogParams.Add(resourseCoint);
            DialogController.ShowUnlockGoodDialog(dialogParams);
        }
        else
        {
            DialogController.ShowUpsDialog(isGold, resourseCoint - available);
        }
    }

    private void UnlockResButtonOnMouseOver(UIButton button)
    {
        if (TaskController.ControllerState == 0)
        {
            ((UIZoomButton)button).animationTargetScale = Vector3.one;
        }
        else
        {
            ((UIZoomButton)button).animationTargetScale = buttonZoom;
        }
    }

    /// <summary>
    /// Records the pointer position at the press; OnFinishDrag compares it with the last position
    /// seen before release.
    /// </summary>
    private void OnStartDrag()
    {
        isDragStarted = true;
        controllerPosOnStartDrag = MouseHandler.GetControllerPosition();
    }

    /// <summary>
    /// Both points are flipped against Screen.height to match the top-down dragArea. A gesture
    /// counts as a swipe only when both ends lie in the station picture area and the horizontal
    /// travel exceeds a sixth of the scaled panel width (about 122 at scale 1). Right to left goes
    /// to the next station.
    /// </summary>
    private void OnFinishDrag()
    {
        isDragStarted = false;
        Vector2 panelSize = new Vector2((float)UIDialog.fabricbg.width * 1.4f, (float)UIDialog.fabricbg.height * 1.4f);
        Rect dragArea = new Rect(fabricbgX, fabricbgY, panelSize.x * scaleForResolution, panelSize.y * 1.5f * scaleForResolution);
        controllerPosOnStartDrag.y = Screen.height - controllerPosOnStartDrag.y;
        controllerPosOnStopDrag.y = Screen.height - controllerPosOnStopDrag.y;
        if (dragArea.Contains(controllerPosOnStartDrag) && dragArea.Contains(controllerPosOnStopDrag) && Mathf.Abs(controllerPosOnStartDrag.x - controllerPosOnStopDrag.x) > (float)fabricaPanel00width * scaleForResolution / 6f)
        {
            if (controllerPosOnStartDrag.x > controllerPosOnStopDrag.x)
            {
                OnRightBtnClicked();
            }
            else
            {
                OnLeftBtnClicked();
            }
        }
    }

    /// <summary>
    /// While the station works, each frame refreshes the countdown and bar on the converting slot
    /// and resets any slot that was counting but has stopped. It also moves the four light sprites
    /// round the working slot. When idle, it resets counting slots, re-shows the question overlay
    /// on the recorded special contract column and hides the lights.
    /// </summary>
    public override void Update()
    {
        ListenMouseEvents();
        if (fabric.isWorking)
        {
            for (int i = 0; i < 10; i++)
            {
                if (resButton[i].r.typeID == fabric.convers_resource)
                {
                    double minutesLeft = resButton[i].fri.convTime - ((double)Core.getTime() - fabric.convers_start) / 60000.0;
                    string visibleText = Functions.TimeToShortString((int)(minutesLeft * 60.0));
                    resButton[i].isCountingTime = true;
                    GUILabel(resButton[i].timeLabel, visibleText);
                    if (resButton[i].r.typeID == fabric.convers_resource && fabric.isWorking)
                    {
                        // The same percent as CreateResButton. Example: 15 of 30 minutes gives 50
                        // and a bar 42 high after integer division.
                        int progress = (int)(((double)Core.getTime() - fabric.convers_start) / 60000.0 * 100.0 / resButton[i].fri.convTime);
                        progress = Math.Max(0, Math.Min(100, progress));
                        int progressHeight = resProgressHeight * (100 - progress) / 100;
                        // The bar is resized only when its integer height changes, not on every
                        // frame.
                        if ((int)resButton[i].progressSprite.height != progressHeight)
                        {
                            resButton[i].progressSprite.resize(resProgressWidth, progressHeight);
                        }
                        resButton[i].progressSprite.hidden = false;
                    }
                }
                else if (resButton[i].isCountingTime)
                {
                    string visibleText2 = Initializer.ToReadableTime(resButton[i].fri.convTime);
                    resButton[i].isCountingTime = false;
                    resButton[i].progressSprite.hidden = true;

                    GUILabel(resButton[i].timeLabel, visibleText2);
                }
            }
            ArrayList resources = (ArrayList)AllStationsInfo.factProd[fabric.getLibraryName()];
            for (int j = 0; j < 10; j++)
            {
                ResourseInfo resourseInfo = (ResourseInfo)resources[j];
                if (resourseInfo.typeID == fabric.convers_resource && fabric.isWorking)
                {
                    // The light path is the slot rect grown 4 units each side, less one light
                    // sprite's size, so the sprites stay on the border.
                    Rect lightRect = new Rect(((Rect)resButtonRect[j]).x - 4f, ((Rect)resButtonRect[j]).y - 4f, ((Rect)resButtonRect[j]).width - (float)UIDialog.resLight.width + 8f, ((Rect)resButtonRect[j]).height - (float)UIDialog.resLight.height + 8f);
                    // The head moves 50 units per elapsed second along the path. The other three
                    // trail 4, 8 and 12 units behind at 0.9, 0.8 and 0.7 scale, each shifted by
                    // half its shrink so it stays centred on the path.
                    double seconds = ((double)Core.getTime() - fabric.convers_start) / 1000.0;
                    double distance = seconds * 50.0;
                    for (int k = 0; k < lightLine.Length; k++)
                    {
                        lightLine[k].hidden = false;
                    }
                    Vector2 pointOnPathRect = Functions.GetPointOnPathRect(distance - 12.0, lightRect);
                    // The y value is negated with the dialog's top offset because sprite positions
                    // use the opposite vertical direction to the GUI rects.
                    lightLine[0].position = new Vector2((float)left + pointOnPathRect.x + (float)UIDialog.resLight.width * 0.15f, 0f - ((float)top + pointOnPathRect.y + (float)UIDialog.resLight.height * 0.15f));
                    lightLine[0].resize((float)UIDialog.resLight.width * 0.7f, (float)UIDialog.resLight.height * 0.7f);
                    pointOnPathRect = Functions.GetPointOnPathRect(distance - 8.0, lightRect);
                    lightLine[1].position = new Vector2((float)left + pointOnPathRect.x + (float)UIDialog.resLight.width * 0.1f, 0f - ((float)top + pointOnPathRect.y + (float)UIDialog.resLight.height * 0.1f));
                    lightLine[1].resize((float)UIDialog.resLight.width * 0.8f, (float)UIDialog.resLight.height * 0.8f);
                    pointOnPathRect = Functions.GetPointOnPathRect(distance - 4.0, lightRect);
                    lightLine[2].position = new Vector2((float)left + pointOnPathRect.x + (float)UIDialog.resLight.width * 0.05f, 0f - ((float)top + pointOnPathRect.y + (float)UIDialog.resLight.height * 0.05f));
                    lightLine[2].resize((float)UIDialog.resLight.width * 0.9f, (float)UIDialog.resLight.height * 0.9f);
                    pointOnPathRect = Functions.GetPointOnPathRect(distance, lightRect);
                    lightLine[3].position = new Vector2((float)left + pointOnPathRect.x, 0f - ((float)top + pointOnPathRect.y));
                    lightLine[3].resize(UIDialog.resLight.width, UIDialog.resLight.height);
                }
            }
        }
        else
        {
            for (int l = 0; l < 10; l++)
            {
                if (resButton[l].isCountingTime)
                {
                    string visibleText3 = Initializer.ToReadableTime(resButton[l].fri.convTime);
                    resButton[l].isCountingTime = false;
                    resButton[l].progressSprite.hidden = true;

                    GUILabel(resButton[l].timeLabel, visibleText3);
                    // A bottom-row slot in the recorded special contract column gets its question
                    // overlay back once the work ends.
                    if (resButton[l].r.pos - 4 == specialContractResId && resButton[l].r.pos > 4)
                    {
                        resButton[l].resfonQuestionSprite.hidden = false;
                    }
                }
            }
            for (int m = 0; m < lightLine.Length; m++)
            {
                lightLine[m].hidden = true;
            }
        }
        // The station animation and the base update run whether or not the station is working.
        animateStationOnGUI(stationParts);
        base.Update();
    }
}
