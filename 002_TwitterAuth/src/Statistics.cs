/*
 * Keeps two capped lists of economy events, each a Hashtable whose keys hold the stat (e), silver
 * (s), gold (g), server time (t), game time (gt), time since last payment (pt) and level (l). The
 * lists load lazily from PlayerPrefs JSON and are written back by SaveEvents only after AddEvent
 * marks them dirty. AddEvent routes each event by id and sign. Ids 150–179 merge into the last
 * important entry; payments (0–99), negative amounts and ids 2000/2500 append new important
 * entries; everything else merges into one frequent entry per id. UpdateSession, StartSession and
 * EndSession track play spans and log each span's length as event 2502.
 */
using System;
using System.Collections;
using UnityEngine;

public class Statistics
{
    /// <summary>
    /// Set by AddEvent and cleared by SaveEvents and FlushEvents, so SaveEvents can skip
    /// re-encoding unchanged lists.
    /// </summary>
    private static bool isDirty = false;
    /// <summary>
    /// Cap on each list's length, although payment events (ids 0–99) may still push the important
    /// list past it.
    /// </summary>
    public const int EventsLimit = 512;

    private static ArrayList importantEvents;
    private static ArrayList frequentEvents;

    private static int sessionStartTime;
    private static int sessionEndTime;

    public static ArrayList ImportantEvents
    {
        get
        {
            InitImportantEvents();
            return importantEvents;
        }
    }

    /// <summary>
    /// Loads once from PlayerPrefs; any decode result that is not an ArrayList, null included, is
    /// replaced with an empty list.
    /// </summary>
    private static void InitImportantEvents()
    {
        if (importantEvents == null)
        {
            importantEvents = JSON.JsonDecode(PlayerPrefs.GetString("importantEvents", string.Empty)) as ArrayList;
            if (importantEvents == null)
            {
                importantEvents = new ArrayList();
            }
        }
    }

    public static ArrayList FrequentEvents
    {
        get
        {
            InitFrequentEvents();
            return frequentEvents;
        }
    }

    private static void InitFrequentEvents()
    {
        if (frequentEvents == null)
        {
            frequentEvents = JSON.JsonDecode(PlayerPrefs.GetString("frequentEvents", string.Empty)) as ArrayList;
            if (frequentEvents == null)
            {
                frequentEvents = new ArrayList();
            }
        }
    }

    /// <summary>
    /// Read and written straight through PlayerPrefs on each access, so FlushEvents does not reset
    /// it.
    /// </summary>
    public static int NumLostImportantEvents
    {
        get
        {
            return PlayerPrefs.GetInt("numLostImportantEvents", 0);
        }

        set
        {
            PlayerPrefs.SetInt("numLostImportantEvents", value);
        }
    }

    public static int NumLostFrequentEvents
    {
        get
        {
            return PlayerPrefs.GetInt("numLostFrequentEvents", 0);
        }

        set
        {
            PlayerPrefs.SetInt("numLostFrequentEvents", value);
        }
    }

    /// <summary>
    /// Server time of the latest payment event, with 0 meaning none recorded; AddEvent updates it
    /// for ids 0–99.
    /// </summary>
    public static int LastPaymentTime
    {
        get
        {
            return PlayerPrefs.GetInt("lastPaymentTime", 0);
        }

        set
        {
            PlayerPrefs.SetInt("lastPaymentTime", value);
        }
    }

    public static void AddEvent(int stat, int silver, double gold, int serverTime)
    {
        // Example: LastPaymentTime 1000 and serverTime 1600 give 600; with no payment yet the
        // value is 0, not serverTime.
        int timeSinceLastPayment = LastPaymentTime == 0 ? 0 : serverTime - LastPaymentTime;
        AddEvent(stat, silver, gold, serverTime, GameData.gameTime, timeSinceLastPayment, Core.getLevel());
    }

