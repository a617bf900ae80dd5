/*
 * Stores game time in PlayerPrefs, reading 0 when unset; Reset writes 1.
 */
using UnityEngine;

public class GameData {

	public static int gameTime {
		get {
			return PlayerPrefs.GetInt("GameData.gameTime", 0);
		}
		set {
			PlayerPrefs.SetInt("GameData.gameTime", value);
		}
	}
	
	public static void Reset () {
		gameTime = 1;
	}
	
}
