/*
 * Lets the player rename one city for a gold price. setCity binds the Station and fills the text
 * field with its current name. DrawGUI keeps the typed text in stringToEdit on each GUI pass.
 * OnOkBtnClicked compares that text with every other city's name and charges RENAME_CITY_COST only
 * for a real change. It then closes and asks the top dialog to refresh its city info.
 */
using UnityEngine;

public class UIRenameCityDialog : UIDialog
{
	private UITexture deta4ca03;

	public GUIStyle textFieldStyle;

	private Station city;

	private string stringToEdit = " ";

	private string oldCityName = " ";

	private int dlgWidth = 513;

	private int dlgHeight = 340;

	private void Start()
	{
		LoadTextures();
		typeDialog = 19;
		deta4ca03 = UILoadTexture("GUI/girl/deta4ca03");
		title = _("renameCityTitle");
		height = dlgHeight;
		width = dlgWidth;
		BasicStart();
		Construct();
	}

	/// <summary>
	/// Must run before OK is pressed, because city is null until then; keeping oldCityName makes an
	/// unchanged entry free and skips the rename.
	/// </summary>
	public void setCity(Station _city)
	{
		city = _city;
		stringToEdit = _city.getName();
		oldCityName = stringToEdit;
	}

	public override void DialogPreInit(int wnd)
	{
		TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10f, dlgWidth - 2, dlgHeight - 4);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}

	public override void DialogInit(int wnd)
	{
		DrawWindowCenter(backWnd, new Rect(200f, 60f, dlgWidth - 210, dlgHeight - 105), 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f));
		DrawWindowBorder(backWnd, new Rect(200f, 60f, dlgWidth - 210, dlgHeight - 105), 8f, 8f, 8f, 8f);
		GUIDrawTexture(new Rect(0f, -8f, deta4ca03.width, deta4ca03.height), deta4ca03);
		GUILabel(new Rect(230f, 100f, 250f, 60f), _("renameCityPleaseEnter"));
		GUILabel(new Rect(285f, 225f, 100f, 30f), _("titlePrice") + ": " + Core.getConstant("RENAME_CITY_COST"));
		GUIDrawTexture(new Rect(380f, 220f, coinsGold.width, coinsGold.height), coinsGold);
	}

	protected override void DrawGUI()
	{
		// These assignments change the shared GUI.skin, so every text field drawn after this one
		// inherits the white text and the font.
		GUI.skin.textField.normal.textColor = Color.white;
		GUI.skin.textField.font = textFieldStyle.font;
		// GUI.TextField returns the edited string on each pass, and the last argument caps the
		// input at 12 characters.
		stringToEdit = GUI.TextField(new Rect(260f, 170f, 200f, 30f), stringToEdit, 12);
		base.DrawGUI();
	}

	public override void OnOkBtnClicked()
	{
		SoundManagerController.PlaySound(SoundType.onClick);
		bool flag = false;
		// The loop skips the bound city, so only another city holding the same name counts as a
		// duplicate.
		for (int i = 0; i < AllStationsInfo.citys.Count; i++)
		{
			Station station = (Station)AllStationsInfo.citys[i];
			if (station != city && station.getName() == stringToEdit)
			{
				flag = true;
			}
		}
		// An empty, unchanged or duplicate name skips the charge and falls through to close the
		// dialog without renaming.
		if (stringToEdit != string.Empty && oldCityName != stringToEdit && !flag)
		{
			// The cost is passed as a negative amount. If addGold returns false, the early return
			// leaves the dialog open with the typed text.
			if (Core.addGold(-(int)Core.getConstant("RENAME_CITY_COST"), 1004))
			{
				city.setName(stringToEdit);
			}
			else
			{
				return;
			}
		}
		// Reached after a paid rename and after any rejected name.
		Deactivate();
		DialogController.TopDialog().SendMessage("setInfoCity");
	}
}
