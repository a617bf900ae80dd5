/*
 * Plays a short reward effect in which the Animation clip "FStarsAnim" animates the public
 * StarCoords_N fields, and SyncWithAnim copies them into starsCoords to place the star children
 * numbered 1 to 7. A caller sets the amounts and options first, then calls ShotMap, which moves
 * child meshes around a world x/z point, or ShotGUI, which leaves drawing to onGUI, called by the
 * owner with a label style. While the clip plays, Update fades alpha after fadeDelay and, in mesh
 * mode, drifts the icons and labels. Once the clip has stopped, Update deactivates the object.
 * Textures and the clip are cached in static fields shared by every instance.
 */
using UnityEngine;

public class FallingStars : MonoBehaviour
{

    /// <summary>
    /// Alpha falls by 1.0 per second once the clip time passes fadeDelay, so starting from 1 it
    /// reaches 0 about 1.5 seconds into the clip.
    /// </summary>
    const float fadeSpeed = 1.0f;
    const float fadeDelay = 0.5f;
    /// <summary>
    /// World units per second along z, with the sign set by directionFly.
    /// </summary>
    const float flySpeed = 1.0f;

    Vector2 _CenterCoords = new Vector2();

    public Rect Target = new Rect( 0, 0, 0, 0 );

    float alpha = 1.0f;
    public float scale = 1.0f;

    float directionFly = 1;
    string MoneysToFlyStr = string.Empty;
    /// <summary>
    /// These static fields are filled by loadAnim and shared by all instances.
    /// </summary>
    public static Texture StarTex = null;

    public static Texture ExpTex = null;
    public static Texture SilverTex = null;
    public static Texture GoldTex = null;
    public static Texture HoodTex = null;
    public static Texture AddLootTex_2 = null;
    public static Texture AddLootTex_1 = null;
    public static Texture AddLootTex_3 = null;

    Texture coinsTex;

    /// <summary>
    /// The arrays hold eight entries, but Awake and every loop use only indices 1 to 7.
    /// </summary>
    Transform[] stars = new Transform[8];
    Vector2[] starsCoords = new Vector2[8];
    Vector2[] starsOffsets = new Vector2[8];
    Vector3 starScale = new Vector3(1, 1, 1);

    static AnimationClip animationClip;

    /// <summary>
    /// True when the clip is not playing, either because it has finished or because it never
    /// started.
    /// </summary>
    public bool isPlayed { get { return !animation.IsPlaying("FStarsAnim"); } }

    int MoneysToFly = 0;
    bool isTextureFly = false;
    string ExpToFlyStr = string.Empty;
    long ExpToFly = 0;

    public Vector2 StarCoords_1;
    public Vector2 StarCoords_2;
    public Vector2 StarCoords_3;
    public Vector2 StarCoords_4;
    public Vector2 StarCoords_5;
    public Vector2 StarCoords_6;
    public Vector2 StarCoords_7;
    public Vector2 StarCoords_8;
    
    Transform coinsIcon;
    SceneText _coinsFlying;

    Transform expIcon;
    SceneText _expFlying;

    public static void loadAnim()
    {
        if (StarTex == null)
        {
            StarTex = Core.loadTexture("FX/star");
        }
        if (SilverTex == null)
        {
            SilverTex = Core.loadTexture("GUI/icons/serebro");
        }
        if (GoldTex == null)
        {
            GoldTex = Core.loadTexture("GUI/buttons/coins_gold");
        }
        if (ExpTex == null)
        {
            ExpTex = Core.loadTexture("GUI/icons/exp");
        }
        if (HoodTex == null)
        {
            HoodTex = Core.loadTexture("GUI/task/ActRedsDay/Feather");
        }

        // A promo texture is loaded only when its name is non-empty, so a slot without a name
        // stays null.
        if (AddLootTex_1 == null && PromoActions.LootTextureName1 != string.Empty)
        {
            AddLootTex_1 = Core.loadTexture(PromoActions.LootTextureName1);
        }
        if (AddLootTex_2 == null && PromoActions.LootTextureName2 != string.Empty)
        {
            AddLootTex_2 = Core.loadTexture(PromoActions.LootTextureName2);
        }
        if (AddLootTex_3 == null && PromoActions.LootTextureName3 != string.Empty)
        {
            AddLootTex_3 = Core.loadTexture(PromoActions.LootTextureName3);
        }

        // The clip is loaded by name from the root of Resources.
        if (animationClip == null)
        {
            animationClip = (AnimationClip)Resources.Load("FStarsAnim");
        }
    }

