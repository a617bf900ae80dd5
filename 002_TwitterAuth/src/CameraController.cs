/*
 * Drives an orthographic map camera from touch or mouse input: dragging pans it, releasing flings
 * it, and pinching or the plus and minus keys zoom it. Update reads input and records the last
 * touch point in world space. FixedUpdate moves the transform toward that point plus touchOffset,
 * snapping while a finger is down and easing otherwise. Update also clamps the view inside the
 * Target renderer's bounds. Scripted moves use the static isCameraMoving flag and a CameraStopped
 * callback that fires once when the move ends.
 */
using UnityEngine;
using System;

public class CameraController : MonoBehaviour {
	public static CameraController Instance;

	public GameObject Target;

	private float zoomSpeed = 6.84f;

	/// <summary>
	/// MIN_ZOOM is the larger orthographic size, so it is the most zoomed-out view, and MAX_ZOOM is
	/// the most zoomed-in. Awake replaces both initial values.
	/// </summary>
	private float MIN_ZOOM = 6.84f;

	private float MAX_ZOOM = 3.84f;

	private float minSpeed = 1;

	private float maxSpeed = 10;

	public static bool isCameraMoving;

	private float lastTouchTime;

	/// <summary>
	/// Camera position relative to lastTouchPosition. FixedUpdate aims at their sum, so the camera
	/// keeps this offset from the finger while dragging.
	/// </summary>
	private Vector3 touchOffset = Vector2.zero;

	private Vector3 startTouchPosition = Vector3.zero;

	private Vector3 lastTouchPosition = Vector3.zero;

	private bool isTouched = false;

	private bool isTouched2 = false;

	private float touched2Distance = 1024;

	private float touched2Zoom = 1;

	private bool isSensive = false;

	private GameObject zoomBtn;

	protected Transform _myTransform;

	private Vector3 cameraVelocity;

	private bool isActive = true;

	/// <summary>
	/// While false, ActivateMove and DeactivateMove leave isActive alone until
	/// ActivateMoveHighPriority runs.
	/// </summary>
	private bool isActiveHighPriority = true;

	private bool isLocked = false;

	static bool userZoomAllowed = true;

	private float scaleForHd = 1;

	private LinearAnimation anim = new LinearAnimation();

	public Transform myTransform {
		get { return _myTransform; }
	}
	
 	 void Awake () {
		Instance = this;
		_myTransform = transform;
		zoomBtn = GameObject.Find("g_zoom_noanim");
		audio.mute = PlayerPrefs.GetInt("MusicState",1)==0;
		// At a screen height of 768 with scaleForHd 1, MAX_ZOOM is 3.84 and MIN_ZOOM is 7.68, and
		// the camera starts fully zoomed in.
		camera.orthographicSize = Screen.height/200f/scaleForHd;
		MAX_ZOOM = (Screen.height/200f/scaleForHd);
		MIN_ZOOM = 2f*MAX_ZOOM;
		touched2Zoom = MAX_ZOOM;
	}

	private static Action<object> CameraStopped;
	private static object CameraStoppedData;

	public static bool isZoomedMin;

	void Start () {
		SoundManagerController.Instance.audio.mute = PlayerPrefs.GetInt("SoundState",1)==0;
		lastTouchPosition = myTransform.position;
		touchOffset = myTransform.position - lastTouchPosition;
	}

	public void ActivateSound(bool state) {
		SoundManagerController.Instance.audio.mute = !state;
		PlayerPrefs.SetInt("SoundState",state?1:0);
	}

	public void ActivateMusic(bool state) {
		audio.mute = !state;
		PlayerPrefs.SetInt("MusicState",state?1:0);
	}

	public void ActivateMove() {
		if (!isActiveHighPriority) {
			return;
		}
		isActive = true;
		CameraState.Instance.setActive(isActive);
	}

	public void DeactivateMove() {
		// The unfollow happens even when a high-priority deactivation makes the rest of this
		// method return early.
		CameraState.Instance.UnfollowCamera();
		if (!isActiveHighPriority) {
			return;
		}
		isActive = false;
		CameraState.Instance.setActive(isActive);
	}

	public void ActivateMoveHighPriority() {
		isActive = true;
		isActiveHighPriority = true;
		CameraState.Instance.setActive(isActive);
	}

