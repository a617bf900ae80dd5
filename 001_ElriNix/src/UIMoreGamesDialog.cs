/*
 * Shows a dialog listing other games fetched from a server, with a title, description, downloaded
 * icon and a status-dependent action button for each, inside a vertical scroller that has its own
 * scrollbar thumb and arrow buttons. Start builds the dialog and scroller, wires the scroller
 * callbacks to move the thumb and arrows, and starts getData. getData posts a signed request
 * through sendRequest, decodes the JSON reply and starts one DownloadImage per entry, up to 30.
 * Downloads clear the shared isRequst flag once every one of those entries has its icon. Update
 * spins a loader until then and afterwards builds the rows once.
 */
using UnityEngine;
using System;
using System.Collections;

public class UIMoreGamesDialog : UIDialog
{
	int dlgWidth = 804;
	int dlgHeight = 520;
	/// <summary>
	/// Taken off dlgHeight for both the scroller and its back panel: the scroller gets 520 - 90 -
	/// 10 = 420 pixels of height.
	/// </summary>
	int scrollOffset = 90;
	
	private Texture GirlDone;
	private ArrayList data;
	public Vector2 scrollPosition = Vector2.zero;
	private UIScrollableVerticalLayout scroller;
	private UISprite loaderSprite;
	/// <summary>
	/// Static, so it keeps its value across dialog instances. Update shows the spinner while it is
	/// true and only builds the list once it is set false.
	/// </summary>
	static private bool isRequst = true;
	private UITexture panel;
	public UITexture arrowTop;
	public UITexture arrowBottom;
	public UITexture scrollButton;	
	private Texture installBtnTex;	
	private Texture updateBtnTex;	
	private Texture playBtnTex;	
	private Texture installedBtnTex;
	/// <summary>
	/// Scales the 91-pixel icon height into a row pitch: 91 * 0.8 + 10 (indent) = 82.8 pixels per
	/// row.
	/// </summary>
	float verticalScale = 0.8f;
	int indent = 10;
	private UIButton arrowTopButton;
	private UIButton arrowBottomButton;
	private UISprite scrollButtonSprite;
	private UISprite scrollBackgroundTopSprite;
	private UISprite scrollBackgroundCenterSprite;
	private UISprite scrollBackgroundBottomSprite;
	public UITexture scrollBackground;
	/// <summary>
	/// The thumb's track ends, set in DialogInit: max = min + 520 - 90 + 6 - 16 - 10 = min + 410.
	/// </summary>
	private float scroollMinYPos;
	private float scroollMaxYPos;
	private bool _neadShow_ScrollBar = true;
	
	/// <summary>
	/// The setter returns early on an unchanged value, and otherwise hides or shows the three track
	/// pieces and the thumb together. Those sprites are created in DialogInit, so a change must not
	/// come before it.
	/// </summary>
	public bool neadShow_ScrollBar 
	{ 
		get { return _neadShow_ScrollBar; }
		set 
		{ 
			if (_neadShow_ScrollBar == value){
				return;
			}
			_neadShow_ScrollBar = value;
			scrollBackgroundTopSprite.hidden 	 = !value;
			scrollBackgroundCenterSprite.hidden  = !value;
			scrollBackgroundBottomSprite.hidden  = !value;
			scrollButtonSprite.hidden			 = !value;
		}
	}
	
	#region onArrowTopBottom	
	/// <summary>
	/// Scroll positions go negative as the list moves down (the top arrow hides at y &gt;= -5), so
	/// adding 355 moves one page toward the top and subtracting moves toward the bottom.
	/// </summary>
	public void onArrowTop(){
		scroller.scrollTo((int)(scroller.scrollPosition.y + 355f), true);
	}

	public void onArrowBottom(){
		scroller.scrollTo((int)(scroller.scrollPosition.y - 355f), true);
	}
	#endregion
	
