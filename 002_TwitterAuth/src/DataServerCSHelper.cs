using UnityEngine;
using System.Collections;

/// <summary>
/// The save queue of DataServerCS: the changed top-level parts of the player's save are marked and
/// sent together to the server (action "save") with the telemetry kept on the device; a part whose send fails stays marked
/// for the next try. The answer brings what the server holds for the player (messages, friends, requests).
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

	internal static void Flush() {
		Flush(false);
	}

	// Sends the marked parts in the next frame, with what the caller changes after marking them, unless this DataServer is
	// still sending or the player has not signed in yet; the periodic save goes with nothing marked too, for its answer.
	internal static void Flush(bool periodic) {
		if ((sender != null && sender == DataServerCS.Instance) || (dirty.Count == 0 && !periodic) || DataServerCS.Instance == null || !DataServerCS.Ready) return;
		sender = DataServerCS.Instance;
		DataServerCS.Instance.StartCoroutine(Send());
	}

	static IEnumerator Send() {
		yield return null;
		Statistics.SaveEvents();
		Hashtable parts = new Hashtable(), save = DataServerCS.U;
		ArrayList names = new ArrayList(dirty.Keys);
		dirty.Clear();
		foreach (string n in names) if (save[n] != null) parts[n] = save[n];
		Hashtable body = new Hashtable(), r = null, events = Events();
		body["parts"] = parts;
		if (events != null) body["events"] = events;
		string sent = JSON.JsonEncode(events);
		yield return DataServerCS.Instance.StartCoroutine(DataServerCS.Call("save", body, x => r = x));
		if (!DataServerCS.Ok(r)) foreach (string n in names) Mark(n);
		sender = null;
		if (!DataServerCS.Ok(r)) yield break;
		DataServerCS.Received(r);
		// The server has the events: they and the lost counts are flushed, unless more were noted while the save was on its
		// way (they all go again with the next save, under the same batch, which the server replaces).
		if (events != null && JSON.JsonEncode(Events()) == sent) {
			Statistics.FlushEvents();
			Statistics.NumLostImportantEvents = Statistics.NumLostFrequentEvents = 0;
			PlayerPrefs.DeleteKey("eventsBatch");
		}
		// What was marked while this save was on its way goes now (after a failure, with the next change).
		Flush();
	}

	// The telemetry kept on the device (Statistics), both lists and the counts of those that did not fit; null when there is none.
	static Hashtable Events() {
		ArrayList important = Statistics.ImportantEvents, frequent = Statistics.FrequentEvents;
		int lostImportant = Statistics.NumLostImportantEvents, lostFrequent = Statistics.NumLostFrequentEvents;
		if (important.Count + frequent.Count + lostImportant + lostFrequent == 0) return null;
		string batch = PlayerPrefs.GetString("eventsBatch", string.Empty);
		if (batch.Length == 0) PlayerPrefs.SetString("eventsBatch", batch = Core.getTime().ToString());
		Hashtable e = new Hashtable();
		e["batch"] = batch;
		e["important"] = important;
		e["frequent"] = frequent;
		e["lostImportant"] = lostImportant;
		e["lostFrequent"] = lostFrequent;
		return e;
	}
}
