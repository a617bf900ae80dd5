/*
 * Lists three other games in a scrolling view, each slot showing an icon, a title and a
 * description. Awake fills parallel arrays indexed by slot and stacks the icon rects SlotHeight
 * apart. It also registers a named hover region per slot; that region's enter and out handlers
 * reshape the slot's icon rect. Clicking any icon closes the dialog.
 */
using UnityEngine;

public class MoreGamesDialog : Dialog
{
	private int dlgWidth = 734;
	private int dlgHeight = 446;
	
	/// <summary>
	/// SlotHeight, ICOSize and TextHeight have to hold their values before Awake runs, because the
	/// icon rects are computed from them there.
	/// </summary>
	public int SlotHeight;
	
	public int ICOSize;
	public int TextHeight;
	/*
		Массив картинок с иконками игры
	*/
	public Texture[] GameICO;
	/*
		Прямоугольники для области иконок игр, первыми в контейнер
		встанут иконки
	*/
	private Rect[] ICORect;
	/*
		Массив строк описаний игр
	*/
	private string[] NameGame;
	
	private string[] TextGame;
	
	private string[] LinkGame;
	
	/// <summary>
	/// Content for the clickable area laid over each icon.
	/// </summary>
	public GUIContent BtnContent;
	
	public Vector2 scrollPosition = Vector2.zero;
	
	private void Awake()
	{
		Dialog.LoadTextures();
		isNO = false;
		title = _("moreGames");
		typeDialog = 13;
		width = dlgWidth;
		height  = dlgHeight;
		base.BasicStart();
		
		// One count sizes all five arrays, so slot k has the same index in every one.
		int gamesNum = 3;
		
		//Задействуем 3 слота
		GameICO 		= new Texture[gamesNum];
		ICORect 		= new Rect[gamesNum];
		NameGame 		= new string[gamesNum];
		TextGame 		= new string[gamesNum];
		LinkGame 		= new string[gamesNum];
		
				
		//Запоним рисунки
		GameICO[0] = (Texture)Resources.Load("GUI/vegasGame");
		GameICO[1] = (Texture)Resources.Load("GUI/MyClinicGame");
		GameICO[2] = (Texture)Resources.Load("GUI/SyndicateGame");
		
		NameGame[0] = _("firstGameName");
		NameGame[1] = _("secondGameName");
		NameGame[2] = _("thirdGameName");
		
		TextGame[0] = _("firstGameInfo");
		TextGame[1] = _("secindGameInfo");
		TextGame[2] = _("thirdGameInfo");
		
		LinkGame[0] = _("firstGameLink");
		LinkGame[1] = _("secondGameLink");
		LinkGame[2] = _("thirdGameLink");
		
		/*
			Задаем начальный X у иконок
		*/
		for(int k = 0; k < ICORect.Length; k++)
		{
			// With SlotHeight 120, the icons sit at y 2, 122 and 242 inside the scroll content.
			ICORect[k] = new Rect(50, k * SlotHeight + 2, ICOSize, ICOSize);
		}
		
		// The extra 60 matches the scroll view's top at y 60. This lines the hover regions up with
		// the icons as they appear in the dialog before any scrolling.
		AddButton("Rock_The_Vegas_Btn", new Rect(ICORect[0].x, ICORect[0].y + 60, ICORect[0].width, ICORect[0].height));
		AddButton("My_Clinic_Btn", new Rect(ICORect[1].x, ICORect[1].y + 60, ICORect[1].width, ICORect[1].height));
		AddButton("The_Cyndicate_HD_Btn", new Rect(ICORect[2].x, ICORect[2].y + 60, ICORect[2].width, ICORect[2].height));
	}
	
	#region Здесь обрабатываем реакции на нажатие кнопок в каждом слоте
	/*
		Обрабатываем нажатие на иконку и заголовок первого слота
	*/
	public void Rock_The_Vegas_BtnOnMouseEnter()
	{
		// Passing the array element by ref lets TransformBtnRect change the stored rect that the
		// next DialogInit pass draws.
		TransformBtnRect(ref ICORect[0], true);
	}
	
	public void Rock_The_Vegas_BtnOnMouseOut()
	{
		TransformBtnRect(ref ICORect[0], false);
	}
	
	public void My_Clinic_BtnOnMouseEnter()
	{
		TransformBtnRect(ref ICORect[1], true);
	}
	
	public void My_Clinic_BtnOnMouseOut()
	{
		TransformBtnRect(ref ICORect[1], false);
	}
	
	public void The_Cyndicate_HD_BtnOnMouseEnter()
	{
		TransformBtnRect(ref ICORect[2], true);
	}
	
	public void The_Cyndicate_HD_BtnOnMouseOut()
	{
		TransformBtnRect(ref ICORect[2], false);
	}
	#endregion
	
	public override void DialogPreInit(int wnd)
	{
		TopDialogRealrect = new Rect(
			(1024 - dlgWidth) / 2 - left,
			10,
			dlgWidth - 2,
			dlgHeight - 4);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}
	
	public override void DialogInit(int wnd)
	{
		// The content is three slots high minus 25. With SlotHeight 120 that is 335, shorter than
		// the 355 view, so nothing scrolls.
		scrollPosition = GUI.BeginScrollView(new Rect(0, 60, 735, 355), scrollPosition, new Rect(0, 0, 735, GameICO.Length * SlotHeight - 25), false, false);
		
		GUIStyle temp = new GUIStyle();
		temp.alignment = TextAnchor.MiddleLeft;
		temp.wordWrap = true;
		temp.font = skin.window.font;
		temp.normal.textColor = highlightColor;
		
		/*
			Проходим по иконкам игр.Выводим их слева, выводим рядом описание игры.
			Затем следующим иконкам и следующим описаниям.
		*/
		for(int i = 0; i < GameICO.Length; i++)
		{
			GUI.DrawTexture(ICORect[i], GameICO[i]);
			GUI.Label(new Rect(ICOSize + 60, i * SlotHeight, 650 - ICOSize, 25), NameGame[i], temp);
			
			// The group clips the button to the icon rect, so the button can be placed at (0, 0)
			// with the icon's size.
			GUI.BeginGroup(ICORect[i]);
			if (GUI.Button(new Rect(0, 0, ICORect[i].width, ICORect[i].height), BtnContent))
			{
				BtnOnMouseClicked(i);
			}
			GUI.EndGroup();
		}
		
		temp.normal.textColor = new Color(1.0f, 235/255f, 230/255f);
		temp.font = skin.label.font;
		// A second pass draws the descriptions 25 below each title, in a lighter colour and the
		// label font.
		for(int i = 0; i < TextGame.Length; i++)
		{
			GUI.Label(new Rect(ICOSize + 60, i * SlotHeight + 25, 650 - ICOSize, TextHeight), TextGame[i], temp);
		}
		GUI.EndScrollView();
	}
	
	public void BtnOnMouseClicked(int i)
	{
		((DialogBase)this).Deactivate();
	}
}
