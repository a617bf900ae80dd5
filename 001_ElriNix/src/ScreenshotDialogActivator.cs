/*
 * Captures the screen and passes its pixels to the screenshot dialog.
 */
using UnityEngine;
using System.Collections;

public class ScreenshotDialogActivator : MonoBehaviour {
	
	private Color32[] colors;
	
	public void Perform(){
		if(TaskController.ControllerState == 0)
			return;
		SoundManagerController.PlaySound(SoundType.onClick);
		StartCoroutine (ScreenshotTake());
	}
	
	IEnumerator ScreenshotTake(){
		// ReadPixels reads what has already been rendered, so the capture waits until the frame is
		// finished.
		yield return new WaitForEndOfFrame();
		Texture2D tex = new Texture2D (Screen.width, Screen.height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0,0,Screen.width,Screen.height),0, 0);
		tex.Apply();
		Color32[] colors = tex.GetPixels32();
		int width = tex.width;
		int height = tex.height;
		// The texture is destroyed as soon as its pixels are copied; only the array and the size
		// go on.
		DestroyImmediate(tex);
		
		DialogController.ShowScreenShotDialogColorInt(colors, width, height);
	}
	
	
}
