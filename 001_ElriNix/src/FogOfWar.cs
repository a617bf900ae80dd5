/*
 * Covers map regions with child objects named Fog plus a number, and reveals them as the player
 * opens maps. The player's extnum counts opened maps, and map n is open when n is below it. Once
 * user info, shop info and Initializer are ready, Update runs extClouds once. That call records
 * each fog's bounds for isItVisible, destroys the fogs of opened maps, and places the gold or
 * silver unlock panel over the next map. unlockMap checks gold or money and opens the new-stations
 * dialog with the station ids gathered by setStationMapId.
 */
using System;
using System.Collections;
using UnityEngine;

public class FogOfWar : MonoBehaviour {
	/// <summary>
	/// Set to the most recently awakened instance.
	/// </summary>
	public static FogOfWar Instance = null;
	private bool isInited;
	public GameObject goldUnlock;
	public GameObject silverUnlock;
	/// <summary>
	/// The silver panel's offset from the gold one, kept so both can move to a marker without
	/// changing their layout.
	/// </summary>
	private Vector3 silverUnlockOffset;

	/// <summary>
	/// Static, so both tables outlive instances until Reset clears them.
	/// </summary>
	private static Hashtable mapIdToStationId = new Hashtable();
    private static Hashtable mapsBounds = new Hashtable();

	private void Awake() {
		Instance = this;
		goldUnlock = Functions.GetChildByName(transform, "mapGoldUnlock").gameObject;
		silverUnlock = Functions.GetChildByName(transform, "mapSilverUnlock").gameObject;
        silverUnlockOffset = silverUnlock.transform.position - goldUnlock.transform.position;
    }
	
	public static Hashtable GetMapStationId() {
		return mapIdToStationId;
	}
	
	/// <summary>
	/// Appends to the map's station list, creating the list on first use; duplicate ids are kept.
	/// </summary>
	public static void setStationMapId(int mapId, int stationId) {
		if(!mapIdToStationId.Contains(mapId))
			mapIdToStationId[mapId] = new ArrayList();
		((ArrayList)mapIdToStationId[mapId]).Add(stationId);
	}
	
	/// <summary>
	/// Returns false as soon as the bounds touch the recorded area of any map not yet opened, and
	/// true when mapsBounds is empty.
	/// </summary>
	public static bool isItVisible(Bounds someObjeBound) {
		foreach(DictionaryEntry item in mapsBounds) {
			Bounds fog = (Bounds)item.Value;
			if(fog.Intersects(someObjeBound) && !mapIsOpened((int)item.Key)) {
				return false;
			}
		}
		return true;
	}
	
	public static void Reset() {
		mapIdToStationId.Clear();
        mapsBounds.Clear();
	}
	
	private void Update() {
		// isInited makes this run only once.
		if(!isInited && Core.userInfoSeted && Core.shopInfoSeted && Initializer.isInited) {
			isInited = true;
			extClouds();
		}
	}

	/// <summary>
	/// Map i is open when i is below extnum; returns false while user info has no user entry.
	/// </summary>
	public static bool mapIsOpened(int i)
    {
		if((Hashtable)Core.getUserInfo()["user"] == null) {
			return false;
		}
		int extnum = Convert.ToInt32(((Hashtable)Core.getUserInfo()["user"])["extnum"]);
		return i<extnum;
	}
	
	/// <summary>
	/// Index of the last opened map, which is extnum minus one.
	/// </summary>
	public static int getMapID() {
		return Convert.ToInt32(((Hashtable)Core.getUserInfo()["user"])["extnum"])-1;
	}
	
