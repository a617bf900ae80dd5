/*
 * Runs a chain of timed chests plus two side timers. ManualStart reads the saved chest and quest
 * indexes and starts a 5, 15 or 30 minute countdown. Update marks the chest openable when the time
 * runs out. OnSundukClicked pays the reward and calls NextTimeQuest, which advances both indexes
 * and starts the next countdown. A gap of 90 seconds or more between frames resets the chain to
 * its first step. Update also spaces bird packs 180 seconds apart during the triple discount
 * promotion, and a chest click can bring up the fortune wheel at most once a day.
 */
using UnityEngine;
using System;
using System.Collections;
using Object = UnityEngine.Object;

public class TimeQuest : MonoBehaviour
{
	public static TimeQuest Instance = null;
	public static TimeSpan timeInterval;
	public static TimeSpan timeStarted;
	public static TimeSpan timeFinished;
    /// <summary>
    /// Time seen in the previous Update. It is zero until the first frame, which therefore skips
    /// the gap check.
    /// </summary>
    private TimeSpan lastSavedTime = new TimeSpan(0, 0, 0);

    /// <summary>
    /// Countdown length per quest index. The reward in OnSundukClicked uses the same index.
    /// </summary>
    private static TimeSpan[] times = new[]
    {
        new TimeSpan(0, 5, 0),
        new TimeSpan(0, 15, 0),
        new TimeSpan(0, 30, 0)
    };

    private static int timeQuestLastIndex = 0;
	/// <summary>
	/// Chest picture index, 0 to 2; LoadChest receives it plus one.
	/// </summary>
	public static int sundukPicIndex = 0;

	private static bool canShowRoulette = true;

    private double lastTimeBirdPackAppeared;

	static private bool _isActive = false;
	public static bool isActive
	{
		get { return _isActive; }

		set { _isActive = value; }
	}

	public static bool canTouchSunduk = false;
    /// <summary>
    /// Static, so ReleaseTimeQuest runs only for the first instance in the process, even if the
    /// scene reloads.
    /// </summary>
    private static bool wasActive;

    void Awake()
	{
        // Only the first instance becomes Instance.
        if(Instance == null)
        {
            Instance = this;
            if (!wasActive) ReleaseTimeQuest();
            wasActive = true;
        }
    }

    public void OnGoSleep(string input)
    {
        Statistics.EndSession();
    }

    public void OnWakeUp(string input)
    {
        Statistics.StartSession();
    }

	public void ManualStart()
	{
        // Chests run only when canUseChests is 1.
        if (TaskController.canUseChests != 1) return;

        // If a countdown is already running or a chest is waiting to be opened, only its picture
        // is reloaded.
        if(isActive || canTouchSunduk)
        {
            TaskBtnHandler.Instance.LoadChest(sundukPicIndex + 1);
            return;
        }

		InitTimeQuest();

		ActivateTimeQuest();
	}

	public void InitTimeQuest()
	{
		sundukPicIndex = PlayerPrefs.GetInt("sundukPicIndex", 0);
		timeQuestLastIndex = PlayerPrefs.GetInt("timeQuestIndex", 0);

		// Saved values outside 0 to 2 fall back to 0.
		if(sundukPicIndex < 0 || sundukPicIndex > 2)
		{
			sundukPicIndex = 0;
		}

		if(timeQuestLastIndex < 0 || timeQuestLastIndex > times.Length - 1)
		{
			timeQuestLastIndex = 0;
		}

		timeInterval = times[timeQuestLastIndex];
	}

	public void ActivateTimeQuest()
	{
		// isActive is set before the load, so it stays true even if the load fails. The start and
		// finish times are set only on success.
		isActive = true;
		canTouchSunduk = false;

		if(TaskBtnHandler.Instance.LoadChest(sundukPicIndex + 1))
		{
            timeStarted = Core.getTimeSpan();
            timeFinished = timeInterval + timeStarted;
		}
		else
		{
            ESDebug.LogWarning("TimeQuest : Unable to load the Chest texture with index = " + (sundukPicIndex + 1));
		}
	}