	/// <summary>
	/// Hides the base Start. The dialog is 884 wide (dlgWidth + 80) to leave room beside the list
	/// frame.
	/// </summary>
	new void Start ()
	{
		isNO = false;
        LoadTextures();
        LoadResources();
		width = dlgWidth+80;
		height = dlgHeight;
		BasicStart();
		title = DialogBase._("moreGamesTitle");		
		Construct();
		
		// The scroller sits at x 175 like the back panel drawn in DialogInit, and is 614 x 420
		// (804 - 190, 520 - 90 - 10).
		scroller = new UIScrollableVerticalLayout(FirstToolkit(), (int)indent);
		scroller.position = new Vector3(left + 175.0f, -( top + 70.0f), -50);	
		scroller.baseOffsetChild = new Vector2(left, top);
		scroller.baseMargin = new Vector4(indent, 0, indent, 0);
		scroller.setSize(dlgWidth-190, dlgHeight-scrollOffset-indent);			
		
		
		// Touch begin, move, end and ongoing scrolling all move the thumb and arrows and show the
		// bar only when the content overflows; once scrolling stops, the bar is hidden.
		UIScrollableVerticalLayout.onSomeHandler onTouchBeganHandler = delegate{
			RecalcPosForScroll();
			neadShow_ScrollBar = scroller.needScrollbar;
		};
		
		UIScrollableVerticalLayout.onSomeHandler onStopScrollingHandler = delegate{
			RecalcPosForScroll();
			neadShow_ScrollBar = false;
		};
		
		UIScrollableVerticalLayout.onSomeHandler onNotifyHandler = delegate{
			RecalcPosForScroll();
			neadShow_ScrollBar = scroller.needScrollbar;
		};
		
		scroller.onTouchBeganHandler = onTouchBeganHandler;
		scroller.onTouchMovedHandler = onNotifyHandler;
		scroller.onTouchEndedHandler = onNotifyHandler;
		scroller.onEndedScrollingHandler = onStopScrollingHandler;
		scroller.onScrollingHandler = onNotifyHandler;
		
		// isRequst is static, so an earlier dialog may have cleared it; it is set again before
		// polling begins, and initState 1 lets Update start waiting for data.
		isRequst = true;
		initState = 1;
		StartCoroutine(getData());
	}
	
	/// <summary>
	/// 0 before Start, 1 while waiting for data, 2 after the rows are built; Update acts only in
	/// state 1, so the list is built a single time.
	/// </summary>
	private int initState = 0;
	
	private void RecalcPosForScroll()
	{
		Vector3 curPos = new Vector3(scrollButtonSprite.position.x, scrollButtonSprite.position.y, scrollButtonSprite.position.z);
		// Maps the scroll offset onto the thumb's track between scroollMinYPos and scroollMaxYPos,
		// scaled by the scrollable range. For example, with min 0, max 400, contentSize.y 1000,
		// frame height 420 and offset -290: 0 - (400 * -290) / 580 = 200. If the content is no
		// taller than the frame, the thumb stays at its top.
		float scrollSpan = scroller.contentSize.y - scroller.touchFrame.height;
		curPos.y = scrollSpan > 0 ? scroollMinYPos - ((scroollMinYPos - scroollMaxYPos) * scroller.scrollPosition.y) / scrollSpan : scroollMinYPos;
		scrollButtonSprite.position = curPos;
		
		// Each arrow is toggled only when its state differs. The top arrow hides within 5 pixels
		// of the top.
		if(arrowTopButton != null){
			if(arrowTopButton.hidden != (scroller.scrollPosition.y >= -5))
				arrowTopButton.hidden = !arrowTopButton.hidden;
		}
		
		// The bottom arrow hides within 10 pixels of the end: with contentSize.y 1000 and a frame
		// of 420, it shows only while y < -570.
		if(arrowBottomButton != null){
			if(arrowBottomButton.hidden != (scroller.scrollPosition.y < -scroller.contentSize.y + scroller.touchFrame.height+10))
				arrowBottomButton.hidden = !arrowBottomButton.hidden;
		}
	}
	
