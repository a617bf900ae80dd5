/*
 * Draws the three active boost slots as sprites beside the menu panel and drives BoostController
 * each frame. Awake registers the component with Initializer at 1000. Initialize then runs
 * BoostController.Initialize and takes MenuPanel slot 6 as the anchor rect, starting every icon
 * one slot width right of it. Each Update, once the scene is loaded, runs the expiry check and
 * calls Draw for each slot; Draw asks getWidth for a horizontal slide and getHeight for a vertical
 * level. Boosts are sorted into experience, money and combined icons by their increaseEXP and
 * increaseMON flags, and each kind keeps its own position and direction fields across frames.
 */
using UnityEngine;
using System.Collections;

public class BoostGUIScript : MonoBehaviour, IInitializable
{	
	/// <summary>
	/// Copy of MenuPanel slot 6; its xMax plus its width is the hidden x that every icon slides in
	/// from and back out to.
	/// </summary>
	private Rect position = new Rect();
	/// <summary>
	/// Vertical speed in height units per second; heights are multiples of position.height.
	/// </summary>
	private float speedUp_Down = 5.0f;
	private GameObject MP;
	private MenuPanel MenP;
    private string timeRes;
    private GameObject textTime;
	private Vector2 positionEXP = Vector2.zero;
	private Vector2 positionMON = Vector2.zero;
	private Vector2 positionEXPMON = Vector2.zero;
	/// <summary>
	/// Horizontal direction for each icon kind: -1 slides in to the left, 1 slides out to the
	/// right, and 0 stops.
	/// </summary>
	private int expDirectionLR = -1;
	private int monDirectionLR = -1;
	private int expMonDirectionLR = -1;
    private Texture currentTexture;
    private float screenScale;
	private Texture can;
	/// <summary>
	/// Current vertical level of the money and combined icons, kept between frames so they glide;
	/// they start at their top levels, 3.4 and 5.2.
	/// </summary>
	private float prvMonBoostHeight = 3.4f;
	private float prvExpMonBoostHeight = 5.2f;
	private float speed = 0.0f;
	/// <summary>
	/// Textures are drawn at their size divided by this, so 64 px becomes about 37.6 px.
	/// </summary>
	private float scale = 1.7f;
	/// <summary>
	/// Vertical direction: 1 moves up toward a higher level, -1 moves down, and 0 holds.
	/// </summary>
	private int monDirectionUD = 0;
	private int expMonDirectionUD = 0;
    private UISprite ExpSprite;
    private UISprite MonSprite;
    private UISprite ExpMonSprite;

    void Awake()
    {
        ESDebug.Log("name",base.gameObject);
        // Initialize is run later through Initializer, not here.
        Initializer.setObjectToInit(this, 1000);
    }

    public bool IsAsync()
    {
        return false;
    }

	public void Initialize () 
	{
        BoostController.Initialize();

   		MP = GameObject.Find("MenuPanel");
	 	MenP = MP.GetComponent<MenuPanel>();	
		position = new Rect(MenP.slots[6].x, MenP.slots[6].y, MenP.slots[6].width, MenP.slots[6].height);
		positionEXP.x = position.xMax + (position.xMax - position.xMin);
		positionMON.x = position.xMax + (position.xMax - position.xMin);
		positionEXPMON.x = position.xMax + (position.xMax - position.xMin);
	}

    public System.Collections.IEnumerator InitializeAsync()
    {
        yield return false;
    }
	
	// director left true - x or y
	//left false - up/down
	// left true - left right
	// director -1 - left, 1 - right 
	private float move(int director, bool left, float x)
	{
		
		// Returns this frame's step, which is speed times Time.deltaTime with the sign of
		// director. Horizontal speed grows with the square root of x, the offset passed by
		// getWidth; for example, x 0.25 gives 0.5 × 160 = 80 px/s, or 410 on small non-retina
		// screens and on retina with platform "p". An x of exactly 0 gives no step.
		if (director == 0)
		{
			return 0.0f;
		}
		if ((left) && (x == 0.0f))
		{
			return 0.0f;
		}
		if (left)
		{
            if ((((Screen.width <= 480) && (!Core.IsRetina()))) || ((DataServerCS.GetPlatformCode() == "p") && (Core.IsRetina())))
			{
                speed = Mathf.Sqrt(Mathf.Abs(x)) * 820.0f;					
			}
			else
			{
			 	speed = Mathf.Sqrt(Mathf.Abs(x)) * 160.0f;
			}
		}
		else 
		{
			speed = speedUp_Down;
		}
		if (director > 0)
		{
			return speed * Time.deltaTime;
		}
		else if (director < 0)
		{
			return -speed * Time.deltaTime;
		}		
		return 0.0f;		
	}

