/*
 * Shares camera state through the static isDragged and isActive flags that CameraController
 * updates, and converts the controller position from MouseHandler into world coordinates. Starting
 * a drag tells the TaskController object to stop following the camera; that object is found by
 * name on first use and cached.
 */
using UnityEngine;

public class CameraState : MonoBehaviour {
	public static CameraState Instance;

	public static bool isDragged;

	private static bool prevIsDragged;

	private GameObject taskController;

	public static bool isActive = true;

	void Awake() {
		Instance = this;
		isDragged = false;
	}

	public void setActive(bool _isActive) {
	    isActive = _isActive;
	}

	public void UnfollowCamera() {
		if (taskController == null) {
		    taskController = GameObject.Find("TaskController");
		}
		taskController.SendMessage("UnfollowCamera", SendMessageOptions.DontRequireReceiver);
	}

	public void setDragged(bool _isDragged) {
		prevIsDragged = isDragged;
		isDragged = _isDragged;
		// Only a change from not dragged to dragged triggers the unfollow, so repeated
		// setDragged(true) calls send it once.
		if (isDragged && !prevIsDragged) {
			UnfollowCamera();
		}
	}

	public static Vector3 GetMouseWorldPos() {
		if (Camera.main == null) {
			ESDebug.LogError("null camera");
			return Vector3.zero;
		}

		Vector2 mPos = MouseHandler.GetControllerPosition();
		Vector3 wPos = Camera.main.ScreenToWorldPoint(new Vector3(mPos.x, mPos.y, Camera.main.nearClipPlane));
		// World x and z are packed into x and y of the result, and z is 0.
		wPos = new Vector2(wPos.x, wPos.z);

		return wPos;
	}

	public static Vector3 GetMouseWorldPos(Vector2 mPos) {
		Vector3 wPos = Camera.main.ScreenToWorldPoint(new Vector3(mPos.x, mPos.y, Camera.main.nearClipPlane));
		wPos = new Vector2(wPos.x, wPos.z);

		return wPos;
	}

	public static Ray GetMouseWorldRay() {
		var vec = MouseHandler.GetControllerPosition();
		return Camera.main.ScreenPointToRay(new Vector3(vec.x, vec.y, 0f));
	}
}
