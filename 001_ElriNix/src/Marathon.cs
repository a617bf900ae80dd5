/*
 * Runs a daily-visit streak. OnCheckMarathon measures the time since the last visit stored in
 * Core.userInfo["user"] and then advances, keeps or resets the day counter in
 * Core.userInfo["daily"]. Every fifth step pays out: in train mode a train part, and once
 * MaxTrainPartsCount parts are in, a train; after that, CheckState switches State to decoration
 * mode, which grants decorations. State, PartsCollected and DecorationIndex are static and
 * persisted through PlayerPrefs by the nested MarathonData, which Start loads. Times are compared
 * in the same milliseconds as TimeInterval.
 */
using System.Collections;
using System;
using UnityEngine;

/// <summary>
/// Values stored in Marathon.State. Train mode pays out train parts and decoration mode pays out
/// decorations.
/// </summary>
public class MarathonState
{
    public const int MarathonTrain = 0;
    public const int MarathonDecoration = 1;
}

public class Marathon : MonoBehaviour
{
    #region public members

    public const int StepsToComplete = 5;
    public const int MaxTrainPartsCount = 5;
    public static int State;
    /// <summary>
    /// Counts streak payouts in train mode. Reaching MaxTrainPartsCount grants a train and lets
    /// CheckState switch modes.
    /// </summary>
    public static int PartsCollected;
    /// <summary>
    /// Length of one streak step. A visit counts as a step only if it comes at least this long
    /// after the last one.
    /// </summary>
    public static int TimeInterval
    {
        get { return Marathon.timeBetweenDailyBonus; }
        set { Marathon.timeBetweenDailyBonus = value; }
    }
    private static int timeBetweenDailyBonus = 24 * 60 * 60 * 1000;//24 hours in milliseconds
    /// <summary>
    /// -1 means no decoration has been drawn yet. OnGiveBenefit rejects any index outside
    /// Decorations.counts.
    /// </summary>
    public static int DecorationIndex = -1;
    /// <summary>
    /// Time of the last marathon dialog, which InvokeDialog uses to show at most one per hour. The
    /// starting value of 0 lets the first dialog through.
    /// </summary>
    private static double isMarathonDialogAllreadyShowed = 0;
    public static bool isFirstLoad = true;
    
    #endregion

    #region MonoBehaviour methods

    /// <summary>
    /// Restores the persisted static state when the component starts.
    /// </summary>
    void Start()
    {
        MarathonData.LoadState();
        MarathonData.LoadTrainPartsNum();
        MarathonData.LoadDecorationIndex();
    }
    #endregion

    /// <summary>
    /// Time of an early visit recorded by UpdateExtraVisitTime, stored as a string; it reads 0
    /// after EraseExtraTime.
    /// </summary>
    private static double ExtraTime()
    {
        System.Collections.Hashtable user = (System.Collections.Hashtable)Core.userInfo["user"];
        String stringLastDaily = (string)user["last_extra_daily"];
        double doubleLastDaily = System.Convert.ToDouble(stringLastDaily);
        return doubleLastDaily;
    }

    private static void EraseExtraTime()
    {
        System.Collections.Hashtable user = (System.Collections.Hashtable)Core.userInfo["user"];
        user["last_extra_daily"] = "0";
    }

    /// <summary>
    /// last_daily is the anchor from which every streak interval is measured.
    /// </summary>
    public static double LastVisitTime()
    {
        System.Collections.Hashtable user = (System.Collections.Hashtable)Core.userInfo["user"];
        String stringLastDaily = (string)user["last_daily"];
        double doubleLastDaily = System.Convert.ToDouble(stringLastDaily);
        return doubleLastDaily;
    }
    public static void UpdateLastVisitTime()
    {
        System.Collections.Hashtable user = (System.Collections.Hashtable)Core.userInfo["user"];
        user["last_daily"] = Core.getTime().ToString();
    }