    //Текстура буста
    public UITexture getCurrrentBoostTexture(Boost bst)
    {
        // Uses the same mapping as BoostController.getCurrrentBoostTexture, but by name; no_boost
        // gives null.
        if (bst.name == "Spade")
        {
            return UIDialog.spade;
        }
        else if (bst.name == "Shovel")
        {
            return UIDialog.shovel;
        }
        else if (bst.name == "Oil Can")
        {
            return UIDialog.oil;
        }
        else if (bst.name == "Big Can")
        {
            return UIDialog.can;
        }
        else if (bst.name == "Brown Coal")
        {
            return UIDialog.bur;
        }
        else if (bst.name == "Hard-Coal")
        {
            return UIDialog.antracit;
        }
        else if (bst.name == "no_boost")
        {
            ESDebug.Log("No Boost!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!\n");
            return null;
        }
        return null;
    }
	
	//Расчет высоты (движение вверх-вниз кружков)
	private float getHeight(Boost CurBoost)
	{
		// Levels count upward: 1.4 for experience icons, 3.4 for money and 5.2 for combined. exp
		// and mon record whether any slot holds a single-purpose experience or money boost, so
		// when a lower icon is missing the higher ones sink.
		bool exp = false, mon = false;
		float expHeight = 1.4f, monHeight = 3.4f, expMonHeight = 5.2f;
		foreach (Boost bst in BoostController.useBoosts)
		{
			if (bst.increaseEXP && !bst.increaseMON)
			{
				exp = true;
			}
			if (!bst.increaseEXP && bst.increaseMON)
			{
				mon = true;
			}
		}
		if (CurBoost.increaseEXP && !CurBoost.increaseMON)
		{
			return expHeight;
		}
		else if (!CurBoost.increaseEXP && CurBoost.increaseMON)
		{
			// The money icon rises from 1.4 toward 3.4 when an experience icon is present, and
			// sinks toward 1.4 when none is.
			if (exp && (prvMonBoostHeight <= expHeight))
			{
				monDirectionUD = 1;
				
			}
			else if (prvMonBoostHeight >= monHeight)
			{
				monDirectionUD = 0;
			}
			if (!exp && (prvMonBoostHeight >= monHeight))
			{
				monDirectionUD = -1;
			}
			else if ((prvMonBoostHeight <= expHeight) && (!exp))
			{
				monDirectionUD = 0;
			}
			prvMonBoostHeight += move(monDirectionUD, false, 0.0f);
			return prvMonBoostHeight;
		}		
		else if (CurBoost.increaseEXP && CurBoost.increaseMON)
		{
			// The combined icon aims for 5.2 when both other kinds are present, about 3.4 (within
			// 0.05) when only one is, and sinks toward 1.4 when neither is.
			if ((exp && mon) && (prvExpMonBoostHeight < expMonHeight))
			{
				expMonDirectionUD = 1;
			}
			else if ((exp && mon) && (prvExpMonBoostHeight >= expMonHeight))
			{
				expMonDirectionUD = 0;
			}
			if (exp && !mon)
			{
				if (prvExpMonBoostHeight < monHeight)
				{
					expMonDirectionUD = 1;
					if (prvExpMonBoostHeight >= monHeight)
						expMonDirectionUD = 0;
				}
				if (prvExpMonBoostHeight > monHeight)
				{
					expMonDirectionUD = -1;
					if ((prvExpMonBoostHeight <= monHeight) && (expMonDirectionUD != 1))
						expMonDirectionUD = 0;
				}
				if (Mathf.Abs(prvExpMonBoostHeight - monHeight) <= 0.05f)
				{
					expMonDirectionUD = 0;
				}
			}
			if (!exp && mon)
			{
				if (prvExpMonBoostHeight < monHeight)
				{
					expMonDirectionUD = 1;
					if (prvExpMonBoostHeight >= monHeight)
						expMonDirectionUD = 0;
				}
				if (prvExpMonBoostHeight > monHeight)
				{
					expMonDirectionUD = -1;
					if (prvExpMonBoostHeight <= monHeight)
						expMonDirectionUD = 0;
				}
				if (Mathf.Abs(prvExpMonBoostHeight - monHeight) <= 0.05f)
				{
					expMonDirectionUD = 0;
				}
			}
			if (!exp && !mon && (prvExpMonBoostHeight >= expHeight))
			{
				expMonDirectionUD = -1;
			}
			else if ((prvExpMonBoostHeight <= expHeight) && (!exp) && (!mon))
			{
				expMonDirectionUD = 0;
			}
			prvExpMonBoostHeight += move(expMonDirectionUD, false, 0.0f);
			return prvExpMonBoostHeight;
		}		
		return 0.0f;
	}
	
