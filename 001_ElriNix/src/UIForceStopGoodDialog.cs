/*
 * Shows a dialog for a station whose resource conversion is still running, and offers to finish it
 * at once or to stop it, each for a gold or silver price. setParam has to run before Start,
 * because LoadResources uses resId to pick the product image. Update then redraws the remaining
 * time and shrinks a progress overlay every frame, and closes the dialog once the station reports
 * it is no longer working. The force button charges right away, delivers the pending resources and
 * moves the camera to the delivery city. The stop button only opens a confirmation dialog, while
 * the public DoStop ends the conversion and takes the payment.
 */
using System.Collections;
using UnityEngine;

public class UIForceStopGoodDialog : UIDialog
{
	private UITexture PanelPic;

	private Vector2 PanelPicCoords;

	private UITexture ObjectBackPic;

	private UITexture ObjectPic;

	private string Text_1;

	/// <summary>
	/// Size of the resource background tile. The progress overlay is drawn 4 pixels inside it on
	/// each side, so it uses these values minus 8.
	/// </summary>
	private int resfonWidth = 115;

	private int resfonHeight = 115;

	private int dlgWidth = 513;

	private int dlgHeight = 400;

	private string mObjectName;

	private int coinsStopValue;

	private int coinsPermomentValue;

	private bool isGoldStop;

	private bool isGoldPermoment;

	private int resId;

	private Station fabric;

	private int i_NextGood;

	private UISprite progressSprite;

	private UITextInstance timeLabel;

	private FullResInfo fri;

	/// <summary>
	/// Set once, when the object is constructed. Screens 480 pixels wide or narrower get the larger
	/// text styles.
	/// </summary>
	private bool useBigFonts = Screen.width <= 480;

	public UIForceStopGoodDialog()
	{
	}

	private void Start()
	{
		LoadTextures();
		// width and height must be set before LoadResources, since PanelPicCoords comes from them:
		// 513/3-10 = 161 and 400/3 ≈ 133.3.
		width = dlgWidth;
		height = dlgHeight;
		typeDialog = 22;
		LoadResources();
		BasicStart();
		title = _("noncomleteContractTitle");
		Construct();
	}

	public void setParam(ArrayList param)
	{
		// param[0] is not read. Index 7 holds the good to select next, and -1 means there is none.
		resId = (int)param[1];
		fabric = (Station)param[2];
		isGoldStop = (bool)param[3];
		coinsStopValue = (int)param[4];
		isGoldPermoment = (bool)param[5];
		coinsPermomentValue = (int)param[6];
		i_NextGood = (int)param[7];
		fri = new FullResInfo(resId, fabric);
		mObjectName = _("goodTitle" + resId);
		Text_1 = string.Format(_("noncomleteContractMsg"), mObjectName);
	}

	private void LoadResources()
	{
		ObjectBackPic = UILoadTexture("GUI/panels/resfon");
		PanelPic = UILoadTexture("GUI/panels/oo01o");
		ESDebug.Log("texture_to_Load = " + ("GUI/product/" + AllStationsInfo.RealImageNameOfResourse[resId - 1]) + "\n");
		// The image table starts at index 0 while resource ids start at 1, so resId 1 maps to
		// entry 0.
		ObjectPic = UILoadTexture("GUI/product/" + AllStationsInfo.RealImageNameOfResourse[resId - 1]);
		PanelPicCoords = default(Vector2);
		PanelPicCoords.x = width / 3f - 10f;
		PanelPicCoords.y = height / 3f;
	}

	public override void DialogPreInit(int wnd)
	{
		// Centres the window in a 1024-wide layout using integer division, so (1024-513)/2 = 255,
		// then subtracts left.
		TopDialogRealrect = new Rect((float)((1024 - dlgWidth) / 2) - left, 10f, dlgWidth - 2, dlgHeight - 4);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}

