/*
 * Lets the player type a new city name and pay gold for it. setCity must run first to fill the
 * field and remember the old name; OnOkBtnClicked checks the name against every other city,
 * charges RENAME_CITY_COST, renames, then closes and sends "setInfoCity" to the top dialog.
 */
using UnityEngine;

public class RenameCityDialog : Dialog
{			
	private Texture deta4ca03;
	private int dlgWidth = 513;
	private int dlgHeight = 340;	
	private Station city;
	private string stringToEdit = " ";
	private string oldCityName = " ";
			
	private void Awake()
	{
		LoadTextures();
		typeDialog = 19;
		deta4ca03 = Core.loadTexture("GUI/girl/deta4ca03");
		title = _("renameCityTitle");
		height = dlgHeight;
		width = dlgWidth;
		BasicStart();
	}
	
	public void setCity(Station _city)
	{
		city = _city;
		stringToEdit = _city.getName();
		oldCityName = stringToEdit;		
	}
	
	public override void DialogPreInit (int wnd)
	{		
		TopDialogRealrect = new Rect((1024 - dlgWidth)/2 - left, 10, dlgWidth-2, dlgHeight - 4);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}
	
	public override void DialogInit (int wnd)
	{		
		DrawWindowCenter(backWnd, new Rect(200, 60, dlgWidth - 210 , dlgHeight - 105),
			8,8,8,8, new Rect(8,8,16,16), false);
		DrawWindowBorder(backWnd, new Rect(200, 60, dlgWidth - 210 , dlgHeight - 105),
			8,8,8,8);
		
		GUI.DrawTexture(new Rect(0, 0, deta4ca03.width, deta4ca03.height), deta4ca03);
		
		GUI.Label(new Rect(230, 100, 250, 60), _("renameCityPleaseEnter"));
				
		GUI.skin.textField.normal.textColor = Color.white;
		stringToEdit = GUI.TextField(new Rect(260, 170, 200, 30), stringToEdit, 25);
		
		GUI.Label(new Rect(285, 225, 100, 30), _("titlePrice") + ": " + Core.getConstant("RENAME_CITY_COST").ToString());
		GUI.DrawTexture(new Rect(380, 220, coinsGold.width, coinsGold.height), coinsGold);
	}
	
	public override void OnOkBtnClicked()
	{
		bool setNewName = false;
		
		// A name already used by any other city sets the clash flag; this city's own name never
		// counts.
		foreach(Station s in AllStationsInfo.citys)
		{
			if(s != city && s.getName() == stringToEdit)
				setNewName = true;
		}
		
		// An empty, unchanged or clashing name skips the charge but still closes the dialog; only
		// a failed gold payment returns early and leaves it open.
		if(stringToEdit != string.Empty && oldCityName != stringToEdit && !setNewName)
		{
			if(Core.addGold(-(int)Core.getConstant("RENAME_CITY_COST"), true))
				city.setName(stringToEdit);
			else
				return;
		}
		Deactivate();
		DialogController.TopDialog().SendMessage("setInfoCity");
	}
}
