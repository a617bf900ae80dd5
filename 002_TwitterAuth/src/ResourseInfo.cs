/*
 * Holds five integers describing a resource entry, set directly or read from a Hashtable by
 * matching key names through Convert.ToInt32, where a missing key reads as 0.
 */
using System;
using System.Collections;

public struct ResourseInfo {
	public ResourseInfo(int _typeID, int _pos, int _wagon, int _unlockLevel, int _shopID) {
		typeID = _typeID;
		pos = _pos;
		wagon = _wagon;
		unlockLevel = _unlockLevel;
		shopID = _shopID;
	}
	
	public ResourseInfo(Hashtable res) {
		typeID = Convert.ToInt32(res["typeID"]);
		pos = Convert.ToInt32(res["pos"]);
		wagon = Convert.ToInt32(res["wagon"]);
		unlockLevel = Convert.ToInt32(res["unlockLevel"]);
		shopID = Convert.ToInt32(res["shopID"]);
	}
	public int typeID, pos, wagon, unlockLevel, shopID;
}