	void Update()
	{
        TimeSpan currentTime = Core.getTimeSpan();

        // For example, a last frame at 1000 s and this one at 1095 s give a 95 s gap, which
        // restarts the chain at the 5 minute chest.
        if (lastSavedTime.TotalSeconds != 0 && currentTime.TotalSeconds - lastSavedTime.TotalSeconds >= 90)
        {
			ReleaseTimeQuest();
			ManualStart();
		}

        lastSavedTime = currentTime;

		if(isActive)
		{
            // Once the finish time is reached, the countdown ends and the chest becomes openable.
            if (lastSavedTime >= timeFinished)
			{
				isActive = false;
				canTouchSunduk = true;
			}
		}

	    if (!PromoActions.IsTripleDiscount) return;

        // Zero or less means nothing is cached, so the time is loaded from PlayerPrefs.
        if (lastTimeBirdPackAppeared <= 0)
        {
            string lastTimeBirdPack = PlayerPrefs.GetString("birdPacksTimeKey", string.Empty);
            if (string.IsNullOrEmpty(lastTimeBirdPack))
            {
                // With no saved time, the value is backdated by 165 s, so the first pack comes 15
                // s later (180 − 165).
                lastTimeBirdPackAppeared = currentTime.TotalSeconds - 180 + 15;
                PanelObjects.Instance.lastTimeBirdPackAppeared = lastTimeBirdPackAppeared;
                PlayerPrefs.SetString("birdPacksTimeKey", lastTimeBirdPackAppeared.ToString());
            }
            else
            {
                lastTimeBirdPackAppeared = Convert.ToDouble(lastTimeBirdPack);
                PanelObjects.Instance.lastTimeBirdPackAppeared = lastTimeBirdPackAppeared;
            }
        }
        else if (currentTime.TotalSeconds - lastTimeBirdPackAppeared >= 180)
        {
            if (TaskController.isInited)
            {
                // The timer restarts even when the task check fails, but the new time is saved
                // only when a pack is invoked.
                lastTimeBirdPackAppeared = currentTime.TotalSeconds;
                if (TaskController.CheckTaskName("NewRedsDaySale"))
                {
                    PlayerPrefs.SetString("birdPacksTimeKey", lastTimeBirdPackAppeared.ToString());
                    PanelObjects.Instance.lastTimeBirdPackAppeared = lastTimeBirdPackAppeared;
                    Bird.InvokeRandomPack();
                }
            }
        }
        else lastTimeBirdPackAppeared = 0;
	}

    public void OnBirdsPackInvoked()
    {
        TimeSpan currentTime = Core.getTimeSpan();
        // Restarts the 180 s bird pack interval from now and saves it.
        lastTimeBirdPackAppeared = currentTime.TotalSeconds;
        PlayerPrefs.SetString("birdPacksTimeKey", lastTimeBirdPackAppeared.ToString());
        PanelObjects.Instance.lastTimeBirdPackAppeared = lastTimeBirdPackAppeared;
    }

    private double getLastTimeRoulette()
    {
        Hashtable realUserInfo = Core.getRealUserInfo();
        return Convert.ToDouble(realUserInfo["rouletteTime"]);
    }

    private void setLastTimeRoulette()
    {
        Hashtable realUserInfo = Core.getRealUserInfo();
        realUserInfo["rouletteTime"] = Core.getTime().ToString();
        DataServerCSHelper.SaveAll();
    }

    IEnumerator ShowRouletteDialog()
    {
        // More than 24*3600*1000 getTime units must have passed, which is a day if getTime counts
        // milliseconds.
        if (Core.getTime() - getLastTimeRoulette() > 24 * 3600 * 1000)
        {
            // The time is saved before the 60 second wait, so the day counts from the click even
            // if the dialog never appears.
            setLastTimeRoulette();

            yield return new WaitForSeconds(60);

            DialogController.ShowFortuneWheelDialog();
        }
    }

