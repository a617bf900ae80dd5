/*
 * Shows the congratulation window for a completed collection, with the collection's item icon in a
 * framed panel and three looping firework effects. Awake sizes the window, loads the fixed
 * textures and places the fireworks. setParams must then pick the collection; it reads `panel`,
 * which Awake loads. setParams reads the item icon's frame from the "collections" JSON atlas and
 * works out where the icon and its frame are drawn. Update advances and recycles the fireworks
 * each frame. DialogInit draws everything on each GUI pass. isComplite switches to the "charged"
 * variant, which shows share buttons and stops OK from reopening the collection dialog.
 */
using System.Collections;
using System;
using UnityEngine;

public class CongratulationsCollectionCollectedDialog : Dialog
{
    #region ParamsToCollectionDialog
       /// <summary>
       /// Set by setParams. It selects the localized names, the atlas frame (as collectId - 1 in
       /// the frame name) and the collection dialog that OK reopens.
       /// </summary>
       private int collectId;
    #endregion
    
    #region Texture
       private string itemName;
       private string collectionName;
       private Texture CollectionPanelFonTex;
       private Texture panel;
       private Rect resRectInTex;
       /// <summary>
       /// Sub-rect of collectionsTex in 0–1 texture space holding the item icon. Its origin is
       /// bottom-left, as Graphics.DrawTexture expects.
       /// </summary>
       private Rect resRect;
       private Rect CollectionPanelRect;
       private Texture collectionsTex;
       private Texture girl;
    #endregion

    #region Local Variables
       private int dlgWidth = 570;
       private int dlgHeight = 430;
       /// <summary>
       /// Each index owns one horizontal third of the window. Update trades systems between
       /// indices, so a given config does not stay in one place.
       /// </summary>
       GUIParticleSystem[] fireworks = new GUIParticleSystem[3];
       bool soundPlayed = false;
       /// <summary>
       /// Set only through isComplite. It switches the label text and position, shows the share
       /// buttons and stops OK from reopening the collection dialog.
       /// </summary>
       bool isComplited = false;
    #endregion

    private void Awake()
    {
        Dialog.LoadTextures();
        
        height = dlgHeight;
        width = dlgWidth;
        
        typeDialog = 102;
        isNO = false;

        panel = Core.loadTexture("GUI/panels/oo01o");
        CollectionPanelFonTex = Core.loadTexture("GUI/panels/resFon");
        girl = Core.loadTexture("GUI/girl/deta4ca00");
        
        BasicStart();
        title = _("collectionCollectedTitle");
        
        // The integer Random.Range excludes its upper bound, so this is 0 or 1. Combined with the
        // modulo below, that gives configs 1,2,3 or 2,3,1.
        int randomStart = UnityEngine.Random.Range(0, fireworks.Length - 1);
        
        for(int i = 0; i < fireworks.Length; i++)
        {
            fireworks[i] = GUIParticleIO.loadConfiguredSystem("fireworks" + (1 + (randomStart + i) % 3), Color.black);
            fireworks[i].setRemoveCompletedEmitters(false);
            // Splits the width into equal slots with a 50 px inset at the outer edges. For width
            // 570 the x ranges are 50–190, 190–380 and 380–520.
            float minX = i * width / fireworks.Length;
            float maxX = (i + 1) * width / fireworks.Length;
            
            if (i == 0)
                minX += 50;
            
            if (i == fireworks.Length - 1)
                maxX -= 50;
                
            float minY = 50;
            float maxY = height/2f;
            
            fireworks[i].setPosition(UnityEngine.Random.Range(minX, maxX), UnityEngine.Random.Range(minY, maxY));
            // Staggers the first bursts at 0.5, 0.8 and 1.1 s.
            fireworks[i].setDelay(0.5f + 0.3f*i);
            
            // Every system reports its start here, so each burst can play the firework sound.
            fireworks[i].onStarted = FireworksStarted;
        }
    }
    
