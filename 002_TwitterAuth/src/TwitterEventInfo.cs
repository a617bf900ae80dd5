/*
 * Twitter event kinds, plus a struct holding one event's data: text, an int image array with its
 * width and height, a receiver and a message type.
 */
using UnityEngine;

public enum TwitterEvents{
	UPDATE,
	UPDATE_IMAGE,
	FOLLOWERS,
	DIRECT_MESSAGE,
	UPDATE_BACKGROUND,
	VERIFY,
    INVITATION
};

public struct TwitterEventInfo
{
	public TwitterEvents type;

	public string update;

	public int[] img;
	public int width;
	public int height;

	public string receiver;

	public int msgType;
}
