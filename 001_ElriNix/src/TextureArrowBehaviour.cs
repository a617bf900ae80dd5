/*
 * Bobs an object along z. Activate records the current z and gives a LinearAnimation, keyed by the
 * object's name, a move from there to 0.1 lower, with 0.1 × 4 = 0.4 as the length argument. Update
 * applies the animation to the position except in manual mode, where other code reads GetStep
 * instead. Pause stops the motion and Run restarts it in automatic mode.
 */
using UnityEngine;

public class TextureArrowBehaviour : MonoBehaviour
{
    private float valAnimInit = 0f;
    private float valAnimFin = 0f;
    
    private LinearAnimation anim = new LinearAnimation();
    
    private bool isAnimated = false;
    private bool isManual = false;
    
    public void Activate(bool _isManual = false)
    {
        isManual = _isManual;
        if (isAnimated)
        {
            anim.Deactivate(name);
        }
        valAnimInit = transform.position.z;
        valAnimFin = valAnimInit - 0.1f;
        anim.Animate(name, transform.position.z, transform.position.z, valAnimFin, (Mathf.Abs(valAnimFin - valAnimInit)) * 4f, false, true);
        isAnimated = true;
    }

    public void Run()
    {
        anim.Deactivate(name);
        Activate(false);
    }
    
    public void Pause()
    {
        isAnimated = false;
    }
    
    public float GetStep()
    {
        return (valAnimInit - anim.DoStep(name));
    }
    
    void Update () 
    {
        if (isAnimated && !isManual)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, anim.DoStep(name));
        }
    }
}
