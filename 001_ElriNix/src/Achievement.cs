/*
 * Tracks one achievement tier, named by a key and a type such as Bronze, Silver or Gold, and keeps
 * its progress and earned flag in AchievementsData under keys built from both strings. The
 * constructor loads the saved values. SetDefaultProgress, SetProgress and the IncreaseProgress
 * overloads only ever raise progress, and each change is saved. SetProgress reports the call that
 * first reaches the total and may open a congratulations dialog. The Title, Description and
 * texture properties build localization keys and resource paths from the same two strings.
 */
using System;
using System.Collections;
using UnityEngine;


public class Achievement
{
    private string keyName;

    private string keyType;

    private string picture;

    private double rewardBonus;

    /// <summary>
    /// The target is stored as a double, though the constructor takes an int; a total of 0 makes
    /// IsAchieved true from the start.
    /// </summary>
    private double totalProgress;

    private double progress;

    /// <summary>
    /// Persisted as 1 or 0 under the key name plus type plus "earned".
    /// </summary>
    private bool earnReward;

    public Achievement(string id, string type, int total, string pic, double reward)
    {
        this.keyName = id;
        this.keyType = type;
        this.picture = pic;
        this.rewardBonus = reward;
        this.totalProgress = total;
        // Load must come after keyName and keyType are set, because both storage keys are built
        // from them.
        this.Load();
    }

    public bool EarnReward
    {
        get
        {
            return this.earnReward;
        }

        set
        {
            // Setting the flag also saves progress, since Save writes both values and then asks
            // DataServerCSHelper to store the userDataPeace state.
            this.earnReward = value;
            this.Save();
        }
    }

    public double RewardBonus
    {
        get { return this.rewardBonus; }
    }

    public string Picture
    {
        get
        {
            return this.picture;
        }
    }

    public string Title
    {
        // For example, name "scrooge" with type "Gold" looks up "scrooge_Title_Gold".
        get { return Initializer.Localize(this.keyName + "_Title_" + this.keyType); }
    }

    public string TypeTitle
    {
        get
        {
            return Initializer.Localize("achievType" + this.keyType);
        }
    }

    public string Description
    {
        get
        {
            // Only the "scrooge" Bronze, Silver and Gold texts take a format argument. That
            // argument is 50, 70 or 100 times Core.deflatio, truncated, so a factor of 1.5 gives
            // 75, 105 and 150. Any other type returns the localized text unformatted.
            if (this.keyName == "scrooge")
            {
                if (this.keyType == "Bronze")
                {
                    return string.Format(Initializer.Localize(this.keyName + "_Description_" + this.keyType), (int)(50 * Core.deflatio));
                }

                if (this.keyType == "Silver")
                {
                    return string.Format(Initializer.Localize(this.keyName + "_Description_" + this.keyType), (int)(70 * Core.deflatio));
                }

                if (this.keyType == "Gold")
                {
                    return string.Format(Initializer.Localize(this.keyName + "_Description_" + this.keyType), (int)(100 * Core.deflatio));
                }

                return Initializer.Localize(this.keyName + "_Description_" + this.keyType);
            }
            else
            {
                return Initializer.Localize(this.keyName + "_Description_" + this.keyType);
            }
        }
    }

    public string DescriptionNonComplete
    {
        get
        {
            // Uses the same thresholds as Description, read from the key with "_Noncomplete"
            // appended.
            if (this.keyName == "scrooge")
            {
                if (this.keyType == "Bronze")
                {
                    return string.Format(Initializer.Localize(this.keyName + "_Description_" + this.keyType + "_Noncomplete"), (int)(50 * Core.deflatio));
                }

                if (this.keyType == "Silver")
                {
                    return string.Format(Initializer.Localize(this.keyName + "_Description_" + this.keyType + "_Noncomplete"), (int)(70 * Core.deflatio));
                }

                if (this.keyType == "Gold")
                {
                    return string.Format(Initializer.Localize(this.keyName + "_Description_" + this.keyType + "_Noncomplete"), (int)(100 * Core.deflatio));
                }

                return Initializer.Localize(this.keyName + "_Description_" + this.keyType + "_Noncomplete");
            }
            else
            {
                return Initializer.Localize(this.keyName + "_Description_" + this.keyType + "_Noncomplete");
            } 
        }
    }