	/// <summary>
	/// Drives sendRequest step by step, passing each yielded wait on to Unity and keeping the last
	/// string it yields as the reply. The final string is yielded as well, which Unity treats as a
	/// one-frame wait.
	/// </summary>
	public IEnumerator getData(){
		string _res = string.Empty;
        Hashtable options = new Hashtable();
		options["platform"] = "ios";
		options["proj"] = "YOUR_PROJECT_ID";
		options["model"] = PlayerPrefs.GetString("model", string.Empty);
		options["sysver"] = PlayerPrefs.GetString("deviceOS", string.Empty);
		// "f0" formats the time with no decimal places.
		options["time"] = Core.getTime().ToString("f0");
        options["lang"] = Initializer.locale;
        options["country"] = PlayerPrefs.GetString("countryCode", string.Empty);
		foreach(object o in sendRequest(options)){
			yield return o;
			if(o is string)
				_res = (string)o;
		}
		
		ESDebug.Log("_res = "+_res);
		if (_res != "undefined" && _res != string.Empty)
		{
            // A reply with no "json" marker ends the coroutine. Otherwise everything up to the
            // marker, the marker itself and one following character are removed before decoding.
            int jsonStartId = _res.IndexOf("json");
            if (jsonStartId < 0)
            {
                yield break;
            }

			_res = _res.Remove(0, jsonStartId + "json".Length+1);
			ESDebug.Log ("_res = " + _res);
			
			Hashtable resp;
			resp = JSON.JsonDecode(_res) as Hashtable;
			data = resp["data"] as ArrayList;
			// Only the first 30 entries get an iconLoaded flag and a download. The index is passed
			// so each download writes back into its own entry.
			for(int i = 0; i < data.Count && i < 30; i++){
				Hashtable gameInfo = data[i] as Hashtable;
				gameInfo["iconLoaded"] = false;
				StartCoroutine(DownloadImage(gameInfo["iconUrl"].ToString(), i));
			}
			// An empty list clears isRequst right away, so Update builds the empty state (a hidden
			// scroller) without waiting for downloads.
			if(data.Count == 0)
				isRequst = false;
		}
	}
	
	/// <summary>
	/// Iterator that yields WaitForSeconds while the request is pending, then the reply text as its
	/// last item, or an empty string on error or timeout.
	/// </summary>
	public IEnumerable sendRequest(Hashtable options){
		string OUR_GAMES_URL = "http://offer.example/ourgames.php";
		string udid = PlayerPrefs.GetString("UID", "0");
		// Random.Range with ints excludes the maximum, so this is from -1000000 to 9999999.
		var randomParamStr =  UnityEngine.Random.Range(-1000000,10000000).ToString();
		var sid = "";
		string requestString = "mb";
		
		// The signed string is "mb" followed by "&key=value" for each option. The same Hashtable
		// is enumerated again for the form fields, so both loops visit the options in the same
		// order.
		foreach(DictionaryEntry elem in options){
			requestString += "&" + elem.Key.ToString() + "="+elem.Value.ToString();
		}
		
		// sid is empty here, so the MD5 covers udid, the option string and the random number; the
		// server receives udid, rand and hash alongside the options.
		var hash = RequestManager.GetMD5HashString(sid + udid + requestString + randomParamStr);
		WWWForm form = new WWWForm();
		form.AddField("udid", udid);
		form.AddField("rand", randomParamStr);
		form.AddField("hash", hash);
		form.AddField("action", "mg");
		foreach(DictionaryEntry elem in options){
			form.AddField(elem.Key.ToString(), elem.Value.ToString());
		}
		
		WWW www = new WWW(OUR_GAMES_URL , form);
		ESDebug.Log("POST : "+ form.headers);
		
		TimeSpan connectionTimeOut = TimeSpan.FromSeconds(10);
		string res = string.Empty;
        DateTime timeout = DateTime.Now + connectionTimeOut;
        // Polls every 0.1 s until the request finishes, reports an error, or 10 seconds pass.
        while (!www.isDone && DateTime.Now < timeout && www.error == null)
        {
            yield return new WaitForSeconds(0.1f);
        }
        // A timeout or error marks the connection as down, and Core.internetConnection is then
        // called.
        if (www.error != null || DateTime.Now >= timeout)
        {
            Core.isInternetConnection = false;
        }
        else if (www.isDone && www.error == null)
        {
            if (!string.IsNullOrEmpty(www.text))
            {
                ESDebug.Log("response: " + www.text);
            }
            else
            {
                ESDebug.Log("NULL response");
            }

            Core.isInternetConnection = true;
            res = www.text;
        }
        else
        {
            ESDebug.Log("WWW Error: " + www.error);
            Core.isInternetConnection = false;
        }
        if(!Core.isInternetConnection)
        {
            Core.internetConnection();
        }
		
		yield return res;
	}
	
	public override void Update(){
		base.Update();
		if(initState == 1){
			if(isRequst){
				loaderSprite.hidden = false;
				// Turns the loader 540 degrees per second; z decreases, so it spins clockwise.
				Vector3 newEulerAngles = new Vector3(loaderSprite.eulerAngles.x, loaderSprite.eulerAngles.y, loaderSprite.eulerAngles.z - 540 * Time.deltaTime);
				loaderSprite.eulerAngles = newEulerAngles;
			}else{
				loaderSprite.hidden = true;
				// Runs once isRequst is false, either because all icons have arrived or because
				// the list was empty.
				UpdateScrollerData();
				initState = 2;
			}
		}		
	}
	
