/*
 * Keeps a per-resource market state inside the user info table and shows it as a scrolling price
 * strip. Under the "forex" key it stores two timestamps and one ticker table for each resource id
 * string. Selling adds the sold amount to a ticker's stock, and UpdateMarket drains every ticker
 * by the time elapsed. UpdateTicker then turns stock into a price held between 1 - FOREX_MAX_DELTA
 * and 1 + FOREX_MAX_DELTA. The dialog builds its ticker list in InitTickers, rebuilds the strip in
 * Update when that list changed, and scrolls it by moving its position.
 */
using UnityEngine;
using System.Collections;

public class Forex : UIDialog
{
	public GUISkin		skin;
	
	const float	speed = 50.0f;
	const float marqueeHeight = 80;
	const float iconSize = 60;

	const float tickerScale = 4;
	
	const float gap = 10;

	float scale;
	
	ArrayList marquee = new ArrayList();
	ArrayList tickers = new ArrayList();

	float offset = 0;
	float delta = 250;

	bool tickersChanged = true;
	
	public static float forex_demand_level;
	public static float forex_min_delta;
	public static float forex_max_delta;
	public static float forex_demand_gross_const;
	

	/// <summary>
	/// Creates the "forex" table on first use and stamps both times as doubles. UpdateMarket
	/// unboxes last_forex with a double cast, so any other stored type would throw.
	/// </summary>
	public static Hashtable GetForexInfo()
	{
		Hashtable userInfo = Core.getUserInfo();
		Hashtable forexInfo = (Hashtable)userInfo["forex"];
		
		if(forexInfo == null)
		{
			forexInfo = new Hashtable();
			userInfo["forex"] = forexInfo;
			forexInfo["last_market"] = Core.getTime()/1000.0;
			forexInfo["last_forex"] = Core.getTime()/1000.0;
		}
		
		return forexInfo;
	}
	
	public static void OnContractLaunched(int idRes)
	{
	}
	
	/// <summary>
	/// The market is decayed first so the sale lands on an up-to-date stock; then the whole user
	/// state is saved.
	/// </summary>
	public static void OnSellResource(FullResInfo fri, float amount)
	{
		Hashtable forexInfo = GetForexInfo();
		Hashtable ticker = (Hashtable)forexInfo[fri.resId.ToString()];
		
		if(ticker == null)
		{
			ticker = (new ForexTicker()).ToHashtable();
			forexInfo.Add(fri.resId.ToString(), ticker);
		}
		
		UpdateMarket();
		UpdateTicker(ticker, fri, amount);
		
		DataServerCSHelper.SaveState((UserDataType)7);
	}

	public static void UpdateMarket()
	{
		Hashtable forexInfo = GetForexInfo();
		
		double lastUpdate = (double)forexInfo["last_forex"];
		
		// This uses the same Core.getTime()/1000 clock that GetForexInfo stamps; a stored time ahead
		// of now is clamped so the elapsed time is never negative.
		double now = Core.getTime()/1000.0;
		
		if(lastUpdate > now)
		{
			lastUpdate = now;
		}

		foreach(DictionaryEntry kv in forexInfo)
		{
			int id;
			
			// Only resource-id keys hold tickers; the timestamp keys fail to parse and are
			// skipped.
			if(!int.TryParse((string)kv.Key, out id))
			{
				continue;
			}
			
			float brp = 0;
			FullResInfo bestResFI = null;

			// Takes the highest cost among all factories producing this resource; a resource no
			// factory makes is left unchanged.
			foreach(Station st in AllStationsInfo.fabrics)
			{
				ArrayList prods = (ArrayList)AllStationsInfo.factProd[st.getLibraryName()];

				for(int j=0;j<prods.Count;j++)
				{
					ResourseInfo ri = (ResourseInfo)prods[j];
					
					if(ri.typeID == id){
														
						FullResInfo fri = new FullResInfo(id, st);
						
						if(fri.cost > brp)
						{
							brp = fri.cost;
							bestResFI = fri;
						}
					}
				}
			}
			
			if(bestResFI != null)
			{
				Hashtable ticker = (Hashtable)kv.Value;
	
				// Stock drops by 1% of FOREX_DEMAND_LEVEL times that cost, per elapsed unit, over
				// 60 conversion times. Level 1, cost 100, 600 elapsed and convTime 10 give
				// -0.01*100*600/600 = -1.
				UpdateTicker(ticker, bestResFI, 
					-0.01f * forex_demand_level * brp * (float)(now - lastUpdate) / (60 * bestResFI.convTime)
				);
			}
		}
		
		forexInfo["last_forex"] = now;
		
		DataServerCSHelper.SaveState((UserDataType)7);
	}
	