	public override void Update()
	{
		base.Update();
		if (fabric.isWorking)
		{
			// Times are in milliseconds and convTime is in minutes. For example, with convTime 10
			// and 240000 ms elapsed, 4 minutes have passed, so 6 minutes (360 seconds) are shown.
			double remainingMinutes = fri.convTime - (Core.getTime() - fabric.convers_start) / 60000.0;
			base.GUILabel(timeLabel, Functions.TimeToShortString((int)(remainingMinutes * 60.0)));
			int percentDone = (int)((Core.getTime() - fabric.convers_start) / 60000.0 * 100.0 / fri.convTime);
			// The overlay covers the part still to do. At 40 percent done it is (115-8)*60/100 =
			// 64 pixels high, and it is resized only when that height changes.
			int overlayHeight = (resfonHeight - 8) * (100 - percentDone) / 100;
			if ((int)progressSprite.height != overlayHeight)
			{
				progressSprite.resize(resfonWidth - 8, overlayHeight);
			}
		}
		else
		{
			// The conversion has finished or was stopped elsewhere, so the dialog closes itself.
			Deactivate();
		}
	}

	public override void DialogInit(int wnd)
	{
		UITextStyle priceStyle = new UITextStyle(UIDialog.buttonStyle);
		priceStyle.alignment = TextAnchor.MiddleRight;
		UITextStyle centeredLabelStyle = new UITextStyle(UIDialog.labelStyle);
		centeredLabelStyle.alignment = TextAnchor.MiddleCenter;
		UITextStyle buttonTextStyle = new UITextStyle(UIDialog.buttonStyle);
		buttonTextStyle.alignment = TextAnchor.MiddleCenter;
		UITextStyle labelStyle = new UITextStyle(UIDialog.labelStyle);
		labelStyle.alignment = TextAnchor.UpperLeft;
		GUILabel(new Rect(50f, 20f, 450f, 100f), Text_1);
		DrawWindowCenter(UIDialog.backWnd, new Rect(70f, 110f, 413f, 270f), 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f), false);
		DrawWindowBorder(UIDialog.backWnd, new Rect(70f, 110f, 413f, 270f), 8f, 8f, 8f, 8f);
		GUIDrawTexture(new Rect(PanelPicCoords.x + 60f, PanelPicCoords.y + 30f - 30f, resfonWidth, resfonHeight), ObjectBackPic);
		GUIDrawTexture(new Rect(PanelPicCoords.x + 60f - 5f, PanelPicCoords.y + 30f - 4f - 30f, resfonWidth * 1.1f, resfonHeight * 1.1f), PanelPic);
		GUIDrawTexture(new Rect(PanelPicCoords.x + 55f + resfonWidth * 1.1f * 0.5f - ObjectPic.width * 0.5f, PanelPicCoords.y + 26f - 30f + resfonHeight * 1.1f * 0.5f - ObjectPic.height * 0.5f, ObjectPic.width, ObjectPic.height), ObjectPic);
		// The small style is used unless big fonts are on and the name has 8 characters or fewer.
		GUILabel(new Rect(PanelPicCoords.x + 60f + 8f, PanelPicCoords.y + 30f - 30f - 35f, resfonWidth - 16, resfonHeight), mObjectName, new UITextStyle((!useBigFonts || mObjectName.Length > 8) ? UIDialog.smallStyle : UIDialog.textStyle)
		{
			color = DialogBase.labelColor
		});
		// This is a placeholder for 600 seconds. Update overwrites it on the first working frame
		// through timeLabel.
		string placeholderTime = Functions.TimeToShortString(600);
		float timeOffsetY = useBigFonts ? 35 : 32;
		timeLabel = GUILabel(new Rect(PanelPicCoords.x + 60f, PanelPicCoords.y + 30f - 30f + 80f - timeOffsetY, resfonWidth, resfonHeight), placeholderTime, new UITextStyle(useBigFonts ? UIDialog.textStyle : UIDialog.smallStyle)
		{
			color = DialogBase.labelColor
		});
		progressSprite = GUIDrawTexture(new Rect(PanelPicCoords.x + 60f + 4f, PanelPicCoords.y + 30f - 30f + 4f, resfonWidth - 8, resfonHeight - 8), UIDialog.resProgress);
		Rect forcePriceRect = new Rect(130f, 270f, 280f, 50f);
		UIZoomButton forceButton = (UIZoomButton)GUIButton(new Rect(90f, 270f, 380f, 50f), UIDialog.btnGold1, onForceButton);
		base.GUILabel(new Rect(60f, 270f, 380f, 50f), _("forceContract"), buttonTextStyle);
		forceButton.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
		// The displayed price is multiplied by Core.deflatio and truncated to an int.
		base.GUILabel(forcePriceRect, ((int)((float)coinsPermomentValue * Core.deflatio)).ToString(), priceStyle);
		if (isGoldPermoment)
		{
			GUIDrawTexture(new Rect(415f, 272f, UIDialog.coinsGold.width, UIDialog.coinsGold.height), UIDialog.coinsGold);
		}
		else
		{
			GUIDrawTexture(new Rect(415f, 272f, UIDialog.coinsSilver.width, UIDialog.coinsSilver.height), UIDialog.coinsSilver);
		}
		Rect stopPriceRect = new Rect(130f, 320f, 280f, 50f);
		UIZoomButton stopButton = (UIZoomButton)GUIButton(new Rect(90f, 320f, 380f, 50f), UIDialog.btnSilver1, onStopButton);
		base.GUILabel(new Rect(20f, 320f, 380f, 50f), _("stopContract"), buttonTextStyle);
		stopButton.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
		if (isGoldStop)
		{
			// Only the gold stop price is scaled by Core.deflatio. The silver price is shown as it
			// is.
			base.GUILabel(stopPriceRect, ((int)((float)coinsStopValue * Core.deflatio)).ToString(), priceStyle);
		}
		else
		{
			base.GUILabel(stopPriceRect, coinsStopValue.ToString(), priceStyle);
		}
		if (isGoldStop)
		{
			GUIDrawTexture(new Rect(415f, 322f, UIDialog.coinsGold.width, UIDialog.coinsGold.height), UIDialog.coinsGold);
		}
		else
		{
			GUIDrawTexture(new Rect(415f, 322f, UIDialog.coinsSilver.width, UIDialog.coinsSilver.height), UIDialog.coinsSilver);
		}
	}

	/// <summary>
	/// Checks the balance in the chosen currency. If it is enough, it deducts the price, forces the
	/// conversion and closes the dialog. If not, it opens ShowUpsDialog with the shortfall: 30 gold
	/// against a price of 50 passes 20.
	/// </summary>
	private void onForceButton()
	{
		SoundManagerController.PlaySound(SoundType.onClick);
		if (isGoldPermoment)
		{
			if (Core.getGold() >= coinsPermomentValue)
			{
				Core.addGold(-coinsPermomentValue, 2404);
				DoForce();
				Deactivate();
			}
			else
			{
				DialogController.ShowUpsDialog(true, coinsPermomentValue - Core.getGold());
			}
		}
		else if (Core.getMoney() >= coinsPermomentValue)
		{
			Core.addMoney(-coinsPermomentValue, 2404);
			DoForce();
			Deactivate();
		}
		else
		{
			DialogController.ShowUpsDialog(false, coinsPermomentValue - Core.getMoney());
		}
	}

	/// <summary>
	/// Handles every rail way that has a train. It delivers the resources that train would still
	/// bring, then moves the station's conversion start back so that it is already over, and then
	/// jumps to the delivery city.
	/// </summary>
	private void DoForce()
	{
		for (int i = 0; i < fabric.railWays.Count; i++)
		{
			Train train = ((RailWay)fabric.railWays[i]).GetTrain();
			if (train != null)
			{
				// Backdates the train by the time still left. If the end is 5 minutes away,
				// conv_time becomes now minus 300000 ms, and that value is the start passed to
				// updateResCount.
				train.conv_time = Core.getTime() - (fabric.convers_start + fri.convTime * 60000.0 - Core.getTime());
				train.saveTrainState();
				RailWay railWay = (RailWay)fabric.railWays[i];
				Station station;
				// Picks whichever end of the rail way is not this station, by comparing server
				// ids, as the receiver of the resources.
				if (railWay.station1.idOnServer != fabric.idOnServer)
				{
					station = railWay.station1;
				}
				else
				{
					station = railWay.station2;
				}
				float resCount = ResGetterForCitys.updateResCount(station, fabric, railWay, fabric.convers_resource, Core.getTime(), train.conv_time);
				station.addRes(fabric.convers_resource, resCount);
				station.saveStationState();
				// After delivery, the train is placed one second in the past so its own cycle
				// counts as finished.
				train.conv_time = Core.getTime() - 1000.0;
				train.saveTrainState();
			}
		}
		// Moves the start back by the full conversion length plus one second, so the computed end
		// falls one second before now.
		fabric.convers_start = Core.getTime() - fri.convTime * 60000.0 - 1000.0;
		fabric.saveStationState();
		fabric.updateIcons();
		ESDebug.Log("Fabric is working=" + fabric.isWorking);
		// The next good is selected only if at least one rail way still has a train.
		if (i_NextGood != -1)
		{
			RailWay railWayWithTrain = null;
			for (int j = 0; j < fabric.railWays.Count; j++)
			{
				if (((RailWay)fabric.railWays[j]).GetTrain() != null)
				{
					railWayWithTrain = (RailWay)fabric.railWays[j];
					break;
				}
			}
			if (railWayWithTrain != null)
			{
				fabric.setClickedOnRes(i_NextGood);
			}
		}
		GoToCity();
	}

	/// <summary>
	/// Does nothing when the station has no delivery city. Otherwise it moves the camera there and
	/// closes any open fabric dialog.
	/// </summary>
	private void GoToCity()
	{
		Station deliveryCity = AllStationsInfo.getDeliveryCity(fabric);
		if (deliveryCity != null)
		{
			TaskCamera.MoveToStation(deliveryCity.idOnServer);
			if (!deliveryCity.IsTreasurerActive())
			{
				// When the treasurer is not active, the city dialog opens, and the arrow points at
				// this resource only after the camera stops.
				CameraController.SetCameraStoppedCallback(delegate
				{
					deliveryCity.ActivateDialog();
					ArrowController.ShowArrowOnRes(true);
					UICityDialog.SetArrowOnResParams(resId);
				}, this);
			}
			UIFabricDialog fabricDialog = DialogController.GetDialogByType<UIFabricDialog>();
			if (fabricDialog != null)
			{
				fabricDialog.Deactivate();
			}
		}
	}

	/// <summary>
	/// Only checks that the price can be paid. The charge happens later in DoStop, after the player
	/// confirms in the dialog that receives the name and the station.
	/// </summary>
	private void onStopButton()
	{
		SoundManagerController.PlaySound(SoundType.onClick);
		if (isGoldStop)
		{
			if (Core.getGold() >= coinsStopValue)
			{
				DialogController.ShowSureStopContractDialog(new ArrayList { mObjectName, fabric });
			}
			else
			{
				DialogController.ShowUpsDialog(true, coinsStopValue - Core.getGold());
			}
		}
		else if (Core.getMoney() >= coinsStopValue)
		{
			DialogController.ShowSureStopContractDialog(new ArrayList { mObjectName, fabric });
		}
		else
		{
			DialogController.ShowUpsDialog(false, coinsStopValue - Core.getMoney());
		}
	}

	public void DoStop()
	{
		// Ends the conversion the same way as DoForce, but no pending resources are delivered to
		// the other stations.
		fabric.convers_start = Core.getTime() - fri.convTime * 60000.0 - 1000.0;
		fabric.saveStationState();
		fabric.updateIcons();
		for (int i = 0; i < fabric.railWays.Count; i++)
		{
			Train train = ((RailWay)fabric.railWays[i]).GetTrain();
			if (train != null)
			{
				train.conv_time = Core.getTime() - 1000.0;
				train.saveTrainState();
			}
		}
		ESDebug.Log("Fabric is working = " + fabric.isWorking);
		if (isGoldStop)
		{
			Core.addGold(-coinsStopValue, 2405);
		}
		else
		{
			Core.addMoney(-coinsStopValue, 2405);
		}
		// The dialog closes before the fabric dialog's ResClicked selects the next good.
		Deactivate();
		if (i_NextGood != -1)
		{
			DialogController.GetDialogByType<UIFabricDialog>().ResClicked(i_NextGood);
		}
	}

	public override void OnNoBtnClicked()
	{
		base.OnNoBtnClicked();
	}

	public override void Activate()
	{
		// Hides the resource arrow while this dialog is open.
		ArrowController.ShowArrowOnRes(false);
		onActivated();
	}

	public override void Deactivate()
	{
		onDeactivated();
	}
}
