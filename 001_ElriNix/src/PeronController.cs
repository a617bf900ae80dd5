/*
 * Lets other code hide or show one quad of this object's mesh at a time by changing the alpha of
 * that quad's four vertex colours.
 */
using UnityEngine;



public class PeronController : MonoBehaviour {
	
	
	public static PeronController instance;
	
	private static Mesh peronMesh;
	
	public void Awake() {
		instance = this;
		peronMesh = GetComponent<MeshFilter>().mesh;
	}

	
	
	/// <summary>
	/// Copies the mesh's current vertex colours, then sets the four colours of quad startIndex to
	/// white with alpha 1 or 0; startIndex 2 sets vertices 8 to 11. Awake must run first so
	/// peronMesh is set.
	/// </summary>
	public static void setVisiblePart(int startIndex, bool isVisible) {
		Color[] colors = new Color[peronMesh.vertices.Length];
		for(int i = 0; i < peronMesh.vertices.Length; i++) {
			colors[i] = peronMesh.colors[i];
		}
		
		
		colors[startIndex * 4] = new Color(1f, 1f, 1f, (isVisible) ? 1 : 0);
		colors[startIndex * 4 + 1] = new Color(1f, 1f, 1f, (isVisible) ? 1 : 0);
		colors[startIndex * 4 + 2] = new Color(1f, 1f, 1f, (isVisible) ? 1 : 0);
		colors[startIndex * 4 + 3] = new Color(1f, 1f, 1f, (isVisible) ? 1 : 0);
		
		peronMesh.colors = colors;
	}
}