	/// <summary>
	/// Rebuilds fog state from extnum. Each Fog&lt;n&gt; child gets i = n + 1. With extnum 3, Fog0
	/// to Fog2 are destroyed, Fog3 gets the unlock panel, and Fog4 onward stay active.
	/// </summary>
	public void extClouds()
    {
		if((Hashtable)Core.getUserInfo() == null || Core.getUserInfo()["user"] == null) {
			return;
		}
		
		Functions.activator(goldUnlock, false);
		Functions.activator(silverUnlock, false);
		
		int mapID = Convert.ToInt32(((Hashtable)Core.getUserInfo()["user"])["extnum"]);
        int myFriends = Core.getFriendsCount();
        long myExp = Convert.ToInt64(((Hashtable)Core.getUserInfo()["user"])["experience"]);
        LevelUpInfo myLvlInfo = Core.getLevelOnExp(myExp);
        int myLevel = myLvlInfo.level;
        int i = 2;
		foreach (Transform fog in transform) {
			if(!fog.name.StartsWith("Fog")) continue;
			string tmp = fog.name.Remove(0, 3);
			i = Convert.ToInt32(tmp) + 1;

            // Uses the fog's local y scale as its depth on the z axis, with y fixed at 1; the box
            // is stored under n.
            Bounds bound = new Bounds(new Vector3(fog.position.x, 1, fog.position.z), new Vector3(fog.localScale.x, 1, fog.localScale.y));
            mapsBounds[i - 1] = bound;

			if (i < (mapID + 1)) {
				Destroy(fog.gameObject);
			}
			if (i == (mapID + 1)) {

				GameObject marker = Functions.GetChildByName(fog, "marker").gameObject;
				goldUnlock.transform.position = marker.transform.position;
				silverUnlock.transform.position = marker.transform.position + silverUnlockOffset;
				GameObject levelText = Functions.GetChildByName(goldUnlock.transform, "levelTF").gameObject;
				GameObject friendsText = Functions.GetChildByName(goldUnlock.transform, "friendsTF").gameObject;

				// Shop map entries are keyed by n as a string, so Fog3 reads entry "3".
				Hashtable map = (Hashtable)((Hashtable)Core.getShopItems("map"))[string.Empty + (i - 1)];
				int friends = Convert.ToInt32((string)map["friends"]);
				int level = Convert.ToInt32((string)map["need_level"]);

				GameObject unlockGold = Functions.GetChildByName(goldUnlock.transform, "goldUnlockButton").gameObject;
				GameObject unlockText = Functions.GetChildByName(goldUnlock.transform, "unlockTF").gameObject;
				
				GameObject priceTf = Functions.GetChildByName(silverUnlock.transform, "costTF").gameObject;
				GameObject unlockSilver = Functions.GetChildByName(silverUnlock.transform, "silverUnlockButton").gameObject;
				GameObject gold = Functions.GetChildByName(goldUnlock.transform, "unlockGold").gameObject;
				GameObject lock_ = Functions.GetChildByName(goldUnlock.transform, "lockIcon").gameObject;
				
				unlockText.renderer.material.color = DialogBase.labelColor;
				friendsText.renderer.material.color = DialogBase.labelColor;
				levelText.renderer.material.color = DialogBase.labelColor;
				priceTf.renderer.material.color = DialogBase.labelColor;

				Functions.renderEnabler(fog.gameObject, true);
				// Не включать лигшфог на канвасе...
				Transform fogLightMap = Functions.GetChildByName(fog, "bound");
				if(fogLightMap != null) {
					fogLightMap.renderer.enabled = false;
				}

				// When both the friend and level requirements are met, the silver panel shows the
				// map's cost. Otherwise the gold panel shows the votes price scaled by
				// Core.deflatio, along with each unmet requirement.
				if(friends <= myFriends && level <= myLevel) {
					Functions.activator(goldUnlock, false);
					Functions.activator(silverUnlock, true);
					priceTf.GetComponent<TextMesh>().text = (string)map["cost"];
					unlockSilver.SendMessage("SetUnlockItem", map);
				} else {
					Functions.activator(silverUnlock, false);
					Functions.activator(goldUnlock, true);
					string label;
					label = Initializer.Localize("unlock")+" "+((int)(Convert.ToInt32((string)map["votes"])*Core.deflatio));

					unlockText.GetComponent<TextMesh>().text = label;
					unlockText.GetComponent<TextMesh>().anchor = TextAnchor.UpperCenter;

					unlockGold.SendMessage("SetUnlockItem", map);

					// Width follows the label length: a 10-character label gives a scale of 12 *
					// 0.16 = 1.92.
					unlockGold.transform.localScale = new Vector3((label.Length + 2) * 16.0f / 100, unlockGold.transform.localScale.y, unlockGold.transform.localScale.z);
					float buttonWidth = unlockGold.transform.localScale.x * (float)unlockGold.renderer.sharedMaterial.mainTexture.width / 100;
					
					// Рисуем кнопку исходя из ширины текста
					float lockWidth = (float)gold.renderer.sharedMaterial.mainTexture.width / 100;
					unlockGold.transform.position = new Vector3(lock_.transform.position.x - 0.05f, unlockGold.transform.position.y, unlockGold.transform.position.z);
					gold.transform.position = new Vector3(lock_.transform.position.x - (buttonWidth - lockWidth) / 2 + 0.1f, gold.transform.position.y, gold.transform.position.z);
					unlockText.transform.position = new Vector3(lock_.transform.position.x, unlockText.transform.position.y, unlockText.transform.position.z);

					levelText.renderer.enabled = false;
					friendsText.renderer.enabled = false;
					levelText.GetComponent<TextMesh>().text = string.Empty;
					friendsText.GetComponent<TextMesh>().text = string.Empty;
					if (level > myLevel) {
						levelText.renderer.enabled = true;
						levelText.GetComponent<TextMesh>().text = string.Format(Initializer.Localize("levelSmall"), level);
					}
					if(friends > myFriends) {
						friendsText.renderer.enabled = true;
						friendsText.GetComponent<TextMesh>().text = string.Format(Initializer.Localize("friendsSmall"), friends);
					}
				}
			}
			if (i > (mapID + 1)) {
				Functions.activator(fog.gameObject, true);
			}
			// During a user info reset, both panels stay hidden whichever branch ran.
			if(Core.userInfoReset) {
				Functions.activator(goldUnlock, false);
				Functions.activator(silverUnlock, false);
			}
		}
		if(TaskController.canUnlockNewMaps == 0) {
			GameInfo.Instance.EnableMapBtn(false);
		}
	}
	
