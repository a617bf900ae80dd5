/*
 * Shows a paid offer for a station: Awake reads the price from the FUTURE_COST constant,
 * DialogInit draws a picture, the info text and the price beside a gold coin, and OK spends that
 * gold and raises the station's airship_level. setParam must supply the Station before either
 * button is pressed, because both handlers send messages through it.
 */
using UnityEngine;
using System.Collections;

public class FortuneDialog : Dialog
{
	private const int dlgWidth = 513;
	private const int dlgHeight = 320;
	/// <summary>
	/// The price is kept as text for drawing, and OnOkBtnClicked turns it back into a number with
	/// Convert.ToInt32, so it has to hold a plain integer.
	/// </summary>
	private string mCoinsValue;									// инфа "сколько нужно денег"

	public Texture scrooge;
	public Vector2 SellPicCoords;
	private Station city;

	private void Awake()
	{
		LoadTextures();
		height		= dlgHeight;
		width		= dlgWidth;
		typeDialog 	= 20;
		BasicStart();
		title = _("addFuture");
		GetInfo();
	}
    
	public void setParam(ArrayList param)
    {
        // Only the first element is read, and it must be a Station, or the cast throws
        // InvalidCastException.
        city = (Station)param[0];
    }
	
	private void GetInfo()
	{
		mCoinsValue = Core.getConstant("FUTURE_COST").ToString();
	}
	
	public override void DialogPreInit( int wnd )
	{		
		// Centres the frame on a 1024-wide layout: (1024 - 513) / 2 is 255 in integer division,
		// and then left is subtracted.
		TopDialogRealrect = new Rect( (1024 - dlgWidth)/2 - left,
					  10,
					  dlgWidth - 2,
					  dlgHeight - 4 );		
		DrawWindowCenter( TopDialogRealrect );
		DrawWindowBorder( TopDialogRealrect );
	}
	
	public override void DialogInit( int wnd )
	{		
		DrawWindowCenter( backWnd, new Rect(dlgWidth / 2.32f, SellPicCoords.y + 24, 270.58823f, 210), 8, 8, 8, 8, new Rect(8,8,16,16) , false);
		DrawWindowBorder( backWnd, new Rect(dlgWidth / 2.32f, SellPicCoords.y + 24, 270.58823f, 210), 8, 8, 8, 8 );
		
		GUI.DrawTexture( new Rect(SellPicCoords.x - rect.xMin,
								  dlgHeight - scrooge.height - 1,
								  scrooge.width,
								  scrooge.height), scrooge);
	
		//информация
		Rect r = new Rect(SellPicCoords.x + scrooge.width + 20, SellPicCoords.y - 60, scrooge.width*1.1f, scrooge.height);
		
		//позиция и размер монетки	
		Rect C = new Rect(dlgWidth / 2.22f + 135.29411f - coinsGold.width/3f,
					      r.yMax / 1.2f - coinsGold.height + 20,
						  coinsGold.width, coinsGold.height);
		
		GUI.Label(r, _("fortuneInfo"));
		GUI.DrawTexture(C, coinsGold);
		// The price label is the same size as the coin and sits just left of it, with a 1 px gap.
		Rect v = new Rect(C.xMin - C.width - 1, C.yMin, C.width, C.height);
		GUI.Label(v, mCoinsValue.ToString());
	}
	
	public override void OnOkBtnClicked()
	{
		SoundManagerController.PlaySound(SoundType.onClick);
		// The cost is negated, so the call takes gold away. Nothing below runs unless addGold
		// returns true, so a failed purchase leaves the dialog open and the level unchanged.
		if(Core.addGold(-System.Convert.ToInt32(mCoinsValue), true))
		{
			// Level 1 becomes 3, and any other value becomes 2, so 2 stays 2 and 3 drops to 2.
			if(city.airship_level == 1)
			{
				city.airship_level = 3;	
			}
			else
			{
				city.airship_level = 2;
			}
			Deactivate();
            // The new level is saved before the station's parents are sent setId and Activate, the
            // same two messages the No button sends.
            city.saveStationState();
            city.SendMessageUpwards("setId", city.idOnClient, SendMessageOptions.DontRequireReceiver);
            city.SendMessageUpwards("Activate", SendMessageOptions.DontRequireReceiver);
			CollectionController.TryGetItem(this, new Vector2(Screen.width / 2, Screen.height / 2), 65f, false);
		}
	}

	public override void OnNoBtnClicked()
	{
		SoundManagerController.PlaySound(SoundType.onClick);
		Deactivate();
		
		city.SendMessageUpwards("setId", city.idOnClient, SendMessageOptions.DontRequireReceiver);
        city.SendMessageUpwards("Activate", SendMessageOptions.DontRequireReceiver);
	}
}
