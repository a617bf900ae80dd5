/*
 * Provides a bilinear texture resize and a coroutine that downloads an image and scales it to
 * 65x65. resizeTexture works on a copy made with Instantiate, which it destroys at the end. It
 * returns a new texture of the requested size.
 */
using System.Collections;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class Utilities : MonoBehaviour
{
    private IEnumerator GetTextureFromURL(string url,int index)
    {
        WWW www = new WWW (url);
        yield return www; 
        Texture2D m_texture = resizeTexture(www.texture, 65, 65);
    }
    /// <summary>
    /// For each target pixel (i, j) it maps back into the source with the size ratio and blends the
    /// four surrounding source pixels. The blend is weighted by the fractional offsets u and v. For
    /// a 100-wide source scaled to 65, the ratio is ≈1.538. Target column 1 maps to 1.538, so x =
    /// 1, x1 = 2, and u ≈ 0.538.
    /// </summary>
    Texture2D resizeTexture (Texture2D tex, int width, int height)
    {
        Texture2D texR = new Texture2D (width, height);
        Texture2D tTemp = (Texture2D)Instantiate (tex, Vector3.zero, Quaternion.identity);
        float bl;
        float br;
        float red;
        float green;
        float blue;
        Color c1 = new Color ();
        Color c2 = new Color ();
        Color c3 = new Color ();
        Color c4 = new Color ();

        int w = tTemp.width;
        int h = tTemp.height;
        float u, v;

        float _incX = ((float)w) / ((float)width);
        float _incY = ((float)h) / ((float)height);
        for (int i = 0; i < width; i++) {
            for (int j = 0; j < height; j++) {
                int x = (int)Mathf.Floor (i * _incX);
                int y = (int)Mathf.Floor (j * _incY);
                int x1 = x + 1;
                // On the last source column or row the neighbour is clamped to the same pixel, so
                // edge samples never read outside the source.
                if (x1 >= w) x1 = x;
                int y1 = y + 1;
                if (y1 >= h) y1 = y;
                u = i * _incX - x;
                v = j * _incY - y;
                float u_opposite = 1 - u;
                float v_opposite = 1 - v;

                c4 = tTemp.GetPixel (x, y);
                c1 = tTemp.GetPixel (x1, y);
                c3 = tTemp.GetPixel (x, y1);
                c2 = tTemp.GetPixel (x1, y1);

                // Each channel is blended horizontally along row y, then along row y1, then
                // vertically between the two. Alpha is not blended; the Color constructor with
                // three values sets it to 1.
                bl = u_opposite * c4.b + u * c1.b;
                br = u_opposite * c3.b + u * c2.b;
                blue = v_opposite * bl + v * br;

                bl = u_opposite * c4.g + u * c1.g;
                br = u_opposite * c3.g + u * c2.g;
                green = v_opposite * bl + v * br;

                bl = u_opposite * c4.r + u * c1.r;
                br = u_opposite * c3.r + u * c2.r;
                red = v_opposite * bl + v * br;

                texR.SetPixel (i, j, new Color (red, green, blue));
            }
        }
        // Apply uploads the SetPixel changes. Without it the new pixels would not reach the GPU.
        texR.Apply ();
        Destroy (tTemp);
        return texR;
    }
}