    private static void UpdateExtraVisitTime()
    {
        System.Collections.Hashtable user = (System.Collections.Hashtable)Core.userInfo["user"];
        user["last_extra_daily"] = Core.getTime().ToString();
       
    }
    /// <summary>
    /// Backdates last_daily by one interval; used when no visit has been stored yet.
    /// </summary>
    private static void UpdateLastVisitTimeForFirst()
    {
        System.Collections.Hashtable user = (System.Collections.Hashtable)Core.userInfo["user"];
        user["last_daily"] = (Core.getTime() - Marathon.timeBetweenDailyBonus).ToString();
    }
    /// <summary>
    /// Advances the daily counter and returns its old value. On day 4 the stored value becomes -1,
    /// the fifth step pays out, and the next step stores 0. Example in train mode: day 4 stores -1,
    /// collects a part and returns 4, so the dialog shows day 5.
    /// </summary>
    private static int OnBonusStep()
    {
        System.Collections.Hashtable daily = (System.Collections.Hashtable)Core.userInfo["daily"];
        int day = System.Convert.ToInt32(daily["day"]);

        //if day is 4, we want to set 5th step to 0, but not manually - just assing -1
        //to daily mark (just for readability)
        if (day == 4)
        {
            daily["day"] = (-1).ToString();
        }
        else
        {
            daily["day"] = (day + 1).ToString();
        }

        if ((day + 1) == 5)
        {
            if (State == MarathonState.MarathonTrain)
            {
                OnTrainPartCollected();
            }
            else
            {
                OnGiveBenefit();

                // PlayerPrefs receives a freshly drawn index for the next payout, while the
                // in-memory field goes back to the decoration just granted.
                int decorBoostup = Marathon.DecorationIndex;

                //for next steps, we song buy any other decorations
                Marathon.DecorationIndex = GameInfo.GetRandomDecorationIndex();
                Marathon.MarathonData.SaveDecorationIndex();

                Marathon.DecorationIndex = decorBoostup;
            }
        }

        return (day);
    }

    public static void OnBonusCanceled()
    {
        System.Collections.Hashtable daily = (System.Collections.Hashtable)Core.userInfo["daily"];
        daily["day"] = (0).ToString();
    }

    /// <summary>
    /// Fires only in train mode once every part is in. It persists both the new state and a
    /// randomly drawn decoration index.
    /// </summary>
    public static void CheckState()
    {
        if (Marathon.PartsCollected == Marathon.MaxTrainPartsCount &&
            Marathon.State == MarathonState.MarathonTrain)
        {
            Marathon.State = MarathonState.MarathonDecoration;
            Marathon.DecorationIndex = GameInfo.GetRandomDecorationIndex();

            Marathon.MarathonData.SaveDecorationIndex();
            Marathon.MarathonData.SaveState();
        }
    }

    public static void InvokeDialog(int day)
    {
        // 60 * 60 * 1000 ms is one hour. Any dialog within that time of the previous one is
        // suppressed.
        if (Core.getTime() - isMarathonDialogAllreadyShowed < 60 * 60 * 1000)
        {
            return;
        }

        isMarathonDialogAllreadyShowed = Core.getTime();

        if (Marathon.State == MarathonState.MarathonTrain)
        {
            InvokeDailyDialog(day);
        }
        else 
        {
            InvokeDailyDecorationDialog(day);
        }
    }

    public static void InvokeDailyDialog(int day)
    {
        DialogController.ShowCongratulationsDailyDialog(day);
    }

    public static void InvokeDailyDecorationDialog(int day)
    {
        DialogController.ShowDailyDecorationBonusDialog(day);
    }

    public static void InvokeDailyPartDialog()
    {
        DialogController.ShowMarathonPartDialog(false);
    }

    public static void InvokeDailyDecorationWonDialog()
    {
        DialogController.ShowMarathonPartDialog(true);
    }


    public static void OnGiveBenefit()
    {
        // Takes effect only in decoration mode with a valid index. It buys the decoration through
        // DataServerCS, increments the local count and refreshes the menu.
        if (Marathon.State == MarathonState.MarathonDecoration)
        {
            if (Marathon.DecorationIndex >= 0 &&
                Marathon.DecorationIndex < Decorations.counts.Length)
            {
                DataServerCS.buyDecor(Decorations.GetIdByIndex(Marathon.DecorationIndex));
                ++Decorations.counts[Marathon.DecorationIndex];

                MenuPanel.Instance.updateDecorCount();
            }
            else
            {
                ESDebug.Log("Marathon : Decoration Index is invalid");
            }
        }
    }

    public static void DebugInfo()
    {
        ESDebug.Log("Marathon : PartsCollected = " + PartsCollected);
        ESDebug.Log("Marathon : Marathon State = " + State);
    }

    public static void OnTrainPartCollected()
    {
        // The new count is persisted at once, and the train reward fires exactly when the count
        // reaches MaxTrainPartsCount.
        ++Marathon.PartsCollected;
        Marathon.MarathonData.SaveTrainPartsNum();

        if (Marathon.PartsCollected == Marathon.MaxTrainPartsCount)
        {
            OnTrainCollected();
        }
    }


    public static void OnTrainCollected()
    {
        int id = 10;
        DataServerCS.buyTrain(new ArrayList() { id, Train.getBrokenTime(id) });
        MenuPanel.Instance.updateTrainCount();
    }

