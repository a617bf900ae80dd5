/*
 * Congratulates the player on an achievement and grants a random reward, either silver coins or
 * experience. When Core.deflatio is above 1 it also grants a gold bonus. SetAchievement must be
 * called before Start, which loads the achievement's textures and starts fireworks. Each
 * DialogInit call runs GetRewardForAchivement before drawing, because the drawing depends on
 * rewardType, rewardText and bonusGoldText. Share buttons appear only when canShowSocialButtons is
 * set. OK and Deactivate stop the fireworks, and OK returns to the achievements dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class UICongratulationsAchievementCollectedDialog : UIDialog
{
	private int dlgWidth = 630;

	private int dlgHeight = 530;

	private Achievement achievement;

	private Rect resRectInTex;

	private Rect resRect;

	private Texture achievTex;

	private Texture achievBg;

	private UITexture girl;

	public int rewardType;

	private string rewardText;

	private string bonusGoldText;

	private bool soundPlayed;

	private bool isFocus;

	private float offsetY;

	private void Start()
	{
		foreach (UIToolkit toolkit in toolkits)
		{
			if (string.IsNullOrEmpty(toolkit.texturePackerConfigName))
			{
				// Always loads sheet 0 into the first toolkit without a config name.
				toolkit.texturePackerConfigName = "CollectionsSheet" + 0.ToString();
				toolkit.loadTextureAndPrepareForUse();
				break;
			}
		}
		LoadTextures();
		height = dlgHeight;
		width = dlgWidth;
		typeDialog = 102;
		// This dereferences achievement, so SetAchievement has to come first.
		achievTex = Core.loadTexture(achievement.TextureName);
		achievBg = Core.loadTexture(achievement.TypeTextureName);
		girl = UILoadTexture("GUI/girl/deta4ca00");
		BasicStart();
		title = _("achievementTitle");
		ParticleController.startManyFireWork(new Vector2(dlgWidth, dlgHeight), FireWorkType.bigBang, 600.0);
		Construct();
	}

	public void SetAchievement(Achievement achiev)
	{
		achievement = achiev;
	}

	/// <summary>
	/// Plays the fireworks sound only while the dialog is active.
	/// </summary>
	public void FireworksStarted(object sender, System.EventArgs args)
	{
		if (isActive)
		{
			SoundManagerController.PlaySound(SoundType.onFireworks);
		}
	}

	public override void DialogPreInit(int wnd)
	{
		// This changes the field itself. Without social buttons the window stays at 470, and the
		// inner panel in DialogInit shrinks to 380.
		if (!canShowSocialButtons)
		{
			dlgHeight = 470;
		}
		// x is (1024-630)/2 - left + 10 = 207 - left, and the width is 608.
		TopDialogRealrect = new Rect((1024 - dlgWidth) / 2f - left + 10f, 10f, dlgWidth - 22, dlgHeight - 4);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}

	public override void DialogInit(int wnd)
	{
		if (!soundPlayed && isActive)
		{
			soundPlayed = true;
			SoundManagerController.PlaySound(SoundType.onTreasure);
		}
		GetRewardForAchivement();
		UITextStyle rewardStyle = new UITextStyle(labelStyle);
		rewardStyle.alignment = TextAnchor.MiddleLeft;
		// When the gold bonus is shown, the gold item moves right by 80 to x 480 (icon at 425).
		// The main reward moves left by 80 to x 320 (icon at 265), so the two sit side by side.
		float rewardShiftX = 0f;
		if (Core.deflatio > 1.0)
		{
			rewardShiftX = 80f;
			GUILabel(new Rect(400f + rewardShiftX, 360f, 100f, 50f), bonusGoldText, rewardStyle);
			GUIDrawTexture(new Rect(345f + rewardShiftX, 360f, 45f, 45f), goldCoins);
		}
		if (canShowSocialButtons)
		{
			DrawWindowCenter(UIDialog.backWnd, new Rect(215f, 60f, dlgWidth - 233, dlgHeight - 90), 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f));
			DrawWindowBorder(UIDialog.backWnd, new Rect(215f, 60f, dlgWidth - 233, dlgHeight - 90), 8f, 8f, 8f, 8f);
			// The two branches match except that the girl sits at y 220 here and at y 160 in the
			// shorter window, and only this branch adds share buttons.
			GUIDrawTexture(new Rect(20f, 220f, girl.width, girl.height), girl);
			float iconScale = 1f;
			resRect = new Rect(420f - achievTex.width * iconScale / 2f, 120f - achievTex.height * iconScale / 2f, achievTex.width * iconScale, achievTex.height * iconScale);
			GUIDrawTexture(resRect, achievBg, -1);
			GUIDrawTexture(resRect, achievTex, -2);
			GUILabel(new Rect(220f, 100f, 390f, 230f), achievement.Description);
			GUILabel(new Rect(220f, 160f, 390f, 230f), string.Format(_("achievementText"), achievement.TypeTitle, achievement.Title));
			GUILabel(new Rect(360f, 320f, 100f, 50f), _("bonusTutor"));
			GUILabel(new Rect(400f - rewardShiftX, 360f, 100f, 50f), rewardText, rewardStyle);
			// Only rewardType 0 shows silver coins. Any other value shows the experience star.
			GUIDrawTexture(new Rect(345f - rewardShiftX, 360f, 45f, 45f), (rewardType == 0) ? silverCoins : expStar);
			if (!MainSocialController.ShouldUseVkontakte())
			{
				AddFBButton(new Vector2(310f, 450f));
				AddTWButton(new Vector2(430f, 450f));
			}
			else
			{
				// With the VK button, Facebook and Twitter move left 65 px to 245 and 365, and VK
				// goes at 485.
				float vkShiftX = 65f;
				AddFBButton(new Vector2(310f - vkShiftX, 450f));
				AddTWButton(new Vector2(430f - vkShiftX, 450f));
				AddVKButton(new Vector2(485f, 450f));
			}
		}
		else
		{
			DrawWindowCenter(UIDialog.backWnd, new Rect(215f, 60f, dlgWidth - 233, dlgHeight - 90), 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f));
			DrawWindowBorder(UIDialog.backWnd, new Rect(215f, 60f, dlgWidth - 233, dlgHeight - 90), 8f, 8f, 8f, 8f);
			GUIDrawTexture(new Rect(20f, 160f, girl.width, girl.height), girl);
			float iconScale = 1f;
			resRect = new Rect(420f - achievTex.width * iconScale / 2f, 120f - achievTex.height * iconScale / 2f, achievTex.width * iconScale, achievTex.height * iconScale);
			GUIDrawTexture(resRect, achievBg, -1);
			GUIDrawTexture(resRect, achievTex, -2);
			GUILabel(new Rect(220f, 100f, 390f, 230f), achievement.Description);
			GUILabel(new Rect(220f, 160f, 390f, 230f), string.Format(_("achievementText"), achievement.TypeTitle, achievement.Title));
			GUILabel(new Rect(360f, 320f, 100f, 50f), _("bonusTutor"));
			GUILabel(new Rect(400f - rewardShiftX, 360f, 100f, 50f), rewardText, rewardStyle);
			GUIDrawTexture(new Rect(345f - rewardShiftX, 360f, 45f, 45f), (rewardType == 0) ? silverCoins : expStar);
		}
	}

	private void GetRewardForAchivement()
	{
		// The cast truncates a float in [0, 1.4], so values below 1 give 0 (coins) and 1 to 1.4
		// give 1 (experience). About 5 of 7 rolls give coins.
		rewardType = (int)Random.Range(0f, 1.4f);
		double rewardBonus = achievement.RewardBonus;
		if (Core.deflatio > 1.0)
		{
			Core.addGold(rewardBonus, 3202);
			// The gold is added unscaled, but the label shows rewardBonus times deflatio, cut to
			// an integer.
			bonusGoldText = ((int)(rewardBonus * Core.deflatio)).ToString();
		}
		if (rewardType == 0)
		{
			int coinsBase = 300;
			// Bronze or any other key type keeps 300. "Silver" gives 500 and "Gold" gives 800.
			if (achievement.KeyType == "Silver")
			{
				coinsBase = 500;
			}
			if (achievement.KeyType == "Gold")
			{
				coinsBase = 800;
			}
			// The square root is truncated before multiplying. For level 10 and "Silver" this is
			// 10 * 3 * 500 = 15000, which is then passed to Functions.Round with 100.
			int coins = Core.getLevel() * (int)Mathf.Sqrt(Core.getLevel()) * coinsBase;
			coins = Functions.Round(coins, 100);
			Core.addMoney(coins, 3200);
			rewardText = coins.ToString();
			// When gold was granted, the visual bonus shows the gold amount instead of the coins.
			if (Core.deflatio > 1.0)
			{
				MenuPanel.Instance.VisualBonus(this, 0L, rewardBonus, true);
			}
			else
			{
				MenuPanel.Instance.VisualBonus(this, 0L, coins);
			}
		}
		if (rewardType == 1)
		{
			int expDivisor = 10;
			if (achievement.KeyType == "Silver")
			{
				expDivisor = 6;
			}
			if (achievement.KeyType == "Gold")
			{
				expDivisor = 3;
			}
			int level = Core.getLevel();
			// Gives a fraction of the experience span of the current level: one tenth normally,
			// one sixth for "Silver" and one third for "Gold".
			int exp = System.Convert.ToInt32((Core.getMaxExpOnLevel(level) - Core.getMaxExpOnLevel(level - 1)) / expDivisor);
			// Level 60 replaces the computed value with a fixed 10000000.
			if (level == 60)
			{
				exp = 10000000;
			}
			Core.addExp(exp, 3201);
			rewardText = exp.ToString();
			MenuPanel.Instance.VisualBonus(this, exp, 0.0);
		}
	}

	protected override void OnShareFacebook()
	{
		if (DataServerCS.ShouldUseActionsOnFacebook())
		{
			Dictionary<string, string> customParams = new Dictionary<string, string>();
			// The tag is KeyName plus the lowercased first letter of KeyType, so "Gold" gives
			// "_g". Substring(0, 1) throws if KeyType is empty.
			customParams.Add("achiev", achievement.KeyName + "_" + achievement.KeyType.Substring(0, 1).ToLower());
			PostActionFacebook("achievement", "earn", achievement.Title, _SocialId("fbAchievement"), achievement.TypeTitle, achievement.Title, customParams);
		}
		else
		{
			// This posts a plain share when Facebook actions are not in use. The final 4 is passed
			// to every share call in this class.
			ShareFacebook(string.Format(_Social("fbAchievement"), achievement.TypeTitle, achievement.Title) + " " + _Social("fbNowIPlaying"), _Social("gameName"), _Social("fbLink"), string.Empty, _Social("fbIconLink"), false, _Social("fbAchievementCaption"), 4);
		}
	}

	protected override void OnShareTwitter()
	{
		ShareTwitter(string.Format(_Social("twAchievement"), achievement.TypeTitle, achievement.Title), 4);
	}

	protected override void OnShareVkontakte()
	{
		ShareVkontakte(string.Format(_Social("fbAchievement"), achievement.TypeTitle, achievement.Title) + " " + _Social("vkNowIPlaying"), _Social("gameName"), _Social("fbLink"), string.Empty, _Social("fbIconLink"), _Social("fbAchievementCaption"), 4);
	}

	/// <summary>
	/// This does not call base.OnOkBtnClicked. It returns to the achievements dialog at the scroll
	/// offset stored by SetoffsetY.
	/// </summary>
	public override void OnOkBtnClicked()
	{
		SoundManagerController.PlaySound(SoundType.onClick);
		Deactivate();
		DialogController.ShowAchievementsDialog(true, offsetY);
	}

	public void SetIsFocus(bool _isFocus)
	{
		isFocus = _isFocus;
	}

	public void SetoffsetY(float _offsetY)
	{
		offsetY = _offsetY;
	}

	public override void Activate()
	{
		onActivated();
	}

	public override void Deactivate()
	{
		// Stops the fireworks that Start launched.
		ParticleController.stopManyFireWork();
		onDeactivated();
	}
}
