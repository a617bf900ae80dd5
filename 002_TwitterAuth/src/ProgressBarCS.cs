/*
 * Draws a bar as a GUITexture whose width starts at zero and is reset every frame to 258 pixels
 * times the totalProgress fraction.
 */
using UnityEngine;

public class ProgressBarCS : MonoBehaviour {

    public float totalProgress = 0.0f;

    // Use this for initialization
    void Start () {
        Rect r = guiTexture.pixelInset;
        r.width = 0;
        guiTexture.pixelInset = r;
    }

    void Update () {
        Rect r = guiTexture.pixelInset;
        r.width = 258 * totalProgress;
        r.x = -129 + (258 - 258 * totalProgress)/100f;
        guiTexture.pixelInset = r;
    }
}
