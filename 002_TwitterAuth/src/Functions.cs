/*
 * Static Unity helpers: wrap-around and rectangle math, number and time formatting, recursive
 * toggles over GameObject trees, throttled popup text, reusable falling-star effects, outlined GUI
 * labels, Base64 string compression, XOR-chained string encoding, bonus-code records in
 * PlayerPrefs and hex character-reference decoding. Compressed strings hold a 4-byte UTF-8 length,
 * then a BZip2 stream. The GZip writer puts a zero int and ASCII GZIP before the length, and
 * UnGZipStringAsync tells the layouts apart by that first int. Async variants are iterators
 * yielding integer progress, then on success the result string. Popups share a last-shot
 * timestamp, and effects share a component cache rebuilt when Initializer.initTimestamp changes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;

using System.Text;

using Debug = UnityEngine.Debug;
using Math = System.Math;
using Random = System.Random;

using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.BZip2;
using System.Collections.Generic;

public class Functions : MonoBehaviour {
	
	/// <summary>
	/// Remainder with the dividend's sign, computed on absolute values: -7 and 3 give 7 -
	/// 3*floor(7/3) = 1, times Sign(-7) = -1. The divisor's sign is ignored.
	/// </summary>
	public static double RealModulus(double dividend, double divisor) {
		return (Math.Abs(dividend) - Math.Abs(divisor) * Math.Floor(Math.Abs(dividend) / Math.Abs(divisor))) * Math.Sign(dividend);
	}	
	
	/// <summary>
	/// Walks dist along the perimeter from (x, y): toward +x along the top edge, toward +y down the
	/// right edge, back along the far edge, then up the left edge. Wrapping first keeps any dist
	/// valid: with width 10 and height 5 the perimeter is 30, so -4 becomes -4 - 30*floor(-4/30) =
	/// 26, landing at (x, y+4).
	/// </summary>
	public static Vector2 GetPointOnPathRect(double dist, Rect lightPath) {
		double limit = 2.0 * (lightPath.width + lightPath.height);
		dist -= limit * Math.Floor(dist / limit);
		float x = lightPath.x;
		float y = lightPath.y;
		if (dist < lightPath.width) {
			x += (float)dist; 
		} else if (dist < lightPath.width + lightPath.height) {
			dist -= lightPath.width;
			x += lightPath.width;
			y += (float)dist;
		} else if (dist < lightPath.width + lightPath.height + lightPath.width) {
			dist -= lightPath.width + lightPath.height;
			x += lightPath.width - (float)dist;
			y += lightPath.height;
		} else { 
			dist -= lightPath.width + lightPath.height + lightPath.width;
			y += lightPath.height - (float)dist;
		}
		return new Vector2(x, y);
	}
	
	/// <summary>
	/// Scales r, g and b by one factor and keeps alpha, so 0.5 halves brightness.
	/// </summary>
	public static Color ColorGamma(Color color, float gamma) {		
		return new Color(color.r * gamma, color.g * gamma, color.b * gamma, color.a);
	}	
	
	/// <summary>
	/// Nearest multiple of mod: 17 with mod 5 gives round(3.4)*5 = 15. Math.Round sends halves to
	/// even, so 25 with mod 10 gives round(2.5)*10 = 20.
	/// </summary>
	public static int Round(double val, int mod) {
		double res = Math.Round(val / mod);
		return (int) (mod * res);
	}
	/// <summary>
	/// Recurses through every descendant; objects without a renderer are skipped, but their
	/// children are still visited.
	/// </summary>
	public static void renderEnabler(GameObject go, bool t) {
        if (go.renderer != null) {
            go.renderer.enabled = t;
        }
        
		foreach(Transform child in go.transform) {
			renderEnabler(child.gameObject, t);
		}
	}
	public static void activator(GameObject go, bool t) {
		if (go != null) {
			go.active = t;
		}
		foreach (Transform child in go.transform) {
			activator(child.gameObject, t);
		}
	}
	/// <summary>
	/// Walks the digits from the right, prepending Initializer.numericDevider before every fourth
	/// one: 1234567 becomes 1, separator, 234, separator, 567.
	/// </summary>
	public static string SplitNumber(long n) {						
		string  strVal = n.ToString();
		string retVal = String.Empty;
		int counter = 0;
		for(int i = strVal.Length - 1; i >= 0; i--) {
			if(counter == 3) {
				retVal = Initializer.numericDevider + retVal;
				counter = 0;
			}
			retVal = strVal[i] + retVal;
			counter++;			
		}
		return retVal;
	}	
	public static string numberToShortStr(double n) {
		return numberToShortStr(n, -1);
	}
	/// <summary>
	/// Divides by 1000 while the value is above 999 and steps remain, where -1 means unlimited,
	/// adding a k each time, then prints with no decimals. For example, 2,340,000 gives 2kk, or
	/// 2340k with iterCount 1.
	/// </summary>
	public static string numberToShortStr(double n, int iterCount) {
		string premark = String.Empty;
		float currentValue = (float) n;
		for(int i = 0; currentValue > 999 && (i < iterCount || iterCount == -1); i++) {							
			currentValue /= 1000;			
			premark += "k";			
		}			
		premark = currentValue.ToString("f0") + premark;
		return premark;
	}
	/// <summary>
	/// Maps a pixel rect measured from the top-left to normalised UV measured from the bottom-left.
	/// On a 256x256 texture, (0, 0, 64, 32) becomes (0, 0.875, 0.25, 0.125).
	/// </summary>
	public static Rect PixelsToUV(Rect pixelRect, Texture texture) {
		return new Rect(pixelRect.x / texture.width, 1.0f - (pixelRect.y + pixelRect.height) / texture.height, pixelRect.width / texture.width, pixelRect.height / texture.height);
	}
	
	public static Rect UVToPixels(Rect uvRect, Texture texture) {
		return new Rect(uvRect.x * texture.width, texture.height - (uvRect.y + uvRect.height) * texture.height, uvRect.width * texture.width, uvRect.height * texture.height);
	}

	public static Vector2 Center(Rect rc) {
		return new Vector2(rc.x + rc.width * 0.5f, rc.y + rc.height * 0.5f);
	}	

    private static double lastPopoupTextShotTime;
    public static bool itsDebug = false;

	public static void popupText(string txt, Vector3 pos) {        
		popupText(txt, pos, SoundType.noSound);
	}
	
	/// <summary>
	/// Each accepted call spawns a new PopUpText instance from Resources, rotates it, sets its
	/// text, places it at pos and sends it the Shot message.
	/// </summary>
	public static void popupText(string txt, Vector3 pos, SoundType index) {
        // Calls made under 1000 Core.getTime() units after the last accepted one return before
        // playing any sound. Only accepted calls update the timestamp, so rejected calls do not
        // extend the wait.
        if ((Core.getTime() - lastPopoupTextShotTime) / 1000 < 1)
            return;
        SoundManagerController.PlaySound(index);		

		lastPopoupTextShotTime = Core.getTime();
					
		GameObject goSceneText = (GameObject) Resources.Load("PopUpText");
		GameObject txtScene = (GameObject) UnityEngine.Object.Instantiate(goSceneText, new Vector3(0, 0, 0), Quaternion.identity);
		txtScene.transform.Rotate(90, 0, 180);
		txtScene.GetComponent<SceneText>().ResetText(txt);									
		txtScene.transform.position = pos;	
		txtScene.SendMessage("Shot");
	}	
	
    /// <summary>
    /// Effect components from the FallingStars object's children, reused until
    /// Initializer.initTimestamp differs from the saved initTimestamp.
    /// </summary>
    private static FallingStars[] fsCache;
    private static double initTimestamp;

    /// <summary>
    /// Returns the cached effect with the largest AnimationTime, keeping the earliest on ties. It
    /// returns null if the cache is empty or no time exceeds 0. Times 0.2, 3 and 1 pick the second.
    /// </summary>
    private static FallingStars getFallingStars( )
    {
        if (fsCache == null || initTimestamp != Initializer.initTimestamp)
        {
            GameObject starContainer = GameObject.Find("FallingStars");
            fsCache = new FallingStars[starContainer.transform.childCount];
            int idx = 0;
            foreach (Transform child in starContainer.transform)
            {
               
                FallingStars fallingStar = child.GetComponent<FallingStars>();

                fsCache[idx++] = fallingStar;
               
            }

            initTimestamp = Initializer.initTimestamp;
        }
        FallingStars fs = null;
        float maxTime = 0;
        for (int i = 0; i < fsCache.Length; ++i)
        {
            float animTime = fsCache[i].AnimationTime;
            if (maxTime < animTime)
            {
                maxTime = animTime;
                fs = fsCache[i];
                // Positive infinity cannot be beaten, so the scan stops here.
                if (float.IsInfinity(animTime))
                    break;
            }                
        }
        return fs;
    }

    /// <summary>
    /// Moves the picked effect to pos and sets its money, experience and coin texture. It then
    /// fires it with ShotMap and sets direction 1 afterwards. Nothing happens if no effect was
    /// picked.
    /// </summary>
    public static void fallingStars(int cost, int exp, Vector3 pos, Texture coinsTex)
    {
        FallingStars	test = getFallingStars();
       
        if (test == null)
        {
            return;
        }
        test.transform.position = pos;
        Vector3 starScale     = new Vector3(1, 1, 1);
        test.setStarScale(new Vector3(test.transform.localScale.x * starScale.x, test.transform.localScale.y * starScale.y, test.transform.localScale.z * starScale.z));
        test.setMoneyCount(cost);
		test.SetIsTextureFly(false);
        test.setExpCount(exp);
		test.SetCoinsTex(coinsTex);
		test.ShotMap(pos);
        test.SetDirectionFly(1);
    }	
	
	/// <summary>
	/// Reuses an effect the same way, but with zero money and experience and the texture-flight
	/// flag on. Here the direction and flag are set before ShotMap.
	/// </summary>
	public static void fallingTexture(Vector3 pos, Texture coinsTex, float directionFly) {
		FallingStars	test = getFallingStars();
		if (test == null)
        {
            return;
        }
        test.transform.position = pos;
        Vector3 starScale = new Vector3(1, 1, 1);
        test.setStarScale(new Vector3(test.transform.localScale.x 
			* starScale.x, test.transform.localScale.y * starScale.y, test.transform.localScale.z * starScale.z));
        test.setMoneyCount(0);
        test.setExpCount(0);
		test.SetCoinsTex(coinsTex);
		test.SetDirectionFly(directionFly);
		test.SetIsTextureFly(true);
		test.ShotMap(pos);
	}

    public static void fallingStars(int cost, int exp, Vector3 pos)
    {
		fallingStars (cost, exp, pos, FallingStars.SilverTex);
    }
	
	/// <summary>
	/// Cost is scaled by Core.deflatio and truncated toward zero: if deflatio were 0.5, a cost of
	/// 25 would become 12.
	/// </summary>
	public static void fallingStarsGold(int cost, int exp, Vector3 pos) {
		fallingStars ((int)(cost * Core.deflatio), exp, pos, FallingStars.GoldTex);
	}

	/// <summary>
	/// Draws the title in shadowColor at the four diagonal offsets of delta, then once in
	/// contentColor at rc. For rc at (10, 20) and delta 1, the shadows land at (9,19), (11,19),
	/// (11,21) and (9,21). The style's text color is changed in place and restored at the end, so
	/// shared styles such as GUI.skin.label keep their color.
	/// </summary>
	public static void Label3D(Rect rc, string title, Color shadowColor, Color contentColor, GUIStyle labelStyle, int delta = 1) {
		Color cCache = labelStyle.normal.textColor;
		labelStyle.normal.textColor = shadowColor;		
		rc.x -= delta;
		rc.y -= delta;
		GUI.Label(rc, title, labelStyle);
		rc.x += 2 * delta;
		GUI.Label(rc, title, labelStyle);
		rc.y += 2 * delta;
		GUI.Label(rc, title, labelStyle);
		rc.x -= 2 * delta;
		GUI.Label(rc, title, labelStyle);
		rc.x += delta;
		rc.y -= delta;
		labelStyle.normal.textColor = contentColor;
		GUI.Label(rc, title, labelStyle);		
		labelStyle.normal.textColor = cCache;
	}

	public static void Label3D(Rect rc, string title, Color shadowColor, Color contentColor) {		
		Label3D(rc, title, shadowColor, contentColor, GUI.skin.label, 1);
	}

	public static void Label3D(Rect rc, string title, Color shadowColor) {		
		Label3D(rc, title, shadowColor, GUI.skin.label, 1);
	}

	public static void Label3D(Rect rc, string title, Color shadowColor, GUIStyle labelStyle)  {
		Label3D(rc, title, shadowColor, labelStyle, 1);
	}			

	/// <summary>
	/// Content color is the style's own text color, so only the outline uses shadowColor.
	/// </summary>
	public static void Label3D(Rect rc, string title, Color shadowColor, GUIStyle labelStyle, int delta) {
		Label3D(rc, title, shadowColor, labelStyle.normal.textColor, labelStyle, delta);
	}

	/// <summary>
	/// Searches direct children only and returns the first exact name match, else null.
	/// </summary>
	public static Transform GetChildByName(Transform parent, string name) {		
		foreach(Transform t in parent) {
			if (t.name == name) return t;
		}
		return null;
	}

	/// <summary>
	/// Formats [h:]mm:ss, with unpadded total hours shown only from one hour up. For example, 75
	/// gives 01:15, 3725 gives 1:02:05 and 90000 gives 25:00:00.
	/// </summary>
	public static string TimeToShortString(int seconds) {
		string res = string.Empty;
		TimeSpan timeSpawn = TimeSpan.FromSeconds(seconds); 					
		if (timeSpawn.TotalHours >= 1) res += (int)timeSpawn.TotalHours + ":";
		if (timeSpawn.Minutes < 10) res += "0";
		res += timeSpawn.Minutes + ":";
		if (res.Length > 0 && timeSpawn.Seconds < 10) res += "0";
		res += timeSpawn.Seconds;
		return res;
	}

	/// <summary>
	/// Groups the normalised code in threes from the right, joined by dashes: AB-CDEFG becomes
	/// abcdefg, then a-bcd-efg. A length divisible by three gets no leading dash, so abcdef gives
	/// abc-def.
	/// </summary>
	public static string ToReadableBonusCode(string code) {
		code = ToNumericBonusCode(code);
		int firstGroupLength = code.Length % 3;
		string bonusCode = code.Substring(0, firstGroupLength);
		for (int i = 0; i < code.Length - firstGroupLength; ++i) {
			if (i % 3 == 0 && bonusCode.Length > 0) bonusCode += "-";
			bonusCode += (code[firstGroupLength + i]);
		}
		return bonusCode;
	}

	public static string ToNumericBonusCode(string code) {		
		return code.Replace("-", string.Empty).ToLower();
	}

	/// <summary>
	/// Layout is a little-endian int32 UTF-8 byte count followed by BZip2 data at block size 1, all
	/// Base64-encoded. UnzipString and UnGZipStringAsync read this layout.
	/// </summary>
	public static string ZipString(string text) {
        MemoryStream msBZip2 = null;
        BZip2OutputStream osBZip2 = null;
        try
        {
            msBZip2 = new MemoryStream();
            int size = Encoding.UTF8.GetByteCount(text);
            using (BinaryWriter writer = new BinaryWriter(msBZip2, Encoding.ASCII))
            {
                writer.Write(size);
                osBZip2 = new BZip2OutputStream(msBZip2, 1);
                osBZip2.Write(Encoding.UTF8.GetBytes(text), 0, size);
                osBZip2.Close();
                // ToArray runs after the compressor is closed, so its last block is flushed;
                // MemoryStream.ToArray still works on a closed stream.
                string result = Convert.ToBase64String(msBZip2.ToArray());
                msBZip2.Close();
                writer.Close();
                return result;
            }
        }
        finally
        {
            if (osBZip2 != null)
                osBZip2.Dispose();
            if (msBZip2 != null)
                msBZip2.Dispose();
        }
	}
    
    /// <summary>
    /// Uses the same layout as ZipString but feeds the text in 1024-character chunks. It yields the
    /// count of characters consumed after each chunk, then the Base64 string, so callers must check
    /// whether Current is an int or a string. Empty text yields only the string.
    /// </summary>
    public static IEnumerable ZipStringAsync(string text)
    {
        int charsPerStep = 1024;
        MemoryStream msBZip2 = null;
        BZip2OutputStream osBZip2 = null;
        String result;
        try
        {
            msBZip2 = new MemoryStream();
            int size = Encoding.UTF8.GetByteCount(text);
            using (BinaryWriter writer = new BinaryWriter(msBZip2, Encoding.ASCII))
            {
                writer.Write(size);
                osBZip2 = new BZip2OutputStream(msBZip2, 1);
                for (int pos = 0; pos < text.Length; pos += charsPerStep)
                {
                    String piece = text.Substring(pos, Math.Min(charsPerStep, text.Length - pos));
                    byte[] data = Encoding.UTF8.GetBytes(piece);
                    osBZip2.Write(data, 0, data.Length);
                    yield return pos + piece.Length; // progress
                }
                osBZip2.Close();
                result = Convert.ToBase64String(msBZip2.ToArray());
                msBZip2.Close();
                writer.Close();
            }
        }
        finally
        {
            if (osBZip2 != null)
                osBZip2.Dispose();
            if (msBZip2 != null)
                msBZip2.Dispose();
        }
        yield return result; // return result
    }

    /// <summary>
    /// GZip variant whose header is int32 0, the ASCII bytes GZIP, then the UTF-8 byte count. The
    /// leading 0 tells UnGZipStringAsync which decoder to use.
    /// </summary>
    public static IEnumerable GZipStringAsync(string text)
    {
        int charsPerStep = 1024;
        MemoryStream msGZip = null;
        GZipOutputStream osGZip = null;
        String result;
        try
        {
            msGZip = new MemoryStream();
            int size = Encoding.UTF8.GetByteCount(text);
            using (BinaryWriter writer = new BinaryWriter(msGZip, Encoding.ASCII))
            {
                writer.Write(0); // mark it as GZip
                writer.Write(Encoding.ASCII.GetBytes("GZIP"), 0, 4);
                writer.Write(size);
                osGZip = new GZipOutputStream(msGZip);
                for (int pos = 0; pos < text.Length; pos += charsPerStep)
                {
                    String piece = text.Substring(pos, Math.Min(charsPerStep, text.Length - pos));
                    byte[] data = Encoding.UTF8.GetBytes(piece);
                    osGZip.Write(data, 0, data.Length);
                    yield return pos + piece.Length; // progress
                }
                osGZip.Close();
                result = Convert.ToBase64String(msGZip.ToArray());
                msGZip.Close();
                writer.Close();
            }
        }
        finally
        {
            if (osGZip != null)
                osGZip.Dispose();
            if (msGZip != null)
                msGZip.Dispose();
        }
        yield return result; // return result
    }

    /// <summary>
    /// Reads the int32 length, allocates that many bytes, fills them from the BZip2 stream and
    /// decodes them as UTF-8.
    /// </summary>
    public static string UnzipString(string compString)
    {
        MemoryStream msBZip2 = null;
        BZip2InputStream isBZip2 = null;
        try
        {
            msBZip2 = new MemoryStream(Convert.FromBase64String(compString));
            using (BinaryReader reader = new BinaryReader(msBZip2, Encoding.ASCII))
            {
                int size = reader.ReadInt32();
                isBZip2 = new BZip2InputStream(msBZip2);
                byte[] bytesUncompressed = new byte[size];
                isBZip2.Read(bytesUncompressed, 0, bytesUncompressed.Length);
                isBZip2.Close();
                msBZip2.Close();
                String result = Encoding.UTF8.GetString(bytesUncompressed);
                reader.Close();
                return result;
            }
        }
        finally
        {
            if (isBZip2 != null)
                isBZip2.Dispose();
            if (msBZip2 != null)
                msBZip2.Dispose();
        }
    }

    /// <summary>
    /// Reads in 1024-byte steps, yielding the bytes done so far capped at the total, then the
    /// string. A 2500-byte payload yields 1024, 2048 and 2500, then the text.
    /// </summary>
    public static IEnumerable UnzipStringAsync(string compString)
    {
        int bytesPerStep = 1024;
        MemoryStream msBZip2 = null;
        BZip2InputStream isBZip2 = null;
        String result;
        try
        {
            msBZip2 = new MemoryStream(Convert.FromBase64String(compString));
            using (BinaryReader reader = new BinaryReader(msBZip2, Encoding.ASCII))
            {
                int size = reader.ReadInt32();
                isBZip2 = new BZip2InputStream(msBZip2);
                byte[] bytesUncompressed = new byte[size];
                for (int pos = 0; pos < size; pos += bytesPerStep)
                {
                    isBZip2.Read(bytesUncompressed, pos, Math.Min(bytesPerStep, size - pos));
                    yield return Math.Min(pos + bytesPerStep, size); // progress
                }
                isBZip2.Close();
                msBZip2.Close();
                result = Encoding.UTF8.GetString(bytesUncompressed);
                reader.Close();
            }
        }
        finally
        {
            if (isBZip2 != null)
                isBZip2.Dispose();
            if (msBZip2 != null)
                msBZip2.Dispose();
        }
        yield return result; // return result
    }

    /// <summary>
    /// A nonzero first int32 is the BZip2 length from ZipString or ZipStringAsync. Zero means the
    /// GZip layout, whose GZIP marker must match before the real length is read. On a short or
    /// wrong marker, the sequence ends with no string item.
    /// </summary>
    public static IEnumerable UnGZipStringAsync(string compString)
    {
        int bytesPerStep = 1024;
        MemoryStream input = null;
        Stream decompressor = null;
        String result;
        try
        {
            input = new MemoryStream(Convert.FromBase64String(compString));
            using (BinaryReader reader = new BinaryReader(input, Encoding.ASCII))
            {
                int size = reader.ReadInt32();
                if (size != 0)
                    decompressor = new BZip2InputStream(input);
                else
                {
                    byte[] sign = reader.ReadBytes(4);
                    byte[] check = Encoding.ASCII.GetBytes("GZIP");
                    if (sign.Length != check.Length)
                        yield break;
                    for (int i = 0; i < sign.Length; ++i)
                    {
                        if (sign[i] != check[i])
                            yield break; // Not GZip'ed format
                    }

                    size = reader.ReadInt32();
                    decompressor = new GZipInputStream(input);
                }
                byte[] bytesUncompressed = new byte[size];
                for (int pos = 0; pos < size; pos += bytesPerStep)
                {
                    decompressor.Read(bytesUncompressed, pos, Math.Min(bytesPerStep, size - pos));
                    yield return Math.Min(pos + bytesPerStep, size); // progress
                }
                decompressor.Close();
                input.Close();
                result = Encoding.UTF8.GetString(bytesUncompressed);
                reader.Close();
            }
        }
        finally
        {
            if (decompressor != null)
                decompressor.Dispose();
            if (input != null)
                input.Dispose();
        }
        yield return result; // return result
    }

    /// <summary>
    /// XORs each UTF-8 byte with key[i % key.Length] and the previous output byte, then
    /// Base64-encodes. With key {5} and bytes {1, 2}: 1^0^5 = 4, then 2^4^5 = 3. Null returns null,
    /// and an empty key throws DivideByZeroException on non-empty input.
    /// </summary>
    public static String EncryptString(String s, byte[] key)
    {
        if (s == null)
            return null;
        byte[] data = Encoding.UTF8.GetBytes(s);
        byte c = 0;
        for (int i = 0; i < data.Length; ++i)
        {
            byte v = (byte)(data[i] ^ c ^ key[i % key.Length]);
            data[i] = v;
            c = v;
        }
        return Convert.ToBase64String(data);
    }

    public static String DecryptString(String s, byte[] key)
    {
        if (s == null)
            return null;
        byte[] data = Convert.FromBase64String(s);
        byte c = 0;
        for (int i = 0; i < data.Length; ++i)
        {
            byte v = (byte)(data[i] ^ c ^ key[i % key.Length]);
            // The chain needs the previous encoded byte, so it is saved before data[i] is
            // overwritten. With key {5}, {4, 3} decodes to {1, 2}.
            c = data[i];
            data[i] = v;
        }
        return Encoding.UTF8.GetString(data);
    }

	/// <summary>
	/// Looks for an exact, case-sensitive match in the comma-separated usedBonusCodes list. An
	/// empty list splits into one empty entry, so an empty code returns false.
	/// </summary>
	public static bool CanUseBonusCode(string bonusCode) {
		string usedBonusCodesRaw = PlayerPrefs.GetString("usedBonusCodes", string.Empty);
		if (Array.IndexOf (usedBonusCodesRaw.Split(','), bonusCode) == -1) return true;
		return false;
	}

	/// <summary>
	/// Appends the code after a comma. Null or empty codes are ignored, and a code already present
	/// is appended again.
	/// </summary>
	public static void NotifyUsedBonusCode(string _bonusCode) {
		if (!string.IsNullOrEmpty(_bonusCode)) {
			string usedBonusCodesRaw = PlayerPrefs.GetString("usedBonusCodes", string.Empty);
			if (usedBonusCodesRaw.Length > 0) usedBonusCodesRaw += ",";
			usedBonusCodesRaw += _bonusCode;
			PlayerPrefs.SetString("usedBonusCodes", usedBonusCodesRaw);
		}		
	}

	/// <summary>
	/// Decodes word by word and rejoins the words with single spaces, because ConvertFromUTF treats
	/// spaces as separators.
	/// </summary>
	public static string ConvertFromUTFWithSpaces(string utfStr) {
		string[] arr = utfStr.Split(' ');
        
		string s = string.Empty;
		int index = 0;
		foreach(string val in arr)		
		{
			if (index > 0) s += " ";
			s += ConvertFromUTF(val);
			index++;
		}
		return s;
	}

    /// <summary>
    /// Semicolons become separators and &amp;#x prefixes are removed, then each piece is parsed as
    /// hex. &amp;#x41;&amp;#x42; gives 41, 42 and an empty piece, which decode to AB. Pieces that
    /// are not valid hex, such as plain text in the same word, are dropped.
    /// </summary>
    public static string ConvertFromUTF(string utfStr)
    {
		// Text with no reference is returned without the character filter applied.
		if (!utfStr.Contains("&#x"))
		{
			return utfStr;
		}        
		StringBuilder sb = new StringBuilder();
        utfStr = utfStr.Replace(";", " ");        
        utfStr = utfStr.Replace("&#x", string.Empty);        
		string[] parts = utfStr.Split(' ');

		if (parts.Length == 0)										        
			return string.Empty;
        foreach(string val in parts)    
        {
			int intVal = -1;
			try {
				if (!string.IsNullOrEmpty(val))
                	intVal = Convert.ToInt32(val, 16);
            } catch (ArgumentNullException) {
               	Console.WriteLine("String is null");
			} catch (FormatException) {
				Console.WriteLine("String format is invalid");
			}
			
			if (intVal != -1) {
				char charValue = (char)intVal;
				sb.Append(charValue);
				ESDebug.Log("charValue = " + charValue);
				ESDebug.Log("Val = " + intVal);
			}
        }
        ESDebug.Log("stringVal = " + sb.ToString());
        
		return RemoveUnsupportedCharacters(sb.ToString());
    }

    /// <summary>
    /// Keeps whitespace, ASCII letters, char.IsDigit digits and Cyrillic А to я (U+0410 to U+044F,
    /// which leaves out Ё and ё). Every other character is dropped.
    /// </summary>
    public static string RemoveUnsupportedCharacters(string source)
    {        
        string result = string.Empty;
        foreach (char c in source.ToCharArray())        
        {
            ESDebug.Log("char " + c.ToString() + " num val : " + (int)c);            
            if(char.IsWhiteSpace(c) ||                    //пробел
              (c >= 'A' && c <= 'Z')      ||       //латинский алфавит
              (c >= 'a' && c <= 'z')      ||       //латинский алфавит
              (char.IsDigit(c))            ||       //цифры
                (c >= 'А' && c <= 'я'))                 //кириллица
                result += c;
        }
        return result;        
    }
}