    static int lastId = 0;
    void Awake()
    {
        // Static counter, raised once on each Awake across all instances.
        lastId++;
        // The Animation component must exist before the clip is registered under "FStarsAnim", the
        // name that every Play, Rewind and IsPlaying call uses.
        if (this.gameObject.GetComponent("Animation") == null)
        {
            this.gameObject.AddComponent<Animation>();            
        }
        loadAnim();
        this.animation.AddClip(animationClip, "FStarsAnim");

        // Children are found by name, so the prefab needs "Coins1", "CoinsFlying", "Exp1",
        // "ExpFlying" and "Star1" to "Star7" under this transform.
        coinsIcon = Functions.GetChildByName(this.transform, "Coins1");
        _coinsFlying = Functions.GetChildByName(this.transform, "CoinsFlying").GetComponent<SceneText>();

        expIcon = Functions.GetChildByName(this.transform, "Exp1");
        _expFlying = Functions.GetChildByName(this.transform, "ExpFlying").GetComponent<SceneText>();
        
        for (int i = 1; i < stars.Length; i++)
        {
            stars[i] = Functions.GetChildByName(this.transform, "Star" + i);
        }

    }

    void Start()
    {
        // Copies the animated values once, so starsCoords is current before the first Update.
        SyncWithAnim();
    }

    public void SetCoinsTex(Texture tex)
    {
        coinsTex = tex;
    }

    public void SetDirectionFly(float _directionFly)
    {
        directionFly = _directionFly;
    }

    public void SetIsTextureFly(bool _isTextureFly)
    {
        isTextureFly = _isTextureFly;
    }

    public void setMoneyCount(int _MoneysToFly)
    {
        MoneysToFly = _MoneysToFly;
        // For example, -30 gives "- 30", 45 gives "+ 45", and 0 gives an empty string.
        if (MoneysToFly < 0)
            MoneysToFlyStr = @"- " + (-MoneysToFly).ToString();
        else if (MoneysToFly > 0)
            MoneysToFlyStr = @"+ " + (MoneysToFly).ToString();
        else
            MoneysToFlyStr = string.Empty;
    }

    public void setExpCount(long _ExpToFly)
    {
        ExpToFly = _ExpToFly;
        // Only positive values get text, so zero and negative values give an empty string.
        if (ExpToFly > 0)
            ExpToFlyStr = @"+ " + (ExpToFly).ToString();
        else            
            ExpToFlyStr = string.Empty;
    }

    public void setStarScale(Vector3 s)
    {
        starScale = s;
    }

    bool isMesh = false;

    /// <summary>
    /// The target's x and z become the centre and its y is ignored.
    /// </summary>
    public void ShotMap(Vector3 target)
    {
        gameObject.active = true;
        isMesh = true;
        // With isMesh already true, the reset whitens and hides every child before the replay.
        OnAnimFinished();
        animation.Rewind("FStarsAnim");
        _CenterCoords = new Vector2(target.x, target.z);
        animation.Play("FStarsAnim");

        float scaleIcon = 1.6f;
        coinsIcon.renderer.material.mainTexture = coinsTex;

        // Icon size follows the texture's pixel size: a 128-pixel width gives 1.6 × 128 / 100 =
        // 2.048 units, and the next line puts the icon's right edge 0.15 left of the local origin,
        // at x = -1.024 - 0.15 = -1.174.
        coinsIcon.localScale = new Vector3((scaleIcon * coinsTex.width) / 100.0f, (scaleIcon * coinsTex.height) / 100.0f, 1.0f);
        coinsIcon.localPosition = new Vector3(-coinsIcon.localScale.x / 2.0f - 0.15f, coinsIcon.localPosition.y, coinsIcon.localPosition.z);

        // Subtracting this offset in ProcessObjectsShot moves the coins label onto this object's
        // position and shifts the other three objects by the same amount, at full opacity because
        // alpha was just reset.
        Vector3 offset = _coinsFlying.transform.position - transform.position;

        alpha = 1.0f;
        ProcessObjectsShot(offset);

        // Stars
        for (int i = 1; i < stars.Length; i++)
        {
            starsOffsets[i] = starsCoords[i] - _CenterCoords;
            stars[i].localScale = starScale;
        }

        // Silver
        coinsIcon.renderer.enabled = (MoneysToFly != 0 || isTextureFly);
        // Coins show when there is an amount or a texture-only fly, and a negative amount is
        // tinted at half strength with DialogBase.negativeHighlightColor.
        if((MoneysToFly != 0 || isTextureFly))
        {
            _coinsFlying.renderer.material.SetColor("_TintColor", (MoneysToFly < 0 ? 0.5f * DialogBase.negativeHighlightColor : 0.5f * Color.white));
            _coinsFlying.ResetText(MoneysToFlyStr);
            _coinsFlying.Show();
        }
        else
        {
            _coinsFlying.Hide();
        }

        // Exp
        expIcon.renderer.enabled = (ExpToFly != 0);
        if (ExpToFly != 0)
        {
            _expFlying.renderer.material.SetColor("_TintColor", 0.5f * Color.white);
            _expFlying.ResetText(ExpToFlyStr);
            _expFlying.Show();
        }
        else
        {
            _expFlying.Hide();
        }

    }

