/*
 * Turns a click on this icon into an "onWhip" message sent to its parents.
 */
using UnityEngine;

public class WhipActivator : MouseHandler {
	
	private static bool isMouseOnBeep = false;
	public static bool IsMouseOnBeep(){
		return false;
	}
	
	public override void OnMouseClickedHandler(){
		SetClickedObject(this,15); //menu order = 15
	}
	
	public override void OnMouseExitHandler(){
		isMouseOnBeep = false;
	}
	
	public override void OnMouseEnterHandler(){
		isMouseOnBeep = true;
	}
	
	public override void OnMouseOverHandler(){
		isMouseOnBeep = true;
	}
	
	/// <summary>
	/// Acts only if this is still the object recorded as clicked, and clears that record before
	/// sending.
	/// </summary>
	public void LateUpdate(){
		if(GetClickedObject() == this){
			ResetClickedObject();
			SendMessageUpwards("onWhip");
			
		}
	}
	
	private void Update(){
		UpdatePosition();
		OnUpdate();
	}
}
