/*
 * Shows the reward after a marathon step in one of two modes. In puzzle mode it draws the train
 * map with every collected piece, fading the newest piece in. In decoration mode it draws the won
 * decoration picture scaled into a panel. Awake loads every texture, sizes the dialog, places the
 * girl picture and stores the time the fade is measured from. SetIsDecoration must run before the
 * first GUI pass to pick the mode and the picture. DialogPreInit draws the window frame and
 * DialogInit draws the contents on each GUI pass.
 */
using UnityEngine;

public class MarathonPartDialog : Dialog
{
	private UnityEngine.Texture Girl;
	private Vector2 GirlCoord;
	private Rect    GirlRect;
	
	private int dlgWidth = 460;
	private int dlgHeight = 520;
	/// <summary>
	/// Each index is drawn at its own position in DrawTrainPuzzleInRect, so texture marafonN has to
	/// be the piece that belongs at index N-1.
	/// </summary>
	private UnityEngine.Texture[] TrainParts = new UnityEngine.Texture[5];
	int partUnlocked;
	
	private Texture TrainMap;
	private Texture DecorPic;
	private Texture panel;
	
	private bool isDecor = false;
	
	
	/// <summary>
	/// Set once at the end of Awake; DrawTrainPuzzleInRect measures the fade of the newest piece
	/// from it, in Core.getTime units.
	/// </summary>
	double startTime;
	const double TIME_HOLD = 300;
	const double TIME_SHOW = 6000;
	
	
	private void Awake()
	{
		LoadTextures();
		typeDialog = 186;
		
		if (Girl == null)
		{
			Girl = Core.loadTexture("GUI/girl/deta4ca");
		}
		
		if (panel == null)
			panel = Core.loadTexture("GUI/panels/emptyPanel");
		
	
		if (TrainMap == null)
		{
			TrainMap = Core.loadTexture("GUI/marathon/formmarafon");
		}
		
		for (int i = 0; i < TrainParts.Length; i ++)
		{
			// File names are numbered from 1, so index 0 loads marafon1 and index 4 loads
			// marafon5.
			TrainParts[i] = Core.loadTexture("GUI/marathon/marafon" + (i + 1));
		}
		
		width = dlgWidth + 120;
		height  = dlgHeight;
		isNO = false;
		base.BasicStart();
		// InitLayout reads Girl's size, so it has to run after Girl is loaded above.
		InitLayout();
		
		startTime = Core.getTime();
	}
	
	public void SetIsDecoration(bool _isDecor)
	{
		isDecor = _isDecor;
		if (isDecor)
		{
			// DecorPic stays unset when the index is out of range, and DialogInit then skips
			// drawing it in decoration mode.
			if (Marathon.DecorationIndex >= 0 && Marathon.DecorationIndex < Decorations.textures.Length)
				DecorPic = Decorations.textures[Marathon.DecorationIndex];
		}
	}
	
	private void InitLayout()
	{
		//для девчушки
		GirlCoord = new Vector2();
		// GirlCoord is the zero vector, so the picture sits at (15, 44) and is drawn at 90% of its
		// texture size.
		GirlRect = new Rect(GirlCoord.x + 15, GirlCoord.y + 44, Girl.width * 0.9f, Girl.height * 0.9f);
	}
	
