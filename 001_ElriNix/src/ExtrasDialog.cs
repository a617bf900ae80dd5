/*
 * Shows a menu of five buttons, each leading to another dialog or an external action. Awake loads
 * the icons and computes one rectangle per button. It registers each rectangle under a name with
 * AddButton. On each GUI pass, DialogPreInit draws the window frame and DialogInit draws the gold
 * buttons with their icons over them. Every click handler plays a sound and then goes through
 * DialogController or JavaConnector. The enter and out handlers resize the shared rectangle fields
 * in place, so the next pass draws the buttons at the new size.
 */
using UnityEngine;

public class ExtrasDialog : Dialog
{
	#region TEXTURES
	
	Texture RestartTexture;
	
	Texture TankUpTexture;
	
	Texture RestartAllContractsTexture;
	
	Texture SellAllTexture;
	Texture MoreGamesTexture;
	Texture BonusCodeTexture;
	
	#endregion
	
	#region COLLIDERS
		
	Rect RestartBtnRect;
	Rect RestartAllContractsBtnRect;
	Rect SellAllBtnRect;
	Rect MoreGamesBtnRect;
	Rect BonusCodeBtnRect;

	#endregion
	
	int dlgWidth = 513;
	int dlgHeight = 420;
	/// <summary>
	/// Left x of every button; each icon's x is a small fixed offset from it.
	/// </summary>
	int alignCenter = 155;
	
	public ExtrasDialog()
	{
	}
	
	void Awake()
	{
		isNO = false;
		// Dialog textures must be loaded before the rectangles below are built, because those read
		// Dialog.btnSilver2's size.
		Dialog.LoadTextures();
		
		width = dlgWidth;
		height = dlgHeight;
		
		typeDialog = DialogTypes.EXTRAS;
		
		BasicStart();
		
		#region TEXTURES LOADING
		RestartTexture = Core.loadTexture("GUI/buttons/menu/ikrelis");
		SellAllTexture = Core.loadTexture("GUI/buttons/menu/ikkassa");
		RestartAllContractsTexture = Core.loadTexture("GUI/buttons/menu/ikkey3");
		MoreGamesTexture = Core.loadTexture("GUI/buttons/menu/ikuslugi");
		BonusCodeTexture = Core.loadTexture("GUI/buttons/menu/ikpodaroc");

		#endregion
		
		#region COLLIDERS INITIALIZE
		// Buttons are stacked 70 px apart at y 55, 125, 195, 265 and 335, each 1.3 times the
		// silver texture's width; a 200-px texture gives 260-px buttons.
		RestartBtnRect = new Rect(alignCenter, 55, Dialog.btnSilver2.width * 1.3f, Dialog.btnSilver2.height);
		SellAllBtnRect = new Rect(alignCenter, 125, Dialog.btnSilver2.width * 1.3f, Dialog.btnSilver2.height);
		RestartAllContractsBtnRect = new Rect(alignCenter, 195, Dialog.btnSilver2.width * 1.3f, Dialog.btnSilver2.height);
		MoreGamesBtnRect = new Rect(alignCenter, 265, Dialog.btnSilver2.width * 1.3f, Dialog.btnSilver2.height);
		BonusCodeBtnRect = new Rect(alignCenter, 335, Dialog.btnSilver2.width * 1.3f, Dialog.btnSilver2.height);
		#endregion
		
		// Each name matches the prefix of that button's OnMouseEnter, OnMouseOut and
		// OnMouseClicked methods below.
		AddButton("RestartBtn", RestartBtnRect);
		AddButton("SellAllBtn", SellAllBtnRect);
		AddButton("MoreGamesBtn", MoreGamesBtnRect);
		AddButton("RestartAllContractsBtn", RestartAllContractsBtnRect);
		AddButton("BonusCodeBtn", BonusCodeBtnRect);

		title = _("extraServicesTitle");
	}
	
			
	public override void DialogPreInit(int wnd)
	{
		// Centres the frame in a 1024-wide layout; (1024-513)/2 = 255 by integer division, then
		// shifted by left.
		TopDialogRealrect = new Rect((1024-dlgWidth)/2-left, 10, dlgWidth-2, dlgHeight-4);
		Dialog.DrawWindowCenter(TopDialogRealrect);
		Dialog.DrawWindowBorder(TopDialogRealrect);
	}
	