	public void DeactivateMoveHighPriority() {
		CameraState.Instance.UnfollowCamera();
		isActive = false;
		isActiveHighPriority = false;
		CameraState.Instance.setActive(isActive);
	}

	public bool IsLocked() {
		return isLocked;
	}

	public void LockCamera(bool val) {
		isLocked = val;
	}

	public void UnlockCamera() {
		isLocked = false;
	}

	public void ZoomIn() {
		anim.Animate("zoom",camera.orthographicSize,MIN_ZOOM,MAX_ZOOM,zoomSpeed);
	}

	public void ZoomOut() {
		anim.Animate("zoom",camera.orthographicSize,MAX_ZOOM,MIN_ZOOM,zoomSpeed);
	}

	public Vector3 screenToWorld(Vector2 pos) {
		// Maps screen y to world z; Screen.height / 2 is integer division. At height 768 and size
		// 3.84 the factor is 0.01, so (100, 50) becomes (1, 0, 0.5).
		float factor = camera.orthographicSize / (Screen.height / 2);
		return factor * new Vector3(pos.x, 0, pos.y);
	}

	public Vector2 worldToScreen(Vector3 pos) {
		float factor = (Screen.height / 2) / camera.orthographicSize;
		return factor * new Vector2(pos.x, pos.z);
	}

	public float GetWorldToScreenFactor() {
		return (Screen.height / 2) / camera.orthographicSize;
	}

	public void touchBegan(Vector2 pos) {
		startTouchPosition = screenToWorld(pos);
		touchOffset = myTransform.position - screenToWorld(pos);
	}

	public void touchMoved(Vector2 pos) {
		float screenFactor = (Screen.height / 2) / camera.orthographicSize;
		float dist = Vector3.Distance(startTouchPosition, screenToWorld(pos)) * screenFactor;
		// Moves under 20 screen pixels from the start do not count, so taps are not reported as
		// drags.
		if (dist > 20) {
			CameraState.Instance.setDragged(true);
		}
	}

	public void touchEnded(Vector2 pos) {
		// we want to take time from last time we touched the screen
		// to move the camera accordingly by making diff between
		// last touch and current touch
		float dt = Time.time - lastTouchTime;
		if (dt < 0.01f) dt = 0.01f;
		// The fling velocity is the movement since the last recorded touch divided by the elapsed
		// time (at least 0.01 s), and a quarter of it is added to touchOffset. A 0.5-unit move
		// over 0.1 s adds 1.25 units, and moves under 20 pixels add nothing.
		Vector3 lastOffset = screenToWorld(pos) - lastTouchPosition;
		float screenFactor = (Screen.height / 2) / camera.orthographicSize;
		float dist = lastOffset.magnitude * screenFactor;
		if (dist < 20) {
			lastOffset = Vector3.zero;
		}
		Vector3 force = lastOffset / dt;
		touchOffset += force * 0.25f;
	}

	public void turnSensivity(bool _isSensive) {
		isSensive = _isSensive;
	}

	void FixedUpdate() {
		Vector3 target = lastTouchPosition + touchOffset;
		// Scripted moves take over even during a touch; otherwise the camera eases only once no
		// finger is down.
		if (!isTouched || isCameraMoving) {
			if (isSensive) {
				Vector3 toMove = (target - myTransform.position);
				float smoothTime = Mathf.Max(0.3f, (toMove.magnitude / (minSpeed + maxSpeed) / 2));
				target.x = Mathf.SmoothDamp(myTransform.position.x, target.x, ref cameraVelocity.x, smoothTime);
				target.y = Mathf.SmoothDamp(myTransform.position.y, target.y, ref cameraVelocity.y, smoothTime);
				target.z = Mathf.SmoothDamp(myTransform.position.z, target.z, ref cameraVelocity.z, smoothTime);
				myTransform.position = target;
			} else {
				Vector3 toMove = (target - myTransform.position);
				// Speed rises from minSpeed to maxSpeed as the remaining distance goes from 0 to 1
				// world unit, and each step is capped at speed times the frame time.
				float dchanege = Mathf.Clamp(toMove.magnitude, 0.0f, 1f);
				float speed = Mathf.Lerp(minSpeed, maxSpeed, dchanege);
				float deadzone = 20;
				float screenFactor = (Screen.height / 2) / camera.orthographicSize;
				float worldDist = toMove.magnitude * screenFactor;
				toMove = Vector3.ClampMagnitude(toMove, speed * Time.deltaTime);
				// Within 20 screen pixels of the target the camera stops. A running scripted move
				// ends here, and its callback is called once and cleared.
				if (worldDist >= deadzone) {
					myTransform.position += toMove;
				} else if (isCameraMoving) {
					isCameraMoving = false;
					if (CameraStopped != null) {
						CameraStopped(CameraStoppedData);
						CameraStopped = null;
						CameraStoppedData = null;
					}
				}
			}
		} else {
			// While touched, the camera jumps straight to the target and drops any easing
			// velocity, so the view tracks the finger exactly.
			cameraVelocity = Vector3.zero;
			myTransform.position = target;
		}
	}

