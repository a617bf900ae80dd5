using UnityEngine;

/// <summary>
/// Shop window that sells silver hammers for silver money and gold hammers for gold. Each kind has
/// a pack of 1 and a pack of 10.
/// </summary>
public class UIHammersDialog : UIDialog
{
	private Texture GirlDone;

	private UITexture borderItemSmall;

	private Texture silverHammer;

	private Texture goldHammer;

	/// <summary>
	/// If either texture name is empty, that hammer's column is not drawn at all. The other column
	/// is moved 140 toward the center.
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

	private int costGold1 = 1;

	private int countGold1 = 1;

	private int costGold2 = 8;

	private int countGold2 = 10;

	private int costSilver1 = 1;

	private int countSilver1 = 1;

	/// <summary>
	/// This is only a starting value, because DialogInit recalculates both silver costs from the
	/// player level.
	/// </summary>
	private int costSilver2 = 1;

	private int countSilver2 = 10;

	public UIHammersDialog()
	{
	}

	private void Start()
	{
		// width is 80 wider than the drawn frame, which still uses dlgWidth.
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
		this.TopDialogRealrect = new Rect((float)((1024 - this.dlgWidth) / 2 - this.left), 10f, (float)(this.dlgWidth - 2), (float)(this.dlgHeight - 4));
		base.DrawWindowCenter(this.TopDialogRealrect);
		base.DrawWindowBorder(this.TopDialogRealrect);
	}