	public override void DialogInit(int wnd)
	{
		#region BUTTONS
		GUIStyle btn = new GUIStyle();
		btn.normal.background = (Texture2D)Dialog.btnGold1;
		btn.normal.textColor = DialogBase.labelColor;
		btn.hover.background = (Texture2D)Dialog.btnGold2;
		btn.hover.textColor = DialogBase.labelColor;
		btn.alignment = TextAnchor.MiddleCenter;
		
		// GUI.Button returns true only on the pass where the click happens. It reads the rectangle
		// fields, so size changes from the enter and out handlers show up at once.
		if (GUI.Button(RestartBtnRect, _("restartGame"), btn))
		{
			RestartBtnOnMouseClicked();
		}	
		if (GUI.Button(RestartAllContractsBtnRect, _("restartContracts"), btn))
		{
			RestartAllContractsBtnOnMouseClicked();
		}
		if (GUI.Button(SellAllBtnRect, _("sellAll"), btn))
		{
			SellAllBtnOnMouseClicked();
		}
		if (GUI.Button(MoreGamesBtnRect, _("moreGames"), btn))
		{
			MoreGamesBtnOnMouseClicked();
		}
		if (GUI.Button(BonusCodeBtnRect, _("BonusCode"), btn))
		{
			BonusCodeBtnOnMouseClicked();
		}
		#endregion
		
		// Icons are drawn after the buttons so they sit on top. Their positions are fixed and do
		// not follow resized rectangles.
		GUI.DrawTexture(new Rect(alignCenter-20, 65, RestartTexture.width, RestartTexture.height), RestartTexture);
		GUI.DrawTexture(new Rect(alignCenter-15, 122, SellAllTexture.width, SellAllTexture.height), SellAllTexture);
		GUI.DrawTexture(new Rect(alignCenter-10, 203, RestartAllContractsTexture.width, RestartAllContractsTexture.height), RestartAllContractsTexture);
		GUI.DrawTexture(new Rect(alignCenter-10, 261, MoreGamesTexture.width, MoreGamesTexture.height), MoreGamesTexture);
		GUI.DrawTexture(new Rect(alignCenter-10, 340, BonusCodeTexture.width, BonusCodeTexture.height), BonusCodeTexture);
	}
	#region BUTTONS ON MOUSE EVENTS
	/// <summary>
	/// Each enter and out pair passes its field by ref, so TransformBtnRect changes the stored
	/// rectangle; true is for enter, false for out.
	/// </summary>
	public void RestartBtnOnMouseEnter()
	{
		TransformBtnRect(ref RestartBtnRect, true);
	}
	
	public void RestartBtnOnMouseOut()
	{
		TransformBtnRect(ref RestartBtnRect, false);
	}
	
	public void RestartAllContractsBtnOnMouseEnter()
	{
		TransformBtnRect(ref RestartAllContractsBtnRect, true);
	}
	
	public void RestartAllContractsBtnOnMouseOut()
	{
		TransformBtnRect(ref RestartAllContractsBtnRect, false);
	}
	
	public void SellAllBtnOnMouseEnter()
	{
		TransformBtnRect(ref SellAllBtnRect, true);
	}
	
	public void SellAllBtnOnMouseOut()
	{
		TransformBtnRect(ref SellAllBtnRect, false);
	}
	
	public void MoreGamesBtnOnMouseEnter()
	{
		TransformBtnRect(ref MoreGamesBtnRect, true);
	}
	
	public void MoreGamesBtnOnMouseOut()
	{
		TransformBtnRect(ref MoreGamesBtnRect, false);
	}
	
	public void BonusCodeBtnOnMouseEnter()
	{
		TransformBtnRect(ref BonusCodeBtnRect, true);
	}
	
	public void BonusCodeBtnOnMouseOut()
	{
		TransformBtnRect(ref BonusCodeBtnRect, false);
	}
	#endregion
	#region BUTTONS ON MOUSE BUTTON CLICK
	public void BonusCodeBtnOnMouseClicked()
	{
		SoundManagerController.PlaySound(SoundType.onClick);	
		DialogController.ShowBonusCodeDialog(true);
	}
	
	public void RestartBtnOnMouseClicked()
	{
		SoundManagerController.PlaySound(SoundType.onClick);	
		DialogController.ShowRestartDialog();
	}
	
	public void RestartAllContractsBtnOnMouseClicked()
	{
		SoundManagerController.PlaySound(SoundType.onClick);	
		DialogController.ShowRestartAllContractsDialog();
	}
	
	public void SellAllBtnOnMouseClicked()
	{
		SoundManagerController.PlaySound(SoundType.onClick);	
		// In any other controller state the click only plays the sound.
		if (TaskController.ControllerState == 1)
		{
			DialogController.ShowSellAllGoodsDialog();
		}
	}
	
	public void MoreGamesBtnOnMouseClicked()
	{
		SoundManagerController.PlaySound(SoundType.onClick);	
		if (TaskController.ControllerState == 1)
		{
			JavaConnector.OnMoreGamesClicked();
			// The dialog closes itself after handing off to JavaConnector.
			Deactivate();
		}
	}
	#endregion
	
	public override void Activate()
	{
		// The panel arrow is hidden before the base activation runs.
		ArrowController.HideArrowOnPanel();		
		base.onActivated();
	}
	
	public override void Deactivate()
	{
		base.onDeactivated();
	}
}
