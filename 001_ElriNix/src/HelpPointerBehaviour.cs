/*
 * Animates a GUITexture pointer along one axis. Run restarts the LinearAnimation keyed by the
 * object's name and takes the current inset coordinate as the base. Each Update then writes the
 * base plus the animation step, plus the menu panel offset when the pointer is on the panel. Pause
 * only stops those writes.
 */
using UnityEngine;

public class HelpPointerBehaviour : MonoBehaviour {
    private float initVal;
    private bool isAnimated = false;
    private LinearAnimation anim = new LinearAnimation();
		
    public bool isOnPanel = true;
    public bool isVertical = true;
	
	
    /// <summary>
    /// isVertical picks pixelInset.y, otherwise x. The base is read fresh on each Run, from
    /// wherever the pointer sits at that moment.
    /// </summary>
    private void Activate() {
        if (isVertical)
            initVal = guiTexture.pixelInset.y;
        else
            initVal = guiTexture.pixelInset.x;
        anim.Animate(name, 0, 0, 8, 32, false, true);		
        isAnimated = true;
    }

    public void Run() {
        anim.Deactivate(name);
        Activate();
    }
    public void Pause() {
        isAnimated = false;
    }
	
    void Update() {
        if (isAnimated) {
            float _new;
            if (isOnPanel)
                _new = MenuPanel.GetMenuPanelOffset() + initVal + anim.DoStep(this.name);
            else
                _new = initVal + anim.DoStep(this.name);
            if (isVertical)
			{
                Rect _r = new Rect(guiTexture.pixelInset.x, _new, guiTexture.pixelInset.width, guiTexture.pixelInset.height);
                guiTexture.pixelInset = _r;
            }
        	else
        	{
                Rect _r = new Rect(_new, guiTexture.pixelInset.y, guiTexture.pixelInset.width, guiTexture.pixelInset.height);
                guiTexture.pixelInset = _r;
            }
      	}
    }
}
