/*
 * Makes the fog over a locked map area clickable. A click is recorded unless
 * TaskController.ControllerState is 0, and LateUpdate handles it by moving the camera. The camera
 * goes to a fixed point when no maps can be unlocked or user info was reset, and otherwise to the
 * first unlock-map button.
 */
using UnityEngine;

public class CloudOfWar : MouseHandler
{
	// Use this for initialization
	void Start()
	{
		base.OnStart();
		UpdatePosition();
	}

    public override void OnMouseClickedHandler()
	{
        if (TaskController.ControllerState == 0)
            return;
        SetClickedObject(this, 24);
	}
	 
	public void LateUpdate()
	{
        if (MouseHandler.GetClickedObject() != this)
            return;

        ResetClickedObject();

        if (TaskController.canUnlockNewMaps == 0 || Core.userInfoReset)
            TaskCamera.MoveTo((new Vector3(2.184671f, 1f ,-4.73f)), (false));
        else
            GameInfo.MoveToFirstUnlockMapBtn(false);
	}

	void Update()
	{
		base.OnUpdate();
	}
	
	/// <summary>
	/// Hit-tests the mouse ray against the renderer's bounding box, so a click anywhere inside that
	/// box counts.
	/// </summary>
	public override bool isMouseOnButton()
	{
		return renderer.bounds.IntersectRay(CameraState.GetMouseWorldRay());
	}
}