	//Расчет сдвигов по ширине (движение влево-вправо,скрытие за окном)
	private Vector2	getWidth(Boost CurBoost)
	{
        // The offset given to move is (x - xMax + 10) / xMax. For example, with slot xMin 100 and
        // xMax 150 the hidden x is 200; the icon slides left until it has come in one texture
        // width (x ≤ 136 for 64 px) and then stops.
        if (CurBoost.increaseEXP && !CurBoost.increaseMON)
        {
            positionEXP.x += move(expDirectionLR, true, (-position.xMax + positionEXP.x + 10.0f) / position.xMax);
            if (positionEXP.x >= position.xMax + (position.xMax - position.xMin))
            {
                expDirectionLR = -1;
            }
            if (positionEXP.x <= position.xMax + (position.xMax - position.xMin) - getCurrrentBoostTexture(CurBoost).width)
            {
                expDirectionLR = 0;
            }
            // With under 3 seconds left, the icon slides right back to the hidden x.
            if (BoostController.getTimeLeftDouble(CurBoost.useTime, CurBoost.startTime) < 3)
            {
                expDirectionLR = 1;
                if (positionEXP.x >= position.xMax + (position.xMax - position.xMin))
                {
                    expDirectionLR = 0;
                }
            }
            // On small non-retina screens, or on retina with platform "p", the icon also hides
            // while MenuPanel is shown.
            if ((Screen.width <= 480 && !Core.IsRetina()) || (DataServerCS.GetPlatformCode() == "p" && Core.IsRetina()))
                if (MenuPanel.isShown)
                {
                    expDirectionLR = 1;
                    if (positionEXP.x >= position.xMax + (position.xMax - position.xMin))
                    {
                        expDirectionLR = 0;
                    }
                }
            return positionEXP;
        }
        else if (!CurBoost.increaseEXP && CurBoost.increaseMON)
        {
            positionMON.x += move(monDirectionLR, true, (-position.xMax + positionMON.x + 10.0f) / position.xMax);
            if (positionMON.x >= position.xMax + (position.xMax - position.xMin))
            {
                monDirectionLR = -1;
            }
            if (positionMON.x <= position.xMax + (position.xMax - position.xMin) - getCurrrentBoostTexture(CurBoost).width)
            {
                monDirectionLR = 0;
            }
            if (BoostController.getTimeLeftDouble(CurBoost.useTime, CurBoost.startTime) < 3)
            {
                monDirectionLR = 1;
                if (positionMON.x >= position.xMax + (position.xMax - position.xMin))
                {
                    monDirectionLR = 0;
                }
            }
            if ((Screen.width <= 480 && !Core.IsRetina()) || (DataServerCS.GetPlatformCode() == "p" && Core.IsRetina()))
            {
                if (MenuPanel.isShown)
                {
                    monDirectionLR = 1;
                    if (positionMON.x >= position.xMax + (position.xMax - position.xMin))
                    {
                        monDirectionLR = 0;
                    }
                }
            }
            return positionMON;
        }
        else if (CurBoost.increaseEXP && CurBoost.increaseMON)
        {
            positionEXPMON.x += move(expMonDirectionLR, true, (-position.xMax + positionEXPMON.x + 10.0f) / position.xMax);
            if (positionEXPMON.x >= position.xMax + (position.xMax - position.xMin))
            {
                expMonDirectionLR = -1;
            }
            if (positionEXPMON.x <= position.xMax + (position.xMax - position.xMin) - getCurrrentBoostTexture(CurBoost).width)
            {
                expMonDirectionLR = 0;
            }
            if (BoostController.getTimeLeftDouble(CurBoost.useTime, CurBoost.startTime) < 3)
            {
                expMonDirectionLR = 1;
                if (positionEXPMON.x >= position.xMax + (position.xMax - position.xMin))
                {
                    expMonDirectionLR = 0;
                }
            }
            if ((Screen.width <= 480 && !Core.IsRetina()) || (DataServerCS.GetPlatformCode() == "p" && Core.IsRetina()))
            {
                if (MenuPanel.isShown)
                {
                    expMonDirectionLR = 1;
                    if (positionEXPMON.x >= position.xMax + (position.xMax - position.xMin))
                    {
                        expMonDirectionLR = 0;
                    }
                }
            }
            return positionEXPMON;
        }
        return Vector2.zero;
	}

