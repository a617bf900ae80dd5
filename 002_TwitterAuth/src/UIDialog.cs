/*
 * Builds game dialogs as batched sprite meshes in a virtual 1024×768 canvas, scaled and centred on
 * the real screen. Awake gathers the UIToolkit atlas batches under the dialog. LoadTextures fills
 * shared static styles and textures from those batches. BasicStart sizes and centres the window
 * and picks a scale. Construct then draws the shadow, title and OK/No buttons, calls the
 * DialogPreInit and DialogInit hooks, and rebuilds every toolkit mesh. The drawing helpers offset
 * rectangles by left/top and the group origin, and create a toolkit per atlas and layer on demand.
 * Update and Appear run the opening zoom and move every toolkit's geometry, while LateUpdate
 * closes the dialog after a touch that starts and ends outside it.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class UIDialog : DialogBase
{
	/// <summary>
	/// Layer for the backdrop shadow and the default window centre. Toolkit geometry is placed at z
	/// equal to its layer, so this value orders the batch against other layers.
	/// </summary>
	public const int bgLayer = 10;

	/// <summary>
	/// Styles shared by every dialog. They stay null until the first LoadTextures call builds them,
	/// and later calls keep the existing ones.
	/// </summary>
	public static UITextStyle labelStyle, label3DStyle, textStyle, smallStyle, titleStyle, buttonStyle;
	/// <summary>
	/// Textures shared by every dialog, each filled once by LoadTextures. A UILoadTexture result is
	/// bound to the toolkit of the dialog that first loaded it. A field stays null when no toolkit
	/// of that dialog held the image, and the next dialog's LoadTextures tries it again.
	/// </summary>
	public static UITexture
		marqueeBackground, titleSlot,
		OkBtnTexture2, NoBtnTexture2, backWnd, btnGold1, btnSilver1, coinsGold, coinsSilver, silverCoins,
		goldCoins, expStar, leftBtnTexture, rightBtnTexture, pero, zBtn,
		FbBtn, TwBtn, VkBtn, FbBtn_gray, TwBtn_gray, VkBtn_gray, borderItem, borderItemCostExp, gorodPanel02,
		fabricbg, resfon, resfon_locked, resfon_question, resProgress, resLock,
		shopPanel1, storePanel1, academyPanel1, townhallPanel1,
		shopkeeperActive, shopkeeper,
		traderActive, trader,
		ActiveAirship, Airship,
		fortunetellerActive, fortuneteller,
		windowPanel, taskCompletedIcon,
		checkboxHighlight, checkboxChecked, checkboxUnchecked,
		loader,
		resTexture, spade, shovel, oil, can, bur, antracit, Ballast, BalastActive, Diesel, DieselActive,
		Helium, HeliumActive, Invitevisa, InvitevisaActive;
	/// <summary>
	/// Plain texture loaded through Core.loadTexture and not wrapped in a UITexture, so it is not
	/// tied to any atlas.
	/// </summary>
	public static Texture resLight;

	/// <summary>
	/// Ordered list of this dialog's batches. Awake puts layer-0 toolkits at the front, and new
	/// toolkits are appended, so every search and FirstToolkit prefer layer-0 batches.
	/// </summary>
	protected ArrayList toolkits = new ArrayList();
	/// <summary>
	/// Set by Construct. True only when Core.getLevel() is at least 6 and
	/// DataServerCS.ShouldUseActionsOnFacebook() is false.
	/// </summary>
	protected bool canShowSocialButtons = false;
	/// <summary>
	/// Extra offset added by every drawing helper on top of left/top. GUIBeginGroup sets it and
	/// GUIEndGroup resets it to zero, so groups cannot nest.
	/// </summary>
	protected Vector2 currentOrigin;

	/// <summary>
	/// Created by Construct only when a title is set, and retitled by setTitleText_Base. The shadow
	/// copy sits 3 px lower than the main text.
	/// </summary>
	public UITextInstance titleTextInstance;
	public UITextInstance titleTextInstanceShadow;

	/// <summary>
	/// Backing slot sprite behind the title text. setTitleText_Base resizes it only when it exists.
	/// </summary>
	public UISprite titleOvalSprite;

	/// <summary>
	/// Copied from DataServerCS.useShareReward in Awake.
	/// </summary>
	protected bool useShareReward = false;
	/// <summary>
	/// Sprites for the share checkboxes and icons, created by the Add*Button methods. Update swaps
	/// their UV frames each frame to follow login and click state.
	/// </summary>
	protected UISprite fbButtonCheckbox;
	protected UISprite fbButton;

	protected UISprite twButtonCheckbox;
	protected UISprite twButton;

	protected UISprite vkButtonCheckbox;
	protected UISprite vkButton;

	public static Texture helpPanel;
	/// <summary>
	/// Screen point where the last touch began. It is static, so every dialog shares it.
	/// TouchOutside receives it after the y flip.
	/// </summary>
	private static Vector2 lastP;

	public readonly Vector3 buttonZoom = new Vector3(1.2f, 1.2f, 1.2f);
	/// <summary>
	/// Rebuilt by each OnGuiHandler call. ListenMouseEvents inverts it to map screen points into
	/// dialog space, so it is identity until the first GUI pass.
	/// </summary>
	protected Matrix4x4 uiMatrix = Matrix4x4.identity;

	/// <summary>
	/// Screen_width (Max of screen width and height)
	/// </summary>
	protected int Screen_width { get { return Math.Max(Screen.width, Screen.height); } }
	/// <summary>
	/// Screen_height (Min of screen width and height)
	/// </summary>
	protected int Screen_height { get { return Math.Min(Screen.width, Screen.height); } }

	/// <summary>
	/// Turns a server message into display text. A JSON object with a "string" key is localised
	/// with _ and formatted with its "parametrs" list, then each "addstring" entry is appended. Any
	/// other input is returned translated when _ gives a non-empty result, or as it is otherwise.
	/// Trace: {"string":"Got {0} coins","parametrs":[10]}, where _ yields empty for both, takes the
	/// untranslated branch and gives "Got 10 coins".
	/// </summary>
	public static string JSONStringToTextString(string json)
	{
		Hashtable ht = JSON.JsonDecode(json) as Hashtable;
		if (ht != null)
		{
			string ret = string.Empty;

			// Without a "string" key, ret stays empty and the method returns string.Empty, even if
			// "addstring" exists.
			if (ht["string"] != null)
			{
				// The key is looked up exactly as spelled. A missing or non-array value leaves par
				// null, so the text is used without string.Format.
				ArrayList par = ht["parametrs"] as ArrayList;
				if (!string.IsNullOrEmpty(_(ht["string"].ToString())))
				{
					if (par != null)
					{
						for (int i = 0; i < par.Count; i++)
						{
							// Each parameter is replaced in place by its translation only when _
							// returns something. Otherwise the raw value goes into the format
							// call.
							if (!string.IsNullOrEmpty(_(par[i].ToString())))
							{
								par[i] = _(par[i].ToString());
							}
						}
						if (string.IsNullOrEmpty (_(ht["string"].ToString())))
						{
							ret += string.Format(ht["string"].ToString(), par.ToArray());
						}
						else 
						{
							ret += string.Format(_(ht["string"].ToString()), par.ToArray());
						}
					}
					else
					{
						if (string.IsNullOrEmpty(_(ht["string"].ToString())))
						{
							ret += ht["string"].ToString();
						}
						else
						{
							ret += _(ht["string"].ToString());
						}
					}
				}
				else
				{
					// No translation exists for the key, so the raw "string" value itself is used
					// as the format pattern.
					if (par != null)
					{
						ret += string.Format(ht["string"].ToString(), par.ToArray());
					}
					else
					{
						ret += ht["string"].ToString();
					}
				}

				// Direct cast: when present, "addstring" must decode to an array, or the cast
				// throws InvalidCastException. Each entry is translated when possible and appended
				// with no separator.
				ArrayList addLine = (ArrayList)ht["addstring"];
				if (addLine != null)
				{
					for (int i = 0; i < addLine.Count; i++)
					{
						if (!string.IsNullOrEmpty(_(addLine[i].ToString())))
						{
							ret += _(addLine[i].ToString());
						}
						else {					
							ret += addLine[i].ToString();
						}
					}
				}
			}

			return string.IsNullOrEmpty(ret) ? string.Empty : ret;
		}

		// Reached when the input is not a JSON object, such as plain text or a bare key. Null or
		// empty input gives an empty string.
		return string.IsNullOrEmpty(json) ? string.Empty : string.IsNullOrEmpty(_(json)) ? json : _(json);
	}

	public void setTitleText_Base(string text)
	{
		// GUILabel returns null without acting when a label is missing, so this is harmless on
		// dialogs built without a title.
		GUILabel(titleTextInstanceShadow, JSONStringToTextString(text));
		GUILabel(titleTextInstance, JSONStringToTextString(text));

		if (titleOvalSprite != null)
		{
			// Oval width is the measured text width plus 30 px of padding, at a fixed height of
			// 22. The sprite position is set directly, so it adds left/top itself and negates y,
			// because sprite space grows upward.
			Vector2 ovalSize = titleStyle.sizeForText(title, width);
			ovalSize.x += 30f;
			titleRect = new Rect(posFonX + width / 2.0f - ovalSize.x / 2.0f, posFonY / 2.0f + 12, ovalSize.x, 22);
			titleOvalSprite.resize(ovalSize.x, 22);
			titleOvalSprite.position = new Vector3(left + posFonX + width / 2.0f - ovalSize.x / 2.0f + 2,
			                                       -(top + posFonY / 2.0f + 12), 0);
		}
	}

	/// <summary>
	/// Runs before any drawing. It loads each child toolkit that names an atlas config and orders
	/// the list. Each layer-0 toolkit is inserted at index 0, so children A(layer 5), B(0), C(0)
	/// end as [C, B, A].
	/// </summary>
	protected virtual void Awake()
	{
		useShareReward = DataServerCS.useShareReward;

		// MonoBehaviour flag: with it false, Unity skips the GUILayout pass for this component's
		// OnGUI calls.
		useGUILayout = false;
		foreach (Transform child in transform)
		{
			UIToolkit uiToolkit = child.GetComponent<UIToolkit>();
			if (uiToolkit != null)
			{
				if (!string.IsNullOrEmpty(uiToolkit.texturePackerConfigName))
				{
					uiToolkit.loadTextureAndPrepareForUse();
				}

				if (uiToolkit.layer == 0)
				{
					toolkits.Insert(0, uiToolkit);
				}
				else
				{
					toolkits.Add(uiToolkit);
				}
			}
		}
	}

	//Найти тулкит с определённым конфигом и слоем
	protected UIToolkit FindToolkit(string texturePackerConfigName, int layer)
	{
		// Linear scan in list order. The first toolkit whose config name and layer both match
		// wins, and null means none does.
		foreach(UIToolkit toolkit in toolkits)
		{
			if ((toolkit.texturePackerConfigName == texturePackerConfigName) && (toolkit.layer == layer))
			{
				return toolkit;
			}
		}
		return null;
	}

	//Найти первый тулкит в котором есть такая текстура
	protected UIToolkit FindToolkitForTexture(string texName)
	{
		// Keeps only the part after the last '/', so "GUI/panels/backWnd" is looked up as
		// "backWnd". A toolkit whose config name equals the full path also matches. Frame names
		// are tried bare, then with ".png" and ".jpg", and the first toolkit in list order wins,
		// so layer-0 batches take priority.
		string filename = texName;
		int index = texName.LastIndexOf('/');
		if (index >= 0)
		{
			filename = texName.Substring(index+1);
		}
		foreach(UIToolkit toolkit in toolkits)
		{
			if (toolkit.texturePackerConfigName == texName)
			{
				return toolkit; // upper layer
			}
			UITextureInfo textureInfo = toolkit.textureInfoForFilename(filename);
			if (textureInfo != null)
			{
				return toolkit; // upper layer
			}
			textureInfo = toolkit.textureInfoForFilename(filename + ".png");
			if (textureInfo != null)
			{
				return toolkit; // upper layer
			}
			textureInfo = toolkit.textureInfoForFilename(filename + ".jpg");
			if (textureInfo != null)
			{
				return toolkit; // upper layer
			}
		}
		return null;
	}

	//Найти первый тулкит в котором есть такая текстура c опред. слоем
	protected UIToolkit FindToolkitForTexture(string texName, int layer)
	{
		// Same search as the overload above, but toolkits on any other layer are skipped. A
		// texture already held on a different layer is therefore not found here, which lets
		// GetToolkitForTexture build a separate batch for this layer.
		string filename = texName;
		int index = texName.LastIndexOf('/');
		if (index >= 0)
		{
			filename = texName.Substring(index+1);
		}
		foreach(UIToolkit toolkit in toolkits)
		{
			if (toolkit.layer != layer)
				continue;
			if (toolkit.texturePackerConfigName == texName)
			{
				return toolkit; // upper layer
			}
			UITextureInfo textureInfo = toolkit.textureInfoForFilename(filename);
			if (textureInfo != null)
			{
				return toolkit; // upper layer
			}
			textureInfo = toolkit.textureInfoForFilename(filename + ".png");
			if (textureInfo != null)
			{
				return toolkit; // upper layer
			}
			textureInfo = toolkit.textureInfoForFilename(filename + ".jpg");
			if (textureInfo != null)
			{
				return toolkit; // upper layer
			}
		}
		return null;
	}

	//Создать тулкит с определённым конфигом и слоем
	public UIToolkit GetToolkitForTexture(UITexture tex, int layer)
	{
		// Returns the existing batch for this texture and layer, or builds one. The new geometry
		// and toolkit become children of the dialog, placed and scaled like UIUpdatePosition does
		// (z = layer, y negated). The atlas is loaded from its config name, or a texture already
		// held by the UITexture is used.
		UIToolkit toolkit = FindToolkitForTexture(tex.name, layer);
		if (toolkit == null)
		{
			// create geometry
			GameObject geometry = new GameObject(tex.textureFilename + " UIGeometry");
			geometry.AddComponent<MeshFilter>();
			geometry.AddComponent<MeshRenderer>();
			geometry.transform.parent = transform;
			geometry.transform.localPosition = new Vector3(position.x, -position.y, layer);
			geometry.transform.localScale = new Vector3(scale * scaleForResolution, scale * scaleForResolution, 1);
			geometry.gameObject.layer = UI.instance.layer;
			// create toolkit
			GameObject toolkitGameObject = new GameObject(tex.textureFilename + " UIToolkit");
			toolkit = toolkitGameObject.AddComponent<UIToolkit>();
			toolkit.transform.parent = transform;
			toolkit.gameObject.layer = UI.instance.layer;
			toolkit.layer = layer;
			toolkit.geometry = geometry;
			toolkit.texturePackerConfigName = tex.textureFilename;
			toolkit.material = UI.instance.material;
			if (tex.texture == null)
			{
				toolkit.loadTextureAndPrepareForUse ();
			}
			else 
			{
				toolkit.setTextureAndPrepareForUse (tex.texture);
			}
			// Appended, so a created toolkit becomes FirstToolkit only when the list was empty.
			toolkits.Add(toolkit);
			// When the dialog is inactive, the new objects are deactivated too, so they do not
			// render until the dialog is shown.
			if (! gameObject.active)
			{
				geometry.active = false;
				toolkit.active = false;
			}
		}
		return toolkit;
	}

	protected UIToolkit FirstToolkit()
	{
		// Because Awake puts layer-0 toolkits first, the overloads that default to "the first
		// toolkit's layer" normally draw on layer 0. With no toolkit, those overloads fall back to
		// layer 0.
		if (toolkits.Count > 0)
		{
			return toolkits[0] as UIToolkit;
		}
		return null;
	}

	public UITexture UILoadTexture(string texName)
	{
		// Returns null when no toolkit of this dialog holds the image. LoadTextures relies on this
		// and leaves such fields null.
		UIToolkit toolkit = FindToolkitForTexture(texName);
		if (toolkit == null)
		{
			return null;
		}
		return new UITexture(toolkit, texName);
	}

	public void LoadTextures()
	{
		// Each block only fills a field that is still null, so repeated calls from many dialogs
		// are cheap. The fonts are built first, because buttonStyle copies labelStyle.
		if (labelStyle == null)
		{
			UIText langFont = new UIText("LATINOITALI", "LATINOITALI.png");
			labelStyle = new UITextStyle(langFont);
			labelStyle.color = DialogBase.highlightColor;
		}

		if (label3DStyle == null)
		{
			UIText lang3DFont = new UIText("LATINOOUT", "LATINOOUT.png");
			label3DStyle = new UITextStyle(lang3DFont);
		}

		if (textStyle == null)
		{
			UIText langFontRed = new UIText("LATINO_RED", "LATINO_RED.png");
			textStyle = new UITextStyle(langFontRed);
			textStyle.color = DialogBase.highlightColor;
		}

		if (smallStyle == null)
		{
			UIText langFontSmall = new UIText("LATINO", "LATINO.png");
			smallStyle = new UITextStyle(langFontSmall);
			smallStyle.color = DialogBase.highlightColor;
		}

		if (titleStyle == null)
		{
			UIText langFontBig = new UIText("LATINO_BIG", "LATINO_BIG.png");
			titleStyle = new UITextStyle(langFontBig);
			titleStyle.color = new Color(0.98039216f, 0.90588236f, 0.64705884f);
		}

		if (buttonStyle == null)
		{
			// Copies labelStyle and changes only the colour, so labelStyle must already exist at
			// this point.
			buttonStyle = new UITextStyle(labelStyle);
			buttonStyle.color = DialogBase.labelColor;
		}

		if (marqueeBackground == null)
		{
			marqueeBackground = UILoadTexture("GUI/panels/forexfon");
		}

		if (titleSlot == null)
		{
			titleSlot = UILoadTexture("GUI/panels/lunka");
		}

		if (OkBtnTexture2 == null)
		{
			OkBtnTexture2 = UILoadTexture("GUI/buttons/vBtn2");
		}
		if (NoBtnTexture2 == null)
		{
			NoBtnTexture2 = UILoadTexture("GUI/buttons/xBtn2");
		}
		if (backWnd == null)
		{
			backWnd = UILoadTexture("GUI/panels/backWnd");
		}
		if (btnGold1 == null)
		{
			btnGold1 = UILoadTexture("GUI/buttons/btnGold");
		}
		if (btnSilver1 == null)
		{
			btnSilver1 = UILoadTexture("GUI/buttons/btnSilver");
		}
		if (coinsGold == null)
		{
			coinsGold = UILoadTexture("GUI/buttons/coins_gold");
		}
		if (coinsSilver == null)
		{
			coinsSilver = UILoadTexture("GUI/buttons/coins_silver");
		}
		if (silverCoins == null)
		{
			silverCoins = UILoadTexture("GUI/buttons/coins_silver_min");
		}
		if (goldCoins == null)
		{
			goldCoins = UILoadTexture("GUI/buttons/coins_gold_min");
		}
		if (expStar == null)
		{
			expStar = UILoadTexture("GUI/icons/exp");
		}
		if (leftBtnTexture == null)
		{
			leftBtnTexture = UILoadTexture("GUI/buttons/lev");
		}
		if (rightBtnTexture == null)
		{
			rightBtnTexture = UILoadTexture("GUI/buttons/prav");
		}
		if (pero == null)
		{
			pero = UILoadTexture("GUI/panels/pero");
		}
		
		if (zBtn == null)
		{
			zBtn = UILoadTexture("GUI/buttons/zBtn");
		}
		if (FbBtn == null)
		{
			FbBtn = UILoadTexture("GUI/icons/Facebook_icon");
		}
		if (TwBtn == null)
		{
			TwBtn = UILoadTexture("GUI/icons/Twitter_icon");
		}
		if (VkBtn == null)
		{
			VkBtn = UILoadTexture("GUI/icons/vkontakte_icon");
		}
		if (FbBtn_gray == null)
		{
			FbBtn_gray = UILoadTexture("GUI/icons/Facebook_icon_gray");
		}
		if (TwBtn_gray == null)
		{
			TwBtn_gray = UILoadTexture("GUI/icons/Twitter_icon_gray");
		}
		if (VkBtn_gray == null)
		{
			VkBtn_gray = UILoadTexture("GUI/icons/vkontakte_icon_gray");
		}

		if (borderItem == null)
		{
			borderItem = UILoadTexture("GUI/panels/formboost");
		}
		if (borderItemCostExp == null)
		{
			borderItemCostExp = UILoadTexture("GUI/panels/ooo02");
		}
		if (gorodPanel02 == null)
		{
			gorodPanel02 = UILoadTexture("GUI/panels/gorodPanel02");
		}

		if (fabricbg == null)
		{
			fabricbg = UILoadTexture("fabricbg");
		}

		if (resfon == null)
		{
			resfon = UILoadTexture("GUI/panels/resfon");
		}
		if (resfon_locked == null)
		{
			resfon_locked = UILoadTexture("GUI/panels/resfon_locked");
		}
		if (resfon_question == null)
		{
			resfon_question = UILoadTexture("GUI/panels/resfon_question");
		}
		if (resLight == null)
		{
			// Stored as a raw Texture, unlike its neighbours.
			resLight = Core.loadTexture("GUI/panels/resLight");
		}
		if (resProgress == null)
		{
			resProgress = UILoadTexture("GUI/panels/progress");
		}
		if (resLock == null)
		{
			resLock = UILoadTexture("GUI/panels/resLock");
		}

		if (shopPanel1 == null)
		{
			shopPanel1 = UILoadTexture("GUI/CityBuildings/shop1");
		}
		if (storePanel1 == null)
		{
			storePanel1 = UILoadTexture("GUI/CityBuildings/storehouse1");
		}
		if (academyPanel1 == null)
		{
			academyPanel1 = UILoadTexture("GUI/CityBuildings/academy1");
		}
		if (townhallPanel1 == null)
		{
			townhallPanel1 = UILoadTexture("GUI/CityBuildings/townhall1");
		}

		if (shopkeeperActive == null)
		{
			shopkeeperActive = UILoadTexture("GUI/shopkeeper/shopkeeper");
		}
		if (shopkeeper == null)
		{
			shopkeeper = UILoadTexture("GUI/shopkeeper/shopkeeper_monochrome");
		}

		if (traderActive == null)
		{
			// Wraps a standalone texture instead of an atlas frame. Drawing it through
			// GUIDrawTexture finds no atlas and gets its own toolkit from GetToolkitForTexture.
			traderActive = new UITexture(Core.loadTexture("Middleman"));
		}
		if (trader == null)
		{
			trader = new UITexture(Core.loadTexture("MiddlemanMono"));
		}
		if (ActiveAirship == null)
		{
			ActiveAirship = UILoadTexture("GUI/Airship/derejabl1");
		}
		if (Airship == null)
		{
			Airship = UILoadTexture("GUI/Airship/derejabl_lock");
		}

		if (fortunetellerActive == null)
		{
			fortunetellerActive = UILoadTexture("GUI/shopkeeper/gadalkabuy");
		}
		if (fortuneteller == null)
		{
			fortuneteller = UILoadTexture("GUI/shopkeeper/gadalka_monochrome");
		}

		if (windowPanel == null)
		{
			windowPanel = UILoadTexture("GUI/panels/windowPanel");
		}

		if (taskCompletedIcon == null)
		{
			taskCompletedIcon = UILoadTexture("GUI/buttons/completed_icon");
		}

		if (checkboxHighlight == null)
		{
			checkboxHighlight = UILoadTexture("GUI/buttons/checkbox_highlight");
		}

		if (checkboxChecked == null)
		{
			checkboxChecked = UILoadTexture("GUI/buttons/checkbox_checked");
		}

		if (checkboxUnchecked == null)
		{
			checkboxUnchecked = UILoadTexture("GUI/buttons/checkbox_unchecked");
		}

		if (loader == null)
		{
			loader = UILoadTexture ("GUI/loader");
		}

		if (spade == null)
		{
			spade = UILoadTexture ("GUI/buttons/boosts/shovelSilver");
		}

		if (shovel == null)
		{
			shovel = UILoadTexture ("GUI/buttons/boosts/ShovelGold");
		}

		if (oil == null)
		{
			oil = UILoadTexture ("GUI/buttons/boosts/oil");
		}

		if (can == null)
		{
			can = UILoadTexture ("GUI/buttons/boosts/can");
		}

		if (bur == null)
		{
			bur = UILoadTexture ("GUI/buttons/boosts/bur");
		}
		if (antracit == null)
		{
			antracit = UILoadTexture ("GUI/buttons/boosts/antracit");
		}
		if (Ballast == null) 
		{
			// These airship textures are also standalone, each loaded from its own file rather
			// than looked up in a toolkit.
			Ballast = new UITexture(Core.loadTexture ("GUI/Airship/Ballast"));
		}

		if (BalastActive == null) 
		{
			BalastActive = new UITexture(Core.loadTexture ("GUI/Airship/balast_on"));
		}

		if (Diesel == null) 
		{
			Diesel = new UITexture(Core.loadTexture ("GUI/Airship/Diesel"));
		}

		if (DieselActive == null) 
		{
			DieselActive = new UITexture(Core.loadTexture ("GUI/Airship/diesel_on"));
		}

		if (Helium == null) 
		{
			Helium = new UITexture(Core.loadTexture ("GUI/Airship/Helium"));
		}

		if (HeliumActive == null) 
		{
			HeliumActive = new UITexture(Core.loadTexture ("GUI/Airship/Helium_on"));
		}

		if (Invitevisa == null) 
		{
			Invitevisa = new UITexture(Core.loadTexture ("GUI/Airship/Invitevisa"));
		}

		if (InvitevisaActive == null) 
		{
			InvitevisaActive = new UITexture(Core.loadTexture ("GUI/Airship/invitevisa_on"));
		}

		if (resTexture == null)
		{
			resTexture = UILoadTexture ("products");
		}
	}

	/// <summary>
	/// Sizes and centres the dialog in the 1024×768 canvas and picks its scale. On a 1136×640
	/// screen, markupWidth = 768·1136/640 = 1363.2. A 600×400 dialog grows to 636×448, giving left
	/// = 194 and top = 160. If scaleMax were 1, scale = min(1136/636, 640/448) = 1.43, and
	/// scaleForResolution = min(√(640/768), 1.43) ≈ 0.913.
	/// </summary>
	public void BasicStart()
	{
		markupWidth = 768f * Screen_width / Screen_height;
		markupHeight = 768;
		width += 36;
		left = (1024-width) / 2f;

		height += 48;
		top = (768-height) / 2f;

		// A value of -1 means unset. right and bottom then default to the opposite margins,
		// measured from the far canvas edge.
		if (right == -1)
			right = (1024 - left);

		if (bottom == -1) 
			bottom = (768 - top);

		float scale;

		// Chosen by type name: dialogs whose class name contains "FabricDialog" leave 10% extra
		// vertical room.
		if (GetType().Name.Contains("FabricDialog"))
		{
			scale = Mathf.Min (Screen_width / ((width) * scaleMax), 
			                   Screen_height / ((height) * scaleMax * 1.1f));
		}  
		else 
		{
			// Screens whose short side is exactly 320 px overwrite scaleMax for this dialog, and
			// the value persists for the later animation.
			if (Screen_height == 320) {
				scaleMax = 1.02f;
			}
			scale = Mathf.Min (Screen_width / ((width) * scaleMax),
			                   Screen_height / ((height) * scaleMax));
		}

		// The square root makes a small screen shrink the dialog less than linearly. At 320 px
		// high, the factor is √(320/768) ≈ 0.65 rather than 0.42. It is also capped by the fit
		// scale so the window stays on screen.
		scaleForResolution = Mathf.Min(Mathf.Sqrt(Screen_height / 768f), scale);

		// Default 1 means the share checkboxes start ticked until the user has unticked one and it
		// was saved.
		fbClicked = (PlayerPrefs.GetInt("fbClicked", 1) != 0);
		twClicked = (PlayerPrefs.GetInt("twClicked", 1) != 0);
		vkClicked = (PlayerPrefs.GetInt("vkClicked", 1) != 0);
	}

	protected void updateOkBtn()
	{
		// Reset to zero first, so callers can test height > 0 to see whether an OK button exists.
		OkBtnRect = new Rect (0.0f, 0.0f, 0.0f, 0.0f);
		if (isOK)
		{
			// Anchors the button over the bottom-right corner of TopDialogRealrect. With a 60×60
			// texture, xMax = 800 and yMax = 600, and a No button also shown (off = 69), x = 800 −
			// 44.4 − 69 = 686.6 and y = 562.5. _OkBtnRect is a touch area 1.5 times the size,
			// pulled up and left by scaleToNormDuration times the size.
			float off = 0;
			if(isNO)
				off = NoBtnTexture2.width * 1.15f;
			OkBtnCoord.x = TopDialogRealrect.xMax - OkBtnTexture2.width / 1.35f - off;
			OkBtnCoord.y = TopDialogRealrect.yMax - OkBtnTexture2.height / 1.6f;

			OkBtnRect = new Rect(OkBtnCoord.x, OkBtnCoord.y, OkBtnTexture2.width, OkBtnTexture2.height);
			_OkBtnRect = new Rect (OkBtnRect.x - scaleToNormDuration * OkBtnTexture2.width, OkBtnCoord.y - scaleToNormDuration * OkBtnTexture2.height,
			                      OkBtnTexture2.width * 1.5f, OkBtnTexture2.height * 1.5f);
		}
	}

	protected void updateNoBtn()
	{
		NoBtnRect = new Rect (0.0f, 0.0f, 0.0f, 0.0f);
		if (isNO)
		{
			// Same corner anchoring as the OK button, but never shifted, so with both buttons
			// shown, No sits at the corner and OK to its left.
			NoBtnCoord.x = TopDialogRealrect.xMax - NoBtnTexture2.width / 1.35f;
			NoBtnCoord.y = TopDialogRealrect.yMax - NoBtnTexture2.height / 1.6f;

			NoBtnRect = new Rect(NoBtnCoord.x, NoBtnCoord.y, NoBtnTexture2.width, NoBtnTexture2.height);
			_NoBtnRect = new Rect (NoBtnRect.x - scaleToNormDuration * NoBtnTexture2.width, NoBtnCoord.y - scaleToNormDuration * NoBtnTexture2.height,
			                      NoBtnTexture2.width * 1.5f, NoBtnTexture2.height * 1.5f);
		}
	}

	protected virtual void OkBtnOnMouseEnter(UIButton button)
	{}

	protected virtual void NoBtnOnMouseEnter(UIButton button)
	{}

	public virtual void DialogInit(int wnd)
	{
	}

	public virtual void DialogPreInit(int wnd)
	{}
	
	/// <summary>
	/// Builds the whole dialog in a fixed order: shadow, Appear (sets started and the starting
	/// scale), DialogPreInit, title, OK/No buttons, DialogInit, then a mesh rebuild of every
	/// toolkit. Subclasses add their content in the hooks, so anything drawn there lands in the
	/// same batches and gets flushed by the final loop.
	/// </summary>
	public void Construct()
	{
		double time0 = Core.getTime();
		canShowSocialButtons = Core.getLevel () >= 6 && !DataServerCS.ShouldUseActionsOnFacebook() ? true : false;

		UITexture shadow = UILoadTexture("GUI/panels/shadow");
		// The shadow is 1400×768 divided by this factor and centred on the canvas. left and top
		// are subtracted because GUIDrawTexture adds them back, so the shadow covers the screen
		// behind the window.
		float scale = scaleForResolution / (Screen_height / 768.0f) * scaleMin;
		// TaskDialog puts its shadow on layer 30 and FabricDialog on 20, both chosen by type name.
		// Every other dialog uses bgLayer.
		int layerCF = bgLayer;
		if (GetType().Name.Contains("TaskDialog"))
		{
			layerCF = 30;
		}
		if (GetType().Name.Contains("FabricDialog"))
		{
			layerCF = 20;
		}
		UISprite shadowSprite = GUIDrawTexture(new Rect((1024 - 1400 / scale) / 2.0f - left,
		                                       (768 - 768 / scale) / 2.0f - top,
		                                       1400 / scale, 768 / scale),
		                           shadow, layerCF);
		// Trims the shadow's UV frame with UIExtensions.Deflate, using a one-pixel margin against
		// the texture size.
		shadowSprite.uvFrame = UIExtensions.Deflate(shadowSprite.uvFrame, new Vector2(1.0f, 1.0f), shadow.textureSize);
		if (!started)
			Appear();

		DialogPreInit(0);

		if (!string.IsNullOrEmpty(title))
		{
			title = JSONStringToTextString(title);
			Vector2 ovalSize = UIDialog.titleStyle.sizeForText(title, width);
			ovalSize.x += 30f;
			titleRect = new Rect(posFonX + width / 2.0f - ovalSize.x / 2.0f + 2,
					                             posFonY / 2.0f + 12,
					                             ovalSize.x,
					                             22);
			
			titleOvalSprite = GUIDrawTexture(titleRect, UIDialog.titleSlot);

			// The shadow label box starts 11 px above the oval and is 14 px taller. The main label
			// is then drawn 3 px higher, so the black copy shows as a drop shadow below it. With
			// posFonY = 40, the shadow is at y = 21 and the main text at y = 18.
			Rect shadowTitleRect = new Rect(posFonX, posFonY / 2.0f + 12, width, 22);
			shadowTitleRect.y -= 11;
			shadowTitleRect.height += 14;
			UITextStyle titleShadowStyle = new UITextStyle(UIDialog.titleStyle);
			titleShadowStyle.alignment = TextAnchor.MiddleCenter;
			titleShadowStyle.color = Color.black;
			UITextStyle titleStyle = new UITextStyle(UIDialog.titleStyle);
			titleStyle.alignment = TextAnchor.MiddleCenter;

			titleTextInstanceShadow = GUILabel(shadowTitleRect, title, titleShadowStyle);
			shadowTitleRect.y -= 3;
			titleTextInstance = GUILabel(shadowTitleRect, title, titleStyle);
		}

		//init buttons (for touch messages)
		if (!isButtonsInited)
		{
			isButtonsInited = true;
			updateOkBtn ();
			updateNoBtn ();
			if (isOK)
				AddButton ("OkBtn", _OkBtnRect);

			if (isNO)
				AddButton ("NoBtn", _NoBtnRect);
		}

		// Skips drawing when updateOkBtn left a zero rectangle.
		if (isOK && OkBtnRect.height > 0)
		{
			GUIButton(OkBtnRect, OkBtnTexture2, OnOkBtnClicked, OkBtnOnMouseEnter);
		}

		if (isNO && NoBtnRect.height > 0)
		{
			GUIButton(NoBtnRect, NoBtnTexture2, OnNoBtnClicked, NoBtnOnMouseEnter);
		}

		DialogInit(0);

		# region Final build
		// Sprites added during construction appear only after each toolkit rebuilds its mesh, so
		// this must come after DialogInit.
		foreach (UIToolkit toolkit in toolkits)
		{
			toolkit.forceUpdateMeshProperties();
		}
		# endregion

		ESDebug.Log("Dialog takes " + (Core.getTime() - time0));
	}

	public void Destruct ()
	{
		// Does nothing before the dialog has started. Afterwards it empties every toolkit but
		// keeps the toolkits, so a later Construct can draw into them again.
		if (!started) return;
		foreach (UIToolkit toolkit in toolkits)
		{
			toolkit.destroyAllElements();
			toolkit.forceUpdateMeshProperties();
		}
	}

	public UISprite[] DrawWindowCenter(Rect rc, int layer)
	{
		// Tiles the windowPanel centre region (32,51,181×172 px) inside rc, with a 25 px top
		// margin and 7 px on the other sides.
		float topBorder = 25.0f;
		float leftBorder = 7.0f;
		float rightBorder = 7.0f;
		float bottomBorder = 7.0f;

		Rect centerPixels = new Rect(32, 51, 181, 172);
		return DrawWindowCenter(windowPanel, rc, rightBorder, topBorder, leftBorder, bottomBorder, centerPixels, true, layer);
	}

	public UISprite[] DrawWindowCenter(Rect rc)
	{
		float topBorder = 25.0f;
		float leftBorder = 7.0f;
		float rightBorder = 7.0f;
		float bottomBorder = 7.0f;

		Rect centerPixels = new Rect(32, 51, 181, 172);
		return DrawWindowCenter(windowPanel, rc, rightBorder, topBorder, leftBorder, bottomBorder, centerPixels, true, bgLayer);
	}
	public UISprite[] DrawWindowCenter(UITexture tex, Rect rc, float lm, float tm, float rm, float bm, Rect centerPixels, bool tile = false)
	{
		// Defaults the layer to that of the first toolkit, or 0 when there is none.
		UIToolkit toolkit = FirstToolkit();
		return DrawWindowCenter(tex, rc, lm, tm, rm, bm, centerPixels, tile, toolkit != null ? toolkit.layer : 0);
	}
	public UISprite[] DrawWindowCenter(UITexture tex, Rect rc, float lm, float tm, float rm, float bm, Rect centerPixels, bool tile, int layer)
	{
		// Fills the inner rect with copies of the centreSlice source area, either as one stretched
		// sprite or as a grid. The tile count is the rounded ratio of inner size to source size,
		// at least 1. Tiles are then widened to cover the area exactly. For an inner width of 401
		// with a 181 px source, nx = 2 and w = 201, and the margin shifts left by (402 − 401 +
		// 1)/2 = 1 in integer division.
		UISprite[] sprites = null;
		int w = (int)centerPixels.width;
		int h = (int)centerPixels.height;
		Rect r = centerPixels;
		Rect cr = new Rect(rc.x + lm, rc.y + tm, rc.width - lm - rm, rc.height - tm - bm);
		if (tile)
		{
			int nx = (int)Mathf.Round(cr.width / w);
			int ny = (int)Mathf.Round(cr.height / h);
			if (nx < 1)
				nx = 1;
			if (ny < 1)
				ny = 1;
			w = (int)Mathf.Ceil(cr.width / nx);
			h = (int)Mathf.Ceil(cr.height / ny);
			lm -= (w * nx - (int)cr.width + 1) / 2;
			tm -= (h * ny - (int)cr.height + 1) / 2;
			cr = new Rect(rc.x + lm, rc.y + tm, w * nx, h * ny);
			// Sprites are stored column by column, at index x·ny + y.
			sprites = new UISprite[nx * ny];
			for (int x = 0; x < nx; x++)
			{
				for (int y = 0; y < ny; y++)
				{
					sprites[x * ny + y] = GraphicsDrawTexture(new Rect(cr.x + (x*w), cr.y + (y*h), w, h),
					                                          tex, r, 0, 0, 0, 0, layer);
				}
			}
		}
		else
		{
			sprites = new UISprite[1];
			sprites[0] = GraphicsDrawTexture(cr, tex, r, 0, 0, 0, 0, layer);
		}
		return sprites;
	}
	public UISprite[] DrawWindowBorder(Rect rc)
	{
		UIToolkit toolkit = FirstToolkit();
		return DrawWindowBorder(rc, toolkit != null ? toolkit.layer : 0);
	}
	public UISprite[] DrawWindowBorder(Rect rc, int layer)
	{
		// windowPanel border thicknesses in source pixels: 46 top, 28 bottom, 16 on each side.
		float topBorder = 46.0f;
		float bottomBorder = 28.0f;
		float leftBorder = 16.0f;
		float rightBorder = 16.0f;

		return DrawWindowBorder(windowPanel, rc, leftBorder, topBorder, rightBorder, bottomBorder, layer);
	}
	public UISprite[] DrawWindowBorder(UITexture tex, Rect rc, float lw, float th, float rw, float bh)
	{
		UIToolkit toolkit = FirstToolkit();
		return DrawWindowBorder(tex, rc, lw, th, rw, bh, toolkit != null ? toolkit.layer : 0);
	}
	public UISprite[] DrawWindowBorder(UITexture tex, Rect rc, float lw, float th, float rw, float bh, int layer)
	{
		// Nine-slice style frame built from twelve pieces. The top and bottom halves of the
		// texture form the corners, and lw/rw strips continue them one band further. The side
		// strips stretch over rc.height − 2·th − 2·bh, and an 8 px slice from the texture centre
		// stretches over rc.width − tex.width. rc must therefore be at least tex.width wide and
		// taller than 2·th + 2·bh, or these pieces get negative sizes.
		UISprite[] sprites = new UISprite[12];
		Rect r1 = new Rect(0.0f, 0.0f, tex.width / 2, th);
		Rect r2 = new Rect(0.0f, th, lw, th);
		sprites[0] = GraphicsDrawTexture(new Rect(rc.xMin + r1.x, rc.yMin + r1.y, r1.width, r1.height), tex, r1, 0, 0, 0, 0, layer);
		sprites[1] = GraphicsDrawTexture(new Rect(rc.xMin + r2.x, rc.yMin + r2.y, r2.width, r2.height), tex, r2, 0, 0, 0, 0, layer);
		
		Rect r3 = new Rect(tex.width / 2, 0.0f, tex.width / 2, th);
		Rect r4 = new Rect(tex.width - rw, th, rw, th);
		sprites[2] = GraphicsDrawTexture(new Rect(rc.xMax - r3.width, rc.yMin + r3.y, r3.width, r3.height), tex, r3, 0, 0, 0, 0, layer);
		sprites[3] = GraphicsDrawTexture(new Rect(rc.xMax - r4.width, rc.yMin + r4.y, r4.width, r4.height), tex, r4, 0, 0, 0, 0, layer);
		
		Rect r5 = new Rect(0.0f, tex.height - bh, tex.width / 2, bh);
		Rect r6 = new Rect(0.0f, tex.height - 2.0f * bh, lw, bh);
		sprites[4] = GraphicsDrawTexture(new Rect(rc.xMin + r5.x, rc.yMax - bh, r5.width, r5.height), tex, r5, 0, 0, 0, 0, layer);
		sprites[5] = GraphicsDrawTexture(new Rect(rc.xMin + r6.x, rc.yMax - 2.0f * bh, r6.width, r6.height), tex, r6, 0, 0, 0, 0, layer);

		Rect r7 = new Rect(tex.width / 2, tex.height - bh, tex.width / 2, bh);
		Rect r8 = new Rect(tex.width - rw, tex.height - 2.0f * bh, rw, bh);
		sprites[6] = GraphicsDrawTexture(new Rect(rc.xMax - r7.width, rc.yMax - bh, r7.width, r7.height), tex, r7, 0, 0, 0, 0, layer);
		sprites[7] = GraphicsDrawTexture(new Rect(rc.xMax - r8.width, rc.yMax - 2.0f * bh, r8.width, r8.height), tex, r8, 0, 0, 0, 0, layer);

		Rect r9 = new Rect(0.0f, 2.0f * th, lw, tex.height - 2.0f * th - 2.0f * bh);
		Rect r10 = new Rect(tex.width - rw, 2.0f * th, rw, tex.height - 2.0f * th - 2.0f * bh);
		sprites[8] = GraphicsDrawTexture(new Rect(rc.xMin + r9.x, rc.yMin + r9.y, r9.width, rc.height - 2.0f * th - 2.0f * bh), tex, r9, 0, 0, 0, 0, layer);
		sprites[9] = GraphicsDrawTexture(new Rect(rc.xMax - r10.width, rc.yMin + r10.y, r10.width, rc.height - 2.0f * th - 2.0f * bh), tex, r10, 0, 0, 0, 0, layer);

		Rect r11 = new Rect(tex.width / 2 - 4, 0.0f, 8.0f, th);
		Rect r12 = new Rect(tex.width / 2 - 4, tex.height - bh, 8.0f, bh);
		// Slot 10 is written through bgLayer, whose value is 10. It holds the stretched top edge
		// and slot 11 the bottom edge.
		sprites[bgLayer] = GraphicsDrawTexture(new Rect(rc.xMin + tex.width / 2, rc.yMin + r11.y, rc.width - tex.width, r11.height), tex, r11, 0, 0, 0, 0, layer);
		sprites[11] = GraphicsDrawTexture(new Rect(rc.xMin + tex.width / 2, rc.yMax - r12.height, rc.width - tex.width, r12.height), tex, r12, 0, 0, 0, 0, layer);
		return sprites;
	}
	/// <summary>
	/// Repositions existing sprites without recreating them. Each is centred in an equal-width slot
	/// across rc, so three sprites in a 300 px rect get centres at 50, 150 and 250. The y value is
	/// negated because sprite positions grow upward.
	/// </summary>
	public void GUIToolbar(UISprite[] sprites, Rect rc)
	{
		if (sprites == null)
			return;

		rc.x += left + currentOrigin.x;
		rc.y += top + currentOrigin.y;		
		for (int i = 0; i < sprites.Length; i++)
		{
			if (sprites[i] != null)
			{
				sprites[i].position = new Vector2(
			                                 rc.xMin + (i+0.5f) * rc.width / sprites.Length - 0.5f * sprites[i].width,
			                                 -(rc.yMin + 0.5f * rc.height - 0.5f * sprites[i].height));
			}
		}
	}

	public void GUIToolbar(ref UISprite[] sprites, Rect rc, Texture[] images, int layer)
	{
		GUIToolbar (ref sprites, rc, images, 1.0f, layer);
	}

	/// <summary>
	/// Keeps one sprite per image slot. A sprite is rebuilt only when its source texture changes, a
	/// null image hides it, and an unchanged one is just unhidden and not moved. A new image is
	/// shrunk to fit its tab while keeping its aspect ratio, then multiplied by imageScale, which
	/// may push it past the tab. A 200×100 image in a 100×80 tab scales by 0.5 to 100×50.
	/// </summary>
	public void GUIToolbar(ref UISprite[] sprites, Rect rc, Texture[] images, float imageScale, int layer)
	{
		if (sprites == null)
		{
			sprites = new UISprite[images.Length];
		}
		else if (images.Length > sprites.Length)
		{
			Array.Resize<UISprite>(ref sprites, images.Length);
		}

		float tabWidth = rc.width / images.Length;
		float tabHeight = rc.height;
		for (int i = 0; i < images.Length; i++)
		{
			if (images[i] != null)
			{
				if (sprites[i] != null && sprites[i].sourceTexture != images[i])
				{
					sprites[i].destroy();
					sprites[i] = null;
				}

				if (sprites[i] == null)
				{
					float width = images[i].width;
					float height = images[i].height;

					if (width > tabWidth || height > tabHeight)
					{
						float resizedImageScale = Mathf.Min(tabWidth / width, tabHeight / height);
						width *= resizedImageScale;
						height *= resizedImageScale;
					}

					width *= imageScale;
					height *= imageScale;

					Rect rect = new Rect(rc.xMin + (i + 0.5f) * rc.width / images.Length - 0.5f * width,
						rc.yMin + 0.5f * rc.height - 0.5f * height, width, height);
					// Reuses an atlas frame of the same name when a toolkit has one. Otherwise the
					// raw texture gets a toolkit of its own.
					UIToolkit toolkit = FindToolkitForTexture(images[i].name);
					if (toolkit != null)
					{
						sprites[i] = GUIDrawTexture(rect, new UITexture(toolkit, images[i].name), layer);
					}
					else
					{
						sprites[i] = GUIDrawTexture(rect, new UITexture(images[i]), layer);
					}
					// Recording the source lets the next call tell whether this slot's image has
					// changed.
					sprites[i].sourceTexture = images[i];
				}
				else
				{
					sprites[i].hidden = false;
				}
			}
			else
			{
				if (sprites[i] != null)
				{
					sprites[i].hidden = true;
				}
			}
		}
	}

	/// <summary>
	/// Same slot logic as the Texture version, but draws the UITexture directly without an atlas
	/// lookup.
	/// </summary>
	public void GUIToolbar(ref UISprite[] sprites, Rect rc, UITexture[] images, float imageScale, int layer)
	{
		if (sprites == null)
		{
			sprites = new UISprite[images.Length];
		}
		else if (images.Length > sprites.Length)
		{
			Array.Resize<UISprite>(ref sprites, images.Length);
		}

		float tabWidth = rc.width / images.Length;
		float tabHeight = rc.height;
		for (int i = 0; i < images.Length; i++)
		{
			if (images[i] != null)
			{
				if (sprites[i] != null && sprites[i].sourceTexture != images[i])
				{
					sprites[i].destroy();
					sprites[i] = null;
				}
				
				if (sprites[i] == null)
				{
					float width = images[i].width;
					float height = images[i].height;
					
					if (width > tabWidth || height > tabHeight)
					{
						float resizedImageScale = Mathf.Min(tabWidth / width, tabHeight / height);
						width *= resizedImageScale;
						height *= resizedImageScale;
					}
					
					width *= imageScale;
					height *= imageScale;
					
					Rect rect = new Rect(rc.xMin + (i + 0.5f) * rc.width / images.Length - 0.5f * width,
					                     rc.yMin + 0.5f * rc.height - 0.5f * height, width, height);
					sprites[i] = GUIDrawTexture(rect, images[i], layer);
					sprites[i].sourceTexture = images[i];
				}
				else
				{
					sprites[i].hidden = false;
				}
			}
			else
			{
				if (sprites[i] != null)
				{
					sprites[i].hidden = true;
				}
			}
		}
	}

	public void GUIToolbar(ref UITextInstance[] labels, Rect rc, string[] texts, UITextStyle style, int layer)
	{
		GUIToolbar(ref labels, 0, rc, texts, style, layer);
	}
	/// <summary>
	/// Writes into labels starting at index, which lets GUIToolbar3D store five copies in one
	/// array. Each label box is a square of side rc.height, centred in its slot. Existing labels
	/// get new text and are unhidden but not moved.
	/// </summary>
	public void GUIToolbar(ref UITextInstance[] labels, int index, Rect rc, string[] texts, UITextStyle style, int layer)
	{
		if (labels == null)
		{
			labels = new UITextInstance[texts.Length];
		}
		else if (texts.Length > labels.Length)
		{
			Array.Resize<UITextInstance>(ref labels, texts.Length);
		}

		for (int i = 0; i < texts.Length; i++)
		{
			if (texts[i] != null)
			{
				if (labels[i + index] == null)
				{
					Rect rect = new Rect(
						rc.xMin + (i + 0.5f) * rc.width / texts.Length - 0.5f * rc.height,
						rc.yMin,
						rc.height,
						rc.height);
					labels[i + index] = GUILabel(rect, texts[i], style, layer);
				}
				else
				{
					labels[i + index].text = texts[i];
					labels[i + index].hidden = false;
				}
			}
			else
			{
				if (labels[i + index] != null)
				{
					labels[i + index].hidden = true;
				}
			}
		}
	}
	public UITextInstance[] GUIToolbar(Rect rc, int selected, string[] texts, UITextStyle style, int layer)
	{
		// Creates fresh labels on every call, with nothing reused. A null text leaves a null
		// entry.
		UITextInstance[] labels = new UITextInstance[texts.Length];
		for (int i = 0; i < texts.Length; i++)
		{
			if (texts[i] != null)
			{
				Rect r = new Rect(
					rc.xMin + (i + 0.5f) * rc.width / texts.Length - 0.5f * rc.height,
					rc.yMin,
					rc.height,
					rc.height);
				labels[i] = GUILabel(r, texts[i], style, layer);
			}
		}
		return labels;
	}
	public void GUIToolbar3D(ref UITextInstance[] labels, Rect rc, string[] texts, UITextStyle style, int layer)
	{
		// The array holds five copies: slots [0, n) are the coloured text, and [n, 5n) are black
		// outlines. The rc nudges draw the outlines at (+1,0), (−1,0), (−1,+1) and (−1,−1), then
		// the main text at the original position. The array is only allocated when null, so a
		// reused one must already hold 5·texts.Length entries.
		if (labels == null)
		{
			labels = new UITextInstance[5 * texts.Length];
		}

		UITextStyle border = new UITextStyle(style);
		border.color = Color.black;

		rc.x += 1;
		GUIToolbar(ref labels, 1 * texts.Length, rc, texts, border, layer);
		rc.x -= 2;
		GUIToolbar(ref labels, 2 * texts.Length, rc, texts, border, layer);
		rc.y += 1;
		GUIToolbar(ref labels, 3 * texts.Length, rc, texts, border, layer);
		rc.y -= 2;
		GUIToolbar(ref labels, 4 * texts.Length, rc, texts, border, layer);
		rc.y += 1;

		rc.x += 1;
		GUIToolbar(ref labels, 0, rc, texts, style, layer);
	}
	public UITextInstance[] GUIToolbar3D(Rect rc, int selected, string[] texts, UITextStyle style, int layer)
	{
		// Same five-copy layout as the ref overload, built from fresh GUIToolbar results copied
		// into place.
		UITextInstance[] labels = new UITextInstance[5 * texts.Length];

		UITextStyle border = new UITextStyle(style);
		border.color = Color.black;

		rc.x += 1;
		Array.Copy(GUIToolbar(rc, selected, texts, border, layer), 0, labels, 1 * texts.Length, texts.Length);
		rc.x -= 2;
		Array.Copy(GUIToolbar(rc, selected, texts, border, layer), 0, labels, 2 * texts.Length, texts.Length);
		rc.y += 1;
		Array.Copy(GUIToolbar(rc, selected, texts, border, layer), 0, labels, 3 * texts.Length, texts.Length);
		rc.y -= 2;
		Array.Copy(GUIToolbar(rc, selected, texts, border, layer), 0, labels, 4 * texts.Length, texts.Length);
		rc.y += 1;

		rc.x += 1;
		Array.Copy(GUIToolbar(rc, selected, texts, style, layer), 0, labels, 0, texts.Length);
		
		return labels;
	}

	public void GUIBeginGroup(Rect rc)
	{
		currentOrigin = new Vector2(rc.x, rc.y);
	}
	public void GUIEndGroup()
	{
		currentOrigin = Vector2.zero;
	}

	public UISprite GraphicsDrawTexture(Rect rc, Texture tex, Rect srcRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder)
	{
		// Defaults the layer to that of the first toolkit, or 0 when there is none.
		UIToolkit toolkit = FirstToolkit();
		return GraphicsDrawTexture(rc, tex, srcRect, leftBorder, rightBorder, topBorder, bottomBorder, toolkit != null ? toolkit.layer : 0);
	}

	public UISprite GraphicsDrawTexture(Rect rc, Texture tex, Rect srcRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, int layer)
	{
		// Prefers the atlas frame with the same name, so sprites share an existing batch. An
		// unknown texture is wrapped on its own.
		UIToolkit toolkit = FindToolkitForTexture(tex.name);
		if (toolkit != null)
		{
			return GraphicsDrawTexture(rc, new UITexture(toolkit, tex.name), srcRect, leftBorder, rightBorder, topBorder, bottomBorder, layer);
		}
		return GraphicsDrawTexture(rc, new UITexture(tex), srcRect, leftBorder, rightBorder, topBorder, bottomBorder, layer);
	}

	public UISprite GraphicsDrawTexture(Rect rc, UITexture tex, Rect srcRect, int leftBorder = 0, int rightBorder = 0, int topBorder = 0, int bottomBorder = 0)
	{
		UIToolkit toolkit = FirstToolkit();
		return GraphicsDrawTexture(rc, tex, srcRect, leftBorder, rightBorder, topBorder, bottomBorder, toolkit != null ? toolkit.layer : 0);
	}

	/// <summary>
	/// Draws part of an image. srcRect is given in the untrimmed image's pixels and rc is the
	/// screen box for that part. rcScale is screen pixels per source pixel; a zero source size
	/// means scale 1. The source is clipped right and bottom to the trimmed sprite, shifted into
	/// frame space, and the destination is moved by the trim offset. With rc 100×100, src
	/// (0,0,50,50) and trim (5,5,40,40): scale 2, width clipped to 45, rc.x +10, rc.width 90.
	/// </summary>
	public UISprite GraphicsDrawTexture(Rect rc, UITexture tex, Rect srcRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, int layer)
	{
		rc.x += left + currentOrigin.x;
		rc.y += top + currentOrigin.y;

		float rcScaleX = rc.width / (srcRect.width > 0 ? srcRect.width : rc.width);
		float rcScaleY = rc.height / (srcRect.height > 0 ? srcRect.height : rc.height);

		if (srcRect.xMax > tex.info.spriteSourceSize.xMax)
		{
			srcRect.width -= srcRect.xMax - tex.info.spriteSourceSize.xMax;
		}
		if (srcRect.yMax > tex.info.spriteSourceSize.yMax)
		{
			srcRect.height -= srcRect.yMax - tex.info.spriteSourceSize.yMax;
		}
		srcRect.x -= tex.info.spriteSourceSize.x;
		srcRect.y -= tex.info.spriteSourceSize.y;

		rc.x += tex.info.spriteSourceSize.x * rcScaleX;
		rc.y += tex.info.spriteSourceSize.y * rcScaleY;
		rc.width = (srcRect.width > 0 ? srcRect.width : rc.width) * rcScaleX;
		rc.height = (srcRect.height > 0 ? srcRect.height : rc.height) * rcScaleY;

		srcRect.x += tex.info.frame.x;
		srcRect.y += tex.info.frame.y;

		// Reuses or creates the batch for this texture on the requested layer, then adds the
		// sprite at the current GUIdepth.
		UIToolkit toolkit = GetToolkitForTexture(tex, layer);
		UISprite sprite = new UISprite(rc, GUIdepth, new UIUVRect(srcRect, toolkit.textureSize));
		sprite.client.name = tex.name + " " + srcRect;
		toolkit.addSprite(sprite);
		return sprite;
	}

	/// <summary>
	/// Updates a sprite in place when the texture is the same, and rebuilds it when the texture
	/// differs. A null texture only hides it. The update path repeats the trim mapping of the
	/// create path, then moves and resizes the sprite, so callers can call this every frame.
	/// </summary>
	public void GraphicsDrawTexture(ref UISprite sprite, Rect rc, UITexture tex, Rect srcRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, int layer)
	{
		if (tex == null)
		{
			if (sprite != null)
			{
				sprite.hidden = true;
			}
			return;
		}
		
		if (sprite != null && sprite.sourceTexture != tex)
		{
			sprite.destroy();
			sprite = null;
		}
		
		if (sprite == null)
		{
			sprite = GraphicsDrawTexture(rc, tex, srcRect, leftBorder, rightBorder, topBorder, bottomBorder, layer);
			sprite.sourceTexture = tex;
		}
		else
		{
			float rcScaleX = rc.width / (srcRect.width > 0 ? srcRect.width : rc.width);
			float rcScaleY = rc.height / (srcRect.height > 0 ? srcRect.height : rc.height);

			if (srcRect.xMax > tex.info.spriteSourceSize.xMax)
			{
				srcRect.width -= srcRect.xMax - tex.info.spriteSourceSize.xMax;
			}
			if (srcRect.yMax > tex.info.spriteSourceSize.yMax)
			{
				srcRect.height -= srcRect.yMax - tex.info.spriteSourceSize.yMax;
			}
			srcRect.x -= tex.info.spriteSourceSize.x;
			srcRect.y -= tex.info.spriteSourceSize.y;
			
			rc.x += tex.info.spriteSourceSize.x * rcScaleX;
			rc.y += tex.info.spriteSourceSize.y * rcScaleY;
			rc.width = (srcRect.width > 0 ? srcRect.width : rc.width) * rcScaleX;
			rc.height = (srcRect.height > 0 ? srcRect.height : rc.height) * rcScaleY;
			
			srcRect.x += tex.info.frame.x;
			srcRect.y += tex.info.frame.y;

			sprite.uvFrame = new UIUVRect(srcRect, tex.textureSize);
			sprite.hidden = false;
			sprite.position = new Vector2(left + currentOrigin.x + rc.x, -(top + currentOrigin.y + rc.y));
			sprite.resize(rc.width, rc.height);
		}
	}

	/// <summary>
	/// Reuses the sprite across calls. A new texture rebuilds it, a null texture hides it, and the
	/// same texture only moves and resizes it, with no trim correction.
	/// </summary>
	public void GUIDrawTexture(ref UISprite sprite, Rect rc, Texture tex, int layer)
	{
		if (tex == null)
		{
			if (sprite != null)
			{
				sprite.hidden = true;
			}
			return;
		}

		if (sprite != null && sprite.sourceTexture != tex)
		{
			sprite.destroy();
			sprite = null;
		}

		if (sprite == null)
		{
			sprite = GUIDrawTexture(rc, tex, layer);
			sprite.sourceTexture = tex;
		}
		else
		{
			sprite.hidden = false;
			sprite.position = new Vector2(left + currentOrigin.x + rc.x, -(top + currentOrigin.y + rc.y));
			sprite.resize(rc.width, rc.height);
		}
	}

	public void GUIDrawTexture(ref UISprite sprite, Rect rc, UITexture tex, int layer)
	{
		GUIDrawTexture(ref sprite, rc, tex, Color.white, layer);
	}

	/// <summary>
	/// Like the overload above, but the update path applies the trim correction of GUIDrawTexture.
	/// The tint is set on both the create and the update path.
	/// </summary>
	public void GUIDrawTexture(ref UISprite sprite, Rect rc, UITexture tex, UnityEngine.Color color, int layer)
	{
		if (tex == null)
		{
			if (sprite != null)
			{
				sprite.hidden = true;
			}
			return;
		}
		
		if (sprite != null && sprite.sourceTexture != tex)
		{
			sprite.destroy();
			sprite = null;
		}
		
		if (sprite == null)
		{
			sprite = GUIDrawTexture(rc, tex, layer);
			sprite.sourceTexture = tex;
		}
		else
		{
			float rcScaleX = rc.width / tex.info.sourceSize.x;
			float rcScaleY = rc.height / tex.info.sourceSize.y;
			
			rc.x += tex.info.spriteSourceSize.x * rcScaleX;
			rc.y += tex.info.spriteSourceSize.y * rcScaleY;
			rc.width = tex.info.frame.width * rcScaleX;
			rc.height = tex.info.frame.height * rcScaleY;
			
			sprite.hidden = false;
			sprite.position = new Vector2(left + currentOrigin.x + rc.x, -(top + currentOrigin.y + rc.y));
			sprite.resize(rc.width, rc.height);
		}
		sprite.color = color;
	}

	public UISprite GUIDrawTexture(Rect rc, UITexture tex)
	{
		UIToolkit toolkit = FirstToolkit();
		return GUIDrawTexture(rc, tex, toolkit != null ? toolkit.layer : 0);
	}

	public UISprite GUIDrawTexture(Rect rc, Texture tex)
	{
		UIToolkit toolkit = FirstToolkit();
		return GUIDrawTexture(rc, tex, toolkit != null ? toolkit.layer : 0);
	}

	public UISprite GUIDrawTexture(Rect rc, Texture tex, int layer)
	{
		return GUIDrawTexture(rc, tex, layer, false );
	}

	/// <summary>
	/// With useDefault set, the atlas lookup is skipped and the texture always gets its own
	/// toolkit.
	/// </summary>
	public UISprite GUIDrawTexture(Rect rc, Texture tex, int layer, bool useDefault )
	{
		if( !useDefault )
		{
			UIToolkit toolkit = FindToolkitForTexture(tex.name, layer);
			if (toolkit != null)
			{
				return GUIDrawTexture(rc, new UITexture(toolkit, tex.name), layer);
			}
			return GUIDrawTexture(rc, new UITexture(tex), layer);
		}
		
		return GUIDrawTexture(rc, new UITexture(tex), layer );
	}

	/// <summary>
	/// Draws a whole image whose rc describes the untrimmed size. The sprite covers only the
	/// trimmed frame, offset inside rc. With sourceSize 100×100, trim offset (10,20), frame 80×60
	/// and rc 200×200, scale is 2, the sprite shifts by (20,40), and its size is 160×120.
	/// </summary>
	public UISprite GUIDrawTexture(Rect rc, UITexture tex, int layer)
	{
		rc.x += left + currentOrigin.x;
		rc.y += top + currentOrigin.y;
		
		float rcScaleX = rc.width / tex.info.sourceSize.x;
		float rcScaleY = rc.height / tex.info.sourceSize.y;
		
		rc.x += tex.info.spriteSourceSize.x * rcScaleX;
		rc.y += tex.info.spriteSourceSize.y * rcScaleY;
		rc.width = tex.info.frame.width * rcScaleX;
		rc.height = tex.info.frame.height * rcScaleY;

		UIToolkit toolkit = GetToolkitForTexture(tex, layer);
		UISprite sprite = new UISprite(rc, GUIdepth, tex.info.uvRect);
		sprite.client.name = tex.name;
		toolkit.addSprite(sprite);
		return sprite;
	}

	/// <summary>
	/// Depth given to every sprite and label created from now on. It is 0 unless a subclass changes
	/// it.
	/// </summary>
	public int GUIdepth { get; set; }

	/// <summary>
	/// Retitles all five copies made by the Label3D creators and unhides them. A null array returns
	/// null.
	/// </summary>
	public UITextInstance[] Label3D(UITextInstance[] labels, string title)
	{
		if (labels == null)
			return null;

		for (int i = labels.Length - 1; i >= 0; --i)
		{
			labels[i].text = title;
			labels[i].hidden = false;
		}
		return labels;
	}

	public UITextInstance[] Label3D(Rect rc, string title, Color shadowColor, Color contentColor, UITextStyle style, int delta)
	{
		UIToolkit toolkit = FirstToolkit();
		return Label3D(rc, title, shadowColor, contentColor, style, delta, toolkit != null ? toolkit.layer : 0);
	}

	public UITextInstance[] Label3D(Rect rc, string title, Color shadowColor, Color contentColor, UITextStyle style)
	{
		UIToolkit toolkit = FirstToolkit();
		return Label3D(rc, title, shadowColor, contentColor, style, 1, toolkit != null ? toolkit.layer : 0);
	}

	public UITextInstance[] Label3D(Rect rc, string title, Color shadowColor, Color contentColor, UITextStyle style, int delta, int layer)
	{
		// Four outline copies at (−d,−d), (+d,−d), (+d,+d) and (−d,+d) go into slots 1–4. The main
		// copy is created last, in slot 0, at the original spot.
		UITextInstance[] ret = new UITextInstance[5];
		UITextStyle nstyle = new UITextStyle(style);
		nstyle.color = shadowColor;

		rc.x -= delta;
		rc.y -= delta;
		ret[1] = GUILabel(rc, title, nstyle, layer);
		rc.x += 2 * delta;
		ret[2] = GUILabel(rc, title, nstyle, layer);
		rc.y += 2 * delta;
		ret[3] = GUILabel(rc, title, nstyle, layer);
		rc.x -= 2 * delta;
		ret[4] = GUILabel(rc, title, nstyle, layer);
		rc.x += delta;
		rc.y -= delta;
		ret[0] = GUILabel(rc, title, new UITextStyle(style) { color = contentColor }, layer);

		return ret;
	}

	public UITextInstance[] Label3D(Rect rc, string title, Color shadowColor, Color contentColor)
	{
		return Label3D(rc, title, shadowColor, contentColor, UIDialog.labelStyle, 1);
	}
	public UITextInstance[] Label3D(Rect rc, string title, Color shadowColor)
	{
		return Label3D(rc, title, shadowColor, UIDialog.labelStyle, 1);
	}
	public UITextInstance[] Label3D(Rect rc, string title, Color shadowColor, UITextStyle style)
	{
		return Label3D(rc, title, shadowColor, style, 1);
	}
	/// <summary>
	/// Uses the style's own colour for the main text.
	/// </summary>
	public UITextInstance[] Label3D(Rect rc, string title, Color shadowColor, UITextStyle style, int delta)
	{
		return Label3D(rc, title, shadowColor, style.color, style, delta);
	}

	/// <summary>
	/// Null-safe text update for an existing label, returning the same label.
	/// </summary>
	public UITextInstance GUILabel(UITextInstance label, string text)
	{
		if (label == null)
			return null;

		label.text = text;
		return label;
	}

	public UITextInstance GUILabel(Rect rc, string text)
	{
		return GUILabel(rc, text, labelStyle);
	}

	public UITextInstance GUILabel(Rect rc, string text, UITextStyle style)
	{
		UIToolkit toolkit = FirstToolkit();
		return GUILabel(rc, text, style, toolkit != null ? toolkit.layer : 0);
	}

	/// <summary>
	/// The rect is shifted to the anchor point that addTextInstance expects, which is its left,
	/// centre or right edge and its top, middle or bottom. A centred, middle-aligned rc of
	/// (100,50,200,40), with left 194 and top 160, anchors at (394, 230). A null text becomes
	/// empty.
	/// </summary>
	public UITextInstance GUILabel(Rect rc, string text, UITextStyle style, int layer)
	{
		rc.x += left + currentOrigin.x;
		rc.y += top + currentOrigin.y;

		switch (style.alignMode)
		{
		default:
		case UITextAlignMode.Left:
			break;
		case UITextAlignMode.Center:
			rc.x += rc.width / 2.0f;
			break;
		case UITextAlignMode.Right:
			rc.x += rc.width;
			break;
		}
		switch (style.verticalAlignMode)
		{
		default:
		case UITextVerticalAlignMode.Top:
			break;
		case UITextVerticalAlignMode.Middle:
			rc.y += rc.height / 2.0f;
			break;
		case UITextVerticalAlignMode.Bottom:
			rc.y += rc.height;
			break;
		}

		if (text == null)
		{
			text = String.Empty;
		}

		UIToolkit toolkit = FindToolkitForTexture(style.font.textureFilename, layer);
		if (toolkit == null)
		{
			// No font batch exists on this layer, so one is cloned from whichever toolkit holds
			// the font atlas on any layer. This relies on such a toolkit already existing.
			UIToolkit fontToolkit = FindToolkitForTexture(style.font.textureFilename);
			
			GameObject geometry = new GameObject(fontToolkit.texturePackerConfigName + " UIGeometry");
			geometry.AddComponent<MeshFilter>();
			geometry.AddComponent<MeshRenderer>();
			geometry.transform.parent = transform;
			geometry.transform.localPosition = new Vector3(position.x, -position.y, layer);
			geometry.transform.localScale = new Vector3(scale * scaleForResolution, scale * scaleForResolution, 1);
			geometry.gameObject.layer = UI.instance.layer;
			
			GameObject toolkitGameObject = new GameObject(fontToolkit.texturePackerConfigName + " UIToolkit");
			toolkit = toolkitGameObject.AddComponent<UIToolkit>();
			toolkit.transform.parent = transform;
			toolkit.gameObject.layer = UI.instance.layer;
			toolkit.layer = layer;
			toolkit.geometry = geometry;
			toolkit.texturePackerConfigName = fontToolkit.texturePackerConfigName;
			toolkit.material = UI.instance.material;
			toolkit.loadTextureAndPrepareForUse();
			toolkits.Add(toolkit);
			if (! gameObject.active)
			{
				geometry.active = false;
				toolkit.active = false;
			}
		}

		return style.addTextInstance(toolkit, text, rc.x, rc.y, rc.width, GUIdepth);
	}

	public UIButton GUIButton(Rect rc, UITexture tex, string text, UITextStyle style, ButtonHandler onTouchUpInside)
	{
		return GUIButton(rc, tex, text, style, onTouchUpInside, null);
	}

	public delegate void ButtonHandler();
	
	/// <summary>
	/// labelRect is copied before offsetting because GUILabel applies left/top and the origin
	/// itself. The button reuses the texture's atlas, else the font atlas, else the first toolkit.
	/// With no texture, the button is hidden but always touchable, which makes an invisible hit
	/// area over a label, as the share buttons use.
	/// </summary>
	public UIButton GUIButton(Rect rc, UITexture tex, string text, UITextStyle style, ButtonHandler onTouchUpInside, Action<UIButton> onTouchDown)
	{
		Rect labelRect = new Rect(rc);
		rc.x += left + currentOrigin.x;
		rc.y += top + currentOrigin.y;
		
		UIUVRect uvRect;
		if (tex != null)
		{
			uvRect = tex.info.uvRect;
		}
		else
		{
			uvRect = new UIUVRect(0, 0, 0, 0, new Vector2(1.0f, 1.0f));
		}

		UIToolkit toolkit;
		if (tex != null)
		{
			toolkit = FindToolkitForTexture(tex.name);
		}
		else if (style != null)
		{
			toolkit = FindToolkitForTexture(style.font.textureFilename);
		}
		else
		{
			toolkit = FirstToolkit();
		}

		if (toolkit == null)
		{
			toolkit = GetToolkitForTexture(tex, -1);
		}

		UIZoomButton button = new UIZoomButton(toolkit, rc, 0, uvRect, uvRect);
		button.pixelsFromTopLeft((int)(rc.y + rc.height / 2.0f), (int)(rc.x + rc.width / 2.0f), UIyAnchor.Center, UIxAnchor.Center);
		
		if (!String.IsNullOrEmpty(text))
		{
			GUILabel(labelRect, text, style);

		}
		if (onTouchUpInside != null)
		{
			// Wraps the handler so callers can pass a parameterless delegate. The sender is
			// dropped.
			button.onTouchUpInside += delegate(UIButton sender)
			{
				onTouchUpInside();
			};
		}
		if (onTouchDown != null)
		{
			button.onTouchDown += onTouchDown;
		}
		
		if (tex == null)
		{
			button.alwaysTouch = true;
			button.hidden = true;
		}
		return button;
	}
	
	/// <summary>
	/// Layer-aware copy of the overload above. All toolkit lookups and a created toolkit use the
	/// given layer rather than -1.
	/// </summary>
	public UIButton GUIButton(Rect rc, UITexture tex, string text, UITextStyle style, ButtonHandler onTouchUpInside, Action<UIButton> onTouchDown, int layer)
	{
		Rect labelRect = new Rect(rc);
		rc.x += left + currentOrigin.x;
		rc.y += top + currentOrigin.y;
		
		UIUVRect uvRect;
		if (tex != null)
			uvRect = tex.info.uvRect;
		else
			uvRect = new UIUVRect (0, 0, 0, 0, new Vector2 (1.0f, 1.0f));
		
		UIToolkit toolkit;
		if (tex != null)
		{
			toolkit = FindToolkitForTexture(tex.name, layer);
		}
		else if (style != null)
		{
			toolkit = FindToolkitForTexture(style.font.textureFilename, layer);
		}
		else
		{
			toolkit = FirstToolkit();
		}


		if (toolkit == null)
		{
			toolkit = GetToolkitForTexture(tex, layer);
		}

		UIZoomButton button = new UIZoomButton(toolkit, rc, 0, uvRect, uvRect);
		button.pixelsFromTopLeft((int)(rc.y + rc.height / 2.0f), (int)(rc.x + rc.width / 2.0f), UIyAnchor.Center, UIxAnchor.Center);
		
		if (!String.IsNullOrEmpty(text))
		{
			GUILabel(labelRect, text, style, layer);
			
		}
		if (onTouchUpInside != null)
		{
			button.onTouchUpInside += delegate(UIButton sender)
			{
				onTouchUpInside();
			};
		}
		if (onTouchDown != null)
		{
			button.onTouchDown += onTouchDown;
		}
		
		if (tex == null)
		{
			button.alwaysTouch = true;
			button.hidden = true;
		}
		return button;
	}

	public UIButton GUIButton(Rect rc, UITexture tex, string text, ButtonHandler onTouchUpInside, Action<UIButton> onTouchDown)
	{
		return GUIButton(rc, tex, text, buttonStyle, onTouchUpInside, onTouchDown);
	}

	public UIButton GUIButton(Rect rc, UITexture tex, string text, ButtonHandler onTouchUpInside)
	{
		return GUIButton(rc, tex, text, buttonStyle, onTouchUpInside);
	}

	public UIButton GUIButton(Rect rc, string text, ButtonHandler onTouchUpInside, Action<UIButton> onTouchDown)
	{
		return GUIButton(rc, null, text, buttonStyle, onTouchUpInside, onTouchDown);
	}
	
	public UIButton GUIButton(Rect rc, string text, ButtonHandler onTouchUpInside)
	{
		return GUIButton(rc, null, text, buttonStyle, onTouchUpInside);
	}

	public UIButton GUIButton(Rect rc, string text, UITextStyle style, ButtonHandler onTouchUpInside, Action<UIButton> onTouchDown)
	{
		return GUIButton(rc, null, text, style, onTouchUpInside, onTouchDown);
	}
	
	public UIButton GUIButton(Rect rc, string text, UITextStyle style, ButtonHandler onTouchUpInside)
	{
		return GUIButton(rc, null, text, style, onTouchUpInside);
	}

	public UIButton GUIButton(Rect rc, UITexture tex, ButtonHandler onTouchUpInside, Action<UIButton> onTouchDown)
	{
		return GUIButton(rc, tex, null, buttonStyle, onTouchUpInside, onTouchDown);
	}

	public UIButton GUIButton(Rect rc, UITexture tex, ButtonHandler onTouchUpInside, Action<UIButton> onTouchDown, int layer)
	{
		return GUIButton(rc, tex, null, buttonStyle, onTouchUpInside, onTouchDown, layer);
	}

	public UIButton GUIButton(Rect rc, UITexture tex, ButtonHandler onTouchUpInside)
	{
		return GUIButton(rc, tex, null, buttonStyle, onTouchUpInside);
	}

	public UIButton GUIButton(Rect rc, UITexture tex, ButtonHandler onTouchUpInside, int layer)
	{
		return GUIButton(rc, tex, null, buttonStyle, onTouchUpInside, null, layer);
	}

	public UIButton GUIStateButton(Rect rc, UITexture[] texs, ButtonHandler onTouchUpInside = null, Action<UIButton> onTouchDown = null)
	{
		return GUIStateButton(rc, texs, texs, onTouchUpInside, onTouchDown, new Vector2(0.0f, 0.0f), false);
	}

	public UIButton GUIStateButton(Rect rc, UITexture[] texs, ButtonHandler onTouchUpInside, Action<UIButton> onTouchDown, Vector2 size, bool useOwnSize)
	{
		return GUIStateButton(rc, texs, texs, onTouchUpInside, onTouchDown, size, useOwnSize);
	}

	/// <summary>
	/// Multi-state button whose frames come from texs, with highlight frames from hl_texs (default:
	/// texs). Its size is the first texture's size unless useOwnSize supplies one. The toolkit
	/// comes from the first texture's atlas, with no fallback creation, and the button is created
	/// at depth 1.
	/// </summary>
	public UIButton GUIStateButton(Rect rc, UITexture[] texs, UITexture[] hl_texs, ButtonHandler onTouchUpInside, Action<UIButton> onTouchDown, Vector2 size, bool useOwnSize)
	{
		rc.x += left + currentOrigin.x;
		rc.y += top + currentOrigin.y;
		
		UITexture firstTex = texs[0];
		UIToolkit toolkit;
		if (firstTex != null)
		{
			toolkit = FindToolkitForTexture(firstTex.name);
		}
		else
		{
			toolkit = FirstToolkit();
		}
		Rect tr;
		if (!useOwnSize)
			tr = new Rect(rc.x, rc.y, firstTex.width, firstTex.height);
		else
			tr = new Rect(rc.x, rc.y, size.x, size.y);

		UITexture hl_firstTex = firstTex;
		if (hl_texs != null && hl_texs.Length > 0)
			hl_firstTex = hl_texs[0];
		UIStateButton button = new UIStateButton(toolkit, tr, 1, firstTex.info.uvRect, hl_firstTex.info.uvRect);
		button.addFrames(texs, hl_texs);
		if (onTouchUpInside != null)
		{
			button.onTouchUpInside += delegate(UIButton sender)
			{
				onTouchUpInside();
			};
		}
		if (onTouchDown != null)
		{
			button.onTouchDown += onTouchDown;
		}
		return button;
	}

	/// <summary>
	/// Links a scene object's material to the GUI sprite that mirrors it, so animateStationOnGUI
	/// can copy texture animation across.
	/// </summary>
	public class StationPart {
		public GameObject station;
		public Material material;
		public UISprite sprite;
	}

	/// <summary>
	/// Copies each material's current texture offset and scale, which are in UV units, into its
	/// sprite as a pixel frame. Calling this every frame keeps the GUI copy in step with material
	/// animation.
	/// </summary>
	public void animateStationOnGUI(StationPart[] parts)
	{
		if (parts == null)
			return;
		for (int i = 0; i < parts.Length; i++) {
			Texture tex = parts[i].material.mainTexture;
			Vector2 scale = parts [i].material.mainTextureScale;
			Vector2 offset = parts [i].material.mainTextureOffset;
			parts[i].sprite.uvFrame = new UIUVRect(Functions.UVToPixels(new Rect(offset.x, offset.y, scale.x, scale.y), tex),
			                                       new Vector2(tex.width, tex.height));
		}
	}

	public StationPart[] renderStationOnGUI(GameObject st, Vector2 stationPos, int layer)
	{
		// Full on-screen size is the material's tiling scale times the texture size. A 1024×1024
		// texture with scale (0.25,0.5) gives 256×512.
		Texture tex = st.renderer.material.mainTexture;
		Vector2 scale = st.renderer.material.mainTextureScale;
		Vector2 texSize = new Vector2(scale.x * tex.width,
		                              scale.y * tex.height);
		Vector2 maxSize = new Vector2 (texSize.x, texSize.y);
		return renderStationOnGUIWithParams (st, stationPos, maxSize, scale, tex, 1.0f, true, layer);
	}

	public StationPart[] renderStationOnGUI(GameObject st, Vector2 stationPos, Vector2 maxSize, bool useAnim, int layer)
	{
		Texture tex = st.renderer.material.mainTexture;
		Vector2 scale = st.renderer.material.mainTextureScale;
		Vector2 texSize = new Vector2(scale.x * tex.width,
		                              scale.y * tex.height);
		// Shrinks the size to fit maxSize without ever enlarging it. 256×512 into 200×200 gives
		// ratios 1.28 and 2.56, so 2.56 is used and the result is 100×200.
		float diff1 = texSize.x / maxSize.x;
		float diff2 = texSize.y / maxSize.y;
		float fdiff = diff1;
		if (diff2 >= diff1)
			fdiff = diff2;
		if (fdiff < 1.0f) 
		{
			fdiff = 1.0f;		
		}
		Vector2 stationNewTexSize;
		stationNewTexSize = new Vector2 ((float)texSize.x/(float)fdiff,
		                                 (float)texSize.y/(float)fdiff);

		return renderStationOnGUIWithParams (st, stationPos, stationNewTexSize, scale, tex, 1.0f, useAnim, layer);

	}

	/// <summary>
	/// The main sprite is centred on stationPos. With useAnim, every active child whose name starts
	/// with "animLevel" is drawn one layer below the main sprite. Its size is its world scale times
	/// 100 and its offset is its world offset from the station times 100, using x mirrored and z as
	/// vertical. Only parts[0] records the station object.
	/// </summary>
	public StationPart[] renderStationOnGUIWithParams(GameObject st, Vector2 stationPos, Vector2 texSize, Vector2 texScale, Texture tex, float scaleCoef, bool useAnim, int layer)
	{
		List<StationPart> parts = new List<StationPart>();
		Vector2 offset = st.renderer.material.mainTextureOffset;
		Rect r = new Rect(stationPos.x - texSize.x / 2, stationPos.y - texSize.y / 2, 
		                    texSize.x, texSize.y);

		parts.Add(new StationPart()
		{
			material = st.renderer.material,
			sprite = GraphicsDrawTexture(r,
				new UITexture(tex),
				Functions.UVToPixels(new Rect(offset.x,
				                              offset.y,
				                              texScale.x,
				                              texScale.y), tex), 0, 0, 0, 0, layer)
		});
		parts[0].station = st;
		
		if (!useAnim)
			return parts.ToArray();

		foreach (Transform t in st.transform) {
			if (t.gameObject.active && t.name.StartsWith("animLevel")) {
				tex = t.renderer.sharedMaterial.mainTexture;
				texScale = t.renderer.sharedMaterial.mainTextureScale;
				texSize = new Vector2(t.transform.lossyScale.x*100 / scaleCoef, t.transform.lossyScale.y*100 / scaleCoef);
				offset = t.renderer.sharedMaterial.mainTextureOffset;
				Vector3 dPos = (t.transform.position - st.transform.position)/scaleCoef;
				UISprite sprite = GraphicsDrawTexture(new Rect(r.x + (r.width - texSize.x) / 2 - dPos.x * 100,
					                                               r.y + (r.height - texSize.y) / 2 + (dPos.z) * 100,
					                                               texSize.x, texSize.y),
				                                      tex,
				                                      Functions.UVToPixels(new Rect(offset.x, offset.y,
				                                      texScale.x, texScale.y), tex), 0, 0, 0, 0, layer - 1);
				parts.Add(new StationPart() {material = t.renderer.sharedMaterial, sprite = sprite});
			}
		}
		return parts.ToArray();
	}

	/// <summary>
	/// Destroys every part's sprite and nulls the caller's array, so a repeated call returns at
	/// once.
	/// </summary>
	public void destroyStation(ref StationPart[] parts)
	{
		if (parts == null)
			return;
		for (int i = 0; i < parts.Length; i++) {
			parts[i].sprite.destroy();
			parts[i].sprite = null;
		}
		parts = null;
	}

	/// <summary>
	/// Stores the rewards, then draws the optional checkbox, the icon (grey when not logged in) and
	/// reward rows. A transparent button twice the icon's width covers the hit area. Each reward
	/// label is 16 px per character, so "+ 150" is 80 px wide. The rows start at the hit area's
	/// right edge minus 10, or 120 px further left and 50 px lower when rewardOnBottom is set.
	/// </summary>
	protected override void AddFBButton(Vector2 _fbButtonPos, int silverReward, int goldReward, int expReward, bool checkbox, bool rewardOnBottom)
	{
		fbSilverReward = silverReward;
		fbGoldReward = goldReward;
		fbExpReward = expReward;

		if (checkbox)
		{
			Rect checkboxRect = new Rect(_fbButtonPos.x - checkboxChecked.width / 3, _fbButtonPos.y - checkboxChecked.height / 2, checkboxChecked.width, checkboxChecked.height);
			if (IsLoggedOnFacebook() && fbClicked)
			{
				fbButtonCheckbox = GUIDrawTexture(checkboxRect, checkboxChecked);
			}
			else
			{
				fbButtonCheckbox = GUIDrawTexture(checkboxRect, checkboxUnchecked);
			}
		}
		fbButton = GUIDrawTexture(
			new Rect(_fbButtonPos.x + FbBtn.width / 2, _fbButtonPos.y - FbBtn.height / 2, FbBtn.width, FbBtn.height),
			IsLoggedOnFacebook() ? FbBtn : FbBtn_gray);
		fbButtonRect = new Rect(_fbButtonPos.x - FbBtn.width / 2, _fbButtonPos.y - FbBtn.height / 2, FbBtn.width * 2, FbBtn.height);

		Rect r0 = new Rect(fbButtonRect.xMax - 10 - (rewardOnBottom ? 120 : 0), fbButtonRect.yMin + (rewardOnBottom ? 50 : 0), 0.0f, FbBtn.height);
		Rect r = new Rect(fbButtonRect.xMax - 10 - (rewardOnBottom ? 120 : 0), fbButtonRect.yMin + (rewardOnBottom ? 50 : 0), 0.0f, FbBtn.height);
		Rect r2 = new Rect(fbButtonRect.xMax - 10 - (rewardOnBottom ? 120 : 0), fbButtonRect.yMin + (rewardOnBottom ? 50 : 0), 0.0f, FbBtn.height);

		if (silverReward > 0)
		{
			string s = "+ " + silverReward;
			r0.width = s.Length * 16;
			// With both currencies shown, silver is raised a third of the icon height. Gold is
			// then placed so its right-aligned label ends where the silver label ends, and lowered
			// a third, so both icons share one column.
			if (goldReward > 0)
			{
				r0.y -= FbBtn.height / 3;
			}
			GUILabel(r0, s, new UITextStyle(labelStyle) { alignment = TextAnchor.MiddleRight });
			r0.x += r0.width + 5;
			r0.y += r0.height / 2;
			r0.width = coinsSilver.width;
			r0.height = coinsSilver.height;
			r0.y -= coinsSilver.height / 2;
			GUIDrawTexture(r0, coinsSilver);
		}
		if (goldReward > 0)
		{
			// The gold amount shown is scaled by Core.deflatio and truncated to int.
			string s = "+ " + (int)(goldReward * Core.deflatio);
			r.width = s.Length * 16;
			if (silverReward > 0)
			{
				r.x = r0.x - r.width - 5;
				r.y += FbBtn.height / 3;
			}
			GUILabel(r, s, new UITextStyle(labelStyle) { alignment = TextAnchor.MiddleRight });
			r.x += r.width + 5;
			r.y += r.height / 2;
			r.width = coinsGold.width;
			r.height = coinsGold.height;
			r.y -= coinsGold.height / 2;
			GUIDrawTexture(r, coinsGold);
		}
		if (expReward > 0)
		{
			string s = "+ " + expReward;
			r2.width = s.Length * 16;
			// The exp row lines up with the silver or gold column and is lowered by a third of the
			// icon height. Alone, it uses the starting position.
			if (silverReward > 0)
			{
				r2.x = r0.x - r2.width - 5;
				r2.y += FbBtn.height / 3;
			}
			else if (goldReward > 0)
			{
				r2.x = r.x - r2.width - 5;
				r2.y += FbBtn.height / 3;
			}
			GUILabel(r2, s, new UITextStyle(labelStyle) { alignment = TextAnchor.MiddleRight });
			r2.x += r2.width + 5;
			r2.y += r2.height / 2;
			r2.width = expStar.width;
			r2.height = expStar.height;
			r2.y -= expStar.height / 2;
			GUIDrawTexture(r2, expStar);
		}

		GUIButton(fbButtonRect, string.Empty, delegate()
		{
			// The first click starts a login and marks the box ticked. Later clicks toggle it, and
			// the state is saved only when a checkbox is shown.
			if (!IsLoggedOnFacebook())
			{
				ConnectFacebook(MainSocialController.GetBonusCodeForSharing());
				fbClicked = true;
			}
			else
			{
				fbClicked = !fbClicked;
			}

			if (checkbox)
			{
				PlayerPrefs.SetInt("fbClicked", fbClicked ? 1 : 0);
			}
		});

		// Without a checkbox, sharing follows the login state as it is when the button is built.
		if (!checkbox)
		{
			fbClicked = IsLoggedOnFacebook();
		}
	}

	/// <summary>
	/// Twitter counterpart of AddFBButton, with the same layout and click rules, saving to the
	/// "twClicked" preference.
	/// </summary>
	protected override void AddTWButton(Vector2 _twButtonPos, int silverReward, int goldReward, int expReward, bool checkbox, bool rewardOnBottom)
	{
		twSilverReward = silverReward;
		twGoldReward = goldReward;
		twExpReward = expReward;

		if (checkbox)
		{
			Rect checkboxRect = new Rect(_twButtonPos.x - checkboxChecked.width / 3, _twButtonPos.y - checkboxChecked.height / 2, checkboxChecked.width, checkboxChecked.height);
			if (IsLoggedOnTwitter() && twClicked)
			{
				twButtonCheckbox = GUIDrawTexture(checkboxRect, checkboxChecked);
			}
			else
			{
				twButtonCheckbox = GUIDrawTexture(checkboxRect, checkboxUnchecked);
			}
		}
		twButton = GUIDrawTexture(
			new Rect(_twButtonPos.x + TwBtn.width / 2, _twButtonPos.y - TwBtn.height / 2, TwBtn.width, TwBtn.height),
			IsLoggedOnTwitter() ? TwBtn : TwBtn_gray);
		twButtonRect = new Rect(_twButtonPos.x - TwBtn.width / 2, _twButtonPos.y - TwBtn.height / 2, TwBtn.width * 2, TwBtn.height);

		Rect r0 = new Rect(twButtonRect.xMax - 10 - (rewardOnBottom ? 120 : 0), twButtonRect.yMin + (rewardOnBottom ? 50 : 0), 0.0f, TwBtn.height);
		Rect r = new Rect(twButtonRect.xMax - 10 - (rewardOnBottom ? 120 : 0), twButtonRect.yMin + (rewardOnBottom ? 50 : 0), 0.0f, TwBtn.height);
		Rect r2 = new Rect(twButtonRect.xMax - 10 - (rewardOnBottom ? 120 : 0), twButtonRect.yMin + (rewardOnBottom ? 50 : 0), 0.0f, TwBtn.height);

		if (silverReward > 0)
		{
			string s = "+ " + silverReward;
			r0.width = s.Length * 16;
			if (goldReward > 0)
			{
				r0.y -= TwBtn.height / 3;
			}
			GUILabel(r0, s, new UITextStyle(labelStyle) { alignment = TextAnchor.MiddleRight });
			r0.x += r0.width + 5;
			r0.y += r0.height / 2;
			r0.width = coinsSilver.width;
			r0.height = coinsSilver.height;
			r0.y -= coinsSilver.height / 2;
			GUIDrawTexture(r0, coinsSilver);
		}
		if (goldReward > 0)
		{
			string s = "+ " + (int)(goldReward * Core.deflatio);
			r.width = s.Length * 16;
			if (silverReward > 0)
			{
				r.x = r0.x - r.width - 5;
				r.y += TwBtn.height / 3;
			}
			GUILabel(r, s, new UITextStyle(labelStyle) { alignment = TextAnchor.MiddleRight });
			r.x += r.width + 5;
			r.y += r.height / 2;
			r.width = coinsGold.width;
			r.height = coinsGold.height;
			r.y -= coinsGold.height / 2;
			GUIDrawTexture(r, coinsGold);
		}
		if (expReward > 0)
		{
			string s = "+ " + expReward;
			r2.width = s.Length * 16;
			if (silverReward > 0)
			{
				r2.x = r0.x - r2.width - 5;
				r2.y += TwBtn.height / 3;
			}
			else if (goldReward > 0)
			{
				r2.x = r.x - r2.width - 5;
				r2.y += TwBtn.height / 3;
			}
			GUILabel(r2, s, new UITextStyle(labelStyle) { alignment = TextAnchor.MiddleRight });
			r2.x += r2.width + 5;
			r2.y += r2.height / 2;
			r2.width = expStar.width;
			r2.height = expStar.height;
			r2.y -= expStar.height / 2;
			GUIDrawTexture(r2, expStar);
		}

		GUIButton(twButtonRect, string.Empty, delegate()
		{
			if (!IsLoggedOnTwitter())
			{
				ConnectTwitter(MainSocialController.GetBonusCodeForSharing());
				twClicked = true;
			}
			else
			{
				twClicked = !twClicked;
			}

			if (checkbox)
			{
				PlayerPrefs.SetInt("twClicked", twClicked ? 1 : 0);
			}
		});

		if (!checkbox)
		{
			twClicked = IsLoggedOnTwitter();
		}
	}

	/// <summary>
	/// Vkontakte counterpart of AddFBButton, with the same layout and click rules, saving to the
	/// "vkClicked" preference.
	/// </summary>
	protected override void AddVKButton(Vector2 _vkButtonPos, int silverReward, int goldReward, int expReward, bool checkbox, bool rewardOnBottom)
	{
		vkSilverReward = silverReward;
		vkGoldReward = goldReward;
		vkExpReward = expReward;

		if (checkbox)
		{
			Rect checkboxRect = new Rect(_vkButtonPos.x - checkboxChecked.width / 3, _vkButtonPos.y - checkboxChecked.height / 2, checkboxChecked.width, checkboxChecked.height);
			if (IsLoggedOnVkontakte() && vkClicked)
			{
				vkButtonCheckbox = GUIDrawTexture(checkboxRect, checkboxChecked);
			}
			else
			{
				vkButtonCheckbox = GUIDrawTexture(checkboxRect, checkboxUnchecked);
			}
		}
		vkButton = GUIDrawTexture(
			new Rect(_vkButtonPos.x + VkBtn.width / 2, _vkButtonPos.y - VkBtn.height / 2, VkBtn.width, VkBtn.height),
			IsLoggedOnVkontakte() ? VkBtn : VkBtn_gray);
		vkButtonRect = new Rect(_vkButtonPos.x - VkBtn.width / 2, _vkButtonPos.y - VkBtn.height / 2, VkBtn.width * 2, VkBtn.height);

		Rect r0 = new Rect(vkButtonRect.xMax - 10 - (rewardOnBottom ? 120 : 0), vkButtonRect.yMin + (rewardOnBottom ? 50 : 0), 0.0f, VkBtn.height);
		Rect r = new Rect(vkButtonRect.xMax - 10 - (rewardOnBottom ? 120 : 0), vkButtonRect.yMin + (rewardOnBottom ? 50 : 0), 0.0f, VkBtn.height);
		Rect r2 = new Rect(vkButtonRect.xMax - 10 - (rewardOnBottom ? 120 : 0), vkButtonRect.yMin + (rewardOnBottom ? 50 : 0), 0.0f, VkBtn.height);

		if (silverReward > 0)
		{
			string s = "+ " + silverReward;
			r0.width = s.Length * 16;
			if (goldReward > 0)
			{
				r0.y -= TwBtn.height / 3;
			}
			GUILabel(r0, s, new UITextStyle(labelStyle) { alignment = TextAnchor.MiddleRight });
			r0.x += r0.width + 5;
			r0.y += r0.height / 2;
			r0.width = coinsSilver.width;
			r0.height = coinsSilver.height;
			r0.y -= coinsSilver.height / 2;
			GUIDrawTexture(r0, coinsSilver);
		}
		if (goldReward > 0)
		{
			string s = "+ " + (int)(goldReward * Core.deflatio);
			r.width = s.Length * 16;
			if (silverReward > 0)
			{
				r.x = r0.x - r.width - 5;
				r.y += TwBtn.height / 3;
			}
			GUILabel(r, s, new UITextStyle(labelStyle) { alignment = TextAnchor.MiddleRight });
			r.x += r.width + 5;
			r.y += r.height / 2;
			r.width = coinsGold.width;
			r.height = coinsGold.height;
			r.y -= coinsGold.height / 2;
			GUIDrawTexture(r, coinsGold);
		}
		if (expReward > 0)
		{
			string s = "+ " + expReward;
			r2.width = s.Length * 16;
			if (silverReward > 0)
			{
				r2.x = r0.x - r2.width - 5;
				r2.y += VkBtn.height / 3;
			}
			else if (goldReward > 0)
			{
				r2.x = r.x - r2.width - 5;
				r2.y += VkBtn.height / 3;
			}
			GUILabel(r2, s, new UITextStyle(labelStyle) { alignment = TextAnchor.MiddleRight });
			r2.x += r2.width + 5;
			r2.y += r2.height / 2;
			r2.width = expStar.width;
			r2.height = expStar.height;
			r2.y -= expStar.height / 2;
			GUIDrawTexture(r2, expStar);
		}

		GUIButton(vkButtonRect, string.Empty, delegate()
		{
			if (!IsLoggedOnVkontakte())
			{
				ConnectVkontakte(MainSocialController.GetBonusCodeForSharing());
				vkClicked = true;
			}
			else
			{
				vkClicked = !vkClicked;
			}

			if (checkbox)
			{
				PlayerPrefs.SetInt("vkClicked", vkClicked ? 1 : 0);
			}
		});

		if (!checkbox)
		{
			vkClicked = IsLoggedOnVkontakte();
		}
	}

	/// <summary>
	/// Advances the opening zoom by one step. Frame time is capped at 0.1 s and doubled. Scale
	/// first eases out from scaleMin to scaleMax with 1 − (1 − t)², so t = 0.5 gives 75% of the
	/// way. The clock then restarts and scale eases in to scaleNorm with t², after which animate is
	/// cleared.
	/// </summary>
	protected void Appear()
	{
		if (!started)
		{
			scale = scaleMin;
			started = true;
		}
		animationTime += Mathf.Min(Time.deltaTime, 0.1f) * 2.0f;
		if (!isScaledToMax && scale < scaleMax)
		{
			float t = Mathf.Clamp01(animationTime / scaleToMaxDuration);
			scale = Mathf.Lerp(scaleMin, scaleMax, 1 - (1 - t) * (1 - t));
		}
		else
		{
			if (!isScaledToMax)
			{
				animationTime = 0.0f;
				isScaledToMax = true;
			}
			if (animationTime < scaleToNormDuration)
			{
				float t = animationTime / scaleToNormDuration;
				scale = Mathf.Lerp(scaleMax, scaleNorm, t * t);
			}
			else
			{
				scale = scaleNorm;
				animate = false;
			}
		}
		// Centres the scaled 1024×768 canvas on the screen. On 1136×640, with scaleForResolution
		// 0.913 and scale 1, the position is about (100.6, −30.5).
		position = new Vector3((Screen_width - 1024 * scaleForResolution * scale) / 2,
		                       (Screen_height - 768 * scaleForResolution * scale) / 2, 0);
		UIUpdatePosition();
	}

	protected void UIUpdatePosition()
	{
		// Applies the shared position and scale to every batch, keeping each toolkit's layer as
		// its z value.
		foreach(UIToolkit toolkit in toolkits)
		{
			toolkit.geometry.transform.localPosition = new Vector3(position.x, -position.y, toolkit.layer);
			toolkit.geometry.transform.localScale = new Vector3(scale * scaleForResolution, scale * scaleForResolution, 1);
		}
	}

	protected void Disappear()
	{
	}

	/// <summary>
	/// Draws immediate-mode GUI in the same dialog space as the sprites. The matrix moves to the
	/// window's scaled top-left and scales it, then the previous matrix is restored so other GUI
	/// code is unaffected.
	/// </summary>
	public override void OnGuiHandler()
	{
		if (!started) return;
		GUI.depth = 1;
		Vector3 scl = new Vector3(scale * scaleForResolution, scale * scaleForResolution, 1);
		uiMatrix = Matrix4x4.TRS(position + new Vector3 (scl.x * left, scl.y * top, 0),
		                                                        Quaternion.identity, scl);
		Matrix4x4 prevMatrix = GUI.matrix;
		GUI.matrix = uiMatrix;
		DrawGUI ();
		GUI.matrix = prevMatrix;
	}

	protected virtual void LateUpdate()
	{
		// Dialogs flagged keepOpenedOnTouchedOutside skip input here entirely. Otherwise a
		// completed outside tap closes the dialog through the No-button handler.
		if (!started || keepOpenedOnTouchedOutside)
			return;

		ListenMouseEvents();
		if (ShouldDeactivate)
		{
			OnNoBtnClicked ();
		}
	}

	public UISprite[] DrawHelpWindow(Rect rc)
	{
		// Loads the help panel texture on first use and rounds rc to whole pixels. It tiles the
		// centre with 7 px margins and frames it with 16 px side and 30 px top/bottom borders, all
		// on layer bgLayer − 13, which is −3.
		List<UISprite> result = new List<UISprite>();
		
		if (helpPanel == null)
		{
			helpPanel = Core.loadTexture("GUI/panels/helpPanel");
		}

		rc = new Rect((int)rc.x, (int)rc.y, (int)rc.width, (int)rc.height);

		float rightBorder = 7.0f;
		float topBorder = 7.0f;
		float leftBorder = 7.0f;
		float bottomBorder = 7.0f;
		
		Rect centerPixels = new Rect(32, 34, 181, 172);
		
		result.AddRange(DrawWindowCenter(new UITexture(helpPanel), rc, leftBorder, topBorder, rightBorder, bottomBorder, centerPixels, true, bgLayer-13));
		
		float topBorder2 = 30.0f;
		float bottomBorder2 = 30.0f;
		float leftBorder2 = 16.0f;
		float rightBorder2 = 16.0f;
		
		result.AddRange(DrawWindowBorder(new UITexture(helpPanel), rc, leftBorder2, topBorder2, rightBorder2, bottomBorder2, bgLayer-13));
		
		return result.ToArray();
	}

	#region Test Tutorial Quest 02

	/// <summary>
	/// Immediate-mode drawing of the task pointer arrow, its hint window and helper image. The
	/// arrow is nudged along x for ±90° and along y otherwise, by the animated
	/// TaskPointerArrowOffset. The hint window is drawn only when arrowFlip equals arrowTextFlip.
	/// </summary>
	protected void DrawCustomArrow()
	{
		if (doShowCustomArrow)
		{
			SetTaskArrow();

			Rect rArrow;
			if (arrowFlip == -90f || arrowFlip == 90f)
			{
				rArrow = new Rect(arrowPosition.x + TaskPointerArrowOffset, arrowPosition.y,
						                  TaskPointerArrow.width, TaskPointerArrow.height);
			}
			else
			{
				rArrow = new Rect(arrowPosition.x, arrowPosition.y + TaskPointerArrowOffset,
						                  TaskPointerArrow.width, TaskPointerArrow.height);
			}
			float textPos = arrowPosition.y;

			GUISkin oldSkin = GUI.skin;
			if (textSkin != null)
			{
				GUI.skin = textSkin;
			}

			// Vertical gap in pixels between the arrow and its hint window.
			int d = 60;

			if (arrowFlip == arrowTextFlip)
			{
				Rect rWindow;
				// With no rotation, the window sits above the arrow. Otherwise it sits below and
				// is shifted horizontally to stay within 0..width. An arrow at x = 50 gives x =
				// −70, which is moved to 0.
				if (arrowFlip == 0.0f)
				{
					rWindow = new Rect(rArrow.x - 115.0f, textPos - d - 70, 300.0f, 120.0f);
				}
				else
				{
					rWindow = new Rect(rArrow.x - 120.0f, textPos + d + 25, 300.0f, 120.0f);

					if (rWindow.xMin < 0)
					{
						rWindow.x += -rWindow.xMin;
					}
					else if (rWindow.xMax > width)
					{
						rWindow.x -= rWindow.xMax - width;
					}
				}

				bool notNullOrEmpty = !String.IsNullOrEmpty(arrowText_1 + arrowText_2);

				if (notNullOrEmpty)
				{
					HelpDrawer.DrawHelpWindow(rWindow);
				}

				GUI.skin.label.normal.textColor = highlightColor;
				GUI.Label(new Rect(rWindow.x + rWindow.width * 0.05f, rWindow.y + rWindow.height * 0.05f, rWindow.width * 0.9f, rWindow.height * 0.9f),
							  		arrowText_1 + (String.IsNullOrEmpty(arrowText_2) ? String.Empty : " ") + arrowText_2);

				if (!hasGirl && notNullOrEmpty)
				{

					// The helper image goes to the right of a window in the left half of the
					// dialog, and to the left otherwise.
					if (rWindow.x + rWindow.width / 2.0f < width / 2.0f)
					{
						GUI.DrawTexture(new Rect(rWindow.xMax - helpGirl.width / 2, rWindow.yMax - helpGirl.height / 2,
								               helpGirl.width, helpGirl.height), helpGirl);
					}
					else
					{
						GUI.DrawTexture(new Rect(rWindow.x - helpGirl.width / 2 - 5, rWindow.yMax - helpGirl.height / 2,
								               helpGirl.width, helpGirl.height), helpGirl);
					}
				}
			}

			// The saved skin is restored before the arrow is drawn, so the hint text skin does not
			// leak into other GUI code.
			GUI.skin = oldSkin;

			if (arrowFlip == 180f)
			{
				// Rotated arrows compose extra transforms onto the current GUI matrix, then
				// restore it.
				Matrix4x4 oldMatrix = GUI.matrix;
				GUI.matrix *= Matrix4x4.TRS(new Vector3(rArrow.x, rArrow.y, 0.0f), Quaternion.identity, Vector3.one);
				GUI.matrix *= Matrix4x4.TRS(new Vector3(rArrow.width, rArrow.height, 0.0f), Quaternion.AngleAxis(arrowFlip, Vector3.forward), Vector3.one);

				GUI.DrawTexture(new Rect(0.0f, 0.0f, rArrow.width, rArrow.height), TaskPointerArrow);
				GUI.matrix = oldMatrix;
			}
			else if (arrowFlip == -90f)
			{
				Matrix4x4 oldMatrix = GUI.matrix;
				GUI.matrix *= Matrix4x4.TRS(new Vector3(rArrow.x, rArrow.y + rArrow.height * 0.5f, 0.0f), Quaternion.identity, Vector3.one);
				GUI.matrix *= Matrix4x4.TRS(new Vector3(rArrow.width / 2, 2f * left + rArrow.height / 2, 0.0f), Quaternion.AngleAxis(arrowFlip, Vector3.forward), Vector3.one);

				GUI.DrawTexture(new Rect(0.0f, 0.0f, rArrow.width, rArrow.height), TaskPointerArrow);
				GUI.matrix = oldMatrix;
			}
			else if (arrowFlip == 90f)
			{
				Matrix4x4 oldMatrix = GUI.matrix;
				GUI.matrix *= Matrix4x4.TRS(new Vector3(rArrow.x + 15, rArrow.y + rArrow.height * 0.5f, 0.0f), Quaternion.identity, Vector3.one);
				GUI.matrix *= Matrix4x4.TRS(new Vector3(2f * left + rArrow.height / 2, -rArrow.width / 2, 0.0f), Quaternion.AngleAxis(arrowFlip, Vector3.forward), Vector3.one);
				
				GUI.DrawTexture(new Rect(0.0f, 0.0f, rArrow.width, rArrow.height), TaskPointerArrow);
				GUI.matrix = oldMatrix;
			}
			else
			{
				GUI.DrawTexture(rArrow, TaskPointerArrow);
			}
		}
	}
	
	#endregion

	
	/// <summary>
	/// Called inside OnGuiHandler with the dialog matrix set. Overrides should call this base
	/// method to keep the arrows.
	/// </summary>
	protected virtual void DrawGUI()
	{
		DrawArrowOnGetItDone();
		DrawArrowOnOk();
		DrawCustomArrow();
	}

	protected void ListenMouseEvents ()
	{
		// Controller y grows upward, so it is flipped before the inverse uiMatrix maps the point
		// into dialog space for the bounds test against width and height.
		Vector2 p = MouseHandler.GetControllerPosition ();
		Vector2 p1 = uiMatrix.inverse.MultiplyPoint(new Vector2(p.x, Screen_height - p.y));
		
		switch (MouseHandler.GetMousePhase()) {
		case MouseHandler.MouseState.BEGAN:
			lastP = p;
			// A touch that begins outside counts only when the dialog is not animating, so taps
			// during the zoom never close it.
			if (p1.x < 0 || p1.y < 0 || p1.x > width || p1.y > height) {
				touchedOutside = !animate;
			} else {
				touchedOutside = false;
			}
			break;
		case MouseHandler.MouseState.ENDED:
			// The touch must also end outside. A press or drag that began inside never triggers a
			// close.
			if (touchedOutside) {
				if (p1.x < 0 || p1.y < 0 || p1.x > width || p1.y > height) {
					if (keepOpenedOnTouchedOutside) {
						ShouldDeactivate = false;
						TouchOutside (new Vector2(lastP.x, Screen_height - lastP.y));
					} else {
						ShouldDeactivate = true;
					}
				}
				touchedOutside = false;
			}
			break;
		}
	}

	public virtual void TouchOutside (Vector2 pos) {}

	/// <summary>
	/// Runs the zoom while animate is set, then, once started, advances the arrow offset. It
	/// re-selects each share checkbox and icon frame every frame, so a login that completes later
	/// updates them without a rebuild.
	/// </summary>
	public virtual void Update()
	{
		if (animate)
		{
			Appear();
		}
		if (!started) return;

		if (TaskPointerArrowAnim != null)
		{
			TaskPointerArrowOffset = TaskPointerArrowAnim.DoStep("TaskArrow");
		}

		if (fbButtonCheckbox != null)
		{
			if (IsLoggedOnFacebook() && fbClicked)
			{
				fbButtonCheckbox.uvFrame = checkboxChecked.info.uvRect;
			}
			else
			{
				fbButtonCheckbox.uvFrame = checkboxUnchecked.info.uvRect;
			}
		}
		if (fbButton != null)
		{
			if (IsLoggedOnFacebook())
			{
				fbButton.uvFrame = FbBtn.info.uvRect;
			}
			else
			{
				fbButton.uvFrame = FbBtn_gray.info.uvRect;
			}
		}

		if (twButtonCheckbox != null)
		{
			if (IsLoggedOnTwitter() && twClicked)
			{
				twButtonCheckbox.uvFrame = checkboxChecked.info.uvRect;
			}
			else
			{
				twButtonCheckbox.uvFrame = checkboxUnchecked.info.uvRect;
			}
		}
		if (twButton != null)
		{
			if (IsLoggedOnTwitter())
			{
				twButton.uvFrame = TwBtn.info.uvRect;
			}
			else
			{
				twButton.uvFrame = TwBtn_gray.info.uvRect;
			}
		}

		if (vkButtonCheckbox != null)
		{
			if (IsLoggedOnVkontakte() && vkClicked)
			{
				vkButtonCheckbox.uvFrame = checkboxChecked.info.uvRect;
			}
			else
			{
				vkButtonCheckbox.uvFrame = checkboxUnchecked.info.uvRect;
			}
		}
		if (vkButton != null)
		{
			if (IsLoggedOnVkontakte())
			{
				vkButton.uvFrame = VkBtn.info.uvRect;
			}
			else
			{
				vkButton.uvFrame = VkBtn_gray.info.uvRect;
			}
		}
	}
}