	public override void Update()
    {
        if(fireworks != null)
        {
            for(int i = 0; i < fireworks.Length; i++)
            {
                // A null entry ends the pass, so later entries are not updated either.
                if (fireworks[i] == null)
                    break;
                // Converts the frame time in seconds to whole milliseconds, e.g. 0.016 s becomes
                // 16.
                fireworks[i].update((int)(Time.deltaTime * 1000));
                
                if(fireworks[i].isCompleted())
                {
                    // A finished system is reset and given a new random spot in its own slot and a
                    // shorter 0.2–0.5 s delay.
                    fireworks[i].reset();
                    float minX = i * width / fireworks.Length;
                    float maxX = (i + 1) * width / fireworks.Length;
                    if (i == 0)
                        minX += 50;
                    if (i == fireworks.Length - 1)
                        maxX -= 50;
                    float minY = 50;
                    float maxY = height/2f;
                    fireworks[i].setPosition(UnityEngine.Random.Range(minX, maxX), UnityEngine.Random.Range(minY, maxY));
                    fireworks[i].setDelay(UnityEngine.Random.Range(0.2f, 0.5f));
                    
                    // Swaps the restarted system with the first other system still waiting. Each
                    // index keeps its position, but the two systems trade places. The freshly
                    // reset one takes the waiting one's old spot, and the waiting one moves to the
                    // new spot.
                    for(int j = 0; j < fireworks.Length; j ++)
                    {
                        if (i == j)
                            continue;
                        if (fireworks[j].isWaiting())
                        {
                            float tempX = fireworks[j].getPositionX();
                            float tempY = fireworks[j].getPositionY();
                            fireworks[j].setPosition(fireworks[i].getPositionX(), fireworks[i].getPositionY());
                            fireworks[i].setPosition(tempX, tempY);
                            
                            GUIParticleSystem tempParticle = fireworks[j];
                            fireworks[j] = fireworks[i];
                            fireworks[i] = tempParticle;
                            
                            break;
                        }
                    }
                }
            }
        }
        base.Update();
    }
    
    /// <summary>
    /// Must run before the first DialogInit, which draws resRect and CollectionPanelRect. Frame
    /// lookups use collectId - 1, so collectId 1 reads "colekcii0_06.png".
    /// </summary>
    public void setParams(int _collectId)
    {
        collectId = _collectId;

        itemName = _("itemName" + collectId + "_6");
        collectionName = _("collectionName" + collectId);
        
        collectionsTex = Core.loadTexture("GUI/collections");
        float w = 1.4f;
        
        TextAsset txt = (TextAsset) Resources.Load("collections", typeof(TextAsset)) as TextAsset;
		Hashtable objects_data = (Hashtable)JSON.JsonDecode(txt.text);
		Hashtable frames = (Hashtable)objects_data["frames"];
        Hashtable simpleFrame = (Hashtable)((Hashtable)frames["colekcii" + (collectId - 1) + "_06.png"])["frame"];
        
        float x = Convert.ToInt32(simpleFrame["x"]);
        // The atlas JSON measures y from the top, while texture space counts from the bottom. For
        // a 1024-high atlas with y = 100 and h = 50, y becomes 924 and the rect starts at (924 -
        // 50) / 1024.
        float y = collectionsTex.height - Convert.ToInt32(simpleFrame["y"]);
        float texW = Convert.ToInt32(simpleFrame["w"]);
        float texH = Convert.ToInt32(simpleFrame["h"]);
        
        resRectInTex = new Rect(
            x / collectionsTex.width, (y - texH) / collectionsTex.height, 
            texW / collectionsTex.width, texH / collectionsTex.height
        );
        
        // Icon scaled 1.4 and centred on (390, 160). A 100 px wide frame gives a 140 px wide rect
        // starting at x = 320.
        resRect = new Rect(390-texW*w/2, 160-texH*w/2, texW*w, texH*w);
        float w2 = 1.8f;
        // Panel scaled 1.8 around the same centre, so its frame surrounds the icon.
        CollectionPanelRect = new Rect(
              390-panel.width*w2/2,
              160-panel.height*w2/2,
              panel.width*w2,
              panel.height*w2
            );
    }
    
    /// <summary>
    /// Selects the "charged" variant. It can be called before or after setParams, because the flag
    /// is read only while drawing and in OnOkBtnClicked.
    /// </summary>
    public void isComplite()
    {
        isComplited=true;
    }
    
    public void FireworksStarted(object sender, System.EventArgs args)
    {
        // Fires for every burst, so the sound repeats as the fireworks loop. It stays silent while
        // the dialog is inactive.
        if (isActive)
            SoundManagerController.PlaySound(SoundType.onFireworks);
    }
    
