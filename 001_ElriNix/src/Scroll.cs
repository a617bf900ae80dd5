/*
 * Turns a single drag, by mouse in the editor or by the first touch on a device, into a 2D scroll
 * position that is kept in the x and z of scrollPosition and clamped to the Target range. Update
 * reads input and records where the drag started and where it last moved. TouchEnded adds a fling,
 * and FixedUpdate moves scrollPosition: straight to the finger while touched, otherwise eased
 * toward the finger position plus touchOffset. Nothing runs until SetTarget has set isTargeted,
 * and the static isLocked, isActive and MouseHandler.isDragging each suspend input.
 */
using UnityEngine;

public class Scroll : MonoBehaviour { 
	
	/// <summary>
	/// Time of the last recorded drag movement; TouchEnded divides the release distance by the time
	/// since it.
	/// </summary>
	float lastTouchTime = 0.0f;
	
	/// <summary>
	/// Static, so setting it stops input for every Scroll instance at once.
	/// </summary>
	public static bool isLocked = false;
	bool isTouched = false;
	
	/// <summary>
	/// World-space difference between the scroll target and the finger; FixedUpdate aims at
	/// ScreenToWorld(lastTouchPosition) plus this.
	/// </summary>
	Vector3 touchOffset = Vector2.zero;
	Vector3 lastTouchPosition = Vector3.zero;
	
	Vector3 screenResolution = Vector3.zero;
	
	/// <summary>
	/// Screen area a drag must start in, with y measured from the bottom as Input reports
	/// positions.
	/// </summary>
	Rect ScreenTarget;
	/// <summary>
	/// Allowed scroll range: its x maps to scrollPosition.x and its y to scrollPosition.z.
	/// </summary>
	public Rect Target;
	
	Vector3 scrollPosition; 
	
	public bool isTargeted = false;

    #region public functions
    public void ActivateMove()
    {
        if (!isActive)
        {
            isActive = true;
        }
    }
    /// <summary>
    /// Also returns the scroll to the origin; FixedUpdate then clamps it back into Target.
    /// </summary>
    public void DeactivateMove()
    {
        this.ResetScrollPosition();
        if (isActive)
        {
            isActive = false;
        }
    }

    void LockCamera()
	{
		isLocked = true;
	}
	
	void UnlockCamera()
	{
		isLocked = false;
	}
	
	public void ResetScrollPosition()
	{
		scrollPosition = new Vector3(0f, 0f, 0f);
		// Deriving lastTouchPosition and touchOffset from the new position makes the FixedUpdate
		// target equal scrollPosition, so the view does not ease back toward an old target;
		// SetScrollPosition does the same.
		lastTouchPosition = WorldToScreen(scrollPosition);
		touchOffset = scrollPosition - ScreenToWorld(lastTouchPosition);
	}
	
	public void SetTarget(Rect screenTarget, Rect rect, bool isHorizontal = false, bool isVertical = true)
	{
		// Flips the rect vertically against Screen.height so Contains can be tested against
		// Input.mousePosition and touch positions, whose origin is bottom-left.
		ScreenTarget = new Rect(screenTarget.xMin, Screen.height - screenTarget.yMax, screenTarget.width, screenTarget.height);
		// The range is content size minus viewport size, never negative: content 1000 wide in a
		// 300-wide viewport gives xMin to xMin + 700, and content narrower than the viewport gives
		// width 0.
		Target = new Rect(rect.xMin, rect.yMin, Mathf.Max(rect.width - screenTarget.width, 0f), Mathf.Max(rect.height - screenTarget.height, 0f));
		
		Horizontal = isHorizontal;
		Vertical = isVertical;
		isTargeted = true;
	}
	
	public Vector2 GetRelativePosition()
	{
		Vector2 pos = GetScrollPosition();
		// Divides by the range size without subtracting xMin or yMin, and gives 0 on an axis with
		// no range; width 700 and x 350 give 0.5.
		return new Vector2(Target.width > 0 ? pos.x / Target.width : 0, Target.height > 0 ? pos.y / Target.height : 0);
	}
	
	public Vector2 GetScrollPosition()
	{
		return new Vector2(scrollPosition.x, scrollPosition.z);
	}
	
	public void SetScrollPosition(Vector2 newScrollPos)
	{
		scrollPosition.x = newScrollPos.x;
		scrollPosition.z = newScrollPos.y;
		lastTouchPosition = WorldToScreen(scrollPosition);
		touchOffset = scrollPosition - ScreenToWorld(lastTouchPosition);
	} 
    #endregion

    /// <summary>
    /// Screen x is mirrored into negative world x and screen y goes to world z, so dragging right
    /// lowers scrollPosition.x; WorldToScreen is the exact inverse.
    /// </summary>
    Vector3 ScreenToWorld(Vector2 pos)
	{
		return new Vector3(-pos.x, 0, pos.y);	
	}
	
	Vector2 WorldToScreen(Vector3 pos)
	{
		return new Vector2(-pos.x, pos.z);	
	}
	
	public bool Horizontal = true;
	public bool Vertical = true;
	
	public void TouchBegan(Vector2 pos)
	{
		// Update sets lastTouchPosition to the same pos right after this, so the FixedUpdate
		// target starts exactly at scrollPosition and the view does not jump.
		touchOffset = scrollPosition - ScreenToWorld(pos);
	}
	
