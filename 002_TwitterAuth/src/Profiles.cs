/*
 * Keeps small per-device records in PlayerPrefs and passes a few platform calls through
 * JavaConnector. Server notification data is flattened into numbered PlayerPrefs slots. A list of
 * users who received pushes is stored as two parallel comma-joined strings, one of user ids and
 * one of send times. Silver and gold earned or spent are added up until OnStartSession reports
 * them and zeroes the totals. Contact picking takes two callbacks: OnContactNameSelected must run
 * before OnContactNumberSelected, which reads the chosen name from a static field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Profiles : MonoBehaviour {

    /// <summary>
    /// Prefix for numbered notification slots; slot N uses keys such as LocalNotifKey + N +
    /// "Title", and LocalNotifCountKey holds how many slots are filled.
    /// </summary>
    public const string LocalNotifKey = "LocalNotifKey";
    public const string LocalNotifCountKey = "LocalNotifCountKey";

    /// <summary>
    /// Key holding the comma-joined user ids in the push history; usersPushTimeSentKey holds the
    /// matching send times at the same positions.
    /// </summary>
    private const string lastTimePushKey = "lastTimePushKey";
    private const string usersPushSentKey = "usersPushSentKey";
    private const string usersPushTimeSentKey = "usersPushTimeSentKey";

    private const string totalSilverIncomeKey = "TotalIncomeSilverKey";
    private const string totalSilverOutcomeKey = "TotalOutcomeSilverKey";
    private const string totalGoldIncomeKey = "TotalIncomeGoldKey";
    private const string totalGoldOutcomeKey = "TotalOutcomeGoldKey";

    /// <summary>
    /// Overwritten from the "lastmodified" field each time ParseNotifications runs, before the
    /// locale list is checked.
    /// </summary>
    public static double lastTimePrefsParsed = 0;

    /// <summary>
    /// Static, so a name chosen through one instance is seen by every instance until the next name
    /// callback replaces it.
    /// </summary>
    private static string nameSelected = string.Empty;

    /// <summary>
    /// Picks the "ru" list when Initializer.locale is "ru" and the "en" list otherwise. If that
    /// list is missing, the stored slots are left untouched. Otherwise all old slots are deleted
    /// before the new ones are written.
    /// </summary>
    public static void ParseNotifications(Hashtable notifications) {
        lastTimePrefsParsed = Convert.ToDouble(notifications["lastmodified"].ToString());
        ArrayList notificationsArray = null;
        if (Initializer.locale == "ru") {
            notificationsArray = notifications["ru"] as ArrayList;
        } else {
            notificationsArray = notifications["en"] as ArrayList;
        }
        if (notificationsArray != null) {
            int localNotifCount = PlayerPrefs.GetInt(LocalNotifCountKey, 0);
            // Clears every key of the previous slots so no stale entry survives when the new list
            // is shorter than the old one.
            for (int c = 0; c < localNotifCount; c++) {
                PlayerPrefs.DeleteKey(LocalNotifKey + c + "Title");
                PlayerPrefs.DeleteKey(LocalNotifKey + c + "Text");
                PlayerPrefs.DeleteKey(LocalNotifKey + c + "okText");
                PlayerPrefs.DeleteKey(LocalNotifKey + c + "start");
                PlayerPrefs.DeleteKey(LocalNotifKey + c + "finish");
                PlayerPrefs.DeleteKey(LocalNotifKey + c + "interval");
                PlayerPrefs.DeleteKey(LocalNotifKey + c + "repeat");
            }
            // count advances only for entries that pass both checks, so kept entries land in
            // consecutive slots; with three entries where the second lacks okText, slots 0 and 1
            // are written and the count becomes 2.
            int count = 0;
            // Each element is cast to Hashtable, so an element of another type throws instead of
            // being skipped.
            foreach (Hashtable notification in notificationsArray) {
                string title = notification["title"] as string;
                string text = notification["text"] as string;
                string okText = notification["okText"] as string;

                if (string.IsNullOrEmpty(title) || string.IsNullOrEmpty(text) || string.IsNullOrEmpty(okText)) {
                    continue;
                }

                if (notification["start"] == null || notification["finish"] == null || notification["interval"] == null || notification["repeat"] == null) {
                    continue;
                }

                double start = Convert.ToDouble(notification["start"].ToString());
                double finish = Convert.ToDouble(notification["finish"].ToString());
                string interval;
                double res;
                // A numeric interval is rewritten through double formatting, while any other text
                // is stored exactly as given.
                if (Double.TryParse(notification["interval"].ToString(), out res)) {
                    interval = res.ToString();
                } else {
                    interval = notification["interval"].ToString();
                }
                int repeat = Convert.ToInt32(notification["repeat"]);

                PlayerPrefs.SetString(LocalNotifKey + count + "Title", title);
                PlayerPrefs.SetString(LocalNotifKey + count + "Text", text);
                PlayerPrefs.SetString(LocalNotifKey + count + "okText", okText);
                PlayerPrefs.SetString(LocalNotifKey + count + "start", start.ToString());
                PlayerPrefs.SetString(LocalNotifKey + count + "finish", finish.ToString());
                PlayerPrefs.SetString(LocalNotifKey + count + "interval", interval.ToString());
                PlayerPrefs.SetInt(LocalNotifKey + count + "repeat", repeat);
                ++count;
            }
            PlayerPrefs.SetInt(LocalNotifCountKey, count);
        }        
    }

    public static void OnOpenContacts() {
        JavaConnector.OnOpenContacts();
    }

    public void OnContactNameSelected(string user) {
        nameSelected = user;
    }

    public void OnContactNumberSelected(string number) {
        // If no name callback came first, the number is ignored and only a warning is logged.
        if (string.IsNullOrEmpty(nameSelected)) {
            ESDebug.LogWarning("Profiles : no name selected");
            return;
        }

        bool sent = true;
        if (sent)
            JavaConnector.OnSendMessage(string.Format("{0}! Let's play My Railway!", nameSelected), number);
    }

    /// <summary>
    /// Saves the current Core.getTime value as text under a key built from the name, which
    /// LoadProfileMessageDate reads back.
    /// </summary>
    public static void SaveProfileMessageDate(string name) {
        double currentSessionUTC = Core.getTime();
        PlayerPrefs.SetString("userName:" + name, currentSessionUTC.ToString());
    }

    /// <summary>
    /// Returns true when at least 86400000 time units, one day by the comment in UpdatePushHistory,
    /// have passed since SaveProfileMessageDate ran for this name; a name never saved reads as time
    /// 0.
    /// </summary>
    public static bool LoadProfileMessageDate(string name) {
        string inVkDate = PlayerPrefs.GetString("userName:" + name, "0");
        double inVk = System.Convert.ToDouble(inVkDate);
        return Core.getTime() - inVk >= 86400000;
    }

    /// <summary>
    /// Returns 1 when ten or more entries are stored, 2 when the user is already listed, and 0
    /// otherwise; the count check comes first, so a full list returns 1 even for a listed user.
    /// </summary>
    public static int CanSendPushToUser(string userId) {
        List<string> usersList = new List<string>();
        List<string> timeList = new List<string>();
        GetPushes(usersList, timeList);
        if (usersList.Count >= 10) {
            return 1;
        }
        if (usersList.Contains(userId)) {
             return 2;
        }
        return 0;
    }

    /// <summary>
    /// Drops entries older than one day or with an empty time and saves the rest; if the two stored
    /// lists differ in length, both keys are deleted instead.
    /// </summary>
    public static void UpdatePushHistory() {
        List<string> usersList = new List<string>();
        List<string> timeList = new List<string>();
        GetPushes(usersList, timeList);
        if (usersList.Count == 0 && timeList.Count == 0) {
            return;
        }
        if (usersList.Count != timeList.Count) {
            PlayerPrefs.DeleteKey(usersPushSentKey);
            PlayerPrefs.DeleteKey(usersPushTimeSentKey);
            return;
        }
        int counter = 0;
        List<int> indicesList = new List<int>();
        foreach (string time in timeList) {
            if (!string.IsNullOrEmpty(time)) {
                if (Core.getTime() - Convert.ToDouble(time) >= 86400000) { // total ms in day
                    indicesList.Add(counter);                    
                }    
            } else {
                indicesList.Add(counter);
            }
            counter++;
        }
        // Indices were collected in ascending order, so each removal shifts the later ones down by
        // one; for indices [1, 3], removing 1 turns the second index into 2.
        for (int j = 0; j < indicesList.Count; j++) {
            int index = indicesList[j];
            if (index >= 0 && index < usersList.Count) {
                usersList.RemoveAt(index);
                timeList.RemoveAt(index);
                for (int i = j + 1; i < indicesList.Count; i++) {
                    indicesList[i]--;
                }
            }
        }
        SavePushes(usersList, timeList);            
    }

    /// <summary>
    /// Appends without checking for duplicates or the ten-entry limit, which only CanSendPushToUser
    /// checks.
    /// </summary>
    public static void OnPushSentToUser(string userId) {
        List<string> usersList = new List<string>();
        List<string> timeList = new List<string>();
        GetPushes(usersList, timeList);
        usersList.Add(userId);
        timeList.Add(Core.getTime().ToString());
        SavePushes(usersList, timeList);
    }

    /// <summary>
    /// Splits both stored strings on commas into the caller's lists; an empty string yields one
    /// empty element, which UpdatePushHistory treats as expired.
    /// </summary>
    private static void GetPushes(List<string> userList, List<string> timeList) {
        string usersIDsString = PlayerPrefs.GetString(usersPushSentKey, string.Empty);
        string[] usersIDs = usersIDsString.Split(',');                      
        userList.AddRange(usersIDs);

        string timesString = PlayerPrefs.GetString(usersPushTimeSentKey, string.Empty);
        string[] times = timesString.Split(',');
        timeList.AddRange(times);
    }

    /// <summary>
    /// Joins both lists with commas so positions stay paired; timeList needs at least as many items
    /// as userList.
    /// </summary>
    private static void SavePushes(List<string> userList, List<string> timeList) {
        string usersIDsString = string.Empty;
        string timesString = string.Empty;
        for (int i = 0; i < userList.Count; i++) {
            usersIDsString += userList[i];
            timesString += timeList[i];
            if (i < userList.Count - 1) {
                usersIDsString += ',';
                timesString += ',';
            }
        }
        PlayerPrefs.SetString(usersPushSentKey, usersIDsString);
        PlayerPrefs.SetString(usersPushTimeSentKey, timesString);
    }

    #region Money
    public static int GetTotalSilverIncome() {
        int value = PlayerPrefs.GetInt(totalSilverIncomeKey, 0);
        return value;
    }

    public static int GetTotalSilverOutcome() {
        int value = PlayerPrefs.GetInt(totalSilverOutcomeKey, 0);
        return value;
    }

    /// <summary>
    /// Gold totals are stored as floats in PlayerPrefs and widened to double on read, while silver
    /// totals are ints.
    /// </summary>
    public static double GetTotalGoldIncome() {
        double value = PlayerPrefs.GetFloat(totalGoldIncomeKey, 0);
        return value;
    }

    public static double GetTotalGoldOutcome() {
        double value = PlayerPrefs.GetFloat(totalGoldOutcomeKey, 0);
        return value;
    }

    /// <summary>
    /// Zero and positive amounts add to the income total; negative amounts add to the outcome
    /// total, which grows more negative, so spending 5 then 3 stores -8.
    /// </summary>
    public static void AddSilver(int silver) {
        if (silver >= 0) {
            int totalSilver = Profiles.GetTotalSilverIncome();
            if (totalSilver == -1) {
                totalSilver = 0;
            }
            PlayerPrefs.SetInt(totalSilverIncomeKey, totalSilver + silver);
        } else {            
            int totalSilver = Profiles.GetTotalSilverOutcome();
            if (totalSilver == -1) {
                totalSilver = 0;
            }
            PlayerPrefs.SetInt(totalSilverOutcomeKey, totalSilver + silver);
        }
    }

    public static void AddGold(double gold) {
        if (gold >= 0) {
            double totalGold = Profiles.GetTotalGoldIncome();
            if (totalGold == -1) {
                totalGold = 0;
            }
            // PlayerPrefs stores floats only, so the sum is narrowed before saving.
            PlayerPrefs.SetFloat(totalGoldIncomeKey, (float)(totalGold + gold));
        } else {
            double totalGold = Profiles.GetTotalGoldOutcome();
            if (totalGold == -1) {
                totalGold = 0;
            }
            PlayerPrefs.SetFloat(totalGoldOutcomeKey, (float)(totalGold + gold));
        }
    }

    static void EraseMoneyKeys() {
        // We do not delete keys here since they might be required in the game
        PlayerPrefs.SetInt(totalSilverIncomeKey, 0);
        PlayerPrefs.SetInt(totalSilverOutcomeKey, 0);
        PlayerPrefs.SetInt(totalGoldIncomeKey, 0);
        PlayerPrefs.SetInt(totalGoldOutcomeKey, 0);
    }

    /// <summary>
    /// Reports the outcome totals as positive numbers through Math.Abs, then zeroes all four totals
    /// so the next report covers only new activity.
    /// </summary>
    public static void OnStartSession() {
        int totalSilverIncome = Profiles.GetTotalSilverIncome();
        int totalSilverOutcome = Profiles.GetTotalSilverOutcome();
        double totalGoldIncome = Profiles.GetTotalGoldIncome();
        double totalGoldOutcome = Profiles.GetTotalGoldOutcome();
        JavaConnector.OnSetMoneyInGame(totalSilverIncome, Math.Abs(totalSilverOutcome), totalGoldIncome, Math.Abs(totalGoldOutcome));
        //reset total value
        EraseMoneyKeys();
    }
    #endregion
}