    public string TextureName
    {
        get
        {
            return "Achievements/" + this.keyName;
        }
    }

    public string TypeTextureName
    {
        get
        {
            // The type is lowercased, so "Gold" maps to "Achievements/material_gold".
            return "Achievements/material_" + this.keyType.ToLower();
        }
    }

    public string TypeLocked
    {
        get
        {
            return "Achievements/material_lock";
        }
    }

    public string KeyName
    {
        get
        {
            return this.keyName;
        }
    }

    public string KeyType
    {
        get
        {
            return this.keyType;
        }
    }

    public double TotalProgress
    {
        get
        {
            return this.totalProgress;
        }
    }

    public double Progress
    {
        get
        {
            return this.progress;
        }
    }

    private void Load()
    {
        this.progress = AchievementsData.LoadDouble(this.keyName + this.keyType);
        // Any stored value other than exactly 1 reads as not earned.
        this.earnReward = AchievementsData.LoadDouble(this.keyName + this.keyType + "earned", 0) == 1;
    }

    private void Save()
    {
        AchievementsData.SaveDouble(this.keyName + this.keyType, this.progress);
        AchievementsData.SaveDouble(this.keyName + this.keyType + "earned", this.earnReward ? 1 : 0);
        DataServerCSHelper.SaveState(UserDataType.userDataPeace);
    }

    public bool IsAchieved()
    {
        return this.progress >= this.totalProgress;
    }

    public void SetDefaultProgress(double val)
    {
        // Raises progress quietly, with no completion check, no dialog and no return value, and
        // the value may go past the total.
        if (val > this.progress)
        {
            this.progress = val;
            this.Save();
        }
    }

    public bool SetProgress(int val)
    {
        return this.SetProgress(val, true);
    }

    public bool SetProgress(double val)
    {
        return this.SetProgress(val, true);
    }

    public bool SetProgress(double val, bool showDialog)
    {
        // Equal or lower values are ignored, and so is every call once the achievement is
        // complete; both return false, so progress never falls and completion is reported once.
        if (val <= this.progress || this.IsAchieved())
        {
            return false;
        }

        this.progress = val;
        bool need_show_reward = false;
        if (this.progress >= this.totalProgress)
        {
            ESDebug.Log("FullProgressGameCenter=" + PlayerPrefs.GetString("FullProgressGameCenter"));

            // The PlayerPrefs string is parsed as JSON. If it holds an entry under this
            // achievement's iOS name whose value parses to 100, the dialog is suppressed.
            Hashtable ht = DataServerCS.deserializeJSON(PlayerPrefs.GetString("FullProgressGameCenter"));
            bool have_des = false;
            
            if (ht != null && ht.Count != 0 && ht[AchievementId.GetIOSAchievementName(this.KeyName, this.KeyType)] != null
                && Double.Parse(ht[AchievementId.GetIOSAchievementName(this.KeyName, this.KeyType)].ToString()) == 100)
                have_des = true;

            // The result is true whenever this call completes the achievement, even when no dialog
            // is shown.
            need_show_reward = true;
           
            // The dialog also stays hidden when showDialog is false or DataServerCS.useDeflatio is
            // set.
            if (showDialog && !have_des && !DataServerCS.useDeflatio)
            {
                DialogController.ShowCongratulationsAchievementCollectedDialog(this);
            }

            ESDebug.Log("You have won an achievement : " + this.keyName + " of type " + this.keyType);
        }
        else
        {
            ESDebug.Log("Value increased for an achievement : " + this.keyName + " of type " + this.keyType + " : progress is " + this.progress);
        }

        this.Save();
        return need_show_reward;
    }

    public bool IncreaseProgress()
    {
        return this.IncreaseProgress(1, true);
    }

    public bool IncreaseProgress(int val)
    {
        return this.IncreaseProgress(val, true);
    }

    public bool IncreaseProgress(double val, bool showDialog)
    {
        // Adds to the current value and follows the SetProgress rules. With progress 4 and total
        // 5, IncreaseProgress() sets 5 and returns true; a second call returns false.
        return SetProgress(this.progress + val, showDialog);
    }

    public bool IncreaseProgress(double val)
    {
        return this.IncreaseProgress(val, true);
    }

    public void Log()
    {
        ESDebug.Log("Achievement : " + this.keyName + " of type " + this.keyType + " : progress is " + this.progress + "/" + this.totalProgress);
    }
}
