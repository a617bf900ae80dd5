/*
 * Shows a confirmation dialog, with a portrait beside it, that asks whether to stop a named
 * contract on a station. setParams must supply the contract name and the station before Start
 * runs, because Start builds the message and Update reads the station every frame. If the station
 * stops working on its own, this dialog and any open UIForceStopGoodDialog are closed.
 */
using System.Collections;

using UnityEngine;

public class UISureStopContractDialog : UIDialog
{
	private string UpsText;

	private Texture Girl;

	private Vector2 GirlCoord;

	private Rect GirlRect;

	private int dlgWidth = 450;

	private int dlgHeight = 294;

	private int offsetX;

	private int offsetY;

	private Rect btnRect;

	private string contractName;

	private Station fabric;

	public UISureStopContractDialog()
	{
	}

	public override void Update()
	{
		base.Update();
		// Update reads fabric here, so it throws if setParams never set a station.
		if (!this.fabric.isWorking)
		{
			UIForceStopGoodDialog dialogByType = DialogController.GetDialogByType <UIForceStopGoodDialog>();
			if (dialogByType != null)
			{
				dialogByType.Deactivate();
			}
			// Both dialogs close once the station has stopped, so neither stays open for work that
			// has ended.
			this.Deactivate();
		}
	}
	public void setContractName(string _contractName)
	{
		this.contractName = _contractName;
	}
	public void setParams(ArrayList param)
	{
		this.contractName = (string)param[0];
		this.fabric = (Station)param[1];
	}

	private void Start()
	{
		base.LoadTextures();
		this.typeDialog = 22;
		this.Girl = Core.loadTexture("GUI/girl/deta4ca02");
		this.title = DialogBase._("sureWantStopContractTitle");
		this.UpsText = string.Format(DialogBase._("sureWantStopContractMsg"), this.contractName);
		// The dialog grows by 90% of the portrait's size: its full width but only a third of its
		// height. For example, a 200x300 portrait gives width 630, height 384, offsetX 30 and
		// offsetY 45.
		this.width = this.dlgWidth + (int)(this.Girl.width * 0.9f);
		this.height = this.dlgHeight + (int)(this.Girl.height * 0.9f / 3f);
		this.offsetY = (int)(this.Girl.height * 0.9f) / 6;
		this.offsetX = (int)(this.Girl.width * 0.9f) / 6;
		base.BasicStart();
		this.posFonY = this.Girl.height * 0.9f / 3 - 12;
		this.GirlRect = new Rect((float)(this.offsetX + 30), (float)(this.offsetY + 16), this.Girl.width * 0.83f, this.Girl.height * 0.83f);
		base.Construct();
	}

	public override void DialogPreInit(int wnd)
	{
		// This centres the top panel on a layout 1024 wide, shifted by left. A 450-wide dialog
		// starts at 287 - left.
		this.TopDialogRealrect = new Rect((float)((1024 - this.dlgWidth) / 2 - this.left), (float)(this.offsetY + 2), (float)(this.dlgWidth - 2), (float)(this.dlgHeight + 8));
		
		base.DrawWindowCenter(this.TopDialogRealrect);
		base.DrawWindowBorder(this.TopDialogRealrect);
	}

	public override void DialogInit(int wnd)
	{
		base.GUIDrawTexture(this.GirlRect, this.Girl, -1);
		base.DrawWindowCenter(UIDialog.backWnd, new Rect((float)(270 + this.offsetX), (float)(60 + this.offsetY), 245f, 180f), 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f), false);
		base.DrawWindowBorder(UIDialog.backWnd, new Rect((float)(270 + this.offsetX), (float)(60 + this.offsetY), 245f, 180f), 8f, 8f, 8f, 8f);
		base.GUILabel(new Rect((float)(270 + this.offsetX), (float)(60 + this.offsetY), 245f, 180f), this.UpsText);
	}

	public override void OnOkBtnClicked()
	{
		UIForceStopGoodDialog dialogByType = DialogController.GetDialogByType<UIForceStopGoodDialog>();
		if (dialogByType != null)
		{
			// The force-stop dialog does the actual stop. If none is open, this method stops
			// nothing.
			dialogByType.DoStop();
		}
		base.OnOkBtnClicked();
	}

}