	/// <summary>
	/// Stock is clamped to [0, outflow]. Outflow is chosen so that the price formula below reaches
	/// exactly 1 - m at the cap and would give 1 + m at zero stock. With m = 0.2 the cap is 2.5
	/// times inflow, and a stock equal to inflow gives price 1.
	/// </summary>
	private static void UpdateTicker(Hashtable ticker, FullResInfo fri, float amount)
	{
		float inflow = forex_demand_gross_const * fri.cost;
		float outflow = inflow * ( 1 + (1+forex_max_delta)/(1-forex_max_delta) );
		
		ticker["amount"] = 
			(double)Mathf.Min(
				Mathf.Max(
					(float)(double)ticker["amount"] + amount, 
					0
				), 
				outflow
			);
		
		double price = (double)ticker["price"];
		
		// At zero stock the formula is replaced by a random step of at most FOREX_MIN_DELTA
		// squared per call, kept inside the band by the clamps below.
		if((double)ticker["amount"] == 0)
		{
			price += Random.Range(-forex_min_delta, forex_min_delta) * forex_min_delta;
		}
		else
		{ 
			price = 1 / ( 1 + ( ((double)ticker["amount"])/(inflow)-1 ) * forex_max_delta / (1 + forex_max_delta) );
		}
		
		price = System.Math.Max(1 - forex_max_delta, price);
		price = System.Math.Min(1 + forex_max_delta, price);
	
		ticker["price"] = price;
	}
	
	/// <summary>
	/// Ids 1, 2 and 3 get a fixed ticker and never touch forex state; other ids get an empty ticker
	/// created on first request.
	/// </summary>
	public static ForexTicker GetTicker(int idRes)
	{
		if(idRes == 1 || idRes == 2 || idRes == 3)
		{
			return new ForexTicker(1f);
		}
		
		Hashtable forexInfo = GetForexInfo();
		Hashtable ticker = (Hashtable)forexInfo[idRes.ToString()];
		
		if(ticker == null)
		{
			ticker = (new ForexTicker()).ToHashtable();
			forexInfo.Add(idRes.ToString(), ticker);
		}
		
		return new ForexTicker(ticker); 
	}
	
	
	protected override void Awake()
	{
	    base.Awake();
			
		// The static methods read these, so they stay zero until some instance's Awake has run;
		// the demand constant is divided by 100.
		forex_demand_level	= Core.getConstant("FOREX_DEMAND_LEVEL");
		forex_min_delta		= Core.getConstant("FOREX_MIN_DELTA");
		forex_max_delta		= Core.getConstant("FOREX_MAX_DELTA");
		forex_demand_gross_const	= Core.getConstant("FOREX_DEMAND_GROSS") * 0.01f;
	}

	void Start () 
	{
		// Square-root scaling against 1024 pixels: a 2048-wide screen gives about 1.41.
		scale = Mathf.Sqrt(Screen.width/1024f);
		
		keepOpenedOnTouchedOutside = true;
		
		LoadTextures();
		
		isScaledToMax = true;
		animationTime = 0.25f;
		scaleNorm = scale;
		Appear();
		
		position = new Vector3(0,0,0);
		UIUpdatePosition();
	}
	
	/// <summary>
	/// Keeps marquee and tickers index-aligned, with one ticker per distinct type id whose pos is
	/// below 5. The flag makes the next Update rebuild the strip.
	/// </summary>
	public void InitTickers(Station fabric)
	{
		offset = 0;

		marquee.Clear();
		tickers.Clear();
		
		ArrayList prods = (ArrayList)AllStationsInfo.factProd[fabric.getLibraryName()];
		for(int j=0;j<prods.Count;j++)
		{
			ResourseInfo ri = (ResourseInfo)prods[j];

			if(ri.pos < 5)
			{	
				if(!marquee.Contains(ri.typeID))
				{
					marquee.Add(ri.typeID);
					
					ForexTicker ft = GetTicker(ri.typeID);
					tickers.Add(ft);
				}
			}
		}
		
		tickersChanged = true;
	}