	/// <summary>
	/// Only one callback is kept; a second call replaces the first before it fires.
	/// </summary>
	public static void SetCameraStoppedCallback(Action<object> callback, object data) {
		CameraStopped = callback;
		CameraStoppedData = data;
	}
	
	public static bool HasCameraCallback() {
		return CameraStopped != null;
	}

	public void SetZoom() {
		touched2Zoom = MAX_ZOOM;
		camera.orthographicSize = touched2Zoom;
	}

	public void SetZoomValue(float zoomValue) {
		touched2Zoom = zoomValue;
		camera.orthographicSize = zoomValue;
	}

	public void OffsetBy(Vector2 offset) {
		touchOffset = myTransform.position - lastTouchPosition + screenToWorld(offset);
	}

	public static void ForbidUserZoom() {
		userZoomAllowed = false;
	}

	public static void AllowUserZoom() {
		userZoomAllowed = true;
	}
	
	void Update() {
		if (anim.HasAnimations()) {
			float zoom = anim.DoStep("zoom");
			camera.orthographicSize = zoom;
		}
		// Half the visible width and height in world units, used to push the camera back so the
		// view edges stay inside Target's bounds. A clamp during a scripted move ends that move
		// and fires its callback.
		float w = camera.aspect * camera.orthographicSize;
		float h = camera.orthographicSize;
		bool delChanged = false;
		if (myTransform.position.x < Target.renderer.bounds.min.x + w) {
			delChanged = true;
			myTransform.position = new Vector3(Target.renderer.bounds.min.x + w, myTransform.position.y, myTransform.position.z);
		}
		if (myTransform.position.x > Target.renderer.bounds.max.x - w) {
			delChanged = true;
			myTransform.position = new Vector3(Target.renderer.bounds.max.x - w, myTransform.position.y, myTransform.position.z);
		}
		if (myTransform.position.z < Target.renderer.bounds.min.z + h) {
			delChanged = true;
			myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, Target.renderer.bounds.min.z + h);
		}
		if (myTransform.position.z > Target.renderer.bounds.max.z - h) {
			delChanged = true;
			myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, Target.renderer.bounds.max.z - h);
		}
		if (delChanged && isCameraMoving) {
			isCameraMoving = false;
			if (CameraStopped != null) {
				CameraStopped(CameraStoppedData);
				CameraStopped = null;
				CameraStoppedData = null;
			}
		}
		// Disabled or blocked input also cancels a touch in progress and clears the drag state,
		// while locking only ignores new input. The bounds clamp above still applies in both
		// cases.
		if (!isActive || MouseHandler.blocked) {
			if (isTouched || isTouched2) {
				isTouched = false;
				isTouched2 = false;
				CameraState.Instance.setDragged(false);
			}
			return;
		}
		if (isLocked) {
			return;
		}
		if (Core.isMobile) {
			if (Input.touchCount == 1) {
				Touch currentTouch = Input.GetTouch(0);
				if (currentTouch.phase == TouchPhase.Began) {
					touchBegan(currentTouch.position);
					isTouched = true;
					lastTouchPosition = screenToWorld(currentTouch.position);
					lastTouchTime = Time.time;
				} else if(isTouched) {
					if(currentTouch.phase == TouchPhase.Moved) {
						touchMoved(currentTouch.position);
						lastTouchPosition = screenToWorld(currentTouch.position);
						lastTouchTime = Time.time;
					} else if(currentTouch.phase == TouchPhase.Ended || currentTouch.phase == TouchPhase.Canceled) {
						touchEnded(currentTouch.position);
						isTouched = false;
						CameraState.Instance.setDragged(false);
					}
				}
			}
			// A second finger cancels the one-finger drag. A pinch starts only when neither finger
			// is lifting, and it records the finger distance (floored at 10 pixels) and the
			// current size.
			if (Input.touchCount == 2 && userZoomAllowed) {
				isTouched = false;
				Touch currentTouch0 = Input.GetTouch(0);
				Touch currentTouch1 = Input.GetTouch(1);
				if (!isTouched2) {
					if (currentTouch0.phase == TouchPhase.Began || currentTouch1.phase == TouchPhase.Began) {
						if ((currentTouch0.phase == TouchPhase.Ended || currentTouch0.phase == TouchPhase.Canceled || currentTouch1.phase == TouchPhase.Ended || currentTouch1.phase == TouchPhase.Canceled) == false) {
							isTouched2 = true;
							CameraState.Instance.setDragged(true);
							touched2Distance = Vector3.Distance(currentTouch0.position, currentTouch1.position);
							if (touched2Distance < 10)
								touched2Distance = 10;
							touched2Zoom = camera.orthographicSize;
						}
					}
				} else {
					if(currentTouch0.phase == TouchPhase.Ended || currentTouch0.phase == TouchPhase.Canceled || currentTouch1.phase == TouchPhase.Ended || currentTouch1.phase == TouchPhase.Canceled) {
						isTouched2 = false;
						CameraState.Instance.setDragged(false);
					} else if (currentTouch0.phase == TouchPhase.Stationary && currentTouch1.phase == TouchPhase.Stationary) {
						//do nothing
					} else {
						float touchDistance = Vector3.Distance(currentTouch0.position, currentTouch1.position);
						if (touchDistance < 10)
							touchDistance = 10;
						// Size scales with the square root of the distance ratio. Fingers starting
						// 200 pixels apart at size 5 and spreading to 400 give 5 * 0.707 = 3.54,
						// which is then clamped between MAX_ZOOM and MIN_ZOOM.
						float zoom = Mathf.Pow(touched2Distance / touchDistance, 0.5f) * touched2Zoom;
						if (zoom > MIN_ZOOM)
							zoom = MIN_ZOOM;
						if (zoom < MAX_ZOOM)
							zoom = MAX_ZOOM;
						// Below the midpoint between the limits, the zoom button gets texture 2
						// and isZoomedMin is true; at or above it, texture 1 and false.
						float mid = (MIN_ZOOM - MAX_ZOOM) * 0.5f + MAX_ZOOM;
						if (zoom < mid) {
							zoomBtn.SendMessage("ToggleZoomTexture", 2);
							isZoomedMin = true;
						} else if (zoom >= mid) {
							zoomBtn.SendMessage("ToggleZoomTexture", 1);
							isZoomedMin = false;
						}
						camera.orthographicSize = zoom;
					}
				}
			} else if (isTouched2){
				isTouched2 = false;
				CameraState.Instance.setDragged(false);
			}
		} else {
			if(Input.GetMouseButton(0)) {
				if(Input.GetMouseButtonDown(0)) {
					touchBegan(Input.mousePosition);
					isTouched = true;
					lastTouchPosition = screenToWorld(Input.mousePosition);
					lastTouchTime = Time.time;
				} else if(isTouched && screenToWorld(Input.mousePosition) != lastTouchPosition) {
					touchMoved(Input.mousePosition);
					lastTouchPosition = screenToWorld(Input.mousePosition);
					lastTouchTime = Time.time;
				}
			} else if(isTouched) {
					touchEnded(Input.mousePosition);
					isTouched = false;
					CameraState.Instance.setDragged(false);
			}

			// Plus zooms in and minus zooms out by 0.5 size units per second, within the same
			// limits as pinching.
			if (Input.GetKey(KeyCode.Equals)) {// +
				float zoom = camera.orthographicSize - Time.deltaTime * 0.5f;
				if (zoom > MIN_ZOOM)
					zoom = MIN_ZOOM;
				if (zoom < MAX_ZOOM)
					zoom = MAX_ZOOM;
				camera.orthographicSize = zoom;
			} else if (Input.GetKey(KeyCode.Minus)) {// -
				float zoom = camera.orthographicSize + Time.deltaTime * 0.5f;
				if (zoom > MIN_ZOOM)
					zoom = MIN_ZOOM;
				if (zoom < MAX_ZOOM)
					zoom = MAX_ZOOM;
				camera.orthographicSize = zoom;
			}
		}
	}

}