	/// <summary>
	/// Rebuilds every row from data, up to 30 entries. Row i starts at y = i * 82.8; its separator
	/// line sits at (i + 1) * 82.8 + 1, so the first one is at 83.8. Each row's sprites are given
	/// depth -i.
	/// </summary>
	public void UpdateScrollerData(){
		scroller.clear(false, true);
		if(data.Count > 0){
			UITextStyle defaultLblStyle = new UITextStyle(UIDialog.labelStyle);
			defaultLblStyle.alignment = TextAnchor.MiddleCenter;
			UITextStyle smallDefaultLblStyle = new UITextStyle(UIDialog.smallStyle);
			smallDefaultLblStyle.alignment = TextAnchor.MiddleCenter;
			
			UITextStyle gameTitleStyle = new UITextStyle(UIDialog.labelStyle);
			gameTitleStyle.alignment = TextAnchor.MiddleCenter;
			gameTitleStyle.color = Color.white;
			
			UITextStyle statusStyle = new UITextStyle(UIDialog.smallStyle);
			statusStyle.alignment = TextAnchor.MiddleCenter;
			statusStyle.color = Color.white;
			
			
			scroller.hidden = false;
			// All children are added between beginUpdates and endUpdates, and the insets are
			// recalculated afterwards so the scroll range matches the new content.
			scroller.beginUpdates();
			for(int i = 0; i < data.Count && i < 30; i++){
				float iconHeight = 91;
				float iconWidth = 91;
				Hashtable gameInfo = data[i] as Hashtable;
				UISprite line = GraphicsDrawTexture(new Rect(185f, (int)(((i+1) * (iconHeight * 0.8f + indent) + 5f) - 4), dlgWidth-220, 1f), UIDialog.backWnd, new Rect(10f, 0f, 10f, 1f));
				scroller.addChild(new UISprite[]{line});
				// An entry that is not a Hashtable still gets its separator line but no content.
				if(gameInfo == null) continue;
				UITextInstance headTitle = GUILabel(new Rect(267f, i * (iconHeight * verticalScale + indent) + 10, 400, 20), gameInfo["name"].ToString(), gameTitleStyle);
				scroller.addChild(new UITextInstance[]{headTitle});
				UITextInstance scrolllabel = GUILabel(new Rect(267f, i * (iconHeight * verticalScale + indent) + 37, 400, 30), gameInfo["desc"].ToString(), defaultLblStyle);
				scroller.addChild(new UITextInstance[]{scrolllabel});
				
				// The icon is drawn only when its download has finished; the panel frame is drawn
				// over it at the end of the row in either case.
				if(gameInfo["gameIcon"] != null){ 
				    UISprite mySprite1 = GUIDrawTexture(new Rect(252 - (iconWidth*verticalScale)/2, i * (iconHeight * verticalScale + indent) + 11, iconWidth*0.79f-8, iconHeight*0.8f-8), (Texture2D)gameInfo["gameIcon"], -i);
					scroller.addChild(new UISprite[]{mySprite1});
				}
				UIButton btn;
				UISprite mySprite;
				// The status picks the button art: 0 install, 1 update, 2 play, any other value
				// installed. Each case lays an empty-label button over the same rectangle as its
				// sprite, at x 650 and y row + 31.
				switch(Convert.ToInt32(gameInfo["status"].ToString())){
				case 0:
					mySprite = GUIDrawTexture(new Rect( 650f, i * (iconHeight * verticalScale + indent) + 31f, installBtnTex.width, installBtnTex.height), installBtnTex, -i);					
					scroller.addChild(new UISprite[]{mySprite});	
					btn = GUIButton(new Rect( 650f, i * (iconHeight * verticalScale + indent) + 31f, installBtnTex.width, installBtnTex.height), string.Empty, delegate(){
						// gameInfo is declared inside the loop body, so each button's delegate
						// captures its own row's entry.
						onBtnClick(gameInfo);						
					});
					
					scroller.addChild(new UISprite[]{btn});
					break;
				case 1:
					mySprite = GUIDrawTexture(new Rect( 650f, i * (iconHeight * verticalScale + indent) + 31f, updateBtnTex.width, updateBtnTex.height), updateBtnTex, -i);
					scroller.addChild(new UISprite[]{mySprite});
					btn = GUIButton(new Rect( 650f, i * (iconHeight * verticalScale + indent) + 31f, updateBtnTex.width, updateBtnTex.height), string.Empty, delegate(){
						onBtnClick(gameInfo);						
					});
					scroller.addChild(new UISprite[]{btn});
					break;
				case 2:
					mySprite = GUIDrawTexture(new Rect( 650f, i * (iconHeight * verticalScale + indent) + 31f, playBtnTex.width, playBtnTex.height), playBtnTex, -i);
					scroller.addChild(new UISprite[]{mySprite});
					btn = GUIButton(new Rect( 650f, i * (iconHeight * verticalScale + indent) + 31f, playBtnTex.width, playBtnTex.height), string.Empty, delegate(){
						onBtnClick(gameInfo);						
					});
					scroller.addChild(new UISprite[]{btn});
					break;
				default:
					mySprite = GUIDrawTexture(new Rect( 650f, i * (iconHeight * verticalScale + indent) + 31f, installedBtnTex.width, installedBtnTex.height), installedBtnTex, -i);
					scroller.addChild(new UISprite[]{mySprite});
					btn = GUIButton(new Rect( 650f, i * (iconHeight * verticalScale + indent) + 31f, installedBtnTex.width, installedBtnTex.height), string.Empty, delegate(){
						onBtnClick(gameInfo);						
					});
					scroller.addChild(new UISprite[]{btn});
					break;
				}
				
				UISprite icon = GUIDrawTexture(new Rect(248 - (iconWidth*verticalScale)/2, i * (iconHeight * verticalScale + indent) + 7f, iconWidth*0.79f, iconHeight*0.8f), panel);
				scroller.addChild(new UISprite[]{icon});
			}
			scroller.endUpdates();
			scroller.calculateMinMaxInsets();
		}else{
			scroller.hidden = true;
		}
	}
	