    public static void OnCheckMarathon(bool dailyBonus)
    {
        OnCheckMarathon(dailyBonus, false);
    }
    /// <summary>
    /// Acts only when the stored ControllerState is non-zero, TaskController.ControllerState is not
    /// 3, and this is a daily-bonus check on first load or from a start signal.
    /// </summary>
    public static void OnCheckMarathon(bool dailyBonus,bool isFromOnStart)
    {
        if (PlayerPrefs.GetInt("ControllerState", 0) == 0)
        {
            return;
        }

        if (TaskController.ControllerState == 3)
        {
            return;
        }

        if (dailyBonus)
        {
            if (isFirstLoad || isFromOnStart)
            {
                double lastVisit = LastVisitTime();

                if ((double)(lastVisit) == 0)
                {
                    UpdateLastVisitTimeForFirst();
                }

                double time = Core.getTime();
                double deltaTime = (double)time - (double)lastVisit;
                // The accepted window runs from one interval to one and a half; with 24 hours,
                // that is 24 to 36 hours after the last visit.
                double timeIntervalExtra = (double)Marathon.TimeInterval * 1.5f;

                // An early visit widens the window by how far it came after the last visit.
                // Example: an early visit 10 hours after the last one moves the window's end to 46
                // hours, so a visit at 40 hours still counts.
                if ((double)ExtraTime() > 0)
                {
                    double lastIntervale = (double)lastVisit + (double)Marathon.TimeInterval * 1.5f;
                    double now = (double)ExtraTime() + (double)Marathon.TimeInterval * 1.5f;
                    if ((double)now > (double)lastIntervale)
                    {
                        timeIntervalExtra += (double)now - (double)lastIntervale;
                    }
                }


                // Inside the window, the early-visit mark is cleared, the anchor moves to now and
                // the streak advances. Then the dialog is shown, everything is saved, and
                // CheckState switches modes if the last part just arrived.
                if ((double)deltaTime >= (double)Marathon.TimeInterval &&
                    (double)deltaTime <= (double)timeIntervalExtra)
                {
                    EraseExtraTime();
                    UpdateLastVisitTime();
                    int dayNum = OnBonusStep();
                    InvokeDialog(dayNum + 1);
                    DataServerCSHelper.SaveAll();
                    CheckState();
                }
                else if ((double)deltaTime < (double)Marathon.TimeInterval)
                {
                    // Too early: only the visit time is recorded, which can widen the next window.
                    UpdateExtraVisitTime();
                }
                else if ((double)deltaTime > (double)Marathon.TimeInterval)
                {
                    // Too late: the anchor moves to now, the streak restarts from day 0, and the
                    // dialog shows day 0.
                    EraseExtraTime();
                    UpdateLastVisitTime();
                    OnBonusCanceled();
                    DataServerCSHelper.SaveAll();
                    InvokeDialog(0);
                }
            }
        }
    }

    /// <summary>
    /// Marks the next check as a first load and forces a daily check; the input string is not read.
    /// </summary>
    public void OnCheckMarathonSignal(string input)
    {
        SceneLoader.OnCheckCheater();
        DataServerCS.DoCommitUserInfo();
        isFirstLoad = true;
        OnCheckMarathon(true, true);
        TaskController.CheckRateTheGame();
        GUIMouseHandler.blocked = false;
    }

    /// <summary>
    /// Clears State and PartsCollected in memory and deletes all three stored PlayerPrefs keys.
    /// </summary>
    public static void Release()
    {
        Marathon.State = 0;
        Marathon.PartsCollected = 0;
        
        MarathonData.Release();
    }

    /// <summary>
    /// Persists State, PartsCollected and DecorationIndex in PlayerPrefs under fixed keys.
    /// </summary>
    class MarathonData
    {
        #region constants

        private const string MarathonState = "MarathonState";
        private const string PartsCollected = "PartsCollected";
        private const string DecorationIndex = "DecorationIndex";
        #endregion

        #region public methods

        public static void LoadState()
        {
            // Inside this class the constant MarathonState hides the class of the same name, so
            // global:: is needed to reach MarathonTrain as the default.
            Marathon.State = PlayerPrefs.GetInt(MarathonState, global::MarathonState.MarathonTrain);
        }

        public static void SaveState()
        {
            PlayerPrefs.SetInt(MarathonState, Marathon.State);
        }

        public static void LoadTrainPartsNum()
        {
            Marathon.PartsCollected = PlayerPrefs.GetInt(PartsCollected, 0);
        }

        public static void SaveTrainPartsNum()
        {
            PlayerPrefs.SetInt(PartsCollected, Marathon.PartsCollected);
        }

        public static void SaveDecorationIndex()
        {
            PlayerPrefs.SetInt(DecorationIndex, Marathon.DecorationIndex);
        }

        public static void LoadDecorationIndex()
        {
            // Defaults to -1, the field's no-decoration value.
            Marathon.DecorationIndex = PlayerPrefs.GetInt(DecorationIndex, -1);
        }

        public static void Release()
        {
            PlayerPrefs.DeleteKey(MarathonState);
            PlayerPrefs.DeleteKey(PartsCollected);
            PlayerPrefs.DeleteKey(DecorationIndex);
        }
        #endregion
    }
}
