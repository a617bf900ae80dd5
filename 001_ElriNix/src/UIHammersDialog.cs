/*
 * Shop dialog for silver and gold hammers: silver is paid through Core.addMoney and gold through
 * Core.addGold, and bought counts are added to the loot keys "loot3" and "loot2". Start loads each
 * hammer texture only when its PromoActions name is non-empty, and DialogInit draws just the
 * columns whose texture loaded, pulling a lone column toward the centre. Each column has a
 * clickable tile that shows the owned count, plus two buttons for the two fixed quantities. The
 * tile draw stores the count label in silverHammmers or goldHammmers, and the click handlers
 * rewrite that label after a purchase, so DialogInit must have run first for the count to refresh.
 */
using UnityEngine;

public class UIHammersDialog : UIDialog
{
	private Texture GirlDone;

	private UITexture borderItemSmall;

	private Texture silverHammer;

	private Texture goldHammer;

	/// <summary>
	/// Texture names come from PromoActions when the instance is created; an empty or null name
	/// leaves that hammer's texture null and hides its column.
	/// </summary>
	private string silverHammerPic = PromoActions.LootTextureName3;

	private string goldHammerPic = PromoActions.LootTextureName2;

	private string textBuy = "BuyHammer";

	private string SilverBrooms = "SilverHammer";

	private string GoldBrooms = "GoldHammer";

	private UITextInstance[] silverHammmers;

	private UITextInstance[] goldHammmers;

	private int dlgWidth = 734;

	private int dlgHeight = 500;

	private string silverLoot = "loot3";

	private string goldLoot = "loot2";

	/// <summary>
	/// Gold prices are fixed: 1 gold for 1 hammer, 8 gold for 10.
	/// </summary>
	private int costGold1 = 1;

	private int countGold1 = 1;

	private int costGold2 = 8;

	private int countGold2 = 10;

	/// <summary>
	/// Silver prices set here are replaced on every DialogInit by values derived from the player
	/// level.
	/// </summary>
	private int costSilver1 = 1;

	private int countSilver1 = 1;

	private int costSilver2 = 1;

	private int countSilver2 = 10;

	public UIHammersDialog()
	{
	}

	/// <summary>
	/// The stored width is 80 more than the frame drawn in DialogPreInit (814 versus 734). Both
	/// sizes are set before BasicStart.
	/// </summary>
	private void Start()
	{
		this.keepOpenedOnTouchedOutside = true;
		this.isNO = false;
		base.LoadTextures();
		this.LoadResources();
		this.width = this.dlgWidth + 80;
		this.height = this.dlgHeight;
		base.BasicStart();
		this.title = "HammerTitle";
		this.borderItemSmall = base.UILoadTexture("GUI/panels/oo01o");
		if (!string.IsNullOrEmpty(this.silverHammerPic))
		{
			this.silverHammer = Core.loadTexture(this.silverHammerPic);
		}
		else
		{
			this.silverHammer = null;
		}
		if (!string.IsNullOrEmpty(this.goldHammerPic))
		{
			this.goldHammer = Core.loadTexture(this.goldHammerPic);
		}
		else
		{
			this.goldHammer = null;
		}
		base.Construct();
	}

	public void LoadResources()
	{
		this.GirlDone = Core.loadTexture("GUI/girl/deta4ca02");
	}

	public override void DialogPreInit(int wnd)
	{
		// (1024 - 734) / 2 gives 145 with integer division, then left is subtracted.
		this.TopDialogRealrect = new Rect((1024 - this.dlgWidth) / 2 - this.left, 10f, this.dlgWidth - 2, this.dlgHeight - 4);
		base.DrawWindowCenter(this.TopDialogRealrect);
		base.DrawWindowBorder(this.TopDialogRealrect);
	}