	/// <summary>
	/// Only statuses 0, 1 and 2 open the game's appUrl; for any other status the click does
	/// nothing.
	/// </summary>
	public void onBtnClick(Hashtable gameInfo){
		int status = Convert.ToInt32(gameInfo["status"].ToString());
		if(status == 0 || status == 1 || status == 2)
			Application.OpenURL(gameInfo["appUrl"].ToString());
	}
	
	IEnumerator DownloadImage(string url, int i)
	{
		WWW www = new WWW(url);
        yield return www;
		// A decoded image is copied into a new ARGB32 texture and stored in its entry. The first
		// 30 entries are then scanned, and an entry with no iconLoaded key counts as not loaded.
		if (www.texture != null)
		{		
			Texture2D mTexture = new Texture2D(256, 256, TextureFormat.ARGB32, false);
			www.LoadImageIntoTexture(mTexture);
			www.Dispose();
			www = null;
			Hashtable gameInfo = data[i] as Hashtable;
			gameInfo["gameIcon"] = mTexture;
			gameInfo["iconLoaded"] = true;
			
			bool notLoaded = false;
			for(int j = 0; j < data.Count && j < 30; j++){
				Hashtable _gameInfo = data[j] as Hashtable;
				if(!_gameInfo.Contains("iconLoaded")){
					notLoaded = true;
				}else{
					if(!(bool)_gameInfo["iconLoaded"]){
						notLoaded = true;
					}
				}
			}
			
			// isRequst stays true while any of those entries still lacks an icon, which keeps
			// Update showing the loader.
			isRequst = notLoaded;
		}
	}
	
	public void LoadResources(){
		GirlDone = Core.loadTexture ("GUI/girl/deta4ca");
		arrowTop = UILoadTexture("GUI/buttons/arrowTop");
		arrowBottom = UILoadTexture("GUI/buttons/arrowDown");
		panel = UILoadTexture("GUI/panels/oo01o");
		scrollButton = UILoadTexture("GUI/buttons/00");
		scrollBackground = UILoadTexture("GUI/buttons/01");
		
		// The "ru" locale gets its own set of button textures; every other locale uses the default
		// set.
		if(Initializer.locale == "ru"){
			installBtnTex = Core.loadTexture("MoreGamesRes/install_ru");
			updateBtnTex = Core.loadTexture("MoreGamesRes/update_ru");
			playBtnTex = Core.loadTexture("MoreGamesRes/play_ru");
			installedBtnTex = Core.loadTexture("MoreGamesRes/installed_ru");
		}else{
			installBtnTex = Core.loadTexture("MoreGamesRes/install");
			updateBtnTex = Core.loadTexture("MoreGamesRes/update");
			playBtnTex = Core.loadTexture("MoreGamesRes/play");
			installedBtnTex = Core.loadTexture("MoreGamesRes/installed");
		}
	}
	
