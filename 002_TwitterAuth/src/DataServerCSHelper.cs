using UnityEngine;
using System.Collections;

/// <summary>
/// The save queue of DataServerCS: the changed top-level parts of the player's save are marked and
/// sent together to the server (action "save"); a part whose send fails stays marked for the next try.
/// </summary>
public class DataServerCSHelper {
	static Hashtable dirty = new Hashtable();
	static DataServerCS sender;
	static readonly string[] typedParts = { "stations", "rails", "trains", "collection", "collectionUsedTime", "taskdata", "bridges" };

	public static void Mark(string part) {
		dirty[part] = true;
	}

	// The parts with a type of their own; any other type saves "user" and every part without a type.
	public static void SaveState(UserDataType type) {
		switch (type) {
		case UserDataType.stationsDataPeace: Mark("stations"); break;
		case UserDataType.railsDataPeace: Mark("rails"); break;
		case UserDataType.trainsDataPeace: Mark("trains"); break;
		case UserDataType.collectionsDataPeace: Mark("collection"); Mark("collectionUsedTime"); break;
		case UserDataType.taskDataPeace: Mark("taskdata"); break;
		case UserDataType.bridgeDataPeace: Mark("bridges"); break;
		default:
			foreach (object k in DataServerCS.U.Keys) if (System.Array.IndexOf(typedParts, k) == -1) Mark((string)k);
			Mark("user");
			break;
		}
		Flush();
	}

	public static void SaveAll() {
		foreach (object k in DataServerCS.U.Keys) Mark((string)k);
		Flush();
	}

	public static void DoSaveTaskCoroutine() {
		Mark("taskdata");
		Flush();
	}

	public static void DoSaveUserCoroutine() {
		Mark("user");
		Flush();
	}

	internal static void Clear() {
		dirty.Clear();
		sender = null;
	}

	// Sends the marked parts now, unless this DataServer is still sending or the player has not signed in yet.
	internal static void Flush() {
		if ((sender != null && sender == DataServerCS.Instance) || dirty.Count == 0 || DataServerCS.Instance == null || !DataServerCS.Ready) return;
		DataServerCS.Instance.StartCoroutine(Send());
	}

	static IEnumerator Send() {
		// The telemetry the game has noted since (Statistics) is kept on the device with each save.
		Statistics.SaveEvents();
		sender = DataServerCS.Instance;
		Hashtable parts = new Hashtable(), save = DataServerCS.U;
		ArrayList names = new ArrayList(dirty.Keys);
		dirty.Clear();
		foreach (string n in names) if (save[n] != null) parts[n] = save[n];
		Hashtable body = new Hashtable(), r = null;
		body["parts"] = parts;
		yield return DataServerCS.Instance.StartCoroutine(DataServerCS.Call("save", body, x => r = x));
		if (!DataServerCS.Ok(r)) foreach (string n in names) Mark(n);
		sender = null;
		// What was marked while this save was on its way goes now (after a failure, with the next change).
		if (DataServerCS.Ok(r)) Flush();
	}
}
