/*
 * Turns a click on this icon into an "onStateIconClicked" message sent to its parents.
 */
using UnityEngine;

public class RefuelTrainActivator : MouseHandler {
	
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
	/// The handler only records the click; if this is still the clicked object here, the record is
	/// cleared and the message is sent.
	/// </summary>
	public void LateUpdate(){
		if(GetClickedObject() == this){
			ResetClickedObject();
			SendMessageUpwards("onStateIconClicked");
			
		}
	}
	
	private void Update(){
		UpdatePosition();
		OnUpdate();
	}
}
