/*
 * Rescales a GUITexture's pixel inset so that it covers a screen of any size, relative to a
 * 1024x576 reference layout. Awake stores the unscaled inset once, then multiplies it by the
 * larger of the width and height ratios raised to scalePower. It also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScaleGUIScreen : MonoBehaviour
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
        if (guiTexture != null)
        {
            if (needUpdateOriginalPixelInset)
                originalPixelInset = new Rect(-512f, -288f, 1024f, 576f);
            // The first store of the default rectangle is immediately replaced by the texture's
            // own inset; the flag is then cleared so later Awakes scale the stored original rather
            // than an already scaled inset.
            if (needUpdateOriginalPixelInset)
            {
                originalPixelInset = new Rect(guiTexture.pixelInset.x, guiTexture.pixelInset.y, guiTexture.pixelInset.width, guiTexture.pixelInset.height);
                needUpdateOriginalPixelInset = false;
            }

            float xScale = Mathf.Pow(Screen.width / 1024f, scalePower);
            float yScale = Mathf.Pow(Screen.height / 576f, scalePower);

            // Taking the larger ratio makes the texture cover the screen: at 1280x1024, x gives
            // 1.25 and y gives about 1.78, so 1.78 is used.
            float max = xScale;
            if (yScale > xScale)
                max = yScale;
            guiTexture.pixelInset = new Rect(originalPixelInset.x * max, originalPixelInset.y * max, originalPixelInset.width * max, originalPixelInset.height * max);



        }
    }
}
