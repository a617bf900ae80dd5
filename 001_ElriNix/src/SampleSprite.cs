/*
 * Builds a single textured quad for its MeshFilter from textureCoords, whose y axis counts from
 * the top, and assigns it when InitializeMesh is called.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[AddComponentMenu("Sprites/Sample Sprite")]
[RequireComponent(typeof(MeshRenderer))]
public class SampleSprite : MonoBehaviour {
    private MeshFilter meshFilter;
    private MeshRenderer meshRenderer;

    [SerializeField]
    private Vector2 size = Vector2.one;

    [SerializeField]
    private Vector2 zero = Vector2.one / 2.0f;  


    [SerializeField]
    private Rect textureCoords = Rect.MinMaxRect(0f, 0f, 1f, 1f);

    [SerializeField]
    private bool pixelCorrect = true;

    public bool needUpdateSize = true;

    
    private void Awake() {
        meshFilter = GetComponent<MeshFilter>();
        meshRenderer = GetComponent<MeshRenderer>();
    }

    /// <summary>
    /// Makes a unit square centred on the origin, with each UV flipping y as 1 - y. Example:
    /// textureCoords from (0,0) to (0.5,0.25) maps v to 0.75 and 1, the top quarter of the texture.
    /// The two triangles share vertices 0 and 2.
    /// </summary>
    static private Mesh CreateMesh(Rect textureCoords)
    {
      Vector3[] vertices = new Vector3[4] {
                new Vector3(-0.5f, -0.5f, 0), 
                new Vector3(-0.5f, 0.5f, 0), 
                new Vector3(0.5f, 0.5f, 0), 
                new Vector3(0.5f, -0.5f, 0) 
            };

            Vector2[] uv = new Vector2[4] {
                new Vector2(textureCoords.xMin, 1 - textureCoords.yMax),
                new Vector2(textureCoords.xMin, 1 - textureCoords.yMin),
                new Vector2(textureCoords.xMax, 1 - textureCoords.yMin),
                new Vector2(textureCoords.xMax, 1 - textureCoords.yMax)
            };

            int[] triangles = new int[6] { 0, 1, 2, 0, 2, 3 };

            return new Mesh { vertices = vertices, uv = uv, triangles = triangles };
    }

    public void InitializeMesh() {
        // Looks up the components here as well, for calls made before Awake has run.
        if(meshFilter == null) {
            meshFilter = GetComponent<MeshFilter>();
            meshRenderer = GetComponent<MeshRenderer>();
        }

        meshFilter.mesh = CreateMesh(textureCoords);
        meshFilter.mesh.RecalculateNormals();
    }
}
