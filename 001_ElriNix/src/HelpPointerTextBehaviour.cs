/*
 * Keeps a GUIText's vertical pixel offset following the menu panel: Run takes the current y as the
 * base, and each Update sets y to the base plus the panel offset until Pause.
 */
using UnityEngine;

public class HelpPointerTextBehaviour : MonoBehaviour {
	private float initVal;
	private bool isAnimated = false;
	private LinearAnimation anim = new LinearAnimation();
	
	private void Activate(){
		this.initVal = guiText.pixelOffset.y;
		isAnimated = true;
	}
	public void Run(){
		this.anim.Deactivate(this.name);
		this.Activate();
	}
	public void Pause(){
		this.isAnimated = false;
	}
	
	void Update () {	
		if(this.isAnimated){
			float _new = MenuPanel.GetMenuPanelOffset() + this.initVal;
			Vector2 _r = new Vector2(guiText.pixelOffset.x, _new);
			guiText.pixelOffset = _r;
		}
	}
}
