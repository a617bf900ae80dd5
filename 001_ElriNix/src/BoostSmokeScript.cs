/*
 * Animates one puff of boost smoke. setMaterial picks one of three cached materials by index,
 * forces the puff to full opacity and shrinks it to 30% of its size with zero depth. Only after
 * that does Update start to move the puff along negative z, grow it and fade its alpha. Once alpha
 * falls to 0.05 or less, the object is handed to Train.releaseSmoke.
 */
using UnityEngine;

public class BoostSmokeScript : MonoBehaviour
{
    /// <summary>
    /// Units per second along negative z, since Update multiplies it by Time.deltaTime; at 60 fps
    /// the puff moves about 0.0017 per frame.
    /// </summary>
    float flySpeed = 0.1f;
    /// <summary>
    /// Alpha lost per second; from alpha 1 the puff reaches the 0.05 threshold after about (1 -
    /// 0.05) / 0.7 ≈ 1.36 seconds.
    /// </summary>
    float fadeSpeed = 0.7f;
    /// <summary>
    /// Added to both x and y scale per second while the puff is animating.
    /// </summary>
    float increaseSpeed = 0.2f;
    /// <summary>
    /// Static, so each material is loaded once through Resources.Load and then shared by every
    /// puff.
    /// </summary>
    private static Material boostExp;
    private static Material boostMon;
    private static Material boostExpMon;
    /// <summary>
    /// Gate for Update: it stays false until setMaterial receives 0, 1 or 2, so a puff never moves
    /// or fades before that.
    /// </summary>
    private bool getMaterial;

    public void setMaterial(int s)
    {
        // Each load runs only while its static field is still null.
        if (boostExp == null)
        {
            boostExp = (Material)Resources.Load("GUI/buttons/Materials/boostSmokeExp");
        }
        if (boostMon == null)
        {
            boostMon = (Material)Resources.Load("GUI/buttons/Materials/boostSmokeMon");
        }
        if (boostExpMon == null)
        {
            boostExpMon = (Material)Resources.Load("GUI/buttons/Materials/boostSmokeExpMon");
        }

        // Any other index leaves the material as it is and getMaterial false, so the puff stays
        // still and never releases itself.
        switch (s)
        {
            case 0:
                // Reading renderer.material gives this renderer its own material instance, so the
                // sharedMaterial writes that follow change that instance.
                transform.renderer.material.CopyPropertiesFromMaterial(boostExp);
                transform.renderer.sharedMaterial.shader = boostExp.shader;
                getMaterial = true;
                break;
            case 1:
                transform.renderer.material.CopyPropertiesFromMaterial(boostMon);
                transform.renderer.sharedMaterial.shader = boostMon.shader;
                getMaterial = true;
                break;
            case 2:
                transform.renderer.material.CopyPropertiesFromMaterial(boostExpMon);
                transform.renderer.sharedMaterial.shader = boostExpMon.shader;
                getMaterial = true;
                break;
        }

        Color color = renderer.sharedMaterial.color;
        // Resets alpha to 1 if the material came with a faded colour, so the fade always starts
        // from full opacity.
        if (renderer.sharedMaterial.color.a < 1)
        {
            renderer.sharedMaterial.color = new Color(color.r, color.g, color.b, 1);
        }

        // Each call multiplies the current scale by 0.3, and the z scale is forced to 0 here and
        // on every Update.
        transform.localScale = new Vector3(transform.localScale.x * 0.3f,
                                           transform.localScale.y * 0.3f,
                                           0.0f);

    }

    public void stand()
    {
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (getMaterial)
        {
            transform.position += new Vector3(0, 0, -flySpeed * Time.deltaTime);
            transform.localScale = new Vector3(transform.localScale.x + increaseSpeed * Time.deltaTime,
                                               transform.localScale.y + increaseSpeed * Time.deltaTime,
                                               0.0f);

            Color color = renderer.sharedMaterial.color;
            renderer.sharedMaterial.color = new Color(color.r, color.g, color.b, color.a - fadeSpeed * Time.deltaTime);
            // Checked right after this frame's fade, so the puff is released on the first frame
            // its alpha is at or below 0.05.
            if (renderer.sharedMaterial.color.a <= 0.050)
            {
                Train.releaseSmoke(transform.gameObject);
            }

        }

    }
}
