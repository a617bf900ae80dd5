// The game's base of the screen buttons: MouseHandler's handlers with the hit test on the GUITexture's screen rect.
using UnityEngine;

public class GUIMouseHandler : MouseHandler
{
	// MouseHandler.MouseState under the names the screen code uses: press began, hold, release ended.
	public enum mouseStates { none = 0, press = 1, hold = 2, release = 3, PUSHED = press, MOUSEDOWN = press, Began = press, PHASE_BEGAN = press, RELEASED = release, MOUSEUP = release, Ended = release, PHASE_ENDED = release }

	// Set while the button lies under another one (a closed menu); it takes no input then.
	public bool isUnder = false;

	public static new mouseStates GetMousePhase()
	{
		return (mouseStates)MouseHandler.GetMousePhase();
	}

	// Screen buttons lie over the map and take the pointer whatever the camera does; a dialog stops them itself.
	protected override bool TakesPointer()
	{
		return true;
	}

	public override void UpdatePosition()
	{
		if (guiTexture != null)
			rect = guiTexture.GetScreenRect();
	}

	public override bool isMouseOnButton(Vector2 point)
	{
		GUITexture t = guiTexture;
		return !isUnder && t != null && t.enabled && t.GetScreenRect().Contains(point);
	}
}
