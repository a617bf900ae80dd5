// The bottom menu of the train scene: the mode (rails, trains, decorations, friends), its toolbar of items, the selection the map reads, and friend visits.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuPanel : MonoBehaviour, IInitializable
{
    public static MenuPanel Instance;
    // The mode stays on its tab while the toolbar slides away, and turns Closed once it is hidden.
    public static menuStates curState = menuStates.Closed;
    // True while any part of the toolbar is on screen.
    public static bool isShown;
    public static bool drawShadow = true;
    public static bool drawProgressBar = true;
    static bool showing;
    static float offset, filler;

    // Screen pixels: the button bar, the toolbar that slides up under it, one toolbar item, the scroll arrows at its ends.
    const float barHeight = 45f, toolbarHeight = 80f, itemWidth = 140f, arrowWidth = 32f;
    const float slideTime = 0.3f, idleTime = 30f, doubleClickTime = 0.4f;
    const int LEFT = -2, RIGHT = -3;

    public GUISkin skin;
    public Texture locker1, itemBack, shadowTex, progressEmpty, progressFill;
    public GameObject podgruzka;
    // The toolbar when open (GUI coordinates) and the eight button slots of the bar.
    public Rect windowRect;
    public Rect[] slots = new Rect[8];
    // railsID is a 1-based shop rail id (-1: none yet), trainID a train id, decorID a decoration index.
    public int railsID = -1, trainID = -1, decorID = -1;
    // Set while a train or decoration item is held, so the map can take it from the panel.
    public bool activeTrain, activeDecor, drawShine, isTutorialShadowCanDraw;

    bool[] railsOpen = new bool[0], trainsOpen = new bool[0], decorsOpen = new bool[0];
    Dictionary<int, int> trainCounts = new Dictionary<int, int>();
    int[] decorCounts = new int[0];
    ArrayList friends = new ArrayList();
    Hashtable messages = new Hashtable();
    someFunc friendChoice;
    int scroll, pressed = -1, collectExclamation = -1;
    float startTime, mapClickTime = -1f, mapClickReset = -1f;
    Vector2 pressPos;
    bool boostsEnabled = true, taskArrowShown, friendsExclamation, holdsCamera;
    Dictionary<string, UIToolkit> toolkits = new Dictionary<string, UIToolkit>();

    void Awake()
    {
        Instance = this;
        Reset();
        Initializer.setObjectToInit(this, 900);
        windowRect = new Rect(0, Screen.height - toolbarHeight, Screen.width, toolbarHeight);
        for (int i = 0; i < slots.Length; i++)
            slots[i] = new Rect(i * Screen.width / 8f, Screen.height - barHeight, Screen.width / 8f, barHeight);
    }

    // The placed decorations have registered in their Start by now; the shop's decorations and
    // the player's own are read once per map load, before the task controller counts them.
    public void Initialize()
    {
        Decorations.Init();
        updateDecorCount();
        checkUnlockedDecors();
    }

    public IEnumerator InitializeAsync() { yield break; }

    public bool IsAsync() { return false; }

    public static void Reset()
    {
        curState = menuStates.Closed;
        isShown = showing = false;
        offset = filler = 0f;
        drawShadow = drawProgressBar = true;
    }

    #region mode
    public static bool IsShowing()
    {
        return showing;
    }

    public bool IsAnimating()
    {
        return offset != (showing ? toolbarHeight : 0f);
    }

    public static float GetMenuPanelOffset()
    {
        return offset;
    }

    public static float GetToolbarOffset()
    {
        return toolbarHeight - offset;
    }

    // A menu button's name; the same button again hides the toolbar, a button with no tab (extras, roulette) too.
    public void ActivateState(string name)
    {
        if (!CheckClickPermission(name))
            return;
        if (name == "menuGoHomeBtn")
        {
            GoHome();
            return;
        }
        menuStates st = name == "menuRailsBtn" ? menuStates.Rails : name == "menuTrainsBtn" ? menuStates.Trains
            : name == "menuDecorsBtn" ? menuStates.Decorations : name == "menuFriendsBtn" ? menuStates.Friends : menuStates.Closed;
        if (st == menuStates.Closed || (st == curState && showing))
            HideMenuPanel();
        else
            Show(st);
    }

    void Show(menuStates st)
    {
        if (st != menuStates.Friends)
            CancelFriendChoice();
        bool wasShowing = showing;
        SetState(st);
        showing = true;
        scroll = 0;
        pressed = -1;
        activeTrain = activeDecor = false;
        ResetStartTime();
        if (st == menuStates.Rails) { checkUnlockedRails(); TaskSignalReceiver.OnRailsPanelClicked(); }
        else if (st == menuStates.Trains) { checkUnlockedTrains(); updateTrainCount(); TaskSignalReceiver.OnTrainsPanelClicked(); }
        else if (st == menuStates.Decorations) { checkUnlockedDecors(); updateDecorCount(); TaskSignalReceiver.OnDecorationPanelClicked(); }
        else { ResetFriends(); ResetMessages(); TaskSignalReceiver.OnFriendsPanelClicked(); }
        if (!wasShowing)
            TaskSignalReceiver.OnMenuPanelToggled(true);
    }

    // The empty decoration slots on the map show only in decorations mode.
    static void SetState(menuStates st)
    {
        if ((st == menuStates.Decorations) != (curState == menuStates.Decorations))
            Decorations.SetActive(st == menuStates.Decorations);
        curState = st;
    }

    public void HideMenuPanel()
    {
        bool wasShowing = showing;
        showing = false;
        pressed = -1;
        activeTrain = activeDecor = false;
        CancelFriendChoice();
        if (wasShowing)
            TaskSignalReceiver.OnMenuPanelToggled(false);
    }

    // Visiting: only the home button. Tutorial: only the tab its step needs. Right after the tutorial: none.
    public bool CheckClickPermission(string name)
    {
        if (MouseHandler.blocked || curState == menuStates.GoHome)
            return false;
        if (Core.userInfoReset)
            return name == "menuGoHomeBtn";
        if (TaskController.IsTutorial())
        {
            string task = TaskController.GetTaskName();
            return (task == "addStation" && name == "menuRailsBtn") || (task == "setTrain" && name == "menuTrainsBtn");
        }
        return !TaskController.isAfterTutorialState && name != "menuGoHomeBtn";
    }
    #endregion

    #region toolbar
    void Update()
    {
        // The HUD panels are drawn once the map is loaded and refreshed after each Rebuild.
        if (SceneLoader.isInited && PanelObjects.Instance != null)
            PanelObjects.Instance.DrawPanelObjects();
        float target = showing ? toolbarHeight : 0f;
        if (offset != target)
        {
            float step = toolbarHeight / slideTime * Time.deltaTime;
            float d = Mathf.Clamp(target - offset, -step, step);
            offset += d;
            // The bar and its buttons ride on top of the toolbar.
            foreach (GUITexture g in gameObject.GetComponentsInChildren<GUITexture>())
            {
                Rect r = g.pixelInset;
                r.y += d;
                g.pixelInset = r;
            }
            if (offset == 0f && curState != menuStates.GoHome)
                SetState(menuStates.Closed);
        }
        isShown = offset > 0f;
        HandleInput();
        if (showing && pressed == -1 && !TaskController.IsTutorial() && Time.time - startTime > idleTime)
            HideMenuPanel();
    }

    // A press on an item with stock arms it (the map takes it from there); a release on the item it was pressed on is a click,
    // which leaves it armed for the map's next touch.
    void HandleInput()
    {
        MouseHandler.MouseState phase = MouseHandler.GetMousePhase();
        Vector2 p = MouseHandler.GetControllerPosition();
        // A train dragged from the map and dropped on the open trains tab is sold.
        if (TrainIcon.isDragged)
            TrainIcon.Instance.setPanel(showing && curState == menuStates.Trains && isPointInPanelRect(p));
        if (phase == MouseHandler.MouseState.BEGAN)
        {
            pressPos = p;
            if (!isPointInPanelRect(p))
                return;
            ResetStartTime();
            bool canPress = showing && !IsAnimating() && !MouseHandler.blocked && DialogController.TopDialog() == null;
            pressed = canPress ? ItemAt(p) : -1;
            // A press on the open toolbar moves no map: the camera stops until it ends, as under a screen control.
            holdsCamera = pressed != -1;
            if (holdsCamera)
                CameraController.Instance.DeactivateMove();
            activeTrain = activeDecor = false;
            if (pressed >= 0 && TaskController.IsTutorial() && pressed != 0)
                pressed = -1;
            if (pressed >= 0)
                Press(pressed);
        }
        else if (phase == MouseHandler.MouseState.ENDED)
        {
            int item = pressed;
            bool dragged = TrainIcon.isDragged || DecorIcon.isDragged || MouseHandler.isDragging;
            pressed = -1;
            if (holdsCamera && DialogController.TopDialog() == null)
                CameraController.Instance.ActivateMove();
            holdsCamera = false;
            if (item != -1 && item == ItemAt(p) && !dragged)
            {
                Click(item, p);
                return;
            }
            activeTrain = activeDecor = false;
            if (item == -1 && !dragged && !isPointInPanelRect(p) && (p - pressPos).sqrMagnitude < 100f)
                MapClick();
        }
    }

    void Press(int item)
    {
        if (curState == menuStates.Trains && trainsOpen[item] && Stock(TrainId(item)) > 0)
        {
            trainID = TrainId(item);
            activeTrain = drawShine = true;
            TaskSignalReceiver.OnTrainIconSelected();
        }
        else if (curState == menuStates.Decorations && decorsOpen[item] && decorCounts[item] > 0)
        {
            decorID = item;
            activeDecor = drawShine = true;
        }
    }

    void Click(int item, Vector2 p)
    {
        if (item < 0)
        {
            scroll = Mathf.Max(0, Mathf.Min(ItemCount() - Visible(), scroll + (item == LEFT ? -Visible() : Visible())));
            return;
        }
        TaskSignalReceiver.OnToolbarClicked(curState, item + 1);
        if (curState == menuStates.Rails)
        {
            int id = RailWay.getRailIdForPos(item) + 1;
            if (railsOpen[item]) SelectRail(id);
            else DialogController.ShowOpenRailDialog(id);
        }
        else if (curState == menuStates.Trains)
        {
            int id = TrainId(item);
            if (!trainsOpen[item]) DialogController.ShowBuySellTrainUnlockDialog(id);
            else if (Stock(id) == 0) DialogController.ShowBuySellTrainDialog(id);
            else SelectTrain(id);
        }
        else if (curState == menuStates.Decorations)
        {
            if (!decorsOpen[item]) DialogController.ShowBuyDecorationDialog(item, true);
            else if (decorCounts[item] == 0) DialogController.ShowBuyDecorationDialog(item);
            else SelectDecor(item);
        }
        else if (item == 0)
        {
            // The invite item; the dialog saves the player's data first and then calls onInviteClicked.
            DialogController.ShowSpecialContractInfoDialog(string.Empty, null, null, true, true);
        }
        else
        {
            Hashtable friend = (Hashtable)friends[item - 1];
            string id = (string)friend["id"];
            Rect r = ItemRect(item);
            if (friendChoice != null)
            {
                someFunc choice = friendChoice;
                friendChoice = null;
                HideMenuPanel();
                choice(id);
            }
            else if (id != "bot" && p.x > r.xMax - 24f && p.y > r.yMax - 24f)
                DialogController.ShowCancelAirshipDialog(false, new ArrayList { friend["name"], id }, true);
            else if (!messages.Contains(id) || !OpenMessages())
                DialogController.ShowSpecialContractInfoDialog(string.Empty, null, null, true, false, true, id);
        }
    }

    int ItemCount()
    {
        switch (curState)
        {
            case menuStates.Rails: return railsOpen.Length;
            case menuStates.Trains: return trainsOpen.Length;
            case menuStates.Decorations: return decorsOpen.Length;
            case menuStates.Friends: return friends.Count + 1;
        }
        return 0;
    }

    int Visible()
    {
        return (int)((Screen.width - 2 * arrowWidth) / itemWidth);
    }

    // Screen pixels (y up) of item i as it stands now.
    Rect ItemRect(int i)
    {
        return new Rect(arrowWidth + (i - scroll) * itemWidth, offset - toolbarHeight, itemWidth, toolbarHeight);
    }

    int ItemAt(Vector2 p)
    {
        if (p.y < 0f || p.y >= offset)
            return -1;
        if (p.x < arrowWidth)
            return LEFT;
        if (p.x >= Screen.width - arrowWidth)
            return RIGHT;
        int i = scroll + (int)((p.x - arrowWidth) / itemWidth);
        return i - scroll < Visible() && i < ItemCount() ? i : -1;
    }

    void ScrollTo(int i)
    {
        if (i < scroll || i >= scroll + Visible())
            scroll = Mathf.Max(0, Mathf.Min(i, ItemCount() - Visible()));
    }

    public bool isPointInPanelRect(Vector2 point)
    {
        return point.y >= 0f && point.y < offset + barHeight && point.x >= windowRect.xMin && point.x < windowRect.xMax;
    }

    public static bool isMouseOnPanel()
    {
        return Instance != null && Instance.isPointInPanelRect(MouseHandler.GetControllerPosition());
    }

    public void ResetStartTime()
    {
        startTime = Time.time;
    }

    // A double click on the map (not on an object, which calls ResetMapDoubleClick) hides the toolbar.
    void MapClick()
    {
        if (mapClickReset == Time.time || !showing)
            mapClickTime = -1f;
        else if (mapClickTime > 0f && Time.time - mapClickTime < doubleClickTime)
        {
            mapClickTime = -1f;
            HideMenuPanel();
        }
        else
            mapClickTime = Time.time;
    }

    public void ResetMapDoubleClick()
    {
        mapClickTime = -1f;
        mapClickReset = Time.time;
    }
    #endregion

    #region selection, counts and unlocks
    public void SelectRail(int id)
    {
        railsID = id;
        if (curState == menuStates.Rails)
            ScrollTo(RailWay.getRailPosForId(id) - 1);
    }

    public void SelectTrain(int id)
    {
        trainID = id;
        drawShine = true;
        if (curState == menuStates.Trains)
            ScrollTo(Train.GetTrainLevelForId(id) - 1);
    }

    public void SelectDecor(int index)
    {
        decorID = index;
        drawShine = true;
        if (curState == menuStates.Decorations)
            ScrollTo(index);
    }

    // The rail the map builds with when none was chosen: the last open one in the shop's order.
    public void clickOnLastRailType()
    {
        checkUnlockedRails();
        for (int i = railsOpen.Length - 1; i >= 0; i--)
            if (railsOpen[i])
            {
                SelectRail(RailWay.getRailIdForPos(i) + 1);
                return;
            }
    }

    // Unlock ids: trains by id, rails by id + 20, decorations by id. DataServerCS.unlock adds to "unlocks".
    public void unlockRailType(int id)
    {
        DataServerCS.unlock((uint)(id + 20));
    }

    static ArrayList Unlocks()
    {
        return new ArrayList(((string)((Hashtable)Core.userInfo["user"])["unlocks"]).Split(','));
    }

    // Items that ask neither a level nor friends are open from the start.
    static bool Free(Hashtable item)
    {
        return Convert.ToInt32(item["level"]) <= 0 && Convert.ToInt32(item["friends"]) <= 0;
    }

    public void checkUnlockedRails()
    {
        ArrayList unlocks = Unlocks(), shop = (ArrayList)Core.getShopInfo()["rails"];
        railsOpen = new bool[RailWay.maxRailsLevel];
        for (int i = 0; i < railsOpen.Length; i++)
        {
            int id = RailWay.getRailIdForPos(i) + 1;
            railsOpen[i] = unlocks.Contains((id + 20).ToString()) || Free((Hashtable)shop[id - 1]);
        }
    }

    // Trains sold for gold ("votes") need no unlock.
    public void checkUnlockedTrains()
    {
        ArrayList unlocks = Unlocks(), shop = (ArrayList)Core.getShopInfo()["trains"];
        trainsOpen = new bool[Train.TrainToRender];
        for (int i = 0; i < trainsOpen.Length; i++)
        {
            int id = TrainId(i);
            Hashtable t = (Hashtable)shop[id - 1];
            trainsOpen[i] = unlocks.Contains(id.ToString()) || Convert.ToInt32(t["votes"]) > 0 || Free(t);
        }
    }

    public void checkUnlockedDecors()
    {
        ArrayList unlocks = Unlocks();
        int level = Core.getLevel(), friendsCount = Core.getFriendsCount();
        decorsOpen = new bool[Decorations.limitToShow];
        for (int i = 0; i < decorsOpen.Length; i++)
            decorsOpen[i] = unlocks.Contains(Decorations.ids[i].ToString()) || (Decorations.levels[i] <= level && Decorations.friends[i] <= friendsCount);
    }

    static int TrainId(int item)
    {
        return Train.GetTrainIdForLevel(item + 1);
    }

    int Stock(int id)
    {
        int n;
        return trainCounts.TryGetValue(id, out n) ? n : 0;
    }

    // Trains of the player's list with no stations ("0", "0") wait in the panel.
    public void updateTrainCount()
    {
        trainCounts.Clear();
        foreach (Hashtable t in (ArrayList)Core.userInfo["trains"])
            if (Convert.ToInt32(t["station1"]) == 0 && Convert.ToInt32(t["station2"]) == 0)
            {
                int id = Convert.ToInt32(t["type"]);
                trainCounts[id] = Stock(id) + 1;
            }
        if (activeTrain && Stock(trainID) == 0)
            activeTrain = false;
    }

    public void updateDecorCount()
    {
        decorCounts = (int[])Decorations.counts.Clone();
        if (activeDecor && decorCounts[decorID] <= 0)
            activeDecor = false;
    }
    #endregion

    #region friends
    // Friends opens in choice mode: the next friend (or "bot") picked goes to the callback instead of a visit;
    // leaving the tab first gives it an empty id.
    public void ActivateFriendChoice(someFunc callback)
    {
        CancelFriendChoice();
        if (curState != menuStates.Friends || !showing)
            Show(menuStates.Friends);
        friendChoice = callback;
    }

    void CancelFriendChoice()
    {
        someFunc choice = friendChoice;
        friendChoice = null;
        if (choice != null)
            choice(string.Empty);
    }

    // After the invite item come the bot and the player's friends.
    public void ResetFriends()
    {
        friends.Clear();
        Hashtable bot = new Hashtable();
        bot["id"] = bot["name"] = "bot";
        friends.Add(bot);
        foreach (Hashtable f in Core.GetFriends())
            friends.Add(f);
    }

    public void ResetMessages()
    {
        messages.Clear();
        foreach (Hashtable m in Core.GetCurrentMessages())
        {
            string from = (string)m["from"];
            messages[from] = (messages.Contains(from) ? (int)messages[from] : 0) + 1;
        }
        FriendHelper.formPeoplesList();
        CheckExclamationMP();
    }

    // A tap on a friend's item that counts messages opens them: the friends' answers about the player's airship
    // (DialogSignHere), their thanks for a resource (DialogAirshipCongratulationsResource) and their requests
    // (DialogHelpFriends). False when none of them is there, and the item visits the friend as before.
    bool OpenMessages()
    {
        FriendHelper.GetAcceptsRejects();
        FriendHelper.getMoneyForHelpResource();
        bool help = FriendHelper.requests.Count > 0, thanks = FriendHelper.congratulationsResource, answers = FriendHelper.acceptrejectList.Count > 0;
        if (!help && !thanks && !answers)
            return false;
        HideMenuPanel();
        if (help)
            FriendHelper.InvokeDialog();
        if (thanks)
            FriendHelper.InvokeDialogCongratulationsResource();
        FriendHelper.InvokeDialogSignHere();
        return true;
    }

    public void CheckExclamationMP()
    {
        friendsExclamation = Core.GetCurrentMessages().Count > 0 || Core.invitesFriends.Count > 0;
    }

    public void SetCollectExclamation(int collectionId)
    {
        collectExclamation = collectionId;
    }

    public void deleteFriend(string friendId)
    {
        ArrayList list = Core.GetFriends();
        for (int i = list.Count - 1; i >= 0; i--)
            if ((string)((Hashtable)list[i])["id"] == friendId)
                list.RemoveAt(i);
        StartCoroutine(DataServerCS.setFriendStatus(new ArrayList { friendId, "delete" }));
        ResetFriends();
    }

    public void onInviteClicked()
    {
        HideMenuPanel();
        DialogController.ShowInviteDialog();
    }

    // Saves nothing itself (the info dialog that calls this has uploaded the player's data). Core.VisitFriend,
    // called when getFullInfoRaw brings the friend's data, raises Core.changePanel; the scene then reloads on it.
    public void VisitFriend(string friendId)
    {
        HideMenuPanel();
        TaskSignalReceiver.OnVisitFriend(friendId);
        CameraController.Instance.DeactivateMoveHighPriority();
        DontDestroyOnLoad(Instantiate(podgruzka));
        Core.setUnloadUserInfo();
        Initializer.SmallReset();
        GameObject.Find("DataServer").SendMessage("getFullInfoRaw", friendId);
        DialogController.Reset();
        DontDestroyOnLoad(GameObject.Find("DataServer"));
        DontDestroyOnLoad(GameObject.Find("Core"));
        DontDestroyOnLoad(GameObject.Find("Initializer"));
        TaskController.OnVizitFriend();
        StartCoroutine(WaitFriendInfo());
    }

    // Up to 20 s; without the friend's data the player's own map is loaded again.
    IEnumerator WaitFriendInfo()
    {
        for (int i = 0; i < 20 && !Core.changePanel; i++)
            yield return new WaitForSeconds(1f);
        if (Core.changePanel)
        {
            Core.changePanel = false;
            Core.userInfoReset = true;
        }
        else
        {
            Core.setLoadUserInfo();
            TaskController.OnGoHome();
        }
        Application.LoadLevel("train");
    }

    void GoHome()
    {
        HideMenuPanel();
        SetState(menuStates.GoHome);
        DontDestroyOnLoad(Instantiate(podgruzka));
        Core.backToItself();
        TaskController.OnGoHome();
        Initializer.SmallReset();
        DialogController.Reset();
        Application.LoadLevel("train");
    }
    #endregion

    #region tutorial arrow and shadow
    // The arrow (HelpTaskBtn with TaskArrow) keeps TaskArrow's height and moves along the bar;
    // its HelpPointerBehaviour adds GetMenuPanelOffset as the panel slides.
    public void ShowTaskArrowOnSlot(int slot, string text_1, string text_2)
    {
        ShowArrow(false, slots[slot].x - slots[0].x, text_1, text_2);
    }

    public void ShowTaskArrowOnToolbar(int item, string text_1, string text_2)
    {
        ShowTaskArrowOnToolbarWithOffset(item, text_1, text_2, false);
    }

    // With doOffset the toolbar first scrolls to the item.
    public void ShowTaskArrowOnToolbarWithOffset(int item, string text_1, string text_2, bool doOffset)
    {
        if (doOffset)
            ScrollTo(item);
        ShowArrow(true, (item - scroll) * itemWidth, text_1, text_2);
    }

    void ShowArrow(bool onToolbar, float dx, string text_1, string text_2)
    {
        GameObject btn = GameObject.Find("HelpTaskBtn");
        if (btn == null)
            return;
        TaskArrow arrow = btn.GetComponent<TaskArrow>();
        if (onToolbar) arrow.MoveToFirstTrain(); else arrow.MoveToRails();
        arrow.ChangeTextTo(text_1);
        arrow.ChangeText_2_To(text_2);
        arrow.SetVisibility(true);
        Rect r = btn.guiTexture.pixelInset;
        r.x += dx;
        btn.guiTexture.pixelInset = r;
        btn.SendMessage("Run", SendMessageOptions.DontRequireReceiver);
        taskArrowShown = true;
    }

    public void HideTaskArrow()
    {
        if (!taskArrowShown)
            return;
        taskArrowShown = false;
        GameObject btn = GameObject.Find("HelpTaskBtn");
        if (btn == null)
            return;
        btn.SendMessage("Pause", SendMessageOptions.DontRequireReceiver);
        btn.GetComponent<TaskArrow>().SetVisibility(false);
    }

    // Called from OnGUI code: shades the screen around (x, y) while the tutorial allows it.
    public void DrawTutorialShadow(int x, int y, string type)
    {
        if (isTutorialShadowCanDraw && shadowTex != null)
            GUI.DrawTexture(new Rect(x - Screen.width, y - Screen.height, 2 * Screen.width, 2 * Screen.height), shadowTex);
    }
    #endregion

    #region effects, loading bar and boosts
    // The reward flies from the dialog (screen centre) to the money panel: exp and silver, or exp and gold;
    // shift moves the start down so two calls do not overlap.
    public void VisualBonus(UIDialog dialog, long exp, double coins = 0, bool isGold = false, float shift = 0f)
    {
        if (exp == 0 && coins == 0)
            return;
        Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width / 2, Screen.height / 2 - shift));
        if (isGold) Functions.fallingStarsGold((int)coins, (int)exp, pos);
        else Functions.fallingStars((int)coins, (int)exp, pos);
    }

    // Gold spent on a train flies off from its item when the trains tab is open.
    public void StarAnimTrainBuy(int cost, int id)
    {
        float x = curState == menuStates.Trains && isShown ? ItemRect(Train.GetTrainLevelForId(id) - 1).center.x : Screen.width / 2;
        Functions.fallingStarsGold(-cost, 0, Camera.main.ScreenToWorldPoint(new Vector2(x, offset + barHeight)));
    }

    // Loading: three phases of up to 33 percent each.
    public static void setFillerPart(float part)
    {
        filler = Mathf.Min(100f, filler + part);
    }

    public void SetBoostsEnabled(bool on)
    {
        boostsEnabled = on;
        foreach (BoostDialogActivator b in gameObject.GetComponentsInChildren<BoostDialogActivator>())
            b.SetFriend(!on);
        foreach (UIToolkit t in toolkits.Values)
            t.gameObject.SetActive(on);
    }

    // The boost icons are sprites kept in toolkits under the panel, one per sheet and layer.
    public void GUIDrawTexture(ref UISprite sprite, Rect rc, UITexture tex, Color color, int layer)
    {
        if (tex == null)
        {
            if (sprite != null)
                sprite.hidden = true;
            return;
        }
        if (sprite != null && sprite.sourceTexture != tex)
        {
            sprite.destroy();
            sprite = null;
        }
        if (sprite == null)
        {
            sprite = new UISprite(rc, layer, tex.info.uvRect);
            sprite.sourceTexture = tex;
            Toolkit(tex, layer).addSprite(sprite);
        }
        else
        {
            sprite.hidden = false;
            sprite.position = new Vector3(rc.x, -rc.y, layer);
            sprite.resize(rc.width, rc.height);
        }
        sprite.color = color;
    }

    UIToolkit Toolkit(UITexture tex, int layer)
    {
        string key = tex.textureFilename + layer;
        UIToolkit t;
        if (!toolkits.TryGetValue(key, out t))
        {
            t = new GameObject(key + " UIToolkit").AddComponent<UIToolkit>();
            t.transform.parent = transform;
            t.layer = layer;
            t.texturePackerConfigName = tex.textureFilename;
            if (tex.texture != null) t.setTextureAndPrepareForUse(tex.texture);
            else t.loadTextureAndPrepareForUse();
            t.gameObject.SetActive(boostsEnabled);
            toolkits[key] = t;
        }
        return t;
    }

    void OnGUI()
    {
        // The quest column beside the toolbar is drawn and moved on from here, each repaint.
        if (TaskBtnHandler.Instance != null)
            TaskBtnHandler.Instance.DrawTaskButtons();
        if (drawShadow && shadowTex != null)
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), shadowTex);
        if (drawProgressBar && progressFill != null)
        {
            Rect bar = new Rect(Screen.width / 2 - 129, Screen.height - 60, 258, 16);
            GUI.DrawTexture(bar, progressEmpty);
            GUI.DrawTexture(new Rect(bar.x, bar.y, bar.width * filler / 100f, bar.height), progressFill);
        }
        if (friendsExclamation) Badge("menuFriendsBtn", "!");
        if (collectExclamation >= 0) Badge("menuCollectionsBtn", (collectExclamation + 1).ToString());
        if (!isShown)
            return;
        for (int i = scroll; i < Mathf.Min(ItemCount(), scroll + Visible()); i++)
        {
            Rect r = ItemRect(i);
            r.y = Screen.height - r.yMax;
            if (itemBack != null) GUI.DrawTexture(r, itemBack);
            if (!ItemOpen(i) && locker1 != null) GUI.DrawTexture(r, locker1);
            GUI.Label(r, ItemLabel(i));
        }
    }

    bool ItemOpen(int i)
    {
        return curState == menuStates.Rails ? railsOpen[i] : curState == menuStates.Trains ? trainsOpen[i]
            : curState != menuStates.Decorations || decorsOpen[i];
    }

    string ItemLabel(int i)
    {
        if (curState == menuStates.Trains) return "x" + Stock(TrainId(i));
        if (curState == menuStates.Decorations) return "x" + decorCounts[i];
        if (curState != menuStates.Friends || i == 0) return string.Empty;
        Hashtable f = (Hashtable)friends[i - 1];
        return f["name"] + (messages.Contains(f["id"]) ? " (" + messages[f["id"]] + ")" : string.Empty);
    }

    void Badge(string button, string text)
    {
        Transform t = transform.Find(button);
        if (t == null || t.guiTexture == null || !t.guiTexture.enabled)
            return;
        Rect r = t.guiTexture.GetScreenRect();
        GUI.Label(new Rect(r.xMax - 16, Screen.height - r.yMax, 16, 16), text);
    }
    #endregion
}
