/*
 * Keeps achievement progress as strings in the Hashtable stored under "achievdata" in
 * Core.userInfo, and reads and writes numbers through it. LoadDouble and SaveDouble both
 * initialize on first use. If the entry is missing, loads return the default, saves are dropped,
 * and the next call tries again.
 */
using System.Collections;
using UnityEngine;

public class AchievementType {
	public AchievementType() {
	}

	public const string BRONZE_TYPE = "Bronze";

	public const string SILVER_TYPE = "Silver";

	public const string GOLD_TYPE = "Gold";
}

public class AchievementsData {
	private static Hashtable achData;

	private static bool isInited = false;

	public static void Init() {
		achData = (Hashtable) Core.userInfo["achievdata"];

		if (achData == null) {
			ESDebug.LogError("Failed loading achievements");
			return;
		}
		
		isInited = true;
	}

	public static void Release() {
		achData = null;
		isInited = false;
	}

	public static double LoadDouble(string key) {
		return LoadDouble(key, 0);
	}

	public static double LoadDouble(string key, double defaultValue) {
		if (!isInited) {
			Init();
			if (!isInited) {
				return defaultValue;
			}
		}

		double value;

		if (achData[key] != null  && double.TryParse(achData[key].ToString(), out value)) {
			return value;
		}

		return defaultValue;
	}

	public static void SaveDouble(string key, double val) {
		if (!isInited) {
			Init();
			if (!isInited) {
				return;
			}
		}

		// achData is the same Hashtable object held in Core.userInfo, so a saved value shows up
		// there too.
		achData[key] = val.ToString();
	}
}