	public override void DialogPreInit(int wnd)
	{
		// Centres the frame in a 1024-wide layout: (1024 - 460) / 2 = 282, then minus the dialog's
		// own left offset to make it local.
		TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight - 4);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}
	
	public override void DialogInit(int wnd)
	{
		SetLabelHighlightStyle();
		
		Rect back = new Rect(120, 345, 390, 160);
		DrawWindowCenter(backWnd, back, 8, 8, 8, 8, new Rect(8, 8, 16, 16), false);
		DrawWindowBorder(backWnd, back, 8, 8, 8, 8);
		
		if (!isDecor)
		{
			DrawTrainPuzzleInRect(new Vector2(350, 185), 0.9f, 0.9f);
			
			GUI.Label(new Rect(160,310,300, 125), _("dailyTrainPartWon_1"));
			
			// Five collected pieces completes the puzzle, so that count picks the third message
			// instead of the second.
			if (Marathon.PartsCollected < 5)
			{
                GUI.Label(new Rect(145, 385, 350, 125), _("dailyTrainPartWon_2"));
			}
			else
			{
				GUI.Label(new Rect(145, 385, 350, 125), _("dailyTrainPartWon_3"));
			}
		}
		else
		{
            float panelLeft = 232;
			// The panel position is offset by the dialog rect's origin, so the screen-space
			// numbers become local to the window.
			GUI.DrawTexture(new Rect(panelLeft - rect.xMin - 20, 100 - rect.yMin, panel.width, panel.height), panel);
			
			// A wide picture is fitted to 80% of the panel width and centred vertically. With a
			// 200-wide panel and a 100x50 picture, the scale is 160 / 100 = 1.6, so h = 80.
			if (DecorPic != null && DecorPic.height < DecorPic.width)
			{
				float h = DecorPic.height * (panel.width *0.8f / DecorPic.width);
				GUI.DrawTexture(new Rect(panelLeft - rect.xMin - 20 + panel.width * 0.1f, 
			                             100 - rect.yMin + (panel.height - h) / 2, panel.width *0.8f, 
				    								h), DecorPic);
			}
			else if (DecorPic != null)
			{
				// A tall or square picture is fitted to 80% of the panel height instead. With a
				// 200-high panel and a 40x80 picture, w = 40 * (160 / 80) = 80.
				float w = DecorPic.width * (panel.height *0.8f / DecorPic.height);
				
				// Pictures narrower than 50 are drawn at half the fitted size with their own
				// offsets. The 40x80 example above ends up 40x80 on screen.
				if (DecorPic.width < 50)
                    GUI.DrawTexture(new Rect(panelLeft - rect.xMin + 18 + (panel.width - w) / 2,
			                             120 - rect.yMin + panel.height * 0.1f, w / 2, panel.height *0.8f / 2), DecorPic);
				else
    				GUI.DrawTexture(new Rect(panelLeft - rect.xMin - 20 + (panel.width - w) / 2,
			                             100 - rect.yMin + panel.height * 0.1f, w, panel.height *0.8f), DecorPic);
			}
			
			GUI.Label(new Rect(160, 315, 300, 125), _("dailyTrainPartWon_1"));
			// Uses the same range check as SetIsDecoration, so the title lookup is skipped
			// whenever no picture was chosen.
			if (Marathon.DecorationIndex >= 0 && Marathon.DecorationIndex < Decorations.textures.Length)
				GUI.Label(new Rect(160, 380, 300, 125), _("dailyDecorWonCongr") + Decorations.titles[Marathon.DecorationIndex] + " " + _("decorationItem"));
}
		// Drawn last in both modes, so the girl appears on top of the panel and the labels.
		GUI.DrawTexture(GirlRect, Girl);
	}
	
	//рисуем паззл
	void DrawTrainPuzzleInRect(Vector2 center, float coefX, float coefY)
	{
		// Turns the requested centre into the map's top-left corner; the piece offsets below are
		// measured from this corner.
		float left = center.x - TrainMap.width * coefX * 0.5f;
		float top = center.y - TrainMap.height * coefY * 0.5f;
		Rect MapRect = new Rect(left, top, TrainMap.width * coefX, TrainMap.height * coefY);
		
		GUI.DrawTexture(MapRect, TrainMap);
		int count = Marathon.PartsCollected;
		
		float mainAlpha = 0.5f; 
		
		//Новый кусок присоединяется
		float activeAlpha;
		// The newest piece stays invisible for TIME_HOLD, then its alpha rises linearly over
		// TIME_SHOW. At 3300 units after startTime, seconds = 3000 and alpha = 3000 / 6000 * 0.5 =
		// 0.25. After 6300 units it stays at 0.5.
		double startShowTime = startTime + TIME_HOLD;
		
		double seconds = Core.getTime() - startShowTime;
		if (seconds <= 0)
			activeAlpha = 0;
		else
		if (seconds >= TIME_SHOW)
			activeAlpha = mainAlpha;
		else
			activeAlpha = (float)(seconds / TIME_SHOW) * mainAlpha;
			
		// Only the piece at count - 1 takes the fading alpha; every earlier piece is drawn at the
		// full 0.5.
		for (int i = 0; i < count; i++)
		{
			if (i == 0)
			{
				Rect currPixelRect = new Rect(0, 0, TrainParts[i].width, TrainParts[i].height );
				// Each piece has hand-tuned offsets and its own extra scale: 1.1 for piece 0, 1.05
				// for pieces 1, 2 and 4, and none for piece 3.
				Rect currPosRect = new Rect(left + 54 , top + 172, TrainParts[i].width * 1.1f * coefX, TrainParts[i].height * 1.1f * coefY);
				float alpha = mainAlpha;
				if (i == count - 1) alpha = activeAlpha;
				
				// The pixel rect covers the whole texture, so PixelsToUV yields the full UV range
				// and the entire piece is drawn.
				Graphics.DrawTexture(
					currPosRect
					, TrainParts[i]
					, Functions.PixelsToUV(currPixelRect, TrainParts[i])
					, 0, 0, 0, 0, new Color(0.5f, 0.5f, 0.5f, alpha)
					);      
			}
			else if (i == 1)
			{
				Rect currPixelRect = new Rect(0, 0, TrainParts[i].width, TrainParts[i].height );
				Rect currPosRect = new Rect(left + 110, top + 100, TrainParts[i].width * 1.05f * coefX, TrainParts[i].height * 1.05f * coefY);
				float alpha = mainAlpha;
				if (i == count - 1) alpha = activeAlpha;
				Graphics.DrawTexture(
					currPosRect
					,  TrainParts[i]
					, Functions.PixelsToUV(currPixelRect, TrainParts[i])
					, 0, 0, 0, 0, new Color(0.5f, 0.5f, 0.5f, alpha)
					);
			}
			else if (i == 2)
			{
				Rect currPixelRect = new Rect(0, 0, TrainParts[i].width, TrainParts[i].height );
				Rect currPosRect = new Rect(left + 30 , top + 60, TrainParts[i].width * 1.05f * coefX, TrainParts[i].height * 1.05f * coefY);
				float alpha = mainAlpha;
				if (i == count - 1) alpha = activeAlpha;
				Graphics.DrawTexture(
					currPosRect
					,  TrainParts[i]
					, Functions.PixelsToUV(currPixelRect, TrainParts[i])
					, 0, 0, 0, 0, new Color(0.5f, 0.5f, 0.5f, alpha)
					);
			}
			else if (i == 3)
			{
				Rect currPixelRect = new Rect(0, 0, TrainParts[i].width, TrainParts[i].height );
				Rect currPosRect = new Rect(left + 14 , top + 169, TrainParts[i].width  * coefX, TrainParts[i].height * coefY);
				float alpha = mainAlpha;
				if (i == count - 1) alpha = activeAlpha;
				Graphics.DrawTexture(
					currPosRect
					,  TrainParts[i]
					, Functions.PixelsToUV(currPixelRect, TrainParts[i])
					, 0, 0, 0, 0, new Color(0.5f, 0.5f, 0.5f, alpha)
					);
			}
			else if (i == 4)
			{
				Rect currPixelRect = new Rect(0, 0, TrainParts[i].width, TrainParts[i].height );
				Rect currPosRect = new Rect(left + 146 , top + 12, TrainParts[i].width * 1.05f * coefX, TrainParts[i].height * 1.05f * coefY);
				float alpha = mainAlpha;
				if (i == count - 1) alpha = activeAlpha;
				Graphics.DrawTexture(
					currPosRect
					,  TrainParts[i]
					, Functions.PixelsToUV(currPixelRect, TrainParts[i])
					, 0, 0, 0, 0, new Color(0.5f, 0.5f, 0.5f, alpha)
					);
			}
			
		}
	}

}
