// The game's loader of particle systems: reads the emitter settings from a text resource of the same name.
// Lines: "emitter <name>" starts an emitter; "<field> <values>" sets a field of GUIConfigurableEmitter
// (a Range takes min and max, a Color r g b a, a float or bool one value, image a texture resource);
// '#' starts a comment.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public class GUIParticleIO
{
	static Texture2D dot;

	// Pixels of the image in the mask colour become transparent.
	public static GUIParticleSystem loadConfiguredSystem(string name, Color mask)
	{
		TextAsset asset = (TextAsset)Resources.Load(name, typeof(TextAsset));
		GUIParticleSystem system = new GUIParticleSystem();
		GUIConfigurableEmitter emitter = null;
		foreach (string line in asset.text.Split('\n'))
		{
			string[] f = line.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (f.Length == 0 || f[0].StartsWith("#"))
				continue;
			if (f[0] == "emitter")
			{
				emitter = new GUIConfigurableEmitter(f.Length > 1 ? f[1] : name);
				emitter.image = Dot();
				system.addEmitter(emitter);
				continue;
			}
			FieldInfo field = typeof(GUIConfigurableEmitter).GetField(f[0]);
			if (field.FieldType == typeof(GUIConfigurableEmitter.Range))
				field.SetValue(emitter, new GUIConfigurableEmitter.Range(Number(f[1]), Number(f[2])));
			else if (field.FieldType == typeof(Color))
				field.SetValue(emitter, new Color(Number(f[1]), Number(f[2]), Number(f[3]), Number(f[4])));
			else if (field.FieldType == typeof(Texture2D))
				field.SetValue(emitter, MaskedImage(f[1], mask));
			else if (field.FieldType == typeof(bool))
				field.SetValue(emitter, f[1] == "true");
			else
				field.SetValue(emitter, Number(f[1]));
		}
		return system;
	}

	static float Number(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static Texture2D MaskedImage(string name, Color mask)
	{
		Texture2D source = (Texture2D)Resources.Load(name, typeof(Texture2D));
		Texture2D image = new Texture2D(source.width, source.height);
		for (int x = 0; x < source.width; x++)
			for (int y = 0; y < source.height; y++)
			{
				Color c = source.GetPixel(x, y);
				if (c.r == mask.r && c.g == mask.g && c.b == mask.b)
					c.a = 0;
				image.SetPixel(x, y, c);
			}
		image.Apply();
		return image;
	}

	// A soft white dot, the image of an emitter whose settings name none; the particle colour tints it.
	static Texture2D Dot()
	{
		if (dot == null)
		{
			dot = new Texture2D(16, 16);
			for (int x = 0; x < 16; x++)
				for (int y = 0; y < 16; y++)
				{
					float d = Mathf.Sqrt((x - 7.5f) * (x - 7.5f) + (y - 7.5f) * (y - 7.5f)) / 8f;
					dot.SetPixel(x, y, new Color(1, 1, 1, Mathf.Clamp01(1 - d)));
				}
			dot.Apply();
		}
		return dot;
	}
}
