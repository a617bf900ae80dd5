/*
 * Fits a splash quad to the screen height while keeping the texture's aspect ratio. It sets the
 * "PreCamera" orthographic size to half the screen height so that one unit equals one pixel. It
 * then tiles and centres the second material's texture over the quad.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScaleSplash : MonoBehaviour
{
	[ExecuteInEditMode]
	public void Start()
	{
		float num = -0.2f;
		GameObject gameObject = GameObject.Find("PreCamera");
		Texture mainTexture = base.renderer.sharedMaterial.mainTexture;
		// Integer arithmetic: a 2048x1024 texture on a 768-pixel-high screen gives a scale of 1536
		// by 768.
		base.transform.localScale = new Vector3((float)(mainTexture.width * Screen.height / mainTexture.height), (float)Screen.height, 1f);
		gameObject.camera.orthographicSize = (float)(Screen.height / 2);
		Texture mainTexture2 = base.renderer.sharedMaterials[1].mainTexture;
		float num2 = (float)Screen.height / (float)Screen.width;
		float num3 = base.transform.localScale.x / base.transform.localScale.y;
		// Tiles 6 times vertically and 6 times the quad's aspect ratio horizontally; the offset
		// shifts by half the overflow beyond the screen width, minus 0.05.
		base.renderer.sharedMaterials[1].SetTextureScale("_MainTex", new Vector2(num3 * 6f, 6f));
		base.renderer.sharedMaterials[1].SetTextureOffset("_MainTex", new Vector2(-num3 * 6f * (base.transform.localScale.x - (float)Screen.width) / 2f / (float)Screen.width - 0.05f, -0.05f));
	}
}