    public void ShotGUI(Vector2 target)
    {
        gameObject.active = true;
        // Only ShotGUI resets textShift, and onGUI then raises it each call.
        textShift = 0.0f;
        isMesh = false;
        OnAnimFinished();
        animation.Rewind("FStarsAnim");
        _CenterCoords = target;
        animation.Play("FStarsAnim");

        alpha = 1.0f;
    }

    public void Stop()
    {
        // Deactivates first, then stops the clip and resets the stars.
        gameObject.active = false;

        OnAnimFinished();
    }

    public float AnimationTime
    {
        get
        {
            // Returns infinity rather than 0 when stopped, so a stopped effect counts as later
            // than any clip time.
            if (!animation.IsPlaying("FStarsAnim"))
                return Mathf.Infinity;

            return animation["FStarsAnim"].time; 
        }
    }

    float textShift = 0;

    /// <summary>
    /// Update is called once per frame.
    /// </summary>
    void Update()
    {
        if (animation.IsPlaying("FStarsAnim"))
        {
            SyncWithAnim();
            // The fade starts only after fadeDelay seconds of clip time and is clamped at 0.
            if (animation["FStarsAnim"].time > fadeDelay)
                alpha = Mathf.Clamp01(alpha - fadeSpeed * Time.deltaTime);
            if (isMesh)
            {
                // ProcessObjectsShot subtracts this vector, so each frame the icons and labels
                // sink 0.2 units per second in y and move against directionFly along z, with the
                // current alpha reapplied.
                ProcessObjectsShot(new Vector3(0, 0.2f * Time.deltaTime, directionFly * flySpeed * Time.deltaTime));
                for (int i = 1; i < stars.Length; i++)
                {
                    // Animated coordinates are divided by 100 around the centre, with curve y
                    // mapped to negative z: a centre of (5,5) and coords of (100,200) give (6, 0,
                    // 3).
                    stars[i].position = new Vector3(_CenterCoords.x + starsCoords[i].x / 100,  0, 
                        _CenterCoords.y - starsCoords[i].y / 100);
                    // Stars whose animated y is below 1 are hidden this frame.
                    if (starsCoords[i].y < 1)
                    {
                        stars[i].renderer.enabled = false;
                    }
                    else
                    {
                        stars[i].renderer.enabled = true;
                    }
                }
            }
        }
        else
        {
            // Runs every frame once the clip has stopped, switching the effect off.
            gameObject.active = false;
        }
    }

    /// <summary>
    /// Moves the coins icon, the exp icon and both labels by -offset, sets the _Color alpha to
    /// alpha, and sets the _TintColor alpha to half of alpha.
    /// </summary>
    void ProcessObjectsShot(Vector3 offset)
    {
        // Silver
        coinsIcon.position -= offset;
        Color c = coinsIcon.renderer.material.GetColor("_Color");
        coinsIcon.renderer.material.color = new Color(c.r, c.g, c.b, alpha);
        c = coinsIcon.renderer.material.GetColor("_TintColor");
        coinsIcon.renderer.material.SetColor("_TintColor", new Color(c.r, c.g, c.b, 0.5f * alpha));

        // Exp
        expIcon.position -= offset;
        c = expIcon.renderer.material.GetColor("_Color");
        expIcon.renderer.material.color = new Color(c.r, c.g, c.b, alpha);
        c = expIcon.renderer.material.GetColor("_TintColor");
        expIcon.renderer.material.SetColor("_TintColor", new Color(c.r, c.g, c.b, 0.5f * alpha));


        _coinsFlying.transform.position -= offset;
        c = _coinsFlying.renderer.material.GetColor("_TintColor");
        _coinsFlying.renderer.material.SetColor("_TintColor", new Color(c.r, c.g, c.b, 0.5f * alpha));

        _expFlying.transform.position -= offset;
        c = _expFlying.renderer.material.GetColor("_TintColor");
        _expFlying.renderer.material.SetColor("_TintColor", new Color(c.r, c.g, c.b, 0.5f * alpha));

    }

    