	public override void DialogInit(int wnd)
	{
		int panelCenterX = 470;
		int panelBaseWidth = 460;
		base.GUIDrawTexture(new Rect(-28f, 161f, this.GirlDone.width, this.GirlDone.height), this.GirlDone, -1);
		// Back panel x is 470 - 230 - 15 = 225 and its width is 460 * 1.15 = 529.
		this.DrawBackPanel(new Rect(panelCenterX - panelBaseWidth / 2 - 15, 45f, panelBaseWidth * 1.15f, 430f));
		base.GUILabel(new Rect(this.dlgWidth * 0.3f + 15f, 15f, 500f, 200f), DialogBase._(this.textBuy));
		// Recomputed each draw, so a level change shows up without reopening. At level 4, one
		// hammer costs 4 * 4 * 10 = 160 silver and ten cost 160 * 9 = 1440.
		this.costSilver1 = Core.getLevel() * Core.getLevel() * 10;
		this.costSilver2 = this.costSilver1 * 9;
		int columnShift = 0;
		// With either hammer missing, the silver column moves right by 140 and the gold column
		// left by 140. Whichever one remains then sits nearer the middle of the panel.
		if (this.silverHammer == null || this.goldHammer == null)
		{
			columnShift = 140;
		}
		UITextStyle rightAlignedStyle = new UITextStyle(UIDialog.textStyle)
		{
			color = DialogBase.labelColor
		};
		rightAlignedStyle.alignment = TextAnchor.UpperRight;
		if (this.silverHammer != null)
		{
			base.GUILabel(new Rect(columnShift + this.dlgWidth * 0.35f + 45f, 180f, 100f, 50f), DialogBase._(this.SilverBrooms));
			// The tile's top-left lands at 0.42 * 734 + shift - 10, y 237. Clicking the tile buys
			// a single hammer at costSilver1.
			this.DrawSilverHammer(new Vector2(columnShift + this.dlgWidth * 0.42f, 252f), 0.5f, 0.5f, this.costSilver1);
			Rect silverOneRect = new Rect(columnShift + this.dlgWidth * 0.35f - 10f, 350f, UIDialog.btnGold1.width * 1.3f, UIDialog.btnGold1.height);
			base.GUIButton(silverOneRect, UIDialog.btnGold1, string.Empty, rightAlignedStyle, () => this.OnSilverHammerClicked(this.costSilver1, this.countSilver1));
			// Each button is drawn empty and overlaid with labels: the count, a 0.3-scale hammer,
			// the price (shortened via numberToShortStr for silver) and a coin icon.
			base.GUILabel(new Rect(silverOneRect.x + 20f, silverOneRect.y + 15f, 80f, 10f), string.Concat(this.countSilver1.ToString(), "    ="), rightAlignedStyle);
			base.GUIDrawTexture(new Rect(columnShift + this.dlgWidth * 0.35f + 48f, 357f, this.silverHammer.width * 0.3f, this.silverHammer.height * 0.3f), this.silverHammer, -1);
			base.GUILabel(new Rect(silverOneRect.x + 130f, silverOneRect.y + 15f, 40f, 10f), Functions.numberToShortStr(this.costSilver1), rightAlignedStyle);
			base.GUIDrawTexture(new Rect(columnShift + this.dlgWidth * 0.35f + 165f, 355f, UIDialog.coinsSilver.width, UIDialog.coinsSilver.height), UIDialog.coinsSilver);
			// Both silver buttons are registered under the same name, and likewise both gold
			// buttons below.
			this.AddButton("silverHammersBtn", silverOneRect);
			Rect silverTenRect = new Rect(columnShift + this.dlgWidth * 0.35f - 10f, 410f, UIDialog.btnGold1.width * 1.3f, UIDialog.btnGold1.height);
			base.GUIButton(silverTenRect, UIDialog.btnGold1, string.Empty, rightAlignedStyle, () => this.OnSilverHammerClicked(this.costSilver2, this.countSilver2));
			base.GUILabel(new Rect(silverTenRect.x + 20f, silverTenRect.y + 15f, 80f, 10f), string.Concat(this.countSilver2.ToString(), "    ="), rightAlignedStyle);
			base.GUIDrawTexture(new Rect(columnShift + this.dlgWidth * 0.35f + 48f, 417f, this.silverHammer.width * 0.3f, this.silverHammer.height * 0.3f), this.silverHammer, -1);
			base.GUILabel(new Rect(silverTenRect.x + 100f, silverTenRect.y + 15f, 70f, 10f), Functions.numberToShortStr(this.costSilver2), rightAlignedStyle);
			base.GUIDrawTexture(new Rect(columnShift + this.dlgWidth * 0.35f + 165f, 415f, UIDialog.coinsSilver.width, UIDialog.coinsSilver.height), UIDialog.coinsSilver);
			this.AddButton("silverHammersBtn", silverTenRect);
		}
		if (this.goldHammer != null)
		{
			base.GUILabel(new Rect(-columnShift + this.dlgWidth * 0.7f + 45f, 180f, 100f, 50f), DialogBase._(this.GoldBrooms));
			this.DrawGoldHammer(new Vector2(-columnShift + this.dlgWidth * 0.77f, 252f), 0.5f, 0.5f);
			Rect goldOneRect = new Rect(-columnShift + this.dlgWidth * 0.7f - 10f, 350f, UIDialog.btnGold1.width * 1.3f, UIDialog.btnGold1.height);
			base.GUIButton(goldOneRect, UIDialog.btnGold1, string.Empty, rightAlignedStyle, () => this.OnGoldHammerClicked(this.costGold1, this.countGold1));
			base.GUILabel(new Rect(goldOneRect.x + 20f, goldOneRect.y + 15f, 120f, 10f), string.Concat(this.countGold1.ToString(), "      =  "), rightAlignedStyle);
			base.GUIDrawTexture(new Rect(-columnShift + this.dlgWidth * 0.7f + 52f, 357f, this.goldHammer.width * 0.3f, this.goldHammer.height * 0.3f), this.goldHammer, -1);
			base.GUILabel(new Rect(goldOneRect.x + 130f, goldOneRect.y + 15f, 40f, 10f), this.costGold1.ToString(), rightAlignedStyle);
			base.GUIDrawTexture(new Rect(-columnShift + this.dlgWidth * 0.7f + 165f, 355f, UIDialog.coinsGold.width, UIDialog.coinsGold.height), UIDialog.coinsGold);
			this.AddButton("goldHammersBtn", goldOneRect);
			Rect goldTenRect = new Rect(-columnShift + this.dlgWidth * 0.7f - 10f, 410f, UIDialog.btnGold1.width * 1.3f, UIDialog.btnGold1.height);
			base.GUIButton(goldTenRect, UIDialog.btnGold1, string.Empty, rightAlignedStyle, () => this.OnGoldHammerClicked(this.costGold2, this.countGold2));
			base.GUILabel(new Rect(goldTenRect.x + 20f, goldTenRect.y + 15f, 120f, 10f), string.Concat(this.countGold2.ToString(), "      =  "), rightAlignedStyle);
			base.GUIDrawTexture(new Rect(-columnShift + this.dlgWidth * 0.7f + 52f, 417f, this.goldHammer.width * 0.3f, this.goldHammer.height * 0.3f), this.goldHammer, -1);
			base.GUILabel(new Rect(goldTenRect.x + 100f, goldTenRect.y + 15f, 70f, 10f), this.costGold2.ToString(), rightAlignedStyle);
			base.GUIDrawTexture(new Rect(-columnShift + this.dlgWidth * 0.7f + 165f, 415f, UIDialog.coinsGold.width, UIDialog.coinsGold.height), UIDialog.coinsGold);
			this.AddButton("goldHammersBtn", goldTenRect);
		}
	}

