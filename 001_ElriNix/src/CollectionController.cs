/*
 * Drops collection items and computes the bonuses that collections in use give. Start registers
 * the component with Initializer. Initialize then reads the didSeeTheCollections flag from user
 * data, creating it as 0 and saving when absent. The static TryGetItem overloads gate a random
 * drop behind a shared cooldown and chance rolls. GetItem records the item, shows the panel,
 * restarts the cooldown and, on the first drop, marks collections as seen and shows a pointer
 * arrow. The two bonus methods sum flat amounts from collections in use and from decor on the map.
 */
using UnityEngine;
using System.Collections;

public class CollectionController : MonoBehaviour, IInitializable
{
	private const double pauseBetweenDrop = 120000; // vremya vo millisekundah mezhdu popitkami dropa

	/// <summary>
	/// Static, so the cooldown is shared by every caller; it starts at 0 and changes only when an
	/// item is actually granted.
	/// </summary>
	private static double lastDropTime = 0;

	/// <summary>
	/// 0 until the first drop is seen, then 1.
	/// </summary>
	private static int didSeeTheCollections = 0;

	public static bool doNeedToShowInfoDialog = false;

	/// <summary>
	/// Initialize runs synchronously; the async variant only yields once.
	/// </summary>
	public bool IsAsync() {
		return false;
	}
	
	void Start ()
	{
		Initializer.setObjectToInit(this, 222);
	}
	
	public void Initialize() {
		Hashtable UserData = Core.getRealUserInfo();
		// Without user data, the static flag keeps its current value and no arrow is disabled.
		if(UserData == null)
			return;
		if(UserData.Contains("didSeeTheCollections"))
		{
			// A key that is present with a null value leaves the static value unchanged.
			if(UserData["didSeeTheCollections"] != null)
				didSeeTheCollections = System.Convert.ToInt32(UserData["didSeeTheCollections"].ToString());
		}
		else
		{
			didSeeTheCollections = 0;
			UserData["didSeeTheCollections"] = didSeeTheCollections;
			DataServerCSHelper.SaveState(UserDataType.userDataPeace);
		}
		if(didSeeTheCollections == 1)
		{
			HelpPointers.Instance.DisableObjectArrow();
		}
	}
	
	public IEnumerator InitializeAsync() {
		yield return false;
	}

	public static void TryGetItem(object owner, Vector2 _pos) {
		TryGetItem(owner, _pos, 100, false);
	}

	public static void TryGetItem(object owner, Vector2 _pos, float chance) {
		TryGetItem(owner, _pos, chance, false);
	}

	public static void TryGetItem(object owner, Vector2 _pos, float chance, bool itsTask) {
		// soBrat item pri uspehe operacii
		if(TaskController.ControllerState == 3)
			return;

		// pb becomes 1.2 when fortune is active on this city station, or, for a non-city station,
		// on a city at the far end of any of its railways. It shortens the cooldown and raises
		// both chance rolls.
		float pb = 1f;
		if(owner is Station) {
			Station s = owner as Station;
			if(s.isCity) {
				if(s.IsFortuneActive()) pb = 1.2f;
			} else {
				foreach(RailWay rw in s.railWays) {
					Station NextS = (rw.station1 != s) ? rw.station1 : rw.station2;
					if(NextS.isCity && NextS.IsFortuneActive()) { pb = 1.2f; break; }
				}
			}
		}

		// With pb 1.2 the wait drops from 120000 to 100000; a blocked attempt does not restart it.
		if(Core.getTime() - lastDropTime < (pauseBetweenDrop / pb)) {

			ESDebug.Log(" It's not time for drop collection's item");
			return;
		}

		// Chance is out of about 100: a chance of 100 always passes, and a chance of 50 becomes 60
		// with the bonus.
		if ((chance * pb) > Random.Range(0.0f, 99.99f))
		{
			// After truncation, the collection is 1 to 19 and the item is 0 to 4.
			int collectionIndex = (int) Random.Range(1f, 19.99f);
			int itemNumber = (int)Random.Range(0f, 4.99f);
			ESDebug.Log("!!!!  collectionNumber = " + collectionIndex + " itemNumber = " + itemNumber);
			int dropChance = (int)Core.getConstant("CHANCE_DROP_ITEM_" + collectionIndex);
			int noDropNmb = (int)Core.getConstant("NUMBER_NO_DROP_ITEM_" + collectionIndex);
			// With the bonus, a zero or negative drop chance is raised to 2.
			if(pb > 1f && dropChance <= 0) dropChance = 2;
			// The item equal to NUMBER_NO_DROP_ITEM needs a second roll against dropChance times
			// pb, so 5 becomes 6. When dropChance is negative and no bonus applies, that item
			// drops like the others.
			if(noDropNmb == itemNumber  && dropChance > -1) {
					if(Random.Range(0,99.999f) < (dropChance*pb)) GetItem(collectionIndex, itemNumber, _pos, itsTask);
				}
			else
			 GetItem(collectionIndex, itemNumber, _pos, itsTask);
		}
	}