    public override void DialogPreInit (int wnd) 
    {
        // Centres the window within a 1024-wide layout: (1024 - 570) / 2 = 227, then shifted by
        // left and 10 px.
        TopDialogRealrect      = new Rect((1024 - dlgWidth) / 2 - left + 10, 10, dlgWidth - 22, dlgHeight-4);
        Dialog.DrawWindowCenter(TopDialogRealrect);  
        Dialog.DrawWindowBorder(TopDialogRealrect);
    }

    public override void DialogInit (int wnd)
    {
        // soundPlayed makes the treasure sound play once per dialog. It waits for the first pass
        // in which the dialog is active.
        if(!soundPlayed && isActive)
        {
            soundPlayed = true;
            SoundManagerController.PlaySound(SoundType.onTreasure);
        }
        
        Dialog.DrawWindowCenter(Dialog.backWnd, new Rect(215, 60, dlgWidth-233, dlgHeight - 90),
            8, 8, 8, 8, new Rect(8, 8, 16, 16), false);
        Dialog.DrawWindowBorder(Dialog.backWnd, new Rect(215, 60, dlgWidth-233, dlgHeight - 90),
            8, 8, 8, 8);
        
        GUI.DrawTexture(new Rect(20,120, girl.width,girl.height), girl);
        
        // Graphics.DrawTexture is only valid in Repaint events. The background is inset 8 px so
        // the panel frame drawn afterwards covers its edges, and the icon lies between the two.
        if(Event.current.type.Equals (EventType.Repaint))
        {
            Graphics.DrawTexture(new Rect(CollectionPanelRect.x + 8, CollectionPanelRect.y + 8, 
                CollectionPanelRect.width - 16, CollectionPanelRect.height - 16),
                CollectionPanelFonTex, new Rect(0, 0, 1,1), 0,0,0,0);
            Graphics.DrawTexture(resRect, collectionsTex, resRectInTex, 0, 0, 0, 0);
        }
        GUI.DrawTexture(CollectionPanelRect, panel);
        
        // The charged text sits 40 px higher, leaving room for the share buttons at y = 355.
        if(isComplited)
        {
            GUI.Label(new Rect(220, 170, 320, 230), 
                string.Format(_("collectionCharged"), collectionName, itemName)
            );
        }
        else
        {
            GUI.Label(new Rect(220, 210, 320, 230), 
                string.Format(_("collectionCollected"), collectionName, itemName)
            );
        }
        
        if(isComplited)
        {
            AddFBButton(new Vector2(280, 355));
            AddTWButton(new Vector2(400, 355));
        }
        
        // Fireworks render last, so they appear over the panel and text.
        if(fireworks != null)
            for(int i = 0; i < fireworks.Length; i++)
            {
                if (fireworks[i] != null)
                    fireworks[i].render();
            }
    }

    protected override void OnShareFacebook()
    {
        // The trailing 3 is passed through unchanged, as in OnShareTwitter.
        ShareFacebook(string.Format(_("fbCollectionChargedAndroid"), itemName), _("gameNameAndroid"), _("fbLinkAndroid"), string.Empty, _("fbIconLinkAndroid"), false, _("fbCollectionChargedCaptionAndroid"), 3);
    }

    protected override void OnShareTwitter()
    {
        ShareTwitter(string.Format(_("twCollectionChargedAndroid"), itemName), 3);
    }
    
    public override void OnOkBtnClicked()
    {
        //This dialog can be opend without tabs
        if(!isComplited)
        {
            // Looks the open collection dialog up by its clone name and closes it, then opens a
            // fresh one on this collection. This happens only for the non-charged variant.
            GameObject _dialogCollection = GameObject.Find("DialogCollection(Clone)");
            if (_dialogCollection != null)
                _dialogCollection.SendMessage("Deactivate", SendMessageOptions.DontRequireReceiver);
            DialogController.ShowCollectionDialog(true, collectId);
        }

        Deactivate();
    }
    
    public override void OnNoBtnClicked()
    {
        Deactivate();
    }
    
    public override void Activate()
    {
        onActivated();
    }
    
    public override void Deactivate()
    {
        onDeactivated();
    }
}
