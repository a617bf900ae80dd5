using System.Collections;
using System.Reflection;
using UnityEngine;
using Xunit;

// The mode set by ActivateState or a menu button decides what a press on the toolbar gives the map
// (rail type to build, train or decoration to drop), and the same button again closes the menu.
public class MenuPanelTests
{
    static Hashtable Item(string level, string friends, string votes = "0")
    {
        return new Hashtable { { "level", level }, { "friends", friends }, { "votes", votes } };
    }

    static MenuPanel SetUp(int controllerState)
    {
        Engine.Reset();
        Screen.StandInSetSize(1024, 768);
        Input.SetMouse(Vector3.zero, false);
        typeof(TaskController).GetField("_controllerState", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, controllerState);
        Core.userInfoReset = false;
        // Rail 1 is free, rail 2 unlocked (22), rail 3 locked; trains 1 and 2 unlocked, one train 2 in stock.
        Core.shopInfo = new Hashtable {
            { "rails", new ArrayList { Item("0", "0"), Item("2", "1"), Item("5", "3") } },
            { "railsOrder", new ArrayList { "1", "2", "3" } },
            { "trains", new ArrayList { Item("0", "0"), Item("2", "1"), Item("5", "3") } },
            { "trainsOrder", new ArrayList { "1", "2", "3" } } };
        Hashtable user = new Hashtable { { "level", "3" }, { "unlocks", "1,2,22" }, { "friends", new ArrayList() } };
        Hashtable train = new Hashtable { { "type", "2" }, { "station1", "0" }, { "station2", "0" } };
        Core.setUserInfo(new Hashtable { { "user", user }, { "trains", new ArrayList { train } } });
        RailWay.maxRailsLevel = 3;
        Train.TrainCount = Train.TrainToRender = 3;
        Decorations.limitToShow = 2;
        Decorations.ids = new[] { 31, 32 };
        Decorations.counts = new[] { 1, 0 };
        Decorations.levels = new[] { 1, 1 };
        Decorations.friends = new[] { 0, 0 };
        Engine.RegisterScene("menu", () =>
        {
            new GameObject("HelpArrowRail").AddComponent<MeshRenderer>().enabled = false;
            new GameObject("HelpPointers").AddComponent<HelpPointers>();
            // The map's camera, which a press on the toolbar stops (and tells the task controller to stop following).
            new GameObject("TaskController");
            new GameObject("SoundManager").AddComponent<AudioSource>().gameObject.AddComponent<SoundManagerController>();
            GameObject map = new GameObject("background");
            map.AddComponent<MeshRenderer>();
            GameObject camera = new GameObject("MainCamera");
            camera.AddComponent<Camera>().orthographic = true;
            camera.AddComponent<AudioSource>();
            camera.AddComponent<CameraState>();
            camera.AddComponent<CameraController>().Target = map;
            GameObject mp = new GameObject("MenuPanel");
            mp.AddComponent<GUITexture>();
            mp.AddComponent<MenuPanel>();
            foreach (string n in new[] { "menuRailsBtn", "menuTrainsBtn", "menuDecorsBtn" })
            {
                GameObject b = new GameObject(n);
                b.transform.parent = mp.transform;
                b.AddComponent<GUITexture>();
                b.AddComponent<MenuStateButtonHandler>();
            }
        });
        Engine.LoadScene("menu");
        Engine.Frames(2);
        return MenuPanel.Instance;
    }

    static void Button(string name)
    {
        GameObject.Find(name).GetComponent<MenuStateButtonHandler>().Perform();
    }

    // Toolbar item i when open: 32 px scroll arrow, then 140 px items, 80 px high from the bottom.
    static void Mouse(int item, bool down)
    {
        Input.SetMouse(new Vector3(32 + 140 * item + 70, 40, 0), down);
        Engine.Frame();
    }

    [Fact]
    public void ModeDecidesWhatTheNextPressGivesTheMap()
    {
        MenuPanel mp = SetUp(1);
        Button("menuRailsBtn");
        Assert.Equal(menuStates.Rails, MenuPanel.curState);
        Assert.True(MenuPanel.IsShowing());
        Engine.Frames(12);
        Assert.True(MenuPanel.isShown);
        Assert.False(mp.IsAnimating());
        // A rail way picked with no type chosen builds with the last open one.
        Assert.Equal(-1, mp.railsID);
        mp.clickOnLastRailType();
        Assert.Equal(2, mp.railsID);
        Mouse(0, true);
        Mouse(0, false);
        Assert.Equal(1, mp.railsID);
        // In rails mode a press on the second item arms no train.
        Mouse(1, true);
        Assert.False(mp.activeTrain);
        Mouse(1, false);
        Assert.Equal(2, mp.railsID);

        mp.ActivateState("menuTrainsBtn");
        Assert.Equal(menuStates.Trains, MenuPanel.curState);
        Mouse(1, true);
        Assert.True(mp.activeTrain);
        Assert.Equal(2, mp.trainID);
        // The press holds the map's camera until it ends.
        Assert.False(CameraState.isActive);
        // A tap leaves it armed for the map's next touch (as the tutorial's arrow goes from the train to the rails).
        Mouse(1, false);
        Assert.True(mp.activeTrain);
        Assert.True(CameraState.isActive);
        // Train 1 is open but none waits in the panel: nothing to drop.
        Mouse(0, true);
        Assert.False(mp.activeTrain);
        Input.SetMouse(new Vector3(900, 400, 0), false);
        Engine.Frame();

        Button("menuDecorsBtn");
        Assert.Equal(menuStates.Decorations, MenuPanel.curState);
        Mouse(0, true);
        Assert.True(mp.activeDecor);
        Assert.Equal(0, mp.decorID);
        Assert.False(mp.activeTrain);
        Input.SetMouse(new Vector3(900, 400, 0), false);
        Engine.Frame();
        Assert.False(mp.activeDecor);

        Button("menuDecorsBtn");
        Assert.False(MenuPanel.IsShowing());
        Engine.Frames(12);
        Assert.Equal(menuStates.Closed, MenuPanel.curState);
        Assert.False(MenuPanel.isShown);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TutorialAndVisitKeepOtherTabsShut()
    {
        MenuPanel mp = SetUp(0);
        Button("menuTrainsBtn");
        Assert.Equal(menuStates.Closed, MenuPanel.curState);
        typeof(TaskController).GetField("_controllerState", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 1);
        Core.userInfoReset = true;
        Assert.False(mp.CheckClickPermission("menuRailsBtn"));
        Assert.True(mp.CheckClickPermission("menuGoHomeBtn"));
        Core.userInfoReset = false;
        Assert.True(mp.CheckClickPermission("menuRailsBtn"));
        Assert.Empty(Engine.Exceptions);
    }
}

