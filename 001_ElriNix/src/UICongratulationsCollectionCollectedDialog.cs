/*
 * Congratulates the player on collecting a collection, or on completing it after isComplite is
 * called. setParams takes a 1-based collection id and has to run before Start, which loads the
 * sheet, the final item's texture and the girl art, then launches fireworks. DialogInit draws the
 * item in its frame with a message chosen by isComplited, and adds share buttons only for a
 * completed collection when canShowSocialButtons is set. Every share handler does nothing unless
 * isComplited is true. OK and Deactivate stop the fireworks.
 */
using UnityEngine;
using System.Collections.Generic;

public class UICongratulationsCollectionCollectedDialog : UIDialog
{
	private int dlgWidth = 630;

	private int dlgHeight = 430;

	private int collectId;

	private string itemName;

	private string collectionName;

	private UITexture CollectionPanelFonTex;

	private UITexture panel;

	private Rect resRectInTex;

	private Rect resRect;

	private Rect CollectionPanelRect;

	private UITexture collectionsTex;

	private string collectionsTex_Name;

	private UITexture girl;

	private bool soundPlayed;

	private bool isComplited;

	private void Start()
	{
		foreach (UIToolkit toolkit in toolkits)
		{
			if (string.IsNullOrEmpty(toolkit.texturePackerConfigName))
			{
				// collectId is 1-based here, so it is reduced by one before grouping five per
				// sheet: collectId 6 uses "CollectionsSheet1".
				toolkit.texturePackerConfigName = "CollectionsSheet" + ((collectId - 1) / 5).ToString();
				toolkit.loadTextureAndPrepareForUse();
				break;
			}
		}
		LoadTextures();
		height = dlgHeight;
		width = dlgWidth;
		typeDialog = 102;
		panel = UILoadTexture("GUI/panels/oo01o");
		CollectionPanelFonTex = UILoadTexture("GUI/panels/resfon");
		// Needs collectionsTex_Name from setParams. Without it the name is null.
		collectionsTex = UILoadTexture(collectionsTex_Name);
		girl = UILoadTexture("GUI/girl/deta4ca00");
		BasicStart();
		title = _("collectionCollectedTitle");
		ParticleController.startManyFireWork(new Vector2(dlgWidth, dlgHeight), FireWorkType.bigBang, 600.0);
		Construct();
	}

	public void setParams(int _collectId)
	{
		collectId = _collectId;
		// The localization keys use the 1-based id directly, but the texture name uses the 0-based
		// one. collectId 6 gives "itemName6_6", "collectionName6" and "colekcii5_06".
		itemName = _("itemName" + collectId + "_6");
		collectionName = _("collectionName" + collectId);
		collectionsTex_Name = "colekcii" + (collectId - 1) + "_06";
	}

	public void isComplite()
	{
		// Switches the message to "collectionCharged" and turns on the share buttons and share
		// handlers.
		isComplited = true;
	}

	public void FireworksStarted(object sender, System.EventArgs args)
	{
		if (isActive)
		{
			SoundManagerController.PlaySound(SoundType.onFireworks);
		}
	}

	public override void DialogPreInit(int wnd)
	{
		TopDialogRealrect = new Rect((1024 - dlgWidth) / 2f - left + 10f, 10f, dlgWidth - 22, dlgHeight - 4);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}

