/*
 * Toggle button that swaps between two textures and switches music, sound or camera zoom according
 * to its name. Start restores the music and sound state from PlayerPrefs, where a stored 0 means
 * toggled. Perform flips the state and tells CameraController, while ToggleZoomTexture sets the
 * zoom look without calling the camera.
 */
using UnityEngine;

public class ToogleButtonHandler : GrowingButtonHandler {

	private bool isToggled = false;
	public Texture toogledTexture;
	public Texture normalTexture;
	private GameObject settingsButton;
	
	// Use this for initialization
	void Start () {
		OnStart();		
		UpdatePosition();
		
		settingsButton = GameObject.Find("a_settingsBtn");
		
		if(name == "b_music")
		{
			isToggled = PlayerPrefs.GetInt("MusicState", 1) == 0;
		}
		else if(name == "c_sound")
		{
			isToggled = PlayerPrefs.GetInt("SoundState", 1) == 0;
		}
		
		if(guiTexture != null)
			normalTexture = guiTexture.texture;
		
		if(isToggled)
		{
			guiTexture.texture = toogledTexture;
		}
	}
	
	public void Perform()
	{
		SoundManagerController.PlaySound(SoundType.noSound);
		
		isToggled = !isToggled;
		if(isToggled)
		{
			if(toogledTexture != null)
				guiTexture.texture = toogledTexture;
		}
		else
		{
			guiTexture.texture = normalTexture;
		}
		
		// Toggled means off, so the controller receives the negated state; for zoom, untoggled
		// zooms in.
		if(name.Contains("music"))
		{
			CameraController.Instance.ActivateMusic(!isToggled);
		}
		else if(name.Contains("sound"))
		{
			CameraController.Instance.ActivateSound(!isToggled);
		}
		else if(name.Contains("zoom"))
		{
			if(!isToggled)
			{
				CameraController.Instance.ZoomIn();
				CameraController.isZoomedMin = false;	
			}
			else
			{
				CameraController.Instance.ZoomOut();
				CameraController.isZoomedMin = true;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		UpdatePosition();
		
		if(settingsButton != null && settingsButton.guiTexture != null)
		{
			Rect settingsTexturePos = settingsButton.guiTexture.GetScreenRect();
			settingsTexturePos.width *= 1.5f;
			settingsTexturePos.height *= 1.5f;
			// isUnder is set when this button's rect corner lies inside the settings button's
			// screen rect, enlarged to 1.5 times its size from the same corner.
			isUnder = settingsTexturePos.Contains(new Vector2(rect.x, rect.y));
		}
		OnUpdate();
	}
	
	public void ToggleZoomTexture(int state)
	{
		// Values other than 1 and 2 change nothing.
		if(state == 1) // zoomed
		{
			isToggled = true;
			guiTexture.texture = toogledTexture;
		}
		else if(state == 2) //normal
		{
			isToggled = false;
			guiTexture.texture = normalTexture;
		}
	}
}