	public override void DialogInit(int wnd)
	{
		int num = 470;
		int num1 = 460;
		base.GUIDrawTexture(new Rect(-28f, 161f, (float)this.GirlDone.width, (float)this.GirlDone.height), this.GirlDone, -1);
		this.DrawBackPanel(new Rect((float)(num - num1 / 2 - 15), 45f, (float)num1 * 1.15f, 430f));
		base.GUILabel(new Rect((float)this.dlgWidth * 0.3f + 15f, 15f, 500f, 200f), DialogBase._(this.textBuy));
		// Silver cost grows with the square of the level. At level 5: one hammer costs 25 * 10 =
		// 250, and ten cost 2250, which is nine times the single price.
		this.costSilver1 = Core.getLevel() * Core.getLevel() * 10;
		this.costSilver2 = this.costSilver1 * 9;
		int num2 = 0;
		// With only one hammer kind available, its column is moved toward the center by 140.
		// Silver columns add it and gold columns subtract it.
		if (this.silverHammer == null || this.goldHammer == null)
		{
			num2 = 140;
		}
		UITextStyle uITextStyle = new UITextStyle(UIDialog.textStyle)
		{
			color = DialogBase.labelColor
		};
		uITextStyle.alignment = TextAnchor.UpperRight;
		if (this.silverHammer != null)
		{
			base.GUILabel(new Rect((float)num2 + (float)this.dlgWidth * 0.35f + 45f, 180f, 100f, 50f), DialogBase._(this.SilverBrooms));
			this.DrawSilverHammer(new Vector2((float)num2 + (float)this.dlgWidth * 0.42f, 252f), 0.5f, 0.5f, this.costSilver1);
			Rect rect = new Rect((float)num2 + (float)this.dlgWidth * 0.35f - 10f, 350f, (float)UIDialog.btnGold1.width * 1.3f, (float)UIDialog.btnGold1.height);
			// The lambdas read the cost fields when clicked, not when drawn, so they use the
			// values computed in the last DialogInit.
			base.GUIButton(rect, UIDialog.btnGold1, string.Empty, uITextStyle, () => this.OnSilverHammerClicked(this.costSilver1, this.countSilver1));
			base.GUILabel(new Rect(rect.x + 20f, rect.y + 15f, 80f, 10f), string.Concat(this.countSilver1.ToString(), "    ="), uITextStyle);
			base.GUIDrawTexture(new Rect((float)num2 + (float)this.dlgWidth * 0.35f + 48f, 357f, (float)this.silverHammer.width * 0.3f, (float)this.silverHammer.height * 0.3f), this.silverHammer, -1);
			base.GUILabel(new Rect(rect.x + 130f, rect.y + 15f, 40f, 10f), Functions.numberToShortStr((double)this.costSilver1), uITextStyle);
			base.GUIDrawTexture(new Rect((float)num2 + (float)this.dlgWidth * 0.35f + 165f, 355f, (float)UIDialog.coinsSilver.width, (float)UIDialog.coinsSilver.height), UIDialog.coinsSilver);
			this.AddButton("silverHammersBtn", rect);
			Rect rect1 = new Rect((float)num2 + (float)this.dlgWidth * 0.35f - 10f, 410f, (float)UIDialog.btnGold1.width * 1.3f, (float)UIDialog.btnGold1.height);
			base.GUIButton(rect1, UIDialog.btnGold1, string.Empty, uITextStyle, () => this.OnSilverHammerClicked(this.costSilver2, this.countSilver2));
			base.GUILabel(new Rect(rect1.x + 20f, rect1.y + 15f, 80f, 10f), string.Concat(this.countSilver2.ToString(), "    ="), uITextStyle);
			base.GUIDrawTexture(new Rect((float)num2 + (float)this.dlgWidth * 0.35f + 48f, 417f, (float)this.silverHammer.width * 0.3f, (float)this.silverHammer.height * 0.3f), this.silverHammer, -1);
			base.GUILabel(new Rect(rect1.x + 100f, rect1.y + 15f, 70f, 10f), Functions.numberToShortStr((double)this.costSilver2), uITextStyle);
			base.GUIDrawTexture(new Rect((float)num2 + (float)this.dlgWidth * 0.35f + 165f, 415f, (float)UIDialog.coinsSilver.width, (float)UIDialog.coinsSilver.height), UIDialog.coinsSilver);
			this.AddButton("silverHammersBtn", rect1);
		}
		if (this.goldHammer != null)
		{
			base.GUILabel(new Rect((float)-num2 + (float)this.dlgWidth * 0.7f + 45f, 180f, 100f, 50f), DialogBase._(this.GoldBrooms));
			this.DrawGoldHammer(new Vector2((float)-num2 + (float)this.dlgWidth * 0.77f, 252f), 0.5f, 0.5f);
			Rect rect2 = new Rect((float)-num2 + (float)this.dlgWidth * 0.7f - 10f, 350f, (float)UIDialog.btnGold1.width * 1.3f, (float)UIDialog.btnGold1.height);
			base.GUIButton(rect2, UIDialog.btnGold1, string.Empty, uITextStyle, () => this.OnGoldHammerClicked(this.costGold1, this.countGold1));
			base.GUILabel(new Rect(rect2.x + 20f, rect2.y + 15f, 120f, 10f), string.Concat(this.countGold1.ToString(), "      =  "), uITextStyle);
			base.GUIDrawTexture(new Rect((float)-num2 + (float)this.dlgWidth * 0.7f + 52f, 357f, (float)this.goldHammer.width * 0.3f, (float)this.goldHammer.height * 0.3f), this.goldHammer, -1);
			base.GUILabel(new Rect(rect2.x + 130f, rect2.y + 15f, 40f, 10f), this.costGold1.ToString(), uITextStyle);
			base.GUIDrawTexture(new Rect((float)-num2 + (float)this.dlgWidth * 0.7f + 165f, 355f, (float)UIDialog.coinsGold.width, (float)UIDialog.coinsGold.height), UIDialog.coinsGold);
			this.AddButton("goldHammersBtn", rect2);
			Rect rect3 = new Rect((float)-num2 + (float)this.dlgWidth * 0.7f - 10f, 410f, (float)UIDialog.btnGold1.width * 1.3f, (float)UIDialog.btnGold1.height);
			base.GUIButton(rect3, UIDialog.btnGold1, string.Empty, uITextStyle, () => this.OnGoldHammerClicked(this.costGold2, this.countGold2));
			base.GUILabel(new Rect(rect3.x + 20f, rect3.y + 15f, 120f, 10f), string.Concat(this.countGold2.ToString(), "      =  "), uITextStyle);
			base.GUIDrawTexture(new Rect((float)-num2 + (float)this.dlgWidth * 0.7f + 52f, 417f, (float)this.goldHammer.width * 0.3f, (float)this.goldHammer.height * 0.3f), this.goldHammer, -1);
			base.GUILabel(new Rect(rect3.x + 100f, rect3.y + 15f, 70f, 10f), this.costGold2.ToString(), uITextStyle);
			base.GUIDrawTexture(new Rect((float)-num2 + (float)this.dlgWidth * 0.7f + 165f, 415f, (float)UIDialog.coinsGold.width, (float)UIDialog.coinsGold.height), UIDialog.coinsGold);
			this.AddButton("goldHammersBtn", rect3);
		}
	}

