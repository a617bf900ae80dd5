/*
 * Turns a numeric action code and its arguments into one on-screen hint that guides the player
 * toward finishing a task. The constructor reads the arguments by position into the fields that
 * code needs, and ProcessAction later branches on the same code. Most branches move the task
 * camera and register a camera-stopped callback, so the dialog or arrow appears only after the
 * camera arrives. Other branches switch the menu panel to a tab or place an arrow directly. An
 * argument of the wrong type, or too few arguments, makes the casts in the constructor throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameAction
{
	/// <summary>
	/// Arguments are read by position and only for the codes listed, so other codes store nothing
	/// but the type. For codes 11, 25, 12 and 13 the second argument is stored one higher: passing
	/// 3 gives resId 4.
	/// </summary>
	public GameAction ( int _type, params object[] list)
	{
		type = _type;

		if (type == 11 ) { //unlock resourses task short desription
			stationId = (int) list[0];
			resId = (int) list[1] + 1;
		} else if (type == 25 ) { //unlock resourses task medium desription
		   stationId = (int) list[0];
		   resId = (int) list[1] + 1;
		} else if (type == 12 ) { //unlock resourses task
			stationId = (int) list[0];
			resId = (int) list[1] + 1;
		} else if (type == 13 ) { //task of upgrading station
			stationId = (int) list[0];
			resId = (int) list[1] + 1;
		} else if (type == 1 || type == 0 || type == 9 ) { //do something on specified station /warehouse upgrade
			stationId = (int) list[0];
		} else if (type == 2) { //do something on railway
			railWay = (string) list[0];
		} else if (type == 8) { //open dialog
			dialogName = (string) list[0];
			// The bridge dialog takes its railway name from the third argument, and the second
			// argument is not read.
			if (dialogName == "DialogBridgeBuilding") {
				railWay = (string) list[2];
			}
		} else if (type == 4) { //buy train
			// The railway is optional; with no arguments railWay stays null, and ProcessAction
			// then skips the railway steps.
			if (list.Length > 0) {
				railWay = (string) list[0];
			}
		} else if (type == 14) { //buy/upgrade station building
			stBuild = (StationBuilding) list[0];
		} else if (type == 16) { // show arrow on btn station
			stationId = (int) list[0];
		} else if (type == 20) { //buy decor
			decorId = (int) list[0];
		} else if (type == 19) { //unlock train
		} else if (type == 18) { //unlock rail
		} else if (type == 21) { //boost
			string bName = (string) list[0];
			// The boost is looked up by name here. If it is null, ProcessAction returns without
			// doing anything.
			boost = GameInfo.GetBoostObjByName(bName);
		} else if (type == 22) { //arrow on road obstacle
			railWay = (string) list[0];
		} else if (type == 23) {
			baseTask = (Task) list[0];
		} else if (type == 24) {
			pos = (Vector3) list[0];
		} else if (type == 27) {
		} else if (type == 28) {
		}
	}

	/// <summary>
	/// Shorthand for Initializer.Localize, used to build arrow captions.
	/// </summary>
	private string _ (string locId) {
		return Initializer.Localize(locId);
	}

	/// <summary>
	/// Reads only the fields the constructor filled for the current type, and fills railId and
	/// trainId itself the first time they are needed. Camera work is split in two: the Move call
	/// starts the camera, and the callback opens the dialog once it stops.
	/// </summary>
	public void ProcessAction ()
	{
		if (type == 11 ) { //unlock resourses task short desription
			// The search tries three places in order. First, a delivery city that holds the
			// resource and has no active treasurer. Next, a same-named fabric that is idle or
			// converting another resource. Last, the station's own delivery city.
			Station station = AllStationsInfo.getStation(stationId);

			List<Station> sameFabrics = new List<Station>();
			List<Station> deliveryCities = new List<Station>();

			string name = station.getName();

			List<Station> stations = AllStationsInfo.getFabrics(true);

			for (int i = 0; i < stations.Count; i++) {
				// Code 11 keeps only same-named fabrics that already have the resource unlocked.
				// Code 25 drops that filter.
				if (stations[i].getName() == name && stations[i].IsResUnlockedById(resId)) {
					sameFabrics.Add(stations[i]);
				}
			}

			for (int i = 0; i < sameFabrics.Count; i++) {
				List<Station> delCities = AllStationsInfo.getDeliveryCities(sameFabrics[i]);

				if (delCities != null && delCities.Count > 0) {
					for (int j = 0; j < delCities.Count; j++) {
						deliveryCities.Add(delCities[j]);
					}
				}
			}

			bool b = false;

			// The first matching city wins. The method returns right after registering the
			// callback, so no later fallback replaces it, and i keeps the index the callback
			// reads.
			for (int i = 0; i < deliveryCities.Count && !b; i++) {
				if (!deliveryCities[i].IsTreasurerActive() && deliveryCities[i].DoesContainSpecificResource(resId)) {
					b = true;
					TaskCamera.MoveToStation(deliveryCities[i].idOnServer);
					CameraController.SetCameraStoppedCallback(obj => {
						deliveryCities[i].ActivateDialog();
						ArrowController.ShowArrowOnRes(true);
						UICityDialog.SetArrowOnResParams(resId);
					}, this);
					return;
				}
			}

			if (!b) {
				for (int i = 0; i < sameFabrics.Count; i++) {
					// A fabric qualifies when it is not working, or when it is converting a
					// resource other than resId.
					if (!sameFabrics[i].isWorking || sameFabrics[i].convers_resource != resId) {
						TaskCamera.MoveToStation(sameFabrics[i].idOnServer);
						CameraController.SetCameraStoppedCallback(obj => {
							sameFabrics[i].ActivateDialog();
							ArrowController.ShowArrowOnRes(true);
							UIFabricDialog.SetArrowOnResParams(resId);
						}, this);
						return;
					}
				}

				// The camera moves to the fallback city in every case. Its dialog and arrow are
				// set up only when its treasurer is inactive.
				Station city = AllStationsInfo.getDeliveryCity(station);
				if (city) {
					TaskCamera.MoveToStation(city.idOnServer);

					if (!city.IsTreasurerActive()) {
						CameraController.SetCameraStoppedCallback(obj => {
							city.ActivateDialog();
							ArrowController.ShowArrowOnRes(true);
							UICityDialog.SetArrowOnResParams(resId);
						}, this);
					}
				}
			}
		} else if (type == 25 ) { //unlock resourses task medium desription
			Station station = AllStationsInfo.getStation(stationId);

			List<Station> sameFabrics = new List<Station>();
			List<Station> deliveryCities = new List<Station>();

			string name = station.getName();

			List<Station> stations = AllStationsInfo.getFabrics(true);

			for (int i = 0; i < stations.Count; i++) {
				if (stations[i].getName() == name) {
					sameFabrics.Add(stations[i]);
				}
			}

			for (int i = 0; i < sameFabrics.Count; i++) {
				List<Station> delCities = AllStationsInfo.getDeliveryCities(sameFabrics[i]);

				if (delCities != null && delCities.Count > 0) {
					for (int j = 0; j < delCities.Count; j++) {
						deliveryCities.Add(delCities[j]);
					}
				}
			}

			bool b = false;

			for (int i = 0; i < deliveryCities.Count && !b; i++) {
				if (!deliveryCities[i].IsTreasurerActive() && deliveryCities[i].DoesContainSpecificResource(resId)) {
					b = true;
					TaskCamera.MoveToStation(deliveryCities[i].idOnServer);
					CameraController.SetCameraStoppedCallback(obj => {
						deliveryCities[i].ActivateDialog();
						ArrowController.ShowArrowOnRes(true);
						UICityDialog.SetArrowOnResParams(resId);
					}, this);
					return;
				}
			}

			if (!b) {
				for (int i = 0; i < sameFabrics.Count; i++) {
					if (!sameFabrics[i].isWorking || sameFabrics[i].convers_resource != resId) {
						TaskCamera.MoveToStation(sameFabrics[i].idOnServer);
						CameraController.SetCameraStoppedCallback(obj => {
							sameFabrics[i].ActivateDialog();
							ArrowController.ShowArrowOnRes(true);

							// The unlock state is read inside the callback, so it reflects the
							// fabric when the camera stops. A locked resource gets the
							// click-to-unlock captions.
							bool notUnlocked = !sameFabrics[i].IsResUnlockedById(resId);

							if (notUnlocked) {
								UIFabricDialog.SetArrowOnResParams(resId, "clickOnThePanel", "toUnlockGoods");
							} else {
								UIFabricDialog.SetArrowOnResParams(resId);
							}
						}, this);
						return;
					}
				}

				Station city = AllStationsInfo.getDeliveryCity(station);

				if (city) {
					TaskCamera.MoveToStation(city.idOnServer);

					if (!city.IsTreasurerActive()) {
						CameraController.SetCameraStoppedCallback(obj => {
							city.ActivateDialog();
							ArrowController.ShowArrowOnRes(true);
							UICityDialog.SetArrowOnResParams(resId);
						}, this);
					}
				}
			}

		} else if ( type == 12 ) { //unlock resourses task

			Station station = AllStationsInfo.getStation(stationId);

			if (station != null) {
				// The current resource is the entry whose pos equals the station's detailed level.
				// If no entry matches, it falls back to the first entry, so an empty list throws
				// here.
				System.Collections.ArrayList res = station.getFabricResources();
				ResourseInfo ri = (ResourseInfo) res[0];

				for (int i=0; i < res.Count; i++) {
					ResourseInfo r = (ResourseInfo) res[i];
					if (r.pos == station.getDetailedLevel()) {
						ri = (ResourseInfo) res[i];
					}
				}

				// On a mismatch, the code searches same-named fabrics for one whose current-level
				// resource is resId. The break leaves only the inner loop, so if several fabrics
				// match, the last one stays in station.
				if (ri.typeID != resId) {
					ESDebug.LogWarning("Bug in unlock resource task");

					List<Station> sameFabrics = new List<Station>();

					string name = station.getName();

					List<Station> stations = AllStationsInfo.getFabrics(true);

					for (int i = 0; i < stations.Count; i++) {
						if (stations[i].getName() == name) {
							sameFabrics.Add(stations[i]);
						}
					}

					for (int i = 0; i < sameFabrics.Count; i++) {
						System.Collections.ArrayList ress = sameFabrics[i].getFabricResources();
						ResourseInfo resInfo = (ResourseInfo) ress[0];

						for (int j=0; j < ress.Count; j++) {
							ResourseInfo r = (ResourseInfo) ress[j];
							if (r.pos == sameFabrics[i].getDetailedLevel()) {
								resInfo = (ResourseInfo) ress[j];

								if (resInfo.typeID == resId) {
									station = sameFabrics[i];
									break;
								}
							}
						}
					}
				}

				// The upgrade shop table is keyed by the server id of the station chosen above. A
				// missing table for that id ends the action.
				System.Collections.Hashtable shops = (System.Collections.Hashtable)((System.Collections.Hashtable)Core.getShopItems("stat_upgr"))[station.idOnServer.ToString()];

				if (res == null || shops == null ) return;

				int pos = -1;
				// When resId is not in the list, the loop ends with pos equal to res.Count and the
				// next check returns. When it is found, pos is replaced by that resource's own pos
				// field.
				for (pos = 0; pos < res.Count; pos++) {
					ResourseInfo r = (ResourseInfo) res[pos];
					if (resId == r.typeID) break;
				}

				if (pos >= 0 && pos < res.Count) {
					ResourseInfo r = (ResourseInfo) res[pos];
					pos = r.pos;
				} else {
					return;
				}

				// Records are keyed one above the resource's pos. For example, pos 2 reads record
				// "3".
				System.Collections.Hashtable record = (System.Collections.Hashtable)shops[(pos+1).ToString()];

				if (record == null ) return;

				int needLevel = System.Convert.ToInt32((string)record["need_level"]);
				int needFriends = System.Convert.ToInt32((string)record["friends"]);

				// If the friend or level requirement is not met, unlocking costs gold ("votes").
				// With enough gold the player is pointed at the unlock panel. Otherwise the
				// shortfall is reported: votes 50 with gold 30 reports 20.
				if (needFriends > Core.getFriendsCount() || needLevel > Core.getLevel()) {
					if (System.Convert.ToInt32(record["votes"]) <= Core.getGold()) {

						TaskCamera.MoveToStation(station.idOnServer);
						CameraController.SetCameraStoppedCallback(obj => {
							station.ActivateDialog();
							ArrowController.ShowArrowOnRes(true);
							UIFabricDialog.SetArrowOnResParams(resId, "clickOnThePanel", "toUnlockGoods");
						}, this);

					} else {
						int needed = System.Convert.ToInt32(record["votes"]) - (int)Core.getGold();

						GameInfo.InformDontHaveMoney(needed, true);
					}
				} else {
					TaskCamera.MoveToStation(station.idOnServer);
					CameraController.SetCameraStoppedCallback(obj => {
						station.ActivateDialog();
						ArrowController.ShowArrowOnRes(true);
						UIFabricDialog.SetArrowOnResParams(resId, "clickOnThePanel", "toUnlockGoods");
					}, this);
				}
			}
		} else if ( type == 13 ) { //task of upgrading station
			Station station = AllStationsInfo.getStation(stationId);

			if (station != null) {
					// resId - 1 recovers the value passed to the constructor. An idle station, or
					// one converting something else, gets the dialog arrow. A station already
					// converting that resource only gets the camera.
					if (!station.isWorking || station.convers_resource != resId - 1) {
					TaskCamera.MoveToStation(station.idOnServer);
					CameraController.SetCameraStoppedCallback(obj => {
						station.ActivateDialog();
						ArrowController.ShowArrowOnRes(true);
						UIFabricDialog.SetArrowOnResParams(resId - 1);
					}, this);
				} else {
					if (station != null) {
						TaskCamera.MoveToStation(station.idOnServer);
					}
				}
			}
		} else if ( type == 1 || type == 0 ) { //do something on specified station /warehouse upgrade
			// Codes 0 and 1 just bring the station into view and open its dialog. Code 9 further
			// down only moves the camera.
			Station station = AllStationsInfo.getStation(stationId);
			if (station != null) {
				TaskCamera.MoveToStation(station.idOnServer);
				CameraController.SetCameraStoppedCallback(obj => {
					station.ActivateDialog();
				}, this);
			}
		}
		else if (type == 26) {
			MainSocialController.ChangeCoins("com.talritec.myrailway.sheriffstars2");
		}else if ( type == 2) { //do something on railway
			TaskCamera.MoveToRailway(railWay);
			CameraController.SetCameraStoppedCallback(obj => {
				// The rails tab is activated only when the menu is hidden or showing another tab.
				if (MenuPanel.curState != menuStates.Rails || !MenuPanel.IsShowing()) {
					MenuPanel.Instance.ActivateState("menuRailsBtn");
				}
				GameInfo.Instance.OnShowBuildButtons(railWay, true);
			}, this);
		} else if ( type == 15) { //tap on road
			RailWay newRailway = null;
			// Takes the connection railway of the first closed station that has one. If none is
			// found, only the rails menu is opened.
			List<Station> closedStations = AllStationsInfo.getClosedStations();
			foreach (Station station in closedStations) {
				newRailway = AllStationsInfo.getConnectionRailWay(station);

				if (newRailway != null) {
					break;
				}
			}

			if (newRailway != null) {
				TaskCamera.MoveToRailway(newRailway.name);
				CameraController.SetCameraStoppedCallback(obj => {
					if (MenuPanel.curState != menuStates.Rails || !MenuPanel.IsShowing()) {
						MenuPanel.Instance.ActivateState("menuRailsBtn");
					}
					GameInfo.Instance.OnShowBuildButtons(newRailway.name, true);
				}, this);
			} else {
				if (MenuPanel.curState != menuStates.Rails || !MenuPanel.IsShowing()) {
					MenuPanel.Instance.ActivateState("menuRailsBtn");
				}
				DialogController.SuppressUnload();
			}
		} else if ( type == 3) { //refuel train
			if (MenuPanel.IsShowing()) {
				MenuPanel.Instance.HideMenuPanel();
			}
			
			// The returned train, if any, becomes the current train and the arrow follows it. The
			// menu is hidden first.
			GameObject t = GameInfo.UnrefuelTrain();
			if (t != null) {
				GameInfo.SetCurrentTrain(t.GetComponent<Train>());
				ArrowController.SetArrowFollowTrain(t);
			}
		} else if ( type == 5 ) {
			if (MenuPanel.curState != menuStates.Rails || !MenuPanel.IsShowing()) {
				MenuPanel.Instance.ActivateState("menuRailsBtn");
			}
			DialogController.SuppressUnload();
		} else if ( type == 6 ) { //unlock new train
			GameInfo.MoveToFirstUnlockMapBtn(true);
		} else if ( type == 7 ) { //buy friend
			if (MenuPanel.curState != menuStates.Friends || !MenuPanel.IsShowing()) {
				MenuPanel.Instance.ActivateState("menuFriendsBtn");
			}
			DialogController.SuppressUnload();
		} else if ( type == 4 ) { //buy train
			if (MenuPanel.curState != menuStates.Trains || !MenuPanel.IsShowing()) {
				MenuPanel.Instance.ActivateState("menuTrainsBtn");
			}
			DialogController.SuppressUnload();

			if (!string.IsNullOrEmpty(railWay)) {
				TaskCamera.MoveToRailway(railWay);
				// Looks up the railway object by name. It is marked as the drop target only when
				// its level is above zero.
				RailWay rw = GameObject.Find(railWay).GetComponent<RailWay>();
				if (rw != null && rw.level > 0) {
					RailWay.SelectedForDrop = rw;
				}
			}
		} else if ( type == 10 ) { //buy decorations
			if (MenuPanel.curState != menuStates.Decorations || !MenuPanel.IsShowing()) {
				MenuPanel.Instance.ActivateState("menuDecorsBtn");
			}
			DialogController.SuppressUnload();
		} else if ( type == 8 ) { //buy benk
			// Both dialog names open the money dialog. Any other name does nothing here.
			if (dialogName == "DialogMoney") {
				DialogController.ShowMoneyDialog();
			}

			if (dialogName == "buyGoldQuest") {
				DialogController.ShowMoneyDialog();
			}
        } else if (type == 9) {
			TaskCamera.MoveToStation((int)stationId);
		} else if (type == 16) { //show arrow on btn station
			Station station = AllStationsInfo.getStation(stationId);

			if (!station) return;

			station.ActivateDialog();
			UICityDialog.SetArrowOnAirshipBtnParams();
			ArrowController.ShowArrowOnRes(true);
		} else if ( type == 17 ) { //drop bird
			GameObject bd = GameObject.Find("Bird2");

			// DontRequireReceiver means no error is raised if the bird has no Spawn handler.
			bd.SendMessage("Spawn", SendMessageOptions.DontRequireReceiver);
			ArrowController.SetArrowFollowBird(bd);
		} else if (type == 20) { //show arrow on decor
			// The default of -1 and any id outside Decorations.counts end the action before the
			// menu is touched.
			if (decorId < 0 || decorId >= Decorations.counts.Length) return;
			if (MenuPanel.curState != menuStates.Decorations || !MenuPanel.IsShowing()) {
				MenuPanel.Instance.ActivateState("menuDecorsBtn");
			}

			// A decoration with a count of 0 gets the buy caption; one already owned gets the
			// drag-to-map caption.
			if (Decorations.counts[decorId] == 0) {
				ArrowController.ShowTaskArrowOnToolbarWithOffset(decorId, _("clickOnTheDecoration"), _("toBuyIt"), true);
			}
			else {
				ArrowController.ShowTaskArrowOnToolbarWithOffset(decorId, _("dragTheDecoration"), _("toTheMap"), true);
			}
		} else if ( type == 22 ) { //arrow on road obstacle
			GameObject railgo = GameObject.Find(railWay);

			if (railgo == null) return;

			RailWay railway = railgo.GetComponent<RailWay>();

			if (railway != null) {
				ObstacleType ot = railway.GetObstacleType();

				// The arrow is placed at the obstacle position plus a per-kind offset. Kinds not
				// listed use the position unchanged.
				Vector3 pos = railway.getObstaclePosition();

				TaskCamera.MoveTo(pos);

				Vector3 offset = pos;

				if (ot == ObstacleType.fallenTree) {
					offset.x = offset.x + 0.25f;
					offset.y = offset.y + 1f;
					offset.z = offset.z - 1.4f;
				}

				if (ot == ObstacleType.bandit) {
					offset.x = offset.x + 0.09f;
					offset.z = offset.z - 1.2f;
				}

				if (ot == ObstacleType.troll) {
					offset.x = offset.x + 0.25f;
					offset.z = offset.z - 1.3f;
				}

				ArrowController.MoveArrowOn(offset, new Vector3 (0.7f, 0.7f, 0.7f), string.Empty);
			}
		} else if ( type == 18 ) { //arrow on first unlocked rail
			// A railId of -1 means not looked up yet. The first locked rail found is cached, so
			// later calls reuse it; if none exists, the action ends.
			if (railId == -1) {
				railId = RailwayInfo.GetFirstLockedRail();
			}

			if (railId == -1) return;

			if (MenuPanel.curState != menuStates.Rails || !MenuPanel.IsShowing()) {
				MenuPanel.Instance.ActivateState("menuRailsBtn");
			}
			ArrowController.ShowTaskArrowOnToolbarWithOffset(railId, _("arrowTapTo"), _("arrowUnlockRails"), true);
		} else if ( type == 19 ) { //arrow on first unlocked train
			if (trainId == -1) {
				trainId = RailwayInfo.GetFirstLockedTrain();
			}

			if (trainId == -1) return;

			// The toolbar slot comes from the train's level, looked up with the id plus one, then
			// reduced by one. For example, trainId 4 uses the level of id 5, minus 1.
			int toolbarIndex = Train.GetTrainLevelForId(trainId + 1) - 1;

			if (MenuPanel.curState != menuStates.Trains || !MenuPanel.IsShowing()) {
				MenuPanel.Instance.ActivateState("menuTrainsBtn");
			}

			ArrowController.ShowTaskArrowOnToolbarWithOffset(toolbarIndex, _("arrowTapTo"), _("arrowUnlockTrain"), true);
		} else if ( type == 21 ) { //show boost
			if (boost == null) return;

			string text;

			// The caption joins two localized strings: run the boost if any are owned, buy it
			// otherwise.
			if (boost.count > 0) {
				text = Initializer.Localize("clickOnBoost") + Initializer.Localize("clickOnBoostRun");
			} else {
				text = Initializer.Localize("clickOnBoost") + Initializer.Localize("clickOnBoostBuy");
			}

			DialogController.ShowBoostDialog();

			UIBoostDialog.SetArrowOnBoost(boost, text, string.Empty);

			// The custom arrow flag is set only when a dialog is on top after the boost dialog
			// opens.
			if (DialogController.TopDialog() != null) {
				DialogController.TopDialog().SetCustomArrow(true);
			}
 		} else if ( type == 24) { //arrow on connection rail

			// The camera aims 1 unit back in z from pos. The arrow sits 1.15 higher and 1.1 back.
			Vector3 position = new Vector3(pos.x, pos.y, pos.z - 1f);
			Vector3 offset = new Vector3(pos.x, pos.y + 1.15f, pos.z - 1.1f);
			
			TaskCamera.MoveTo(position);
			
			ArrowController.MoveArrowOn(offset, new Vector3 (1f, 1f, 1f), string.Empty);
		} else if ( type == 27 ) { //arrow on groundhog
			GameObject groundhog = GameObject.Find("Groundhog");
			TaskCamera.MoveToGameObject(groundhog);
			ArrowController.MoveArrowOnObject("Groundhog", _("GroundhogArrow"), new Vector3(0.6f, 0.6f, 0.6f), new Vector3(0.1f, 0.1f, 0.1f));
		} else if ( type == 28 ) { //find first unmoved bird
			// Checks Bird1 to Bird3 in order and centres on the first whose material alpha is
			// above zero. Setting i to 4 ends the loop.
			for (int i = 1; i <= 3; i++) {
				GameObject bird = GameObject.Find("Bird" + i);
				Color c = bird.renderer.sharedMaterial.color;
				if (c.a > 0) {
					TaskCamera.MoveToGameObject(bird, false);
					i = 4;
				}
			}
		} else if ( type == 23) { //show arrow on next guide
			if (baseTask == null) return;

			// With no transport task start (-1), the station is chosen by progress. On the last
			// step of a task whose objName is "1", it is stationId and the flag b is set. At
			// progress 0 it is baseStationId, at 1 decorId, and at 2 specificValue.
			if (Quests.GetTransportTaskStartId() == -1) {
				Station st = null;
				bool b = false;
				if (baseTask.currentValToComplete == baseTask.valToComplete - 1 && baseTask.objName == "1") {
					st = AllStationsInfo.getStation(baseTask.stationId);
					b = true;
				} else if (baseTask.currentValToComplete == 0) {
					st = AllStationsInfo.getStation(baseTask.baseStationId);
				} else if (baseTask.currentValToComplete == 1) {
					st = AllStationsInfo.getStation(baseTask.decorId);
				} else if (baseTask.currentValToComplete == 2) {
					st = AllStationsInfo.getStation(baseTask.specificValue);
				}

				if (st != null) {
					TaskCamera.MoveToStation(st.idOnServer);
					CameraController.SetCameraStoppedCallback(obj => {
						st.ActivateDialog();
						ArrowController.ShowArrowOnRes (true);
						UICityDialog.SetArrowOnResParams(-10, b);
					}, this);
				}
			} else {
			//show arrow on railway
				RailWay rw = baseTask.GetSpecialTransportCurrentRoad();
				if (rw != null) {
					TaskCamera.MoveToRailway(rw.name);
				}
			}
		} else if ( type == 14 ) { //buy/upgrade station building
			// The next level's record is looked up in the building's shop ("1" to "4"). For
			// example, shopLevel 2 reads record "3".
			if (stBuild.stationID < 0) return;
			Hashtable fabricsHashtable = (Hashtable)(Core.getShopInfo() ["shops"]);

			System.Collections.Hashtable shop = null;
			int height = 0;

			Station station = AllStationsInfo.getStation(stBuild.stationID);

			if (station == null) return;

			if (stBuild.buildType == Station.BuildType.SHOP) {
								shop = (Hashtable)fabricsHashtable["1"];
								height = station.shopLevel;
			} else if (stBuild.buildType == Station.BuildType.STORE) {
								shop = (Hashtable)fabricsHashtable["2"];
								height = station.storeLevel;
			} else if (stBuild.buildType == Station.BuildType.ACADEMY) {
								shop = (Hashtable)fabricsHashtable["3"];
								height = station.academyLevel;
			} else if (stBuild.buildType == Station.BuildType.TOWNHALL) {
								shop = (Hashtable)fabricsHashtable["4"];
								height = station.townhallLevel;
			}

			height++;

					if (shop == null) return;
							Hashtable record = (Hashtable)shop[((int)height).ToString()];

					if (record == null) return;

					int cost = System.Convert.ToInt32((string)record["cost"]);
			int votes = System.Convert.ToInt32((string)record["votes"]);

			// The player is guided to the building if either price is positive and affordable with
			// the matching currency.
			if ( (cost > 0 && Core.getMoney() >= cost) || (votes > 0 && Core.getGold() >= votes) ) {
				TaskCamera.MoveToStation(station.idOnServer);
				CameraController.SetCameraStoppedCallback(obj => {
					station.ActivateDialog();

					if (stBuild.buildType == Station.BuildType.SHOP) {
						UICityDialog.SetArrowOnRightBtnParams();
					} else if (stBuild.buildType == Station.BuildType.STORE) {
						UICityDialog.SetArrowOnLeftBtnParams();
					} else if (stBuild.buildType == Station.BuildType.ACADEMY) {
						UICityDialog.SetArrowOnAcademyBtnParams();
					} else if (stBuild.buildType == Station.BuildType.TOWNHALL) {
						UICityDialog.SetArrowOnTownhallBtnParams();
					}

					ArrowController.ShowArrowOnRes(true);
				}, this);
			} else {
			// Gold is assumed only when cost is not positive. For example, cost 100 with money 40
			// reports 60, and cost 0, votes 50 and gold 30 reports 20 in gold.
			bool isCanBuyOnGold = cost > 0 ? false : true;

			double need = cost > 0 ? cost : votes;

			if (isCanBuyOnGold) {
				need -= Core.getGold();
			} else {
				need = (int)(need - Core.getMoney());
			}


			GameInfo.InformDontHaveMoney(need, isCanBuyOnGold);
			}
		}
	}

	/// <summary>
	/// Set once by the constructor; it selects the argument layout and the ProcessAction branch.
	/// </summary>
	int type = 0;
	int specificValue = 0;
	/// <summary>
	/// Together with railId and decorId, -1 marks no value yet.
	/// </summary>
	int trainId = -1;
	int railId = -1;
	int stationId = 0;
	int resId = 0;
	int decorId = -1;
	string railWay;
	string dialogName;
	StationBuilding stBuild;
	Boost boost;
	Task baseTask = null;
	Vector3 pos = Vector3.zero;
}