	public override void DialogPreInit (int wnd){
		// Centres the 804-wide frame in a 1024-wide layout: (1024 - 804) / 2 = 110, minus left.
		TopDialogRealrect = new Rect((1024 - dlgWidth)/2 - left, 10.0F, dlgWidth-2, dlgHeight-4);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}
	
	public override void DialogInit (int wnd)
	{
		GUIDrawTexture(new Rect(0f, -20f, GirlDone.width, GirlDone.height), GirlDone, -1);
		// The list's back panel is at (175, 67) and measures 614 x 426, where 426 = 520 - 90 + 6 -
		// 10.
		DrawWindowCenter(backWnd, new Rect(175.0f, 67f, dlgWidth-190, dlgHeight-scrollOffset+6-10), 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f), false);
		DrawWindowBorder(backWnd, new Rect(175.0f, 67f, dlgWidth-190, dlgHeight-scrollOffset+6-10), 8f, 8f, 8f, 8f);
		
		// The track is split into an 8-pixel top cap at y 67, a 410-pixel middle from y 75, and an
		// 8-pixel bottom cap at y 485, filling the panel's 426 pixels. Its sources are rows 0-12,
		// 12-16 and 16-28 of the track texture.
		Rect scrollBackground01Rect = new Rect(175 + dlgWidth-190-16, 67f, 16, 8f);
		Rect scrollBackground02Rect = new Rect(175 + dlgWidth-190-16, 75f, 16, dlgHeight-scrollOffset+6-8-8-10);
		Rect scrollBackground03Rect = new Rect(175 + dlgWidth-190-16, 75+dlgHeight-scrollOffset+6-8-8-10, 16, 8f);
		
		scrollBackgroundTopSprite 	 = GraphicsDrawTexture(scrollBackground01Rect, scrollBackground, new Rect( 0f, 0f, 29, 12f));
		scrollBackgroundCenterSprite = GraphicsDrawTexture(scrollBackground02Rect, scrollBackground, new Rect(0f, 12f, 29, 4f));
		scrollBackgroundBottomSprite = GraphicsDrawTexture(scrollBackground03Rect, scrollBackground, new Rect(0f, 16f, 29, 12f));
		
		
		Rect scrollBtnRect = new Rect(175 + dlgWidth-190-16, 67f, 16, 16);
		scrollButtonSprite = GUIDrawTexture(scrollBtnRect, scrollButton);
		// The thumb's starting y is the top of its travel; moving it 410 pixels down puts it at
		// the bottom cap.
		scroollMinYPos = scrollButtonSprite.position.y;
		scroollMaxYPos = scroollMinYPos + dlgHeight - scrollOffset + 6f - 16f - 10f;
		
		scrollPosition.x = 50;
		// Both arrows are centred near x 268 + 45 of the dialog, with their hit width doubled.
		arrowTopButton = GUIButton(new Rect(dlgWidth/3 - arrowTop.width/2 + 45 , 42,  arrowTop.width*2, arrowTop.height), arrowTop, onArrowTop);
		arrowBottomButton = GUIButton(new Rect(dlgWidth/3 - arrowBottom.width/2 + 45 , dlgHeight - 20 + 3 - 10, arrowBottom.width*2, arrowBottom.height), arrowBottom, onArrowBottom);
		// The loader is placed around (510, 300), and its origin moves to its centre so the
		// rotation in Update turns it about its middle.
		loaderSprite = GUIDrawTexture(new Rect(510 - loader.width/2, 300 - loader.height/2, loader.width, loader.height), loader);
		loaderSprite.gameObjectOriginInCenter = true;
		loaderSprite.updateVertPositions();
	}
	
	/// <summary>
	/// Draws a backWnd panel with 8-pixel borders and corners, the same style DialogInit uses for
	/// the list area.
	/// </summary>
	private void DrawBackPanel(Rect rectToRender){
		DrawWindowCenter(backWnd, rectToRender, 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f), false);
		DrawWindowBorder(backWnd, rectToRender, 8f, 8f, 8f, 8f);
	} 
}
