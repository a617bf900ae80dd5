using System.Collections;

/// <summary>
/// Animates float values by name, advancing each by step units per second of frame time.
/// </summary>
public class LinearAnimation
{

	/// <summary>
	/// These fields are scratch values reloaded from each key's table whenever that key is stepped.
	/// </summary>
	private float val;
	private float start;
	private float end;
	private float step;
	private bool isRepeat;
	private bool isCycle;
	private bool isRead;
	public Hashtable animObjects = new Hashtable();
	
	/// <summary>
	/// Has object animations?
	/// </summary>
	public bool HasAnimations()
	{
		return animObjects.Count > 0;
	}
	
	/// <summary>
	/// Adds an animation object.
	/// </summary>
	public void AddAnimObject(string nameOfObject, Hashtable animObj)
	{
		animObjects.Add(nameOfObject, animObj);
	}
	
	/// <summary>
	/// Animate a parameter.
	/// </summary>
	public void Animate(string paramName, float refValue, float start, float end, float step)
	{
		Animate(paramName, refValue, start, end, step, false, false);
	}
	
	/// <summary>
	/// Animate a parameter. Repeats or cycle are optional to set.
	/// </summary>
	public void Animate(string paramName, float refValue, float start, float end, float step, bool repeat, bool cycle)
	{
		Hashtable temp = new Hashtable();
		temp.Add("refValue", refValue);
		temp.Add("start", start);
		temp.Add("end", end);
		temp.Add("step", step);
		temp.Add("isRepeat", repeat);
		temp.Add("isCycle", cycle);
		
		// Re-animating an existing name replaces its settings instead of throwing on a duplicate
		// key.
		if (animObjects.Contains(paramName))
			animObjects[paramName] = temp;
		else
			AddAnimObject(paramName, temp);
		
	}
	
	/// <summary>
	/// Deactivate an animation.
	/// </summary>
	public void Deactivate(string key)
	{
		animObjects.Remove(key);
		isRead = false;
	}
	
	/// <summary>
	/// Do animation step.
	/// </summary>
	public float DoStep(string key)
	{
		if (!animObjects.Contains(key))
			return 0f;

		Hashtable temp = (Hashtable)animObjects[key];
		
		val = (float)temp["refValue"];
		
		// After a cycle swap the key's table holds the reversed bounds, so each key keeps its own
		// direction.
		if (!isRead)
		{
			start = (float)temp["start"];
			end = (float)temp["end"];
			step = (float)temp["step"];
		}

		isRepeat = (bool)temp["isRepeat"];
		isCycle = (bool)temp["isCycle"];
		
		// Cycle wins over repeat when both are set.
		if (isCycle)
			isRepeat = false;
		
		
		// Direction comes from the bounds: from 0 to 10 at step 5, val rises by 5 per second.
		if (end >= start)
		{
			val += step * UnityEngine.Time.deltaTime;
			if (val >= end)
			{
				val = end;
				
				if (!isRepeat && !isCycle)
				{
					// A one-shot animation removes itself but still returns the end value this
					// frame.
					animObjects.Remove(key);
					isRead = false;
				}
				else if (isCycle)
				{
					float tempVal;
					tempVal = end;
					end = start;
					start = tempVal;
					temp["start"] = start;
					temp["end"] = end;
				}
				else
				{
					// Repeat jumps back to start, so end is never returned on that frame.
					val = start;
				}
				
			}
		}
		else
		{
			val -= step * UnityEngine.Time.deltaTime;
			if (val <= end)
			{
				val = end;
				if (!isRepeat && !isCycle)
				{
					animObjects.Remove(key);
					isRead = false;
				}
				else if (isCycle)
				{
					float tempVal;
					tempVal = end;
					end = start;
					start = tempVal;
					temp["start"] = start;
					temp["end"] = end;
				}
				else
				{
					val = start;
				}
			}
		}
		
		temp["refValue"] = val;
		
		return val;
	}
}