	/// <summary>
	/// Draws a 110x105 tile offset by (-10, -15) from dstVect, then a border 4 px up-left at 1.1
	/// scale. The picture is centred in the tile and then lowered 10 px. A 100x100 texture at 0.5
	/// becomes 50x50, placed 30 px in and 27.5 + 10 px down. The owned count is drawn at the tile's
	/// upper right and kept for later updates.
	/// </summary>
	private void DrawSilverHammer(Vector2 dstVect, float coefX, float coefY, int cost)
	{
		if (this.silverHammer == null)
		{
			return;
		}
		float tileWidth = 110f;
		float tileHeight = 105f;
		float offsetX = -10f;
		float offsetY = -15f;
		Rect tileRect = new Rect(dstVect.x + offsetX, dstVect.y + offsetY, tileWidth, tileHeight);
		base.GUIButton(tileRect, string.Empty, () => this.OnSilverHammerClicked(cost, 1));
		base.GUIDrawTexture(tileRect, UIDialog.resfon).color = Color.white;
		base.GUIDrawTexture(new Rect(tileRect.x - 4f, tileRect.y - 4f, tileRect.width * 1.1f, tileRect.height * 1.1f), this.borderItemSmall);
		float pictureWidth = this.silverHammer.width * coefX;
		float pictureHeight = this.silverHammer.height * coefY;
		Rect pictureRect = new Rect(tileRect.x + (tileRect.width - pictureWidth) * 0.5f, tileRect.y + (tileRect.height - pictureHeight) * 0.5f, pictureWidth, pictureHeight);
		base.GUIDrawTexture(new Rect(pictureRect.x, pictureRect.y + 10f, pictureRect.width, pictureRect.height), this.silverHammer, -1);
		UITextStyle countStyle = new UITextStyle(UIDialog.textStyle)
		{
			color = DialogBase.labelColor
		};
		countStyle.alignment = TextAnchor.UpperRight;
		int additionalLoot = Core.getAdditionalLoot(this.silverLoot);
		this.silverHammmers = base.Label3D(new Rect(tileRect.x + 79f, tileRect.y + 9f, 20f, 20f), string.Concat("x", additionalLoot), DialogBase.shadowColor, DialogBase.highlightColor, countStyle);
	}