    /// <summary>
    /// Draws only in GUI mode while the clip plays, and it changes GUI.color and
    /// labelStyle.alignment temporarily, restoring both before returning.
    /// </summary>
    public void onGUI(GUIStyle labelStyle)
    {
        if (animation.IsPlaying("FStarsAnim"))
        {
            if (!isMesh)
            {
                Color defColor = GUI.color;
                GUI.color = new Color(1,1,1, alpha);

                TextAnchor anchor = labelStyle.alignment;
                labelStyle.alignment = TextAnchor.MiddleRight;

                if (MoneysToFly != 0)
                {
                    // A 200-pixel right-aligned label ends at centre.x + 50, so the text finishes
                    // just left of the icon at centre.x + 55, and both rise by textShift.
                    Functions.Label3D(new Rect(_CenterCoords.x - 150, _CenterCoords.y - textShift - SilverTex.height * 0.6f / 2.0f - 2, 200, 30),
                        MoneysToFlyStr, DialogBase.shadowColor, labelStyle);

                    GUI.DrawTexture(new Rect(_CenterCoords.x + 55, _CenterCoords.y - textShift - SilverTex.height * 0.6f / 2.0f,
                                    SilverTex.width * 0.6f, SilverTex.height * 0.6f), coinsTex);
                }

                if (isTextureFly)
                {
                    GUI.DrawTexture(new Rect(_CenterCoords.x + 55, _CenterCoords.y - textShift - SilverTex.height * 0.6f / 2.0f,
                                    coinsTex.width * 0.6f, coinsTex.height * 0.6f), coinsTex);
                }

                // Exp
                if (ExpToFly != 0)
                {
                    Functions.Label3D(new Rect(_CenterCoords.x - 150, _CenterCoords.y - textShift + ExpTex.height * 0.6f / 2.0f,
                        200, 30), ExpToFlyStr, DialogBase.shadowColor, labelStyle);

                    GUI.DrawTexture(new Rect(_CenterCoords.x + 55, _CenterCoords.y - textShift + ExpTex.height * 0.6f / 2.0f + 2,
                                    ExpTex.width * 0.6f, ExpTex.height * 0.6f), ExpTex);
                }

                labelStyle.alignment = anchor;

                // Text rises 50 pixels per second of frame time, or about 25 pixels in half a
                // second.
                textShift += 50 * Time.deltaTime;

                for (int i = 1; i < stars.Length; i++)
                {
                    Vector3 starPosition = new Vector3(_CenterCoords.x + starsCoords[i].x, 0, _CenterCoords.y - starsCoords[i].y);
                    // In GUI mode a star is drawn only when its animated y is above 1.
                    if (starsCoords[i].y > 1)
                    {
                        // ShotGUI zeroes starsOffsets through ResetAnim, so each star is drawn at
                        // centre.x + x and centre.y - y in screen pixels.
                        GUI.DrawTexture(new Rect(starPosition.x - starsOffsets[i].x,
                                                starPosition.z - starsOffsets[i].y, StarTex.width * starScale.x, StarTex.height * starScale.y), StarTex);
                    }
                }

                GUI.color = defColor;
            }          
        }
    }

    public void OnAnimFinished()
    {       
        // In mesh mode every direct child gets a white colour and a half-white tint and is hidden,
        // after which ShotMap re-enables the icons as needed and Update re-enables the stars.
        animation.Stop("FStarsAnim");
        StarCoords_2 = new Vector2(0, 0);

        if (isMesh)
        {
            ResetAnim();
            
            foreach (Transform transform in this.transform)
            {
                transform.renderer.material.color = Color.white;
                transform.renderer.material.SetColor("_TintColor", Color.white * 0.5f);

                transform.renderer.enabled = false;
            }

        }
        else
        {
            ResetAnim();
        }
    }

    /// <summary>
    /// Zeroes all offsets and copies the last synced coordinates back into the public fields, the
    /// reverse of SyncWithAnim.
    /// </summary>
    void ResetAnim()
    {
        for (int i = 0; i < starsOffsets.Length; i++)
        {
            starsOffsets[i] = Vector2.zero;
        }
        StarCoords_1 = starsCoords[1];
        StarCoords_2 = starsCoords[2];
        StarCoords_3 = starsCoords[3];
        StarCoords_4 = starsCoords[4];
        StarCoords_5 = starsCoords[5];
        StarCoords_6 = starsCoords[6];
        StarCoords_7 = starsCoords[7];
    }

    /// <summary>
    /// Copies the animated public fields into the array that Update and onGUI read.
    /// </summary>
    void SyncWithAnim()
    {
        starsCoords[1] = StarCoords_1;
        starsCoords[2] = StarCoords_2;
        starsCoords[3] = StarCoords_3;
        starsCoords[4] = StarCoords_4;
        starsCoords[5] = StarCoords_5;
        starsCoords[6] = StarCoords_6;
        starsCoords[7] = StarCoords_7;
               
    }

}
