// Stands in for the missing DialogAchievements class (no deflation): written from DialogController.ShowAchievementsDialog and its twin UIAchievementsDeflatioDialog.
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows the player's achievements as a scrolling list in a fixed 920x550 window, three entries to
/// a row. Start loads the textures and the achievement list, sizes one row from the panel texture
/// and sets up the scroller. DialogPreInit draws the outer frame. DialogInit draws the inner
/// backdrop, then rebuilds the scroller's children row by row between beginUpdates and endUpdates.
/// Once setCollectionFocus is called, its offset is reapplied after every rebuild.
/// </summary>
public class UIAchievementsDialog : UIDialog
{
	private const int ITEMS_PER_ROW = 3;
	private int dlgWidth = 920;
	private int dlgHeight = 550;
	private float singleRowHeight;
	private UIScrollableVerticalLayout scroller;
	private UITextStyle nameElementStyle;
	private UITexture CollectionPanelTex;
	private List<Achievement> achievements;
	private bool isFocus = false;
	private float offsetY = 0;

	void Start()
	{
		isNO = false;
		LoadTextures();
		width = dlgWidth;
		height = dlgHeight;
		title = _("achievementsDialogTitle");
		typeDialog = DialogTypes.SKILL_AND_RECEPTS;
		BasicStart();
		CollectionPanelTex = UILoadTexture("formboost");
		// Row pitch is the panel texture height plus 135; every sprite and label of row i is
		// offset by singleRowHeight * i.
		singleRowHeight = CollectionPanelTex.height + 135;
		achievements = Achievements.GetList();
		scroller = new UIScrollableVerticalLayout(FirstToolkit());
		scroller.position = new Vector3(50 + left - (55 + top) + 60, -140);
		scroller.baseOffsetChild = new Vector2(left, top);
		scroller.baseMargin = new Vector4(0, 0, 0, 0);
		scroller.setSize(dlgWidth - 70, dlgHeight - 80);
		nameElementStyle = new UITextStyle(UIDialog.textStyle);
		nameElementStyle.color = highlightColor;
		nameElementStyle.alignment = TextAnchor.MiddleCenter;
		Construct();
	}

	public override void DialogPreInit(int wnd)
	{
		// Centres the window in a 1024-wide layout: (1024 - 920) / 2 = 52, minus left.
		TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight - 4);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}

	public override void DialogInit(int wnd)
	{
		Rect backRect = new Rect(50, 52, dlgWidth - 70, dlgHeight - 80 + 6);
		DrawWindowCenter(backWnd, backRect, 8, 8, 8, 8, new Rect(8, 8, 16, 16), false);
		DrawWindowBorder(backWnd, backRect, 8, 8, 8, 8);
		scroller.beginUpdates();
		// Runs ceil(Count / 3) times; for 7 achievements, i = 0, 1, 2 pass (0, 3, 6 < 7), and the
		// last row holds one entry.
		for (int i = 0; i * ITEMS_PER_ROW < achievements.Count; i++)
			DrawAchievement(i);
		scroller.endUpdates();
		scroller.calculateMinMaxInsets();
		// Set after calculateMinMaxInsets so the offset applies to the rebuilt content; isFocus is
		// never cleared, so every redraw restores it.
		if (isFocus)
			scroller.scrollPosition = new Vector2(scroller.scrollPosition.x, offsetY);
	}

	// Row i: the three tiers of a pack (dimmed until achieved) and the first tier not achieved yet with its
	// progress; the reward was given by the congratulations dialog when the tier was reached.
	private void DrawAchievement(int i)
	{
		Achievement shown = null;
		// Stops at the end of the list when the last row is partial.
		for (int iter = 0; iter < ITEMS_PER_ROW && i * ITEMS_PER_ROW + iter < achievements.Count; iter++)
		{
			Achievement a = achievements[i * ITEMS_PER_ROW + iter];
			Texture back = Core.loadTexture(a.TypeTextureName), image = Core.loadTexture(a.TextureName);
			Rect backRect = new Rect(520 + CollectionPanelTex.width * iter, 30 + singleRowHeight * i, back.width, back.height);
			UISprite[] sprites = { GUIDrawTexture(backRect, back, 6), GUIDrawTexture(new Rect(backRect.x, backRect.y, image.width, image.height), image, 5) };
			foreach (UISprite s in sprites)
			{
				if (!a.IsAchieved())
					s.color = new Color(s.color.r * 0.5f, s.color.g * 0.5f, s.color.b * 0.5f, s.color.a * 0.5f);
				scroller.addChild(s);
			}
			if (shown == null && !a.IsAchieved())
				shown = a;
		}
		string description;
		if (shown == null)
		{
			// When the whole row is achieved, its last entry is shown; for row 2 of 7 entries,
			// Min(7, 9) - 1 = 6.
			shown = achievements[Mathf.Min(achievements.Count, (i + 1) * ITEMS_PER_ROW) - 1];
			description = shown.Description;
		}
		else if (shown.KeyName == "millionaire")
			description = shown.DescriptionNonComplete + " " + Functions.numberToShortStr(shown.Progress) + "/" + Functions.numberToShortStr(shown.TotalProgress);
		else
			description = shown.DescriptionNonComplete + " " + (int)shown.Progress + "/" + (int)shown.TotalProgress;
		scroller.addChild(GUILabel(new Rect(60, 35 + singleRowHeight * i, 400, 70), shown.Title, nameElementStyle));
		scroller.addChild(GUILabel(new Rect(60, 75 + singleRowHeight * i, 400, 70), description, nameElementStyle));
	}

	public void setCollectionFocus(float t)
	{
		offsetY = t;
		isFocus = true;
	}
}
