/*
 * Loads the material named after a library item and a level, sizes the object to one texture tile
 * at 100 pixels per unit, and among the children named animLevel plus one character shows only the
 * one for that level.
 */
using UnityEngine;

public class AnimationSeterForStation : MonoBehaviour
{
	public string libraryItemName;
	Material mat;

	void Start ()
	{
		setLevel (1);
	}
	public void setLevel(int level)
	{		
		string item_name = "StationsMaterials/" + libraryItemName + level + "anim";
		mat = (Material)Resources.Load(item_name);
		((GameObject)(transform).gameObject).renderer.material = mat;
		Vector2 size = ((GameObject)(transform).gameObject).renderer.material.GetTextureScale ("_MainTex");
		transform.localScale = new Vector3(mat.mainTexture.width * size.x / 100, mat.mainTexture.height * size.y / 100, 1);

		foreach (Transform child in transform)
		{
			if (child.name == "animLevel" + level)
			{
				Functions.renderEnabler(child.gameObject, true);
				Functions.activator(child.gameObject, true);
			}
			else if (child.name.Length >= 10 && child.name.Remove(9, 1) == "animLevel")
			{
				Functions.renderEnabler(child.gameObject, false);
				Functions.activator(child.gameObject, false);
			}
		}
	}
}
