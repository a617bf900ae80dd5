/*
 * Contract for UI elements that expose a size, a position and anchor information.
 */
using UnityEngine;

public interface IPositionable
{
	float width{get;}
	float height{get;}

	Vector3 position
	{
		get;
		set;
	}
	
	UIAnchorInfo anchorInfo
	{
		get;
		set;
	}
}