	override public void Update () 
	{
		base.Update();

		// DrawForex draws the list twice and sets delta to one copy's width, so jumping back by
		// delta once offset passes zero looks seamless. Before the first draw, delta is 250.
		if(offset > 0)
		{
			offset -= delta;
		}
		
		offset += speed * Time.deltaTime;

		if(tickersChanged){
			Destruct();
			DrawForex();
		}
		
		position = new Vector3(offset * scale, 0, 0);

		UIUpdatePosition();
	}
	
	public void SetActive(bool f)
	{
		gameObject.active = f;
		
		foreach(Transform tra in transform) 
		{
			tra.gameObject.active = f;
		}
	}

	private void DrawForex()
	{
		tickersChanged = false;
	
		Rect rectMarquee = new Rect(-(Screen.width / scale) / 16f, Screen.height / scale - marqueeHeight +1, Screen.width / scale / 8, marqueeHeight);

		UISprite bg = GUIDrawTexture(rectMarquee, marqueeBackground);

		UITextStyle tStyle = new UITextStyle(titleStyle);
		tStyle.alignment = TextAnchor.MiddleLeft;
		tStyle.wrapMode = UITextLineWrapMode.ClipByChar;

		delta = 0;

		// Runs from -Count to Count and maps negative j to j + Count, so every item is drawn twice
		// in order.
		for(int j=-marquee.Count;j<marquee.Count;j++)
		{
			int jp = j;
			
			if(jp < 0)
			{
				jp += marquee.Count;
			}
			
			int typeId = (int)marquee[jp];
			
			float width = 120;
			float height = iconSize;
			
			Rect rectIcon = new Rect(offset + delta, Screen.height / scale - iconSize - gap, width, height);

			Rect uv = (Rect)AllStationsInfo.imageNameOfResourse[typeId - 1];
			
			float iconAsp = uv.width / uv.height;
			
			// Fits the icon into a 120 by 60 box, keeping its aspect, and centres it vertically.
			// An aspect of 4 gives 120 by 30, moved down 15.
			if(iconAsp > width/height){
				height = width / iconAsp;
			}else{
				width = height * iconAsp;
			}
			
			rectIcon.y += (rectIcon.height - height) / 2;

			rectIcon.width = width;
			rectIcon.height = height;
			
			// A price of 1.053 shows "+5.3%" in green; 0.95 shows "-5.0%" in red, and so does an
			// unchanged price.
			float proc =  100 * (((ForexTicker)tickers[jp]).price - 1);

			string strTitle = Initializer.Localize("goodTitle" + typeId);
			string strPrice = (proc > 0 ? "+" :"") + proc.ToString("f1") + "%";
			
			GraphicsDrawTexture(rectIcon, resTexture, uv, 0, 0, 0, 0);

			UITextInstance lblTitle = GUILabel(new Rect(rectIcon.xMax + gap, Screen.height / scale - tStyle.lineHeight - (marqueeHeight - tStyle.lineHeight)/2, 256, tStyle.lineHeight), strTitle, new UITextStyle(tStyle){color = Color.white});
			UITextInstance lblPrice = GUILabel(new Rect(rectIcon.xMax + gap + lblTitle.width + gap, Screen.height / scale - tStyle.lineHeight - (marqueeHeight - tStyle.lineHeight)/2, 256, tStyle.lineHeight), strPrice, new UITextStyle(tStyle){color = proc > 0 ? Color.green : Color.red});
			
			delta += rectIcon.width;
			delta += gap;
			delta += lblTitle.width;
			delta += gap;
			delta += lblPrice.width;
			delta += gap;
		}
		
		// The background grows by the width of both copies before delta is halved.
		bg.resize(bg.width + delta, bg.height);
		
		delta /= 2;
	}
}
