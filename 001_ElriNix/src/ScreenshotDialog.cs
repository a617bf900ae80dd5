/*
 * Shows a dialog that offers two actions on a screenshot supplied from outside: posting it through
 * MainSocialController or writing it as a PNG into the app's persistent data folder. Callers fill
 * byteArray, the encoded bytes used for saving, and colorInt with imgWidth and imgHeight, the
 * pixel data used for posting, through the setters before any button is clicked. Awake lays out
 * both buttons once, DialogInit draws them on every GUI pass, and either click runs its action and
 * then closes the dialog.
 */
using System.IO;
using UnityEngine;

public class ScreenshotDialog : Dialog
{
	#region Variables

	private int dlgWidth = 384;
	private int dlgHeight = 295;
	private Rect btnRectSend;
	private Rect btnRectSave;
	public byte[] byteArray;
	public int[] colorInt;
	public int imgWidth;
	public int imgHeight;

	#endregion

	#region Functions

	private void Awake()
	{
		LoadTextures();

		isNO = false;
		typeDialog = 36;

		height = dlgHeight;
		width = dlgWidth;

		BasicStart();

		// Inizialize button
		btnRectSend = new Rect(((right - left) / 2) - btnGold1.width / 2 - btnGold1.width * 0.25f, 140f, btnGold1.width * 1.5f, btnGold1.height);
		AddButton("SendBtn", btnRectSend);
		btnRectSave = new Rect(((right - left) / 2) - btnGold1.width / 2 - btnGold1.width * 0.25f, 200f, btnGold1.width * 1.5f, btnGold1.height);
		AddButton("SaveBtn", btnRectSave);

		// Dialog title
		title = _("screenshotTitle");
	}// Awake()

	public override void DialogPreInit(int wnd)
	{
		// Centres the window on a 1024-unit-wide layout, (1024 - 384) / 2 = 320, then subtracts
		// left; the height gets 8 extra units.
		TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10f, dlgWidth - 2, dlgHeight + 8);

		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}// DialogPreInit()

	public override void DialogInit(int wnd)
	{
		GUIStyle btnPhotoStyle = new GUIStyle();
		btnPhotoStyle.normal.background = (Texture2D)btnGold1;
		btnPhotoStyle.normal.textColor = labelColor;
		btnPhotoStyle.hover.background = (Texture2D)btnGold2;
		btnPhotoStyle.hover.textColor = labelColor;
		btnPhotoStyle.alignment = TextAnchor.MiddleCenter;

		GUI.Label(new Rect(((right - left) / 2) - btnGold1.width / 2 - btnGold1.width * 0.25f - 50f, 40f, 350f, 100f),
				  _("publishOrSaveSceenshot"));

		if (GUI.Button(btnRectSend, _("sendToFacebook"), btnPhotoStyle))
		{
			OnFacebookButtonClicked();
		}

		if (GUI.Button(btnRectSave, _("saveToPhotos"), btnPhotoStyle))
		{
			OnPhotosButtonClicked();
		}
	}// DialogInit()

	private void OnPhotosButtonClicked()
	{
		OnSaveScreenshot();

		Deactivate();
	}// OnPhotosButtonClicked()

	private void OnFacebookButtonClicked()
	{
		// The task signal is raised before the post is attempted, so it fires even in the editor,
		// where OnSendScreenshot does nothing.
		TaskSignalReceiver.OnScreenshotMade();
		OnSendScreenshot();

		Deactivate();
	}// OnFacebookButtonClicked()

	private void OnSendScreenshot()
	{
		// In the editor neither posting nor saving happens, but the click handlers still close the
		// dialog.
		if (!Application.isEditor)
		{
			MainSocialController.PostScreenshotOnWall(_("fbNowIPlayingAndroid") + " " + _("fbLinkAndroid"),
			                                          _("fbNowIPlayingAndroid") + " " + _("fbLinkAndroid"),
			                                          _("fbNowIPlayingAndroid") + " " + _("fbLinkAndroid"),
			                                          _("fbNowIPlayingAndroid") + " " + _("fbLinkAndroid"),
			                                          colorInt,
			                                          imgWidth,
			                                          imgHeight);
		}
	}// OnSendScreenshot()

	private void OnSaveScreenshot()
	{
		if (!Application.isEditor)
		{
			// Пояняем название сохраняемого файла
			int pictureIndex = PlayerPrefs.GetInt("screenshotPicIndex", 0); // Если индекса нет, то начинаем с 0
			// The counter is raised and stored before the write, so the first save produces
			// Screenshot1.png and numbers keep rising across sessions; a failed write still uses
			// up its number.
			pictureIndex++;
			PlayerPrefs.SetInt("screenshotPicIndex", pictureIndex); // Сохраняем измененый индекс

			// Название файла в папке данных приложения
			string fileName = Application.persistentDataPath + "/Screenshot" + pictureIndex + ".png";
			// byteArray must already hold the image bytes from SetBytes; WriteAllBytes replaces
			// any existing file with the same name.
			File.WriteAllBytes(fileName, byteArray);
		}
	}// OnSaveScreenshot()

	#endregion

	#region Get&Set

	public void SetBytes(byte[] bytesToSet)
	{
		byteArray = bytesToSet;
	}// SetBytes()

	public void SetColorInt(int[] _colorInt)
	{
		this.colorInt = _colorInt;
	}// SetColorInt()

	public void SetWidth(int _imgWidth)
	{
		this.imgWidth = _imgWidth;
	}

	public void SetHeight(int _imgHeight)
	{
		this.imgHeight = _imgHeight;
	}

	#endregion

	#region Mouse Events

	/// <summary>
	/// These handlers carry the "SendBtn" and "SaveBtn" names given to AddButton in Awake and
	/// change the matching rect in place through ref, passing true on enter and false on leave.
	/// </summary>
	public void SendBtnOnMouseEnter()
	{
		TransformBtnRect(ref btnRectSend, true);
	}// SendBtnOnMouseEnter()

	public void SendBtnOnMouseOut()
	{
		TransformBtnRect(ref btnRectSend, false);
	}// SendBtnOnMouseOut()

	public void SaveBtnOnMouseEnter()
	{
		TransformBtnRect(ref btnRectSave, true);
	}// SaveBtnOnMouseEnter()

	public void SaveBtnOnMouseOut()
	{
		TransformBtnRect(ref btnRectSave, false);
	}// SaveBtnOnMouseOut()

	#endregion
}// class ScreenshotDialog