    public void OnSundukClicked()
	{
        // Only 0 blocks here; ManualStart itself also needs canUseChests to be 1.
        if (TaskController.canUseChests == 0) return;
        
        if(!isActive && !canTouchSunduk)
		{
			ManualStart();
		}
		else if(!isActive && canTouchSunduk)
		{
            canTouchSunduk = false;

		    int money = 1;
			// Reward by index: 0 gives 25, 1 gives 100 and 2 gives 250; any other value keeps 1.
			if(timeQuestLastIndex == 0)
			{
			    money = 25;
			}
			else if(timeQuestLastIndex == 1)
			{
			    money = 100;
			}
			else if(timeQuestLastIndex == 2)
			{
			    money = 250;
			}

            TaskSignalReceiver.OnChestOpened(timeQuestLastIndex);
			
			int realMoney = MainSocialController.GetBonusForTimeQuest(money);
		    // Experience is half the final money, truncated, so 25 gives 12.
		    int exp = (int)(realMoney * 0.5f);
            // Money and experience are tagged 2201 to 2203 for the three chests.
            Core.addMoney(realMoney, 2200 + timeQuestLastIndex + 1);
            Core.addExp(exp, 2200 + timeQuestLastIndex + 1);
		    DialogController.ShowChestNotificationDialog(realMoney, exp);
			
            NextTimeQuest();
        }

        // Every click that passes the first check starts the roulette coroutine, including clicks
        // while a countdown runs.
        StartCoroutine(ShowRouletteDialog());
    }
    
	public void NextTimeQuest()
	{
		sundukPicIndex++;
		// Both indexes move together and wrap from 2 to 0. They are then saved, and the next
		// countdown starts.
		timeQuestLastIndex++;
		
		if(sundukPicIndex > 2)
		{
			sundukPicIndex = 0;
		}
		
		if(timeQuestLastIndex > 2)
		{
			timeQuestLastIndex = 0;
		}
		
        PlayerPrefs.SetInt("sundukPicIndex", sundukPicIndex);
        PlayerPrefs.SetInt("timeQuestIndex", timeQuestLastIndex);
		
		ManualStart();
	}
	
	public void ReleaseTimeQuest()
	{
        // With the keys gone, the next InitTimeQuest reads the default 0 for both.
        PlayerPrefs.DeleteKey("timeQuestIndex");
        PlayerPrefs.DeleteKey("sundukPicIndex");

		timeQuestLastIndex = 0;
		sundukPicIndex = 0;
		isActive = false;
		canTouchSunduk = false;
	}

	public string GetTimeCounter()
	{
		TimeSpan time = timeFinished - Core.getTimeSpan();

		string format = "{0:00}:{1:00}:{2:00}";
		string timerText = string.Empty;

		// Under an hour, 12 min 5 s gives 12:05 and 3 min 7 s gives 3:07. Below a minute only
		// seconds show, so 42 s gives 42.
		if((int)time.TotalHours == 0)
		{
			if((int)time.TotalMinutes > 9)
			{
				format = "{0:00}:{1:00}";
				timerText = string.Format(format, time.Minutes, time.Seconds);
			}
			else if(time.TotalMinutes < 10 && time.TotalMinutes >= 1)
			{
				format = "{0:0}:{1:00}";
				timerText = string.Format(format, time.Minutes, time.Seconds);
			}
			else if(time.TotalMinutes >= 1 && (int)time.TotalSeconds > 9)
			{
				format = "{0:00}";
				timerText = string.Format(format, time.Seconds);
			}
			else
			{
				format = "{0:0}";
				timerText = string.Format(format, time.Seconds);
			}
		}
		else
		{
		    format = "{0:0}:{1:00}:{2:00}";
			// At an hour or more, 1 h 2 min 3 s gives 1:02:03.
			timerText = string.Format(format, (int)time.TotalHours, time.Minutes, time.Seconds);
		}

		return timerText;
	}
}