	//Всторовенняя функция рисования буста
	void Draw(Boost CurBoost)
    {
        // No branch matches no_boost, whose flags are both false, so an empty slot draws nothing.
        if (CurBoost.increaseEXP && !CurBoost.increaseMON)
        {
             // Y is the panel top minus the icon's level times the slot height, less half the
             // texture height, shifted by the toolbar offset.
             float height = MenP.windowRect.yMin - getHeight(CurBoost) * position.height
                - getCurrrentBoostTexture(CurBoost).height / 2 + MenuPanel.GetToolbarOffset();
            if (ExpMonSprite != null && getCurrrentBoostTexture(BoostController.useBoosts[0]) == null)
            {
                height = position.xMax + (position.xMax - position.xMin);
            }
            // The sprite is passed by ref, so GUIDrawTexture may assign it; it is then un-hidden
            // only if it is not null.
            MenuPanel.Instance.GUIDrawTexture(ref ExpSprite, new Rect(getWidth(CurBoost).x,
                    height,
                    getCurrrentBoostTexture(CurBoost).width / scale, getCurrrentBoostTexture(CurBoost).height / scale),
                    getCurrrentBoostTexture(CurBoost), Color.white, 40);
            if (ExpSprite != null)
            {
                ExpSprite.hidden = false;
            }
        }
        else if (!CurBoost.increaseEXP && CurBoost.increaseMON)
        {
            float height = MenP.windowRect.yMin -
                getHeight(CurBoost) * position.height - getCurrrentBoostTexture(CurBoost).height / 2 + MenuPanel.GetToolbarOffset();
            if (ExpMonSprite != null && getCurrrentBoostTexture(BoostController.useBoosts[1]) == null)
            {
                height = position.xMax + (position.xMax - position.xMin);
            }
            MenuPanel.Instance.GUIDrawTexture(ref MonSprite, new Rect(getWidth(CurBoost).x,
                height, getCurrrentBoostTexture(CurBoost).width / scale, getCurrrentBoostTexture(CurBoost).height / scale),
                getCurrrentBoostTexture(CurBoost), Color.white, 40);
            if (MonSprite != null)
            {
                MonSprite.hidden = false;
            }
        }
        else if (CurBoost.increaseEXP && CurBoost.increaseMON)
        {
            float height = MenP.windowRect.yMin -
        getHeight(CurBoost) * position.height - getCurrrentBoostTexture(CurBoost).height / 2 + MenuPanel.GetToolbarOffset();
            if (ExpMonSprite != null && getCurrrentBoostTexture(BoostController.useBoosts[2]) == null)
            {
                height = position.xMax + (position.xMax - position.xMin);
            }
            MenuPanel.Instance.GUIDrawTexture(ref ExpMonSprite, new Rect(getWidth(CurBoost).x,
                height, getCurrrentBoostTexture(CurBoost).width / scale, getCurrrentBoostTexture(CurBoost).height / scale),
                getCurrrentBoostTexture(CurBoost), Color.white, 40);

            if (ExpMonSprite != null)
            {
                ExpMonSprite.hidden = false;
            }
            
        }
    }

    public void Update()
    {
		// Nothing runs until SceneLoader reports that the scene is initialized.
		if (SceneLoader.isInited)
		{
	        if (BoostController.startListen)
	        {
	            BoostController.needStop();
	        }
	        // Draw is called for all three slots every frame, and empty slots draw nothing.
	        for (int i = 0; i <= 2; i++)
	        {
	            Boost CurBoost = BoostController.useBoosts[i];
	            Draw(CurBoost);
	        }
		}
    }

}
