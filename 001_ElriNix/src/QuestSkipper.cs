/*
 * Carries out a quest task for the player and then runs its follow-up on screen. A QuestSkipper is
 * built with a skip kind, a cost and a gold flag. Skip branches on that kind and performs the game
 * action the task asks for, such as upgrading a city, building a road, buying trains or unlocking
 * goods or a territory, and then sets NeedPostEvent. A later PostEvent call with the same task
 * clears that flag and runs the follow-up for the kind: opening a station dialog, switching the
 * menu tab, showing a toolbar arrow or moving the camera. For territory unlocks, Skip stores map
 * coordinates in temp for PostEvent to read, so Skip must run first.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// One skip option. Only type, cost and the gold flag come from the constructor; needPostEvent and
/// temp are written later by Skip.
/// </summary>
public class QuestSkipper
{
    private SkipType type;
    private int cost;
    private bool isGold;
    /// <summary>
    /// Skip sets this at its end on every path except a failed boost lookup, which returns early.
    /// PostEvent resets it first thing.
    /// </summary>
    private bool needPostEvent = false;
    /// <summary>
    /// Map coordinates captured by Skip for UnlockTerritory. PostEvent treats Vector3.zero as "no
    /// position" and then skips the camera move.
    /// </summary>
    private Vector3 temp = Vector3.zero;

    public QuestSkipper(SkipType pType, int pCost, bool pIsGold)
    {
        type = pType;
        cost = pCost;
        isGold = pIsGold;
    }

    public SkipType Type { get { return type; } }
    public bool NeedPostEvent { get { return needPostEvent; } set { needPostEvent = value; } }
    public bool IsGold { get { return isGold; } }
    public int Cost { get { return cost; } }
    /// <summary>
    /// The Skip kind shows the "skipQuestButton" text; every other kind shows "finishQuestButton".
    /// </summary>
    public string Text { get { return type == SkipType.Skip ? Initializer.Localize("skipQuestButton") : Initializer.Localize("finishQuestButton"); } }

    /// <summary>
    /// Each branch reads from the task only the fields its kind needs, and kinds with no branch do
    /// nothing before the flag is set. For SellResource the count is the remaining amount plus one,
    /// and the station id passed is the literal 2. For example, valToComplete 10 with
    /// currentValToComplete 4 sells 7 units.
    /// </summary>
    public void Skip(Task tsk)
    {
        // Only the plain Skip kind force-completes the task itself. The other branches carry out
        // the underlying action.
        if (type == SkipType.Skip) { tsk.ForceComplete(); 		}
        else if (type == SkipType.BuyDecor) 	BuyDecor(tsk.decorId);
        else if (type == SkipType.CatchBirds) 	CatchBirds(tsk.valToComplete - tsk.currentValToComplete);
        else if (type == SkipType.SellResource) SellResource(tsk.specificValue, (tsk.valToComplete - tsk.currentValToComplete) / 1 + 1, 2);
        else if (type == SkipType.LaunchContract) LaunchContract(tsk.specificValue, tsk.stationId);
        else if (type == SkipType.GoodsUnlock) UnlockGoods(tsk.specificValue, tsk.stationId);
        else if (type == SkipType.CityUpgrade) 	UpgradeCity(tsk.buildType, tsk.stationId);
        else if (type == SkipType.RoadBuild || type == SkipType.RoadUpgrade) 	BuildRoad(tsk.objName);
        else if (type == SkipType.BuyUseBoost)
        {
            // An unknown boost name returns from Skip here, before needPostEvent is set, so no
            // PostEvent is flagged.
            Boost bst = BoostController.GetBoostByName(tsk.objName);
            if (bst == null) { return; }
            BuyUseBoost(bst);
        }
        else if (type == SkipType.UnlockRoad) 	UnlockRail();
        else if (type == SkipType.UnlockTrain) 	UnlockTrain();
        else if (type == SkipType.BuyTrains) 	BuyTrains(tsk.valToComplete - tsk.currentValToComplete);
        else if (type == SkipType.UnlockTerritory)
        {
            // Read before UnlockTerritory runs, so temp holds the camera target that PostEvent
            // uses later.
            temp = GameInfo.GetFirstUnlockMapCoords();
            UnlockTerritory();
        }
        else if (type == SkipType.BuyAndPutTrain) 	BuyAndPutTrain(tsk.objName);
        else if (type == SkipType.FullCityUpgrade) 	FullyUpgradeCity(tsk.stationId);
        else if (type == SkipType.FullFabricUpgrade) 	FullyUnlockGoods(tsk.stationId);
        needPostEvent = true;
    }

    /// <summary>
    /// Opens locked resources one by one until openFirstLockedResource returns false, sending one
    /// unlock signal per opened resource with -1 as the resource argument. The reward amount is 70
    /// when at least two were opened and 40 otherwise. Three opened gives 70; zero opened still
    /// gives 40.
    /// </summary>
    private void FullyUnlockGoods(int stationId)
    {
        Station st = AllStationsInfo.getStation(stationId);
        if (st == null) { return; }
        int unlocked = 0;
        while (st.openFirstLockedResource())
        {
            unlocked++;
            TaskSignalReceiver.OnUnlockGoods(-1, st.getLevel(), st.idOnServer, st.getDetailedLevel());
        }
        CollectionController.TryGetItem(st, new Vector2(Screen.width / 2, Screen.height / 2), (unlocked >= 2 ? 70 : 40));
    }

    /// <summary>
    /// Opens only the first locked resource and turns the task's zero-based resource id into a
    /// one-based one for the signal. The return value of openFirstLockedResource is not checked, so
    /// the signal and reward follow either way.
    /// </summary>
    private void UnlockGoods(int resId, int stationId)
    {
        Station st = AllStationsInfo.getStation(stationId);
        if (st == null) { return; }
        st.openFirstLockedResource();
        TaskSignalReceiver.OnUnlockGoods(resId + 1, st.getLevel(), st.idOnServer, st.getDetailedLevel());
        CollectionController.TryGetItem(st, new Vector2(Screen.width / 2, Screen.height / 2), 40);
    }

    /// <summary>
    /// Sets all four city building levels to 7 in one step, then runs the same refresh, save,
    /// signal, sound and reward sequence as UpgradeCity. The signal always reports ACADEMY as the
    /// build type. A missing station or a non-city station is left untouched.
    /// </summary>
    private void FullyUpgradeCity(int stationId)
    {
        Station st = AllStationsInfo.getStation(stationId);
        if (st != null && st.isCity)
        {
            st.storeLevel = 7;
            st.townhallLevel = 7;
            st.academyLevel = 7;
            st.shopLevel = 7;
            st.updateAnim();
            st.updateIcons();
            st.saveStationState();
            st.updateResDevelop();
            TaskSignalReceiver.OnCityUpgraded(st.getDetailedLevel(), Station.BuildType.ACADEMY, st.idOnServer);
            SoundManagerController.PlaySound(SoundType.onUpgrade);
            CollectionController.TryGetItem(st, new Vector2(Screen.width / 2, Screen.height / 2), 40);
        }
    }

    /// <summary>
    /// Raises exactly one building level by one. A build type outside the four cases changes no
    /// level but still refreshes, saves and signals. The state is saved before the upgrade signal
    /// and the reward run.
    /// </summary>
    private void UpgradeCity(Station.BuildType buildType, int stationId)
    {
        Station st = AllStationsInfo.getStation(stationId);
        if (st != null && st.isCity)
        {
            switch (buildType)
            {
                case Station.BuildType.STORE: st.storeLevel++; break;
                case Station.BuildType.TOWNHALL: st.townhallLevel++; break;
                case Station.BuildType.ACADEMY: st.academyLevel++; break;
                case Station.BuildType.SHOP: st.shopLevel++; break;
            }
            st.updateAnim();
            st.updateIcons();
            st.saveStationState();
            st.updateResDevelop();
            TaskSignalReceiver.OnCityUpgraded(st.getDetailedLevel(), buildType, st.idOnServer);
            SoundManagerController.PlaySound(SoundType.onUpgrade);
            CollectionController.TryGetItem(st, new Vector2(Screen.width / 2, Screen.height / 2), 40);
        }
    }

    /// <summary>
    /// Upgrades the railway whose GameObject has the given name by one level. A missing object, a
    /// missing RailWay component or a railway already at maxRailsLevel makes it return without
    /// changes.
    /// </summary>
    private void BuildRoad(string railwayName)
    {
        GameObject road = GameObject.Find(railwayName);
        if (road == null) { return; }
        RailWay railway = road.GetComponent<RailWay>();
        if (railway == null) { return; }
        int lvl = railway.level;
        if (lvl >= RailWay.maxRailsLevel)
        {
            ESDebug.Log("max  level reached");
            return;
        }
        // Before the rails change, each bridge that is not already building and whose button
        // reports it unbuilt is built through its button.
        foreach (GameObject br in railway.bridges)
        {
            Bridge bridge = br.GetComponent<Bridge>();
            if (bridge == null) { continue; }
            if (bridge.isItBuilding()) { continue; }
            BridgeBuildButton btn = bridge.GetBridgeBuildbutton();
            ESDebug.Log("get btn = " + (btn == null ? "false" : "true"));
            if (btn != null && !btn.IsBuilded) { btn.InternalBuild(); }
        }
        railway.setRailsMeshVisible(true);
        // Each rail segment gets its material from the railway's current level field and its part
        // level set to lvl + 1. It then becomes fully opaque and the railway is rebuilt.
        for (int i = 0; i < railway.rails.Count; i++)
        {
            int indxx = i;
            railway.setMaterial(indxx, railway.level);
            (railway.rails[indxx] as Rail).lvlRailPart = (lvl + 1);
            // Segments shared with an intersecting railway are mirrored onto it. secindex counts
            // from this railway's end when it is not the left intersect, and the other railway's
            // index is flipped again when that one is not the left intersect. Only secindex values
            // below countCommonPart are copied. Example: 10 rails, neither railway left, other
            // railway with 8 rails: i = 9 gives secindex 0, which writes the other's index 7.
            if (railway.intersectRailWay != null)
            {
                int secindex = indxx;
                if (!railway.itLeftIntersect) { secindex = railway.rails.Count - 1 - indxx; }
                if (railway.intersectRailWay.itLeftIntersect)
                {
                    if (secindex < railway.countCommonPart)
                    {
                        (railway.intersectRailWay.rails[secindex] as Rail).lvlRailPart = (railway.rails[indxx] as Rail).lvlRailPart;
                        railway.intersectRailWay.setVertexTransparency(secindex, 1.0f);
                    }
                }
                else
                {
                    if (secindex < railway.countCommonPart)
                    {
                        (railway.intersectRailWay.rails[railway.intersectRailWay.rails.Count - 1 - secindex] as Rail).lvlRailPart = (railway.rails[indxx] as Rail).lvlRailPart;
                        railway.intersectRailWay.setVertexTransparency(railway.intersectRailWay.rails.Count - 1 - secindex, 1.0f);
                    }
                }
                railway.intersectRailWay.build();
            }
            railway.setVertexTransparency(indxx, 1.0f);
            railway.build();
        }
        // The final build and mesh update apply the state after all segments are done, even when
        // the loop had no rails to run over.
        railway.build();
        railway.UpdateRailsMesh();
    }

    /// <summary>
    /// The resource id is shifted by one before the station sells it. A missing station sells
    /// nothing.
    /// </summary>
    public void SellResource(int resourceId, int count, int stationId)
    {
        Station st = AllStationsInfo.getStation(stationId);
        if (st != null)
            st.SellResForSkipper(resourceId + 1, count);
    }

    /// <summary>
    /// Pays 100 money per bird with 2103 as the second argument, so 3 birds add 300, and then
    /// reports the catch count.
    /// </summary>
    public void CatchBirds(int count)
    {
        Core.addMoney(count * 100, 2103);
        TaskSignalReceiver.OnBirdCaught(count);
    }

    /// <summary>
    /// Runs the special contract only at a station that exists and is not a city, with the resource
    /// id shifted by one.
    /// </summary>
    private void LaunchContract(int resId, int stationId)
    {
        Station st = AllStationsInfo.getStation(stationId);
        if (st != null && st.isCity == false)
            GameInfo.InternalRunSpecialContract(st, resId + 1);
    }

    /// <summary>
    /// Buys the boost first when none are owned, then uses it. The reward appears at the centre of
    /// the boost's current texture drawn at its position, and its amount is 20 for a silver boost
    /// and 50 otherwise.
    /// </summary>
    private void BuyUseBoost(Boost bst)
    {
        if (bst.count == 0)
        {
            DataServerCS.buyBoost(bst.type);
            TaskSignalReceiver.OnBoostBought(bst.name);
            BoostController.UpdateCount();
        }
        DataServerCS.useBoost(new ArrayList() { bst.name });
        float gold = (bst.silverBoost) ? 20 : 50;
        Vector2 itemPos = new Vector2(bst.position.x + BoostController.getCurrrentBoostTexture(bst).width / 2, bst.position.y + BoostController.getCurrrentBoostTexture(bst).height / 2);
        CollectionController.TryGetItem(this, itemPos, gold);
        // The active slot follows the flags: experience only goes to slot 0, money only to slot 1,
        // and both to slot 2. A boost with neither flag fills no slot.
        if (bst.increaseEXP && !bst.increaseMON) { BoostController.useBoosts[0] = bst; }
        if (!bst.increaseEXP && bst.increaseMON) { BoostController.useBoosts[1] = bst; }
        if (bst.increaseEXP && bst.increaseMON) { BoostController.useBoosts[2] = bst; }
        BoostController.UpdateCount();
        BoostController.UpdateStartTime();
        BoostController.startListen = true;
        // Marks this boost used and its pair not used, then counts the use for today.
        bst.Use();
        bst.pair.DoNotUse();
        bst.usedToday++;
        TaskSignalReceiver.OnBoostUsed(bst.name);
    }

    /// <summary>
    /// Buys the decoration at a toolbar index. The server id comes from the index, and the
    /// experience call gets 300 plus that id as its second argument.
    /// </summary>
    private void BuyDecor(int index)
    {
        uint id = Decorations.GetIdByIndex(index);
        DataServerCS.buyDecor(id);
        Decorations.counts[index]++;
        Core.addExp(Decorations.exp[index], 300 + (int)id);
        MenuPanel.Instance.updateDecorCount();
        MenuPanel.Instance.SelectDecor(index);
        // Every daily "decorationSet" quest for the same decoration index is advanced, not just
        // the one being skipped.
        for (int i = 0; i < QuestCreator.dailyQuests.Count; i++)
        {
            if (QuestCreator.dailyQuests[i].DailyId == "decorationSet" && (QuestCreator.dailyQuests[i] as Task).decorId == index)
            { (QuestCreator.dailyQuests[i] as Task).ValueIncreased(); }
        }
        CollectionController.TryGetItem(this, new Vector2(Screen.width / 2, Screen.height / 2), 60);
    }

    private void UnlockTrain()
    {
        // The server receives the first locked train value plus one.
        int newTrain = RailwayInfo.GetFirstLockedTrain() + 1;
        DataServerCS.unlock((uint)newTrain);
        TaskSignalReceiver.OnTrainUnlocked(newTrain);
        MenuPanel.Instance.checkUnlockedTrains();
    }

    private void UnlockRail()
    {
        int newrail = RailwayInfo.GetFirstLockedRail();
        // The unlock id sent is this rail level plus 20, so level 3 sends 23. The same level is
        // reported in the signal.
        int rail_level = RailWay.getRailIdForPos(newrail) + 1;
        DataServerCS.unlock((uint)(rail_level + 20));
        MenuPanel.Instance.checkUnlockedRails();
        UpdateRailRoad.updateVisibleAllRailRoad();
        TaskSignalReceiver.OnRailsUnlocked(rail_level);
    }

    /// <summary>
    /// The server receives the territory id plus one. The entry for the zero-based id in
    /// GetMapStationId must hold at least three station ids; each of those stations refreshes its
    /// icons and has its library name recorded as an opened type. The dialog gets the zero-based
    /// id, and OnRegionPostUnlocked is raised last.
    /// </summary>
    private void UnlockTerritory()
    {
        int id = GameInfo.GetFirstLockedTerritoryId();
        DataServerCS.buyMapExt(new ArrayList() { id + 1 });
        FogOfWar.Instance.extClouds();
        ArrayList ArrayList = (ArrayList)FogOfWar.GetMapStationId()[id];
        AllStationsInfo.getStation((int)ArrayList[0]).updateIcons();
        AllStationsInfo.getStation((int)ArrayList[1]).updateIcons();
        AllStationsInfo.getStation((int)ArrayList[2]).updateIcons();
        AllStationsInfo.addTypeOpenedStation(AllStationsInfo.getStation((int)ArrayList[0]).getLibraryName());
        AllStationsInfo.addTypeOpenedStation(AllStationsInfo.getStation((int)ArrayList[1]).getLibraryName());
        AllStationsInfo.addTypeOpenedStation(AllStationsInfo.getStation((int)ArrayList[2]).getLibraryName());
        TaskSignalReceiver.OnRegionUnlocked(id + 1);
        DialogController.ShowNewStationsOpenedDialog(id, ArrayList);
        CollectionController.TryGetItem(this, new Vector2(Screen.width / 2, Screen.height / 2), 40);
        TaskSignalReceiver.OnRegionPostUnlocked();
    }

    private void BuyTrains(int count)
    {
        int id = RailwayInfo.GetLastUnlockedTrain();
        // Ids 4, 7 and 10 are logged as gold trains and stepped down by one. With 7 as the last
        // unlocked train, count copies of train 6 are bought.
        if (id == 4 || id == 7 || id == 10)
        {
            ESDebug.Log("gold train found");
            --id;
        }
        // A count of zero or below buys nothing. Each bought train raises a signal, a server buy
        // and a menu count refresh.
        for (int i = 0; i < count; i++)
        {
            ArrayList data = new ArrayList();
            data.Add(id);
            data.Add(Train.getBrokenTime(id));
            TaskSignalReceiver.OnTrainBought(Train.GetTrainLevelForId(id));
            DataServerCS.buyTrain(data);
            MenuPanel.Instance.updateTrainCount();
        }
    }

    /// <summary>
    /// Buys one train and places it on the named railway. A missing object or a missing RailWay
    /// component returns before anything is bought.
    /// </summary>
    private void BuyAndPutTrain(string railWay)
    {
        GameObject road = GameObject.Find(railWay);
        if (road == null) { return; }
        RailWay railway = road.GetComponent<RailWay>();
        if (railway == null) { return; }
        int lastTrain = RailwayInfo.GetLastUnlockedTrain();
        if (lastTrain == 4 || lastTrain == 7 || lastTrain == 10)
        {
            --lastTrain;
        }
       
        // Walks down from the starting id, skipping 4, 7 and 10, and takes the first id the
        // railway can take without an upgrade. Example: last unlocked 10 starts at 9; if 9 and 8
        // need an upgrade, 6 is chosen. If no id fits, the starting id is kept.
        for (int i = lastTrain; i >= 0; --i)
        {
            if (i == 4 ||i == 7 ||i == 10)
                continue;
            if(!railway.NeedUpgradeToDropTrainOfType(i))
            {
                lastTrain = i;
                break;
            }
                
        }
        // Only a negative starting id can reach this clamp, since the loop assigns nothing below
        // zero.
        if (lastTrain < 0)
        {
            lastTrain = 0;
        }

        ArrayList data = new ArrayList();
        data.Add(lastTrain);
        data.Add(Train.getBrokenTime(lastTrain));
        TaskSignalReceiver.OnTrainBought(lastTrain);
        DataServerCS.buyTrain(data);
        // The placement list holds both stations' server ids, two zeros and the chosen train id.
        DataServerCS.setTrain(new ArrayList() { railway.station1.idOnServer, railway.station2.idOnServer, 0, 0, lastTrain });
        railway.SetTrain(lastTrain);
        SoundManagerController.PlaySound(SoundType.onTrains);
        TaskSignalReceiver.OnTrainDropped(railway.station1.idOnServer, railway.station2.idOnServer, railway.name);
    }

    public void PostEvent(Task tsk)
    {
        // Cleared before any branch so that early returns below still leave the event marked as
        // handled.
        needPostEvent = false;
        switch (type)
        {
            case SkipType.CityUpgrade:
            case SkipType.FullCityUpgrade:
                Station st = AllStationsInfo.getStation(tsk.stationId);
                if (st != null)
                {
                    st.ActivateDialog();
                    // When no dialog opens there is nothing to set up, so it returns.
                    if (DialogController.TopDialog() == null) { return; }
                    UICityDialog dialog = DialogController.TopDialog() as UICityDialog;
                    if (dialog != null)
                    {
                        dialog.city = st;
                        dialog.StartRain(tsk.buildType);
                    }
                }
                break;
            case SkipType.LaunchContract:
                // The camera moves to the contract's station, and that station's dialog opens only
                // once the camera stops.
                TaskCamera.MoveToStation(tsk.stationId, false);
                CameraController.SetCameraStoppedCallback(delegate(object obj)
                {
                    Station st3 = AllStationsInfo.getStation(tsk.stationId);
                    if (st3 != null)
                    {
                        st3.ActivateDialog();
                        SoundManagerController.PlaySound(SoundType.onClick);
                    }
                },
                this);
                break;
            case SkipType.BuyDecor:
                int index = tsk.decorId;
                // Indexes outside the counts array stop here. The decorations tab is opened if it
                // isn't showing, and the drag arrow appears only when the player owns at least one
                // of that decoration.
                if (index < 0 || index >= Decorations.counts.Length) { return; }
                if (MenuPanel.curState != menuStates.Decorations || !MenuPanel.IsShowing())
                { MenuPanel.Instance.ActivateState("menuDecorsBtn"); }
                if (Decorations.counts[index] != 0)
                {
                    ArrowController.ShowTaskArrowOnToolbarWithOffset(index, Initializer.Localize("dragTheDecoration"), Initializer.Localize("toTheMap"), true);
                }
                break;
            case SkipType.GoodsUnlock:
            case SkipType.FullFabricUpgrade:
                Station st2 = AllStationsInfo.getStation(tsk.stationId);
                if (st2 != null)
                {
                    st2.ActivateDialog();
                    SoundManagerController.PlaySound(SoundType.onClick);
                }
                break;
            case SkipType.BuyUseBoost:
                DialogController.ShowBoostDialog();
                break;
            // RoadBuild has no case, so only RoadUpgrade moves the camera to the railway, with the
            // rails sound played when the camera stops.
            case SkipType.RoadUpgrade:
                TaskCamera.MoveToRailway(tsk.objName, false);
                CameraController.SetCameraStoppedCallback(delegate(object obj)
                {
                    SoundManagerController.PlaySound(SoundType.onRails);
                    if (type != SkipType.RoadUpgrade)
                    {
                        if (MenuPanel.curState != menuStates.Trains || !MenuPanel.IsShowing()) { MenuPanel.Instance.ActivateState("menuTrainsBtn"); }
                        Core.ScheduleAction(delegate(object o)
                        {
                            RailWay rw = GameObject.Find(tsk.objName).GetComponent<RailWay>();
                            if (rw != null)
                            { RailWay.SelectedForDrop = rw; }
                        }, "buildRoad", System.TimeSpan.FromSeconds(0.5));
                    }
                },
                this);
                break;
            case SkipType.UnlockRoad:
                // The Rails tab is opened if needed, and the arrow points at the last unlocked
                // rail minus one.
                int newrail = RailwayInfo.GetLastUnlockedRail() - 1;
                if (MenuPanel.curState != menuStates.Rails || !MenuPanel.IsShowing()) { MenuPanel.Instance.ActivateState("menuRailsBtn"); }
                ArrowController.ShowTaskArrowOnToolbarWithOffset(newrail, string.Empty, string.Empty, true);
                break;
            case SkipType.UnlockTrain:
                int newTrain = RailwayInfo.GetLastUnlockedTrain() - 1;
                if (MenuPanel.curState != menuStates.Trains || !MenuPanel.IsShowing()) { MenuPanel.Instance.ActivateState("menuTrainsBtn"); }
                // The minus one and plus one cancel out, so the arrow index is the level of the
                // last unlocked train minus one.
                newTrain = Train.GetTrainLevelForId(newTrain + 1) - 1;
                ArrowController.ShowTaskArrowOnToolbarWithOffset(newTrain, string.Empty, string.Empty, true);
                break;
            case SkipType.BuyTrains:
                int curTrain = RailwayInfo.GetLastUnlockedTrain() - 1;
                if (MenuPanel.curState != menuStates.Trains || !MenuPanel.IsShowing()) { MenuPanel.Instance.ActivateState("menuTrainsBtn"); }
                // The same arithmetic as UnlockTrain: the arrow index is the last unlocked train's
                // level minus one.
                curTrain = Train.GetTrainLevelForId(curTrain + 1) - 1;
                ArrowController.ShowTaskArrowOnToolbarWithOffset(curTrain, string.Empty, string.Empty, true);
                break;
            case SkipType.UnlockTerritory:
                // A zero vector means no coordinates were captured, and the camera stays put.
                if (temp != Vector3.zero)
                {
                    TaskCamera.MoveTo(temp, false);
                }
                break;
            case SkipType.BuyAndPutTrain:
                // Only the camera moves to the railway; no menu or dialog opens.
                TaskCamera.MoveToRailway(tsk.objName, false);
                break;
        }
    }
}