	/// <summary>
	/// Does nothing during a reset or while TaskController.ControllerState is 0. If requirements
	/// are unmet, the map costs votes in gold; if they are met, it costs cost through
	/// Core.getMoney. A shortfall calls ShowUpsDialog with the missing amount; otherwise the
	/// new-stations dialog opens with the map's station list.
	/// </summary>
	public void unlockMap(int id)
    {
		if(Core.userInfoReset) {
			return;
		}
		if(TaskController.ControllerState == 0) {
			return;
		}
		ArrowController.HideRailArrow();
		
        Hashtable map = (Hashtable)((Hashtable)Core.getShopItems("map"))[string.Empty + id];
        int myExp = Convert.ToInt32(((Hashtable)Core.getUserInfo()["user"])["experience"]);

        LevelUpInfo myLvlInfo = Core.getLevelOnExp(myExp);

		int myFriends = Core.getFriendsCount();

        int myLevel = myLvlInfo.level;
        int friends = Convert.ToInt32((string)map["friends"]);
        int need_level = Convert.ToInt32((string)map["need_level"]);
        
        int votes = Convert.ToInt32((string)map["votes"]);
        int cost = Convert.ToInt32((string)map["cost"]);

        if (friends > myFriends || need_level > myLevel) {

            if (Core.getGold() < votes) {
				DialogController.ShowUpsDialog(true, votes - Core.getGold());
                return;
            }

			DialogController.ShowNewStationsOpenedDialog(id, (ArrayList)mapIdToStationId[id], true, true, votes, -1);
			
        } else {
            if (Core.getMoney() < cost) {
				DialogController.ShowUpsDialog(false, cost - Core.getMoney());
                return;
            }
			
			DialogController.ShowNewStationsOpenedDialog(id, (ArrayList)mapIdToStationId[id], true, false, -1, cost);
			votes = 0;
        }
    }
}