	public static void GetItem(int collectionNumber, int itemNumber, Vector2 _pos, bool itsTask) {
		DataServerCS.addCollectionItem(collectionNumber, itemNumber);

		CollectionPanelBase.instance.showPanel(collectionNumber, itemNumber, _pos, itsTask);
		// The cooldown restarts here, so GetNewRandomItemForCollection, which skips the rolls,
		// still delays the next TryGetItem drop.
		lastDropTime = Core.getTime();
		Core.userInfo["lastCollectionId"] = collectionNumber.ToString();
		OnNotifyOfCollection();
	}

	public static void GetNewRandomItemForCollection(int collectionNumber, Vector2 _pos, bool itsTask) {
		int itemNumber = (int)Random.Range(0f, 4.99f);
		GetItem(collectionNumber, itemNumber, _pos, itsTask);
	}

	private static void OnNotifyOfCollection() {
		// Happens once, and never while Core.userInfoReset is set. The string "1" is read back by
		// Initialize through Convert.ToInt32.
		if(didSeeTheCollections == 0 && !Core.userInfoReset) {
			didSeeTheCollections = 1;
			Core.userInfo["didSeeTheCollections"] = "1";
			doNeedToShowInfoDialog  = true;
			// Screens narrower than 800 pixels use the HelpPointers arrow; wider ones point at
			// slot 7 through ArrowController.
			if(Screen.width < 800)
			{
				HelpPointers.Instance.SetCollectionsArrow(true);
			}
			else
			{
				ArrowController.ShowArrowOnSlot(7, string.Empty, string.Empty);
				ArrowController.IsShowCollectionArrow = true;
			}
		}
	}
    /// <summary>
    /// daot bonus to price
    /// </summary>
    /// <param name="resId">Resource ID</param>
    public static float GetPriceBonusOnResource(int resId, int cityId)
    {
        // Bonuses add up; for example, resource 70 with collections 8 and 11 in use gets 100 + 80
        // = 180.
        float res = 0;
        if (DataServerCS.isCollectionUsed(1) && resId < 5)
            res += 100;
        if (DataServerCS.isCollectionUsed(2) && resId >= 5)
            res += 10;
        if (DataServerCS.isCollectionUsed(6) && resId <= 15 && resId >= 6)
            res += 70;
        if (DataServerCS.isCollectionUsed(8) && resId <= 75 && resId >= 66)
            res += 100;
        if (DataServerCS.isCollectionUsed(9) && resId <= 55 && resId >= 46)
            res += 100;
        if (DataServerCS.isCollectionUsed(10) && resId <= 35 && resId >= 26)
            res += 80;
        if (DataServerCS.isCollectionUsed(11) && resId <= 75 && resId >= 66)
            res += 80;
        if (DataServerCS.isCollectionUsed(13) && resId <= 95 && resId >= 86)
            res += 50;
        if (DataServerCS.isCollectionUsed(14) && resId <= 25 && resId >= 16)
            res += 75;
        if (DataServerCS.isCollectionUsed(15) && resId <= 85 && resId >= 76)
            res += 75;
        if (DataServerCS.isCollectionUsed(16) && resId <= 105 && resId >= 96)
            res += 70;
        if (DataServerCS.isCollectionUsed(17) && resId <= 115 && resId >= 106)
            res += 100;
        // Decor types 93 and 94 give 2 per placed item to every resource, and type 95 gives 2 per
        // item only to resources 82, 44, 32 and 12.
        int nmb = GameInfo.IsDecorOfTypeOnMap(93);
        if (nmb > 0)
            res += nmb * 2;
        nmb = 0;

        nmb = GameInfo.IsDecorOfTypeOnMap(94);
        if (nmb > 0)
            res += nmb * 2;

        nmb = 0;
        nmb = GameInfo.IsDecorOfTypeOnMap(95);
        if (nmb > 0)
        {
            if ((resId == 82) ||(resId == 44) ||(resId == 32) || (resId == 12))
                res += nmb * 2;
        }

        nmb = 0;
        nmb = GameInfo.IsDecorOfTypeOnMap(96);
        if (nmb > 0)
        {
            // Type 96 gives 3 per item for resources 26 to 28, 30 to 34, 6 to 15, 126 to 135 and
            // 46 to 55; resource 29 is outside these ranges.
            if (
                (resId >= 26 && resId < 29) ||
                (resId >= 30 && resId <= 34) ||
                (resId >= 6 && resId <= 15) ||
                (resId >= 126 && resId <= 135) ||
                (resId >= 46 && resId <= 55)
                )
                res += nmb * 3;
        }

        return res;
    }
    /// <summary>
    /// daot bonus to production 
    /// </summary>
    /// <param name="resId">Resource ID</param>
    public static float GetProductionBonusOnResource(int resId)
    {
        // For example, resource 10 with collections 4 and 12 in use gets 20 + 60 = 80.
        float res = 0;
        if (DataServerCS.isCollectionUsed(4) && resId > 5)
            res += 20;
        if (DataServerCS.isCollectionUsed(12) && resId <= 15 && resId >= 6)
            res += 60;
        return res;
    }
}