	public override void DialogInit(int wnd)
	{
		// soundPlayed limits the treasure sound to the first active DialogInit call.
		if (!soundPlayed && isActive)
		{
			soundPlayed = true;
			SoundManagerController.PlaySound(SoundType.onTreasure);
		}
		DrawWindowCenter(UIDialog.backWnd, new Rect(215f, 60f, dlgWidth - 233, dlgHeight - 90), 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f));
		DrawWindowBorder(UIDialog.backWnd, new Rect(215f, 60f, dlgWidth - 233, dlgHeight - 90), 8f, 8f, 8f, 8f);
		GUIDrawTexture(new Rect(20f, 120f, girl.width, girl.height), girl);
		float resScale = 1.4f;
		// The item is scaled 1.4 and the frame 1.8, both centred on (420, 160) in the right-hand
		// panel.
		resRect = new Rect(420f - collectionsTex.width * resScale / 2f, 160f - collectionsTex.height * resScale / 2f, collectionsTex.width * resScale, collectionsTex.height * resScale);
		float panelScale = 1.8f;
		CollectionPanelRect = new Rect(420f - panel.width * panelScale / 2f, 160f - panel.height * panelScale / 2f, panel.width * panelScale, panel.height * panelScale);
		// The backdrop is inset 8 px inside the frame. The three draws use layer arguments 0, -1
		// and -2.
		GUIDrawTexture(new Rect(CollectionPanelRect.x + 8f, CollectionPanelRect.y + 8f, CollectionPanelRect.width - 16f, CollectionPanelRect.height - 16f), CollectionPanelFonTex, 0);
		GUIDrawTexture(CollectionPanelRect, panel, -1);
		GUIDrawTexture(resRect, collectionsTex, -2);
		if (isComplited)
		{
			// The completed message sits 40 px higher than the collected one.
			GUILabel(new Rect(220f, 170f, 390f, 230f), string.Format(_("collectionCharged"), collectionName, itemName));
		}
		else
		{
			GUILabel(new Rect(220f, 210f, 390f, 230f), string.Format(_("collectionCollected"), collectionName, itemName));
		}
		if (isComplited && canShowSocialButtons)
		{
			if (!MainSocialController.ShouldUseVkontakte())
			{
				AddFBButton(new Vector2(310f, 355f));
				AddTWButton(new Vector2(430f, 355f));
				return;
			}
			// offsetUp is negative, so subtracting it moves the buttons down to y 365. Facebook
			// goes to 260, Twitter to 380 and VK to 500.
			float offsetLeft = 50f;
			float vkOffsetRight = 50f;
			float offsetUp = -10f;
			AddFBButton(new Vector2(310f - offsetLeft, 355f - offsetUp));
			AddTWButton(new Vector2(430f - offsetLeft, 355f - offsetUp));
			AddVKButton(new Vector2(450f + vkOffsetRight, 355f - offsetUp));
		}
	}

	protected override void OnShareFacebook()
	{
		if (isComplited)
		{
			if (DataServerCS.ShouldUseActionsOnFacebook())
			{
				Dictionary<string, string> actionParams = new Dictionary<string, string>();
				actionParams.Add("collection", collectId.ToString());
				PostActionFacebook("collection", "complete", itemName, _SocialId("fbCollectionCharged"), itemName, string.Empty, actionParams);
			}
			else
			{
				ShareFacebook(string.Format(_Social("fbCollectionCharged"), itemName) + " " + _Social("fbNowIPlaying"), _Social("gameName"), _Social("fbLink"), string.Empty, _Social("fbIconLink"), false, _Social("fbCollectionChargedCaption"), 3);
			}
		}
	}

	protected override void OnShareVkontakte()
	{
		if (isComplited)
		{
			ShareVkontakte(string.Format(_Social("fbCollectionCharged"), itemName) + " " + _Social("vkNowIPlaying"), _Social("gameName"), _Social("fbLink"), string.Empty, _Social("fbIconLink"), _Social("fbCollectionChargedCaption"), 3);
		}
	}

	protected override void OnShareTwitter()
	{
		if (isComplited)
		{
			ShareTwitter(string.Format(_Social("twCollectionCharged"), itemName), 3);
		}
	}

	public override void OnOkBtnClicked()
	{
		SoundManagerController.PlaySound(SoundType.onClick);
		Deactivate();
	}

	public override void Activate()
	{
		onActivated();
	}

	public override void Deactivate()
	{
		ParticleController.stopManyFireWork();
		onDeactivated();
	}
}