	/// <summary>
	/// Draws a hammer tile of 110x105, shifted by (-10, -15) from dstVect. The texture is centered
	/// in the tile and then lowered 10. The tile's own count label is kept so clicks can refresh
	/// it.
	/// </summary>
	private void DrawSilverHammer(Vector2 dstVect, float coefX, float coefY, int cost)
	{
		if (this.silverHammer == null)
		{
			return;
		}
		float single = 110f;
		float single1 = 105f;
		float single2 = -10f;
		float single3 = -15f;
		Rect rect = new Rect(dstVect.x + single2, dstVect.y + single3, single, single1);
		// Clicking the silver tile buys a single hammer at the cost passed in.
		base.GUIButton(rect, string.Empty, () => this.OnSilverHammerClicked(cost, 1));
		UISprite uISprite = base.GUIDrawTexture(rect, UIDialog.resfon);
		uISprite.color = Color.white;
		base.GUIDrawTexture(new Rect(rect.x - 4f, rect.y - 4f, rect.width * 1.1f, rect.height * 1.1f), this.borderItemSmall);
		float single4 = (float)this.silverHammer.width * coefX;
		float silverHammer = (float)this.silverHammer.height * coefY;
		Rect rect1 = new Rect(rect.x + (rect.width - single4) * 0.5f, rect.y + (rect.height - silverHammer) * 0.5f, single4, silverHammer);
		base.GUIDrawTexture(new Rect(rect1.x, rect1.y + 10f, rect1.width, rect1.height), this.silverHammer, -1);
		UITextStyle uITextStyle = new UITextStyle(UIDialog.textStyle)
		{
			color = DialogBase.labelColor
		};
		uITextStyle.alignment = TextAnchor.UpperRight;
		int additionalLoot = Core.getAdditionalLoot(this.silverLoot);
		this.silverHammmers = base.Label3D(new Rect(rect.x + 79f, rect.y + 9f, 20f, 20f), string.Concat("x", additionalLoot), DialogBase.shadowColor, DialogBase.highlightColor, uITextStyle);
	}

	private void DrawGoldHammer(Vector2 dstVect, float coefX, float coefY)
	{
		if (this.goldHammer == null)
		{
			return;
		}
		float single = 110f;
		float single1 = 105f;
		float single2 = -10f;
		float single3 = -15f;
		Rect rect = new Rect(dstVect.x + single2, dstVect.y + single3, single, single1);
		// Unlike the silver tile, the gold tile has an empty click handler and buys nothing.
		base.GUIButton(rect, string.Empty, () => {
		});
		UISprite uISprite = base.GUIDrawTexture(rect, UIDialog.resfon);
		uISprite.color = Color.white;
		base.GUIDrawTexture(new Rect(rect.x - 4f, rect.y - 4f, rect.width * 1.1f, rect.height * 1.1f), this.borderItemSmall);
		float single4 = (float)this.goldHammer.width * coefX;
		float goldHammer = (float)this.goldHammer.height * coefY;
		Rect rect1 = new Rect(rect.x + (rect.width - single4) * 0.5f, rect.y + (rect.height - goldHammer) * 0.5f, single4, goldHammer);
		base.GUIDrawTexture(new Rect(rect1.x, rect1.y + 10f, rect1.width, rect1.height), this.goldHammer, -1);
		UITextStyle uITextStyle = new UITextStyle(UIDialog.textStyle)
		{
			color = DialogBase.labelColor
		};
		uITextStyle.alignment = TextAnchor.UpperRight;
		int additionalLoot = Core.getAdditionalLoot(this.goldLoot);
		this.goldHammmers = base.Label3D(new Rect(rect.x + 79f, rect.y + 9f, 20f, 20f), string.Concat("x", additionalLoot), DialogBase.shadowColor, DialogBase.highlightColor, uITextStyle);
	}

	private void DrawBackPanel(Rect rectToRender)
	{
		base.DrawWindowCenter(UIDialog.backWnd, rectToRender, 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f), false);
		base.DrawWindowBorder(UIDialog.backWnd, rectToRender, 8f, 8f, 8f, 8f);
	}

	/// <summary>
	/// The count is added only when addMoney reports success. The label is read again afterward, so
	/// it shows the real count whether or not the purchase went through.
	/// </summary>
	private void OnSilverHammerClicked(int cost, int _count)
	{
		SoundManagerController.PlaySound(SoundType.onClick);
		// This first read is always overwritten before it is used.
		int additionalLoot = Core.getAdditionalLoot(this.silverLoot);
		// The cost is passed as a negative amount to take it away. 3300 and 3301 are the action
		// codes passed along with the silver and gold charges.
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

	private void OnGoldHammerClicked(int cost, int _count)
	{
		SoundManagerController.PlaySound(SoundType.onClick);
		int additionalLoot = Core.getAdditionalLoot(this.goldLoot);
		if (Core.addGold((double)(-cost), 3301, true))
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
