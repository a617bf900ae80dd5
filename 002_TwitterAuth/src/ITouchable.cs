using UnityEngine;

/// <summary>
/// Touch receiver. hitTest decides whether a touch is inside touchFrame, and that result is passed
/// to onTouchEnded as touchWasInsideTouchFrame.
/// </summary>
public interface ITouchable
{
    bool highlighted { get; set; }
	bool alwaysTouch {get; set;}
    bool hidden { get; set; }

	/// <summary>
	/// Should return touch frame that can be checked using hitTest()
	/// </summary>
    Rect touchFrame { get; }	
   	
	/// <summary>
	/// should return position of the control projected on the XY plane (it's different in 2D and 3D environments)
	/// </summary>
    Vector3 position { get; set; }

   	/// <summary>
	/// This method should used to determine whether touch press is inside current control's touch frame
	/// </summary>
	/// <param name='point'>Touch position, you shouldn't change Y coordinate when using in 3D environment</param>
    bool hitTest(Vector2 point);
	
	/// <summary>
	/// Called when Input.Touch.Began event occured
	/// </summary>
	void onTouchBegan(Touch touch, Vector2 touchPos);

	/// <summary>
	/// Called when Input.Touch.Moved event occured
	/// </summary>
	void onTouchMoved(Touch touch, Vector2 touchPos);
	
	/// <summary>
	/// Called when Input.Touch.Ended event occured
	/// </summary>
	/// <param name='touchWasInsideTouchFrame'>
	/// Touch was inside touch frame. So you might want to perform an action on this event.
	/// </param>
	void onTouchEnded(Touch touch, Vector2 touchPos, bool touchWasInsideTouchFrame);
}
