/*
 * Answers unlock questions about rails and trains by crossing the user's comma-separated "unlocks"
 * string from Core.userInfo with the shop tables from Core.getShopInfo(), and applies a train
 * bought in the store to a railway. Rails are scanned by position 0 to maxRailsLevel-1 and mapped
 * to a shop index with RailWay.getRailIdForPos. Each rail is found in the unlock list as that
 * index plus 21, and each train as its zero-based index plus 1. Membership is an exact string
 * match against the split list. Every query re-reads both tables on each call and returns 0 or -1
 * when no user data is loaded.
 */
using UnityEngine;

public class RailwayInfo : MonoBehaviour
{
    /// <summary>
    /// Returns the 1-based position of the last rail that is in the unlock list and has positive
    /// "level" and "friends" in the shop; later matches overwrite earlier ones. Example: with
    /// maxRailsLevel 5 and only positions 0 and 2 qualifying, the result is 3.
    /// </summary>
    public static int GetLastUnlockedRail()
    {
        if (Core.userInfo == null) return 0;

        System.Collections.ArrayList rails = (System.Collections.ArrayList)Core.getShopInfo()["rails"];

        System.Collections.ArrayList unlocks = new System.Collections.ArrayList(((string)((System.Collections.Hashtable)Core.userInfo["user"])[
            "unlocks"]).Split(new char[] { ',' }));

        int result = 0;
        for (int i = 21; i <= 20 + RailWay.maxRailsLevel; i++)
        {
            int ridForPos = RailWay.getRailIdForPos(i - 21);
            System.Collections.Hashtable p = (System.Collections.Hashtable)rails[ridForPos];
            int level = System.Convert.ToInt32((string)p["level"]);
            int friends = System.Convert.ToInt32((string)p["friends"]);
            if (unlocks.IndexOf((ridForPos + 21).ToString()) != -1 && level > 0 && friends > 0)
                result = i - 20;
        }
        return result;
    }

    /// <summary>
    /// Returns the shop "level" of the first rail position, scanning upward, that is not yet
    /// unlocked but has positive "level" and "friends". Returns -1 when no such rail exists.
    /// </summary>
    public static int GetNexRailToUnlockLevel()
    {
        if (Core.userInfo == null) return -1;

        System.Collections.ArrayList rails = (System.Collections.ArrayList)Core.getShopInfo()["rails"];

        System.Collections.ArrayList unlocks = new System.Collections.ArrayList(((string)((System.Collections.Hashtable)Core.userInfo["user"])["unlocks"])
            .Split(new char[] { ',' }));

        for (int i = 21; i <= 20 + RailWay.maxRailsLevel; i++)
        {
            int ridForPos = RailWay.getRailIdForPos(i - 21);
            System.Collections.Hashtable p = (System.Collections.Hashtable)rails[ridForPos];
            int level = System.Convert.ToInt32((string)p["level"]);
            int friends = System.Convert.ToInt32((string)p["friends"]);
            if (unlocks.IndexOf((ridForPos + 21).ToString()) == -1 && level > 0 && friends > 0)
                return level;
        }
        return -1;
    }

    public static int GetLastUnlockedTrain()
    {
        return GetLastUnlockedTrainForRailway(null);
    }

    /// <summary>
    /// Starts from 1 and keeps the highest train id from 1 to 10 that is in the unlock list. When a
    /// railway is given, ids for which NeedUpgradeToDropTrainOfType returns true are passed over.
    /// The chosen number goes through Train.GetTrainIdForLevel, so with nothing unlocked the result
    /// is that conversion of 1.
    /// </summary>
    public static int GetLastUnlockedTrainForRailway(RailWay railWay)
    {
        if (Core.userInfo == null) return 0;

        int result = 1;

        System.Collections.ArrayList unlocks = new System.Collections.ArrayList(((string)((System.Collections.Hashtable)Core.userInfo["user"])[
            "unlocks"]).Split(new char[] { ',' }));

        for (int i = 0; i < 10; i++)
        {
            if (unlocks.IndexOf((i + 1).ToString()) != -1)
            {
                if (railWay == null || !railWay.NeedUpgradeToDropTrainOfType(i + 1, false))
                    result = i + 1;
            }

        }
        result = Train.GetTrainIdForLevel(result);
        return result;
    }

