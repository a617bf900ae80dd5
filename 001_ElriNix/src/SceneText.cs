// The game's world-space label: the TextMesh on the same object, shown and hidden through its renderer.
using UnityEngine;

public class SceneText : MonoBehaviour
{
	public void ResetText(string text)
	{
		GetComponent<TextMesh>().text = text;
	}

	public void SetTextAnchor(TextAnchor anchor)
	{
		GetComponent<TextMesh>().anchor = anchor;
	}

	public void Show()
	{
		renderer.enabled = true;
	}

	public void Hide()
	{
		renderer.enabled = false;
	}
}
