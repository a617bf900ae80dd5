// The game's base of every clickable world object: hit test on screen, hover, click and drag handlers, and the click arbiter.
using UnityEngine;

public class MouseHandler : MonoBehaviour
{
	// The phase of the pointer (button 0 or the first touch) in this frame; the lower-case and UP names are the same phases.
	public enum MouseState { NONE = 0, BEGAN = 1, HELD = 2, ENDED = 3, mousePress = BEGAN, mouseRelease = ENDED, UP = ENDED, MOUSE_BUTTON_UP = ENDED }

	// While set, no handler of any object fires (loading, sleep); cameras and panels check it too.
	public static bool blocked = false;
	// Set by whoever drags a train or decoration icon.
	public static bool isDragging = false;
	// Where the pointer was last held down.
	public static Vector2 lastTouchPosition = Vector2.zero;

	static MouseHandler clickedObject;
	static int clickedPriority;
	static float clickedTime;


	const float dragDistance = 10f;

	protected Transform _myTransform;
	public Transform myTransform
	{
		get
		{
			if (_myTransform == null)
				_myTransform = transform;
			return _myTransform;
		}
	}
	public Material mySharedMaterial;

	// Hit area tuning: the bounds on screen are scaled by extra_scale about their centre and raised by extra_height pixels.
	public float extra_scale = 1f;
	public int extra_height = 0;
	// Set by UpdatePosition: the hit area on screen, the size of the bounds on screen and the scale applied to it.
	public Rect rect;
	public float width, height;
	public float scale_x = 1f, scale_y = 1f;
	// 1 from a press on the object until its release; a handler may clear it to cancel the click.
	public int isClicked = 0;

	bool isOver;
	bool dragStarted;
	Vector2 pressPosition;

	#region input
	// The pointer: touch 0 while a finger is on the screen, else the mouse and its button 0.
	public static MouseState GetMousePhase()
	{
		if (Input.touchCount > 0)
		{
			TouchPhase p = Input.GetTouch(0).phase;
			if (p == TouchPhase.Began)
				return MouseState.BEGAN;
			return p == TouchPhase.Ended || p == TouchPhase.Canceled ? MouseState.ENDED : MouseState.HELD;
		}
		if (Input.GetMouseButtonDown(0))
			return MouseState.BEGAN;
		if (Input.GetMouseButton(0))
			return MouseState.HELD;
		return Input.GetMouseButtonUp(0) ? MouseState.ENDED : MouseState.NONE;
	}

	// Screen pixels, bottom-left origin.
	public static Vector2 GetControllerPosition()
	{
		Vector2 position = Input.touchCount > 0 ? Input.GetTouch(0).position : new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		if (GetClickedState())
			lastTouchPosition = position;
		return position;
	}

	public static Vector2 GetLastTouchPosition()
	{
		GetControllerPosition();
		return lastTouchPosition;
	}

	// True while the pointer is held down.
	public static bool GetClickedState()
	{
		MouseState phase = GetMousePhase();
		return phase == MouseState.BEGAN || phase == MouseState.HELD;
	}
	#endregion

	#region click arbiter
	// Of the objects clicked in one frame the one of highest priority is kept; its LateUpdate handles the click.
	public static void SetClickedObject(MouseHandler obj, int priority)
	{
		if (clickedObject == null || clickedTime != Time.time || priority > clickedPriority)
		{
			clickedObject = obj;
			clickedPriority = priority;
			clickedTime = Time.time;
		}
	}

	public static MouseHandler GetClickedObject()
	{
		return clickedObject;
	}

	public static void ResetClickedObject()
	{
		clickedObject = null;
	}
	#endregion

	#region template methods
	public void OnStart()
	{
		if (_myTransform == null)
			_myTransform = transform;
		isClicked = 0;
		isOver = false;
		dragStarted = false;
	}

	// Objects without an Update of their own are handled here.
	protected void Update()
	{
		OnUpdate();
	}

	// Takes the object's place on screen (an object with an Update of its own reads its size too), then fires the
	// handlers: enter, over and exit as the pointer moves, a click on a press and release on the object, a drag
	// when the pointer moves while pressed on it.
	public void OnUpdate()
	{
		UpdatePosition();
		MouseState phase = GetMousePhase();
		bool over = !blocked && TakesPointer() && isMouseOnButton();
		if (over != isOver)
		{
			isOver = over;
			if (over)
				OnMouseEnterHandler();
			else
				OnMouseExitHandler();
		}
		if (over)
			OnMouseOverHandler();

		if (phase == MouseState.BEGAN && over)
		{
			isClicked = 1;
			pressPosition = GetControllerPosition();
		}
		else if (phase == MouseState.HELD && isClicked == 1 && (GetControllerPosition() - pressPosition).sqrMagnitude > dragDistance * dragDistance)
		{
			isClicked = 0;
			dragStarted = true;
			OnStartDrag();
		}

		if (!GetClickedState())
		{
			if (dragStarted)
			{
				dragStarted = false;
				OnFinishDrag();
			}
			else if (isClicked == 1 && over)
			{
				OnMouseClickedHandler();
			}
			isClicked = 0;
		}
	}

	// Takes the object's place on screen after it moved.
	public virtual void UpdatePosition()
	{
		Rect s = BoundsOnScreen();
		width = s.width;
		height = s.height;
		scale_x = extra_scale;
		scale_y = extra_scale;
		rect = HitArea(s);
	}
	#endregion

	#region hit test
	// The renderer bounds on screen, from the screen points of their min and max corners.
	Rect BoundsOnScreen()
	{
		Renderer r = renderer;
		Camera cam = Camera.main;
		if (r == null || cam == null)
			return new Rect(0, 0, 0, 0);
		Bounds b = r.bounds;
		Vector3 p = cam.WorldToScreenPoint(b.min);
		Vector3 q = cam.WorldToScreenPoint(b.max);
		return Rect.MinMaxRect(Mathf.Min(p.x, q.x), Mathf.Min(p.y, q.y), Mathf.Max(p.x, q.x), Mathf.Max(p.y, q.y));
	}

	Rect HitArea(Rect s)
	{
		float w = s.width * extra_scale;
		float h = s.height * extra_scale;
		return new Rect(s.x + (s.width - w) / 2, s.y + (s.height - h) / 2, w, h + extra_height);
	}

	// An object on the map takes the pointer only while the camera does: an open dialog or a screen control under
	// the pointer turns it off (CameraController.DeactivateMove), so a press there is no press on the map.
	protected virtual bool TakesPointer()
	{
		return CameraState.isActive;
	}

	public virtual bool isMouseOnButton()
	{
		return isMouseOnButton(GetControllerPosition());
	}

	public virtual bool isMouseOnButton(Vector2 point)
	{
		return HitArea(BoundsOnScreen()).Contains(point);
	}
	#endregion

	#region handlers
	public virtual void OnMouseClickedHandler() { }
	public virtual void OnMouseEnterHandler() { }
	public virtual void OnMouseExitHandler() { }
	public virtual void OnMouseOverHandler() { }
	public virtual void OnStartDrag() { }
	public virtual void OnFinishDrag() { }
	#endregion
}
