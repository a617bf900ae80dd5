using UnityEngine;

/// <summary>
/// Determines the swipe detector status
/// </summary>
public enum SwipeDetectionStatus
{
	/// <summary>
	/// Swipe detector is waiting for proper conditions 
	/// </summary>
	Waiting,
	/// <summary>
	/// Swipe detector failed to detect the swipe
	/// </summary>
	Failed,
	/// <summary>
	/// Swipe detection was done sucessfully. But you should call reset() to start detecting swipe again
	/// </summary>
	Done
}

/// <summary>
/// Flags used to determine swipe direction. You can combine different values to check multiple directions
/// </summary>
[System.FlagsAttribute]
public enum SwipeDirection
{
    /// <summary>
    /// Each direction is a separate bit. Down is 16, not 8, so value 8 is unused, and All equals
    /// 23.
    /// </summary>
    Left = 1,
    Right = 2,
    Up = 4,
    Down = 16,
	Horizontal = Left | Right,
	Vertical = Up | Down,
	All = Horizontal | Vertical
}