	public void TouchEnded(Vector2 pos)
	{
		float dT = Time.time - lastTouchTime;
		// A floor of 0.01 s caps the velocity when release comes right after the last move.
		if (dT < 0.01)
		{
			dT = 0.01f;
		}
		// Displacement since the last recorded move; on the editor path lastTouchPosition already
		// follows every move, so this is often zero and no fling follows.
		Vector3 dx = ScreenToWorld(pos) - ScreenToWorld(lastTouchPosition);
		
		Vector3 V = dx / dT;
		
		if (Horizontal == false)
		{
			V.x = 0;
		}
		
		if (Vertical == false)
		{
			V.z = 0;
		}
		
		// Pushes the target a quarter second of that velocity further: 20 pixels over 0.02 s gives
		// 1000 per second and 250 extra units. Horizontal and Vertical restrict only this fling.
		touchOffset += V * 0.25f;
	}
	
	void FixedUpdate ()
    {
        if (!isTargeted){ return; }

        Vector3 touchPosWorld = ScreenToWorld(lastTouchPosition);
        
        touchPosWorld += touchOffset;
        
        if (!isTouched)
        {
            Vector3 d = touchPosWorld - scrollPosition;
            // Any distance of 1 or more gives t = 1 and so maxSpeed; a smaller distance gives a
            // step under 1, which the check below ignores, so easing in practice runs at maxSpeed
            // until within 1 unit.
            float t = Mathf.Clamp(d.magnitude, 0, 1f);
            
            float curSpeed = Mathf.Lerp(minSpeed, maxSpeed, t);
            
            // Step limit per fixed step: with a 0.02 s fixed step and maxSpeed 1000 it is 20
            // units.
            d = Vector3.ClampMagnitude(d, curSpeed * Time.deltaTime);
            
            if (d.magnitude > 1.0f) // this fixes strange unintended scroll by few pixel
            {
                scrollPosition += d;                
            }            
        }
        else
        {
            scrollPosition = touchPosWorld;
        }
        
        // Clamping changes only scrollPosition and not touchOffset, so a target beyond the range
        // keeps the view pinned at the edge.
        if (scrollPosition.x < Target.xMin)
        {
            scrollPosition.x = Target.xMin;
        }
        
        if (scrollPosition.x > Target.xMax)
        {
            scrollPosition.x = Target.xMax;
        }
        
        if (scrollPosition.z < Target.yMin)
        {
            scrollPosition.z = Target.yMin;
        }
        
        if (scrollPosition.z > Target.yMax)
        {
            scrollPosition.z = Target.yMax;
        }
    }
	
    public void OffsetBy(Vector2 offset)
    {
        touchOffset += ScreenToWorld(offset);
    }

    public bool itsLeftPos()
    {
        // True within 10 units of the edge or past it: xMin 0 and x 5 give -5 > -10. The other
        // three checks work the same way for their edges.
        return (Target.xMin - scrollPosition.x > -10.0f);
    }

    public bool itsRightPos()
    {
        return ((scrollPosition.x - Target.xMax) > -10.0f);
    }

    public bool itsTopPos()
    {
        return (Target.yMin - scrollPosition.z > -10.0f);
    }

    public bool itsBottomPos()
    {
        return (scrollPosition.z - Target.yMax > -10.0f);
    }
	
	float minSpeed = 100f;
	float maxSpeed = 1000f;
    bool isActive = true;
	void Update()
	{		
		if (isTargeted == false) return;
		
		// Clearing isTouched here ends a drag without calling TouchEnded, so no fling is added.
		if ((isLocked == true) || (isActive == false) || (MouseHandler.isDragging == true))
		{
			isTouched = false;
			return;
		}
		
		if (Application.isEditor)
		{
			if (Input.GetMouseButton(0))
			{
				// A drag starts on the first frame the button is held with the cursor inside
				// ScreenTarget, which includes a press that began outside and moved in.
				if ((isTouched == false) && (ScreenTarget.Contains(Input.mousePosition)))
				{
					TouchBegan(Input.mousePosition);
					isTouched = true;
					lastTouchPosition = Input.mousePosition;
					lastTouchTime = Time.time;
				}
				else
				{
					if ((isTouched == true) && (Input.mousePosition != lastTouchPosition))
					{
						lastTouchPosition = Input.mousePosition;
						lastTouchTime = Time.time;
					}
				}
			}
			else
			{
				if (isTouched == true)
				{
					TouchEnded(Input.mousePosition);
					isTouched = false;
				}
			}
		}
		else
		{
			if (Input.touchCount > 0)
			{
				Touch touch = Input.GetTouch(0);
				// Only the first touch is read, and it must begin inside ScreenTarget; a
				// Stationary phase leaves lastTouchTime unchanged, so a pause before release
				// weakens the fling.
				if ((touch.phase == TouchPhase.Began) && (ScreenTarget.Contains(touch.position)))
				{ 
					TouchBegan(touch.position);
					isTouched = true;
					lastTouchPosition = touch.position;
					lastTouchTime = Time.time;
				}
				else 
				if (isTouched == true)
				{
					if (touch.phase == TouchPhase.Moved)
					{
						lastTouchPosition = touch.position;
						lastTouchTime = Time.time;
					}
					else
					if ((touch.phase == TouchPhase.Canceled) || (touch.phase == TouchPhase.Ended))
					{
						TouchEnded(touch.position);
						isTouched = false;
					}
				}
			}
		}
	}
}
