/*
 * Scales GUI elements by screen width against a 1024-pixel reference. For a GUITexture, the pixel
 * inset is captured once, scaled by (width/1024)^scalePower, and an UpdatePosition message is sent
 * to parents while playing. Otherwise a GUIText's pixel offset is scaled, with extra vertical
 * stretch on narrow screens. UpdatePixelInset recaptures the current inset and reapplies the
 * scale.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScaleGUITexture : MonoBehaviour
{
    int scaledWidth;
    int scaledHeight;

    public Rect originalPixelInset;
    public Vector2 originalTextPixelOffset;

    public bool needUpdateOriginalPixelInset = true;
    public bool needUpdateOriginalTextInfo = true;
    public float scalePower = 1;

    [ExecuteInEditMode]
    public void Awake()
    {
        float scaleMultipler = 1f;
        if (guiTexture != null)
        {
            // The unscaled inset is captured only once, so repeated Awakes in edit mode scale from
            // the original instead of compounding.
            if (needUpdateOriginalPixelInset)
            {
                originalPixelInset = new Rect(guiTexture.pixelInset.x, guiTexture.pixelInset.y, guiTexture.pixelInset.width, guiTexture.pixelInset.height);
                needUpdateOriginalPixelInset = false;
            }

            float newScale = Mathf.Pow(scaleMultipler * Screen.width / 1024f, scalePower);
            guiTexture.pixelInset = new Rect(originalPixelInset.x * newScale, originalPixelInset.y * newScale, originalPixelInset.width * newScale, originalPixelInset.height * newScale);
           
            if (Application.isPlaying)
                gameObject.SendMessageUpwards("UpdatePosition", SendMessageOptions.DontRequireReceiver);

        }
        else if (GetComponent("GUIText") != null)
        {
            GUIText text = (GUIText)GetComponent("GUIText");
            if (needUpdateOriginalTextInfo)
            {
                originalTextPixelOffset = new Vector2(text.pixelOffset.x, text.pixelOffset.y);
                needUpdateOriginalTextInfo = false;
            }
            // The vertical factor grows as the screen narrows: width 512 gives a scale of 0.5 and
            // a coefficient of 1.45, so y is multiplied by 0.725. Lerp clamps, so widths of 1024
            // and above leave the coefficient at 1.
            float newScale = Screen.width / 1024f;

            float YScaleCoef = Mathf.Lerp(1f, 1.9f, 1f - newScale);
            text.pixelOffset = new Vector2(originalTextPixelOffset.x * newScale,
                                           originalTextPixelOffset.y * YScaleCoef * newScale);
        }
    }



    /// <summary>
    /// Treats the current inset as the new unscaled original, so it must be called after the inset
    /// has been set to its unscaled value; calling it on an already scaled inset scales it again.
    /// </summary>
    public void UpdatePixelInset()
    {
        originalPixelInset = new Rect(guiTexture.pixelInset.x, guiTexture.pixelInset.y, guiTexture.pixelInset.width, guiTexture.pixelInset.height);
        needUpdateOriginalPixelInset = false;

        float newScale = Mathf.Pow(Screen.width / 1024f, scalePower);
        guiTexture.pixelInset = new Rect(originalPixelInset.x * newScale, originalPixelInset.y * newScale, originalPixelInset.width * newScale, originalPixelInset.height * newScale);

        if (Application.isPlaying)
            gameObject.SendMessageUpwards("UpdatePosition", SendMessageOptions.DontRequireReceiver);

    }


}
