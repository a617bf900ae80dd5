/*
 * Steps each material through the grid frames of its texture atlas, one frame each time its
 * changeInterval passes. mat and changeInterval are parallel arrays, and Awake sizes the timing
 * arrays to mat.
 */
using UnityEngine;

public class SmokeAnim : MonoBehaviour
{
    public Material[] mat;
    public float[] changeInterval;
    int[] index;
    float[] prevPointTime;
    Vector2[] size;

    void Awake()
    {
        prevPointTime = new float[mat.Length];
        index = new int[mat.Length];
        size = new Vector2[mat.Length];
    }

    void Update()
    {
        for (int i = 0; i < mat.Length; ++i)
        {
            if (Time.time - prevPointTime[i] >= changeInterval[i] && mat[i] != null)
            {
                size[i] = mat[i].GetTextureScale("_MainTex");
                // The grid size comes from the texture scale, rounded by adding 0.5. A scale of
                // 0.25 by 0.5 gives 4 columns and 2 rows.
                int columns = (int)((1f / size[i].x) + 0.5f);
                int rows = (int)((1f / size[i].y) + 0.5f);
                prevPointTime[i] = Time.time;
                index[i]++;

                if (index[i] >= columns * rows)
                    index[i] = 0;

                // split into horizontal and vertical index
                var uIndex = index[i] % columns;
                var vIndex = index[i] / columns;

                if (index[i] == columns*rows)
                    vIndex = rows - 1;

                // build offset
                // v coordinate is the bottom of the image in opengl so we need to invert.
                Vector2 offset = mat[i].GetTextureOffset("_MainTex");
                offset.x = uIndex * size[i].x;
                // Rows are counted from the top. Frame 5 with 4 columns gives u 1 and v 1, so y =
                // 1 − 2 × 0.5 = 0.
                offset.y = 1.0f - (vIndex + 1) * size[i].y;

                mat[i].SetTextureOffset("_MainTex", offset);
            }
        }
    }
}
