/*
 * Moves a sprite-sheet train along an ordered list of rail points on a cubic Hermite curve and
 * picks the sheet frame that faces its heading. move advances the distance and steps to the next
 * pair of rail indices when a segment is used up. At either end it reverses through the firstPoint
 * and secondPoint hooks. animTrain evaluates the curve's derivative to choose one of 24 headings;
 * it recomputes look and _length for the pair it is given, but reads passedWayBetweenPoints as
 * move left it.
 */
using System;
using System.Collections;
using UnityEngine;


public class TrainBase : MouseHandler {
	public const float trainZOrder = 0.3f;
	public int colCount = 5;
	public int rowCount = 5;
	
	public ArrayList rails;
	protected int i1;
	protected int i2;
	protected Vector2 look;
    protected float passedWay;
    protected float passedWayBetweenPoints;
	public bool directionOfMotion = true;
	protected TrainBase front;
	protected float _length;
	
	protected int index = -1;
	public void animTrain (int i1, int i2) {
        if (rails == null)
            return;
        if (i1 < 0 || i1 >= rails.Count || i2 < 0 || i2 >= rails.Count)
            return;
        look.x = ((Rail)rails[i2]).pos.x - ((Rail)rails[i1]).pos.x;
		look.y = ((Rail)rails[i2]).pos.z - ((Rail)rails[i1]).pos.z;
		_length = look.magnitude;
		// Segments longer than one unit are stretched by 1.4 in path length, so a diagonal of
		// about 1.41 takes about 1.98 of travel; move applies the same rule.
		if (_length > 1)
			_length *= 1.4f;
		int or1 = ((Rail)rails[i1]).GetTrainOrientation(look);
		int or2 = ((Rail)rails[i2]).GetTrainOrientation(look);
		float x1 = ((Rail)rails[i1]).pos.x;
        float y1 = ((Rail)rails[i1]).pos.z;
        float x2 = ((Rail)rails[i2]).pos.x;
        float y2 = ((Rail)rails[i2]).pos.z;
        float C = 0.53f;
        float B = -0.35f;
		if(or1  == or2)
		{
			if (or1 == 2 || or1 == 14 || or1 == 22 || or1 == 10)
				B *= 0.66f;
		}
		float dx1 = C * Rail.OrientationCos(or1);
		float dy1 = B * Rail.OrientationSin(or1);
		float dx2 = C * Rail.OrientationCos(or2);
		float dy2 = B * Rail.OrientationSin(or2);
		float t1 = passedWayBetweenPoints / _length;
		float t2 = t1 * t1;
		// These are the derivatives of the Hermite basis used in move, so newx and newy give the
		// curve's tangent rather than its position.
		float _h2 = 6 * t2 - 6 * t1;
		float _h3 = - _h2;
		float _h4 = 3 * t2 - 4 * t1 + 1;
		float _h5 = 3 * t2 - 2 * t1;
		float newx = _h2 * x1 + _h4 * dx1 + _h3 * x2 + _h5 * dx2;
		float newy = _h2 * y1 + _h4 * dy1 + _h3 * y2 + _h5 * dy2;
		// Dividing by C and B undoes the tangent scaling before taking the angle, which is then
		// rounded to the nearest of 24 sectors of 15 degrees; phi of pi/2 gives index 6.
		float phi = Mathf.Atan2(newy / B, newx / C);
		if (phi < 0) phi += 2.0f * Mathf.PI;
		float indexToTrue = phi / (2.0f * Mathf.PI / 24.0f);
		index = (int)(indexToTrue + 0.5f) % 24;
		
		Vector2 size = new Vector2(
			1.0f/(float)colCount,
			1.0f/(float)rowCount
		);
	    // Frames run left to right with rows from the top: in the default 5 by 5 sheet, index 6 is
	    // column 1 and row 5-(1+1)=3, giving offset (0.2, 0.6) and scale (0.2, 0.2).
	    int column = index % colCount;
	    int row = rowCount - (1 + (int)(index / colCount));
	    Vector2 offset = new Vector2(
			column * size.x,
			row * size.y
		);
        renderer.material.SetTextureOffset("_MainTex", offset);
        renderer.material.SetTextureScale("_MainTex", size);
	}
	/// <summary>
	/// Returns true only when an end of the rail list is reached, after zeroing both distances and
	/// flipping direction; otherwise it places the train on the current segment and returns false.
	/// </summary>
	protected bool move(float dl) {
		passedWayBetweenPoints += dl;
        passedWay += dl;
        while (passedWayBetweenPoints > _length) {
            passedWayBetweenPoints -= _length;
            if (directionOfMotion)
                i1++;
            else
                i1--;
            SetPosition(((Rail)rails[i1]).pos);
            if (directionOfMotion)
                i2 = i1 + 1;
            else
                i2 = i1 - 1;
            if (i2 >= rails.Count && directionOfMotion) {
                /// SECND POINT
                passedWay = 0f;
				passedWayBetweenPoints = 0;
                secondPoint();
				directionOfMotion = false;
				return true;	
			}
			if (i2 < 0 && !directionOfMotion) {
                /// FIRST POINT
                passedWay = 0f;
                passedWayBetweenPoints = 0;
                firstPoint();
				directionOfMotion = true;
				return true;
			}
			look.x = ((Rail)rails[i2]).pos.x - ((Rail)rails[i1]).pos.x;
			look.y = ((Rail)rails[i2]).pos.z - ((Rail)rails[i1]).pos.z;
			_length = look.magnitude;
			if (_length > 1)
				_length *= 1.4f;
		}
		int or1 = ((Rail)rails[i1]).GetTrainOrientation(look);
		int or2 = ((Rail)rails[i2]).GetTrainOrientation(look);
		float x1 = ((Rail)rails[i1]).pos.x;
		float y1 = ((Rail)rails[i1]).pos.z;
		float x2 = ((Rail)rails[i2]).pos.x;
		float y2 = ((Rail)rails[i2]).pos.z;
		float C = 0.53f;
		float B = -0.33f;	
		if(or1  == or2)
		{
			if (or1 == 2 || or1 == 14 || or1 == 22 || or1 == 10)
				B *= 0.66f;
		}
		float dx1 = C * Rail.OrientationCos(or1);
		float dy1 = B * Rail.OrientationSin(or1);
		float dx2 = C * Rail.OrientationCos(or2);
		float dy2 = B * Rail.OrientationSin(or2);
		float t1 = passedWayBetweenPoints / _length;
		float t2 = t1 * t1;
		float t3 = t2 * t1;
		// Cubic Hermite basis at t, the distance along the segment over its length, blending the
		// two rail points with tangents from their orientations.
		float _h1 = 2 * t3 - 3 * t2 + 1;
		float _h2 = -2 * t3 + 3 * t2;
		float _h3 = t3 - 2 * t2 + t1;
		float _h4 = t3 - t2;
		float newx = _h1 * x1 + _h3 * dx1 + _h2 * x2 + _h4 * dx2;
		// Rails keep the ground plane in x and z, so their z feeds the curve's second coordinate,
		// and the height comes from the start rail's y.
		float newz = ((Rail)rails[i1]).pos.y;
		float newy = _h1 * y1 + _h3 * dy1 + _h2 * y2 + _h4 * dy2;
		SetPosition(new Vector3(newx, newz, newy));	
		return false;
	}
	public Vector3 GetPosition() {
		return new Vector3(
			myTransform.position.x,
			myTransform.position.y,
			myTransform.position.z
		);
	}
	public void SetPosition(Vector3 pos) {
		pos.y += trainZOrder;
		pos.z -= 0.1f;
        // With a front train, the height is replaced: it is 0.01 above the front train when this z
        // is larger, otherwise 0.01 below.
        if (front != null) {
            if (pos.z > front.GetPosition().z)
                pos.y = front.GetPosition().y + 0.01f;
            else
                pos.y = front.GetPosition().y - 0.01f;
        }
		pos.x -= this.myTransform.position.x;
		pos.y -= this.myTransform.position.y;
		pos.z -= this.myTransform.position.z;
		this.myTransform.Translate(pos.x, -pos.z, pos.y);
	}
    /// <summary>
    /// Hooks run by move on reaching the first or last rail, just before the direction flips.
    /// </summary>
    protected virtual void firstPoint() {
    }
    protected virtual void secondPoint() {
    }
	void Awake()
	{
		if(_myTransform == null)
		{
			_myTransform = transform;
		}
	}
}
