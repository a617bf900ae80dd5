/*
 * Keeps every direct child's renderer hidden until Init sizes each child to its texture and shows
 * it.
 */
using UnityEngine;

public class ScaleSetter : MonoBehaviour
{
	private void Awake()
	{
		foreach (Transform transform in base.transform)
		{
			transform.gameObject.renderer.enabled = false;
		}
	}

	public void Init()
	{
		foreach (Transform transform in base.transform)
		{
			Texture mainTexture = transform.gameObject.renderer.sharedMaterial.mainTexture;
			// One unit per 100 texture pixels: a 256x128 texture gives a scale of (2.56, 1.28, 1).
			transform.localScale = new Vector3((float)mainTexture.width / 100f, (float)mainTexture.height / 100f, 1f);
			transform.gameObject.renderer.enabled = true;
		}
	}
}