    /// <summary>
    /// Returns the zero-based index of the first train whose id (index plus 1) is missing from the
    /// unlock list and whose shop "votes" is zero or less. Locked trains with positive votes are
    /// skipped, and -1 means none qualifies.
    /// </summary>
    public static int GetFirstLockedTrain()
    {
        if (Core.userInfo == null) return -1;

        System.Collections.ArrayList trains = (System.Collections.ArrayList)Core.getShopInfo()["trains"];

        System.Collections.ArrayList unlocks = new System.Collections.ArrayList(((string)((System.Collections.Hashtable)Core.userInfo["user"])[
            "unlocks"]).Split(new char[] { ',' }));

        int result = -1;

        for (int i = 0; i < Train.TrainCount; i++)
        {
            if (unlocks.IndexOf((i + 1).ToString()) == -1)
            {
                System.Collections.Hashtable t = (System.Collections.Hashtable)trains[i];
                if( System.Convert.ToInt32((string)t[
                    "votes"]) <= 0 ) 
                {
                    result = i;
                    break;
                }

            }

        }
        return result;
    }

    /// <summary>
    /// Uses the same search as GetNexRailToUnlockLevel but returns the zero-based rail position
    /// instead of its level.
    /// </summary>
    public static int GetFirstLockedRail()
    {
        if (Core.userInfo == null) return -1;

        System.Collections.ArrayList rails = (System.Collections.ArrayList)Core.getShopInfo()["rails"];

        System.Collections.ArrayList unlocks = new System.Collections.ArrayList(((string)((System.Collections.Hashtable)Core.userInfo["user"])["unlocks"])
            .Split(new char[] { ',' }));

        for (int i = 21; i <= 20 + RailWay.maxRailsLevel; i++)
        {
            int ridForPos = RailWay.getRailIdForPos(i - 21);
            System.Collections.Hashtable p = (System.Collections.Hashtable)rails[ridForPos];
            int level = System.Convert.ToInt32((string)p["level"]);
            int friends = System.Convert.ToInt32((string)p["friends"]);
            if (unlocks.IndexOf((ridForPos + 21).ToString()) == -1 && level > 0 && friends > 0)
                return i - 21;
        }
        return -1;
    }

    /// <summary>
    /// Finds the train the same way as GetFirstLockedTrain and returns its shop "level", or -1 when
    /// none qualifies.
    /// </summary>
    public static int GetNextTrainToUnlockLevel()
    {
        if (Core.userInfo == null) return -1;

        System.Collections.ArrayList trains = (System.Collections.ArrayList)Core.getShopInfo()["trains"];

        System.Collections.ArrayList unlocks = new System.Collections.ArrayList(((string)((System.Collections.Hashtable)Core.userInfo["user"])[
            "unlocks"]).Split(new char[] { ',' }));

        int trainIndex = -1;

        for (int i = 0; i < Train.TrainCount; i++)
        {
            if (unlocks.IndexOf((i + 1).ToString()) == -1)
            {
                System.Collections.Hashtable t = (System.Collections.Hashtable)trains[i];
                if (System.Convert.ToInt32((string)t["votes"]) <= 0)
                {
                
                    trainIndex = i;
                    break;
                }

            }
        }
        System.Collections.Hashtable train;
        if (trainIndex != -1)
        {
            if (trainIndex < Train.TrainCount)
            {
                train = (System.Collections.Hashtable)trains[trainIndex];
                if (System.Convert.ToInt32((string)train["votes"]) > 0)
                {
                    trainIndex++;
                    if (trainIndex < Train.TrainCount)
                    {
                        train = (System.Collections.Hashtable)trains[trainIndex];
                    }
                    else
                    {
                        return -1;
                    }
                }
            }
            else
            {
                return -1;
            }
        }
        else
        {
            return -1;
        }

        int level = System.Convert.ToInt32((string)train["level"]);
        

        return level;

    }

    /// <summary>
    /// True only when a scene object with exactly this name exists, carries a RailWay component,
    /// and that railway's level is at least 1.
    /// </summary>
    public static bool IsRoadBuildByName(string name)
    {
        GameObject gObj = GameObject.Find(name);
        if (gObj != null)
        {
            RailWay rw = gObj.GetComponent<RailWay>();
            if (rw != null)
            {
                if (rw.level >= 1) {
                    return true;
                }
            }
        }
        return false;
    }

    public static void SetTrainFromStoreOnRailwayByType(int trainType, RailWay railWay) {
        // The server payload is the two station ids, two zeros and the train type, in that order.
        // The local railway, click sound, task signal and menu train count are then updated in
        // sequence, so railWay and both of its stations must be non-null.
        System.Collections.ArrayList railwayInfo = new System.Collections.ArrayList() { railWay.station1.idOnServer, railWay.station2.idOnServer, 0, 0, trainType };
        DataServerCS.setTrain(railwayInfo);
        railWay.SetTrain(trainType);
        SoundManagerController.PlaySound(SoundType.onClick);
        TaskSignalReceiver.OnTrainDropped(railWay.station1.idOnServer, railWay.station2.idOnServer, railWay.name);
        MenuPanel.Instance.updateTrainCount();
    }

}