    public static void AddEvent(int stat, int silver, double gold, int serverTime, int gameTime, int timeSinceLastPayment, int level)
    {
        // Both lists are initialized first because the branches below use the fields directly, not
        // the properties.
        InitImportantEvents();
        InitFrequentEvents();

        // Ids 150–179 merge with the previous important entry only when it has the same id, so a
        // run of one id collapses into one entry while interleaved ids stay separate.
        if (stat >= 150 && stat <= 179)
        {
            Hashtable eventStat = FindImportantEvent(stat);
            if (eventStat != null)
            {
                // Merging sums silver and gold and refreshes time, game time and level; pt keeps
                // the value from the first event of the run.
                eventStat["s"] = System.Convert.ToInt32(eventStat["s"]) + silver;
                eventStat["g"] = System.Convert.ToInt32(eventStat["g"]) + gold;
                eventStat["t"] = serverTime;
                eventStat["gt"] = gameTime;
                eventStat["l"] = level;
            }
            else
            {
                eventStat = new Hashtable();
                eventStat["e"] = stat;
                eventStat["s"] = silver;
                eventStat["g"] = gold;
                eventStat["t"] = serverTime;
                eventStat["gt"] = gameTime;
                eventStat["pt"] = timeSinceLastPayment;
                eventStat["l"] = level;
                // A new entry past the cap is dropped and only counted.
                if (importantEvents.Count < EventsLimit)
                {
                    importantEvents.Add(eventStat);
                }
                else
                {
                    NumLostImportantEvents++;
                }
            }
        }
        else if (silver < 0 || gold < 0 || (stat >= 0 && stat <= 99) || stat == 2000 || stat == 2500)
        {
            // These events are never merged; each call appends its own entry.
            Hashtable eventStat = new Hashtable();
            eventStat["e"] = stat;
            eventStat["s"] = silver;
            eventStat["g"] = gold;
            eventStat["t"] = serverTime;
            eventStat["gt"] = gameTime;
            eventStat["pt"] = timeSinceLastPayment;
            eventStat["l"] = level;
            // Payments bypass the cap; other entries here are dropped and counted once the list is
            // full.
            if (importantEvents.Count < EventsLimit || (stat >= 0 && stat <= 99))
            {
                importantEvents.Add(eventStat);
            }
            else
            {
                NumLostImportantEvents++;
            }
        }
        else
        {
            // Remaining events keep one aggregate per id anywhere in the frequent list; a new
            // entry here gets no pt key.
            Hashtable eventStat = FindFrequentEvent(stat);
            if (eventStat != null)
            {
                eventStat["s"] = System.Convert.ToInt32(eventStat["s"]) + silver;
                eventStat["g"] = System.Convert.ToInt32(eventStat["g"]) + gold;
                eventStat["t"] = serverTime;
                eventStat["gt"] = gameTime;
                eventStat["pt"] = timeSinceLastPayment;
                eventStat["l"] = level;
            }
            else
            {
                eventStat = new Hashtable();
                eventStat["e"] = stat;
                eventStat["s"] = silver;
                eventStat["g"] = gold;
                eventStat["t"] = serverTime;
                eventStat["l"] = level;
                if (frequentEvents.Count < EventsLimit)
                {
                    frequentEvents.Add(eventStat);
                }
                else
                {
                    NumLostFrequentEvents++;
                }
            }
        }

        // Checked after storing, so a payment's own pt measures from the previous payment.
        if (stat >= 0 && stat <= 99)
        {
            LastPaymentTime = serverTime;
        }

        isDirty = true;
    }

    /// <summary>
    /// Replays stored entries through the full AddEvent overload, so they are merged, capped and
    /// counted like live events; a missing key such as pt becomes 0, because Convert returns 0 for
    /// null.
    /// </summary>
    public static void AddEvents(ArrayList events)
    {
        if (events == null)
        {
            return;
        }
        foreach (Hashtable entry in events)
        {
            AddEvent(
                System.Convert.ToInt32(entry["e"]),
                System.Convert.ToInt32(entry["s"]),
                System.Convert.ToDouble(entry["g"]),
                System.Convert.ToInt32(entry["t"]),
                System.Convert.ToInt32(entry["gt"]),
                System.Convert.ToInt32(entry["pt"]),
                System.Convert.ToInt32(entry["l"])
                );
        }
    }

    /// <summary>
    /// Looks only at the last important entry, which is what limits merging to consecutive events
    /// of the same id.
    /// </summary>
    private static Hashtable FindImportantEvent(int stat)
    {
        if (importantEvents.Count == 0)
        {
            return null;
        }
        Hashtable eventStat = (Hashtable)importantEvents[importantEvents.Count - 1];
        if (System.Convert.ToInt32(eventStat["e"]) == stat)
        {
            return eventStat;
        }
        return null;
    }

    private static Hashtable FindFrequentEvent(int stat)
    {
        foreach (Hashtable eventStat in frequentEvents)
        {
            if (System.Convert.ToInt32(eventStat["e"]) == stat)
            {
                return eventStat;
            }
        }
        return null;
    }

    /// <summary>
    /// Uses the fields directly, so the lists must already have been initialized by a property or
    /// by AddEvent; the lost-event counters and LastPaymentTime are kept.
    /// </summary>
    public static void FlushEvents()
    {
        importantEvents.Clear();
        PlayerPrefs.SetString("importantEvents",string.Empty);
        frequentEvents.Clear();
        PlayerPrefs.SetString("frequentEvents", string.Empty);
        isDirty = false;
    }

    /// <summary>
    /// Writes both lists as JSON only when AddEvent changed them since the last save or flush.
    /// </summary>
    public static void SaveEvents()
    {
        if (isDirty)
        {
            PlayerPrefs.SetString("importantEvents", JSON.JsonEncode(importantEvents));
            PlayerPrefs.SetString("frequentEvents", JSON.JsonEncode(frequentEvents));
            isDirty = false;
        }
    }

    public static void UpdateSession()
    {
        if (sessionStartTime == 0)
        {
            StartSession();
        }
        else
        {
            int time = (int)(Core.getTime() / 1000);
            // Time is Core.getTime() divided by 1000; a gap over 60 closes the old session.
            // Example: start 1000, last end 1200, now 1300: the gap of 100 logs a session of
            // length 200, and a new one starts at 1300.
            if (Math.Abs(time - sessionEndTime) > 60)
            {
                EndSession();
                sessionStartTime = time;
            }
            sessionEndTime = time;
        }
    }

    public static void StartSession()
    {
        int time = (int)(Core.getTime() / 1000);
        sessionStartTime = time;
        sessionEndTime = time;
    }

    public static void EndSession()
    {
        // A zero start means no open session, so repeated calls log nothing.
        if (sessionStartTime == 0)
        {
            return;
        }
        int length = sessionEndTime - sessionStartTime;
        if (length > 0)
        {
            // The length goes in the serverTime slot, so event 2502's t holds a session length; as
            // a frequent event, later sessions overwrite t rather than add to it.
            AddEvent(2502, 0, 0, length);
        }
        sessionStartTime = 0;
        sessionEndTime = 0;
    }
}