	/// <summary>
	/// Same layout as the silver tile, but its button callback is empty, so only the two buttons
	/// under it buy gold hammers.
	/// </summary>
	private void DrawGoldHammer(Vector2 dstVect, float coefX, float coefY)
	{
		if (this.goldHammer == null)
		{
			return;
		}
		float tileWidth = 110f;
		float tileHeight = 105f;
		float offsetX = -10f;
		float offsetY = -15f;
		Rect tileRect = new Rect(dstVect.x + offsetX, dstVect.y + offsetY, tileWidth, tileHeight);
		base.GUIButton(tileRect, string.Empty, () => {
		});
		base.GUIDrawTexture(tileRect, UIDialog.resfon).color = Color.white;
		base.GUIDrawTexture(new Rect(tileRect.x - 4f, tileRect.y - 4f, tileRect.width * 1.1f, tileRect.height * 1.1f), this.borderItemSmall);
		float pictureWidth = this.goldHammer.width * coefX;
		float pictureHeight = this.goldHammer.height * coefY;
		Rect pictureRect = new Rect(tileRect.x + (tileRect.width - pictureWidth) * 0.5f, tileRect.y + (tileRect.height - pictureHeight) * 0.5f, pictureWidth, pictureHeight);
		base.GUIDrawTexture(new Rect(pictureRect.x, pictureRect.y + 10f, pictureRect.width, pictureRect.height), this.goldHammer, -1);
		UITextStyle countStyle = new UITextStyle(UIDialog.textStyle)
		{
			color = DialogBase.labelColor
		};
		countStyle.alignment = TextAnchor.UpperRight;
		int additionalLoot = Core.getAdditionalLoot(this.goldLoot);
		this.goldHammmers = base.Label3D(new Rect(tileRect.x + 79f, tileRect.y + 9f, 20f, 20f), string.Concat("x", additionalLoot), DialogBase.shadowColor, DialogBase.highlightColor, countStyle);
	}

	/// <summary>
	/// Uses 8-px borders on every side with the 16x16 source area, matching the panels drawn in
	/// UIGoldMoneyDialog.
	/// </summary>
	private void DrawBackPanel(Rect rectToRender)
	{
		base.DrawWindowCenter(UIDialog.backWnd, rectToRender, 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f), false);
		base.DrawWindowBorder(UIDialog.backWnd, rectToRender, 8f, 8f, 8f, 8f);
	}

	/// <summary>
	/// Loot is added only when addMoney with the negated cost returns true. The label is rewritten
	/// either way, so a failed payment just redraws the current count.
	/// </summary>
	private void OnSilverHammerClicked(int cost, int _count)
	{
		SoundManagerController.PlaySound(SoundType.onClick);
		int additionalLoot = Core.getAdditionalLoot(this.silverLoot);
		if (Core.addMoney(-cost, 3300, true))
		{
			Core.addAdditionalLoot(_count, this.silverLoot);
		}
		if (this.silverHammmers != null)
		{
			additionalLoot = Core.getAdditionalLoot(this.silverLoot);
			base.Label3D(this.silverHammmers, string.Concat("x", additionalLoot));
		}
	}

	/// <summary>
	/// Mirrors the silver handler but charges gold via addGold and credits the "loot2" count.
	/// </summary>
	private void OnGoldHammerClicked(int cost, int _count)
	{
		SoundManagerController.PlaySound(SoundType.onClick);
		int additionalLoot = Core.getAdditionalLoot(this.goldLoot);
		if (Core.addGold(-cost, 3301, true))
		{
			Core.addAdditionalLoot(_count, this.goldLoot);
		}
		if (this.goldHammmers != null)
		{
			additionalLoot = Core.getAdditionalLoot(this.goldLoot);
			base.Label3D(this.goldHammmers, string.Concat("x", additionalLoot));
		}
	}
}
