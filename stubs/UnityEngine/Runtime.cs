// Part of a plain stand-in of the Unity engine: Time, Application, Resources, TextAsset, PlayerPrefs, Debug, LayerMask, Profiler, attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class Time
	{
		internal static float t;
		public static float time { get { return t; } }
		public static float deltaTime { get { return Engine.FrameStep; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		internal static int frameCount { get { return Engine.FrameCount; } }
	}

	public sealed class Application
	{
		/// <summary>
		/// Fixed values in this stub: never the editor, always playing and always Android, whatever
		/// the host. Unity reports where the player actually runs.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string persistentDataPath
		{
			get { Directory.CreateDirectory(Engine.PersistentDataPath); return Engine.PersistentDataPath; }
		}
		public static void LoadLevel(string name) { Engine.LoadScene(name); }
		/// <summary>
		/// This only records the URL in Engine.OpenedUrls and logs it. Unity opens it in the system
		/// browser.
		/// </summary>
		public static void OpenURL(string url) { Engine.OpenedUrls.Add(url); Debug.Log("Application.OpenURL " + url); }
		/// <summary>
		/// This saves PlayerPrefs and sets Engine.QuitRequested, but the process keeps running.
		/// Unity shuts the player down.
		/// </summary>
		public static void Quit() { Debug.Log("Application.Quit"); PlayerPrefs.Save(); Engine.QuitRequested = true; }
	}

	public class TextAsset : Object
	{
		string m_text = "";
		public TextAsset() { }
		internal TextAsset(string text) { m_text = text; }
		public string text { get { return m_text; } }
		public override string ToString() { return m_text; }
	}

	// Text files under the project's Resources folder are TextAssets; a registered prefab is returned as it
	// is; art gives one blank asset per path (a texture as large as its blank PNG there, if it has one, else 64 x 64).
	// An untyped Load tells the art kind from its folder as the project lays it out: *Material* paths are materials,
	// *Anim* clips, GUIStyles/ skins, GUI/ textures.
	public sealed class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] textExtensions = { "", ".txt", ".json", ".xml", ".csv", ".bytes", ".html", ".htm", ".yaml" };

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance;
			if (type.IsAssignableFrom(typeof(GameObject)))
			{
				GameObject p = Engine.Prefab(path);
				if (p != null || type == typeof(GameObject)) return p;
			}
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				TextAsset t = Text(path);
				if (t != null || type == typeof(TextAsset)) return t;
			}
			if (type == typeof(Object)) type = ArtType(path);
			if (type == null || !typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type)) return null;
			if (type == typeof(Texture)) type = typeof(Texture2D);
			Object a;
			string key = type.Name + ":" + path;
			if (cache.TryGetValue(key, out a) && a != null) return a;
			a = type == typeof(Texture2D) ? Blank(path) : Object.New(type);
			if (a is Material) ((Material)a).mainTexture = new Texture2D(64, 64);
			a.name = path.Substring(path.LastIndexOf('/') + 1);
			return cache[key] = a;
		}

		static Texture2D Blank(string path)
		{
			string f = Path.Combine(Engine.ResourcesDir ?? "", path + ".png");
			if (Engine.ResourcesDir == null || !File.Exists(f)) return new Texture2D(64, 64);
			int w, h;
			WWW.ImageSize(File.ReadAllBytes(f), out w, out h);
			return new Texture2D(w, h);
		}

		static Type ArtType(string path)
		{
			if (path.Contains("Material")) return typeof(Material);
			if (path.Contains("Anim")) return typeof(AnimationClip);
			if (path.StartsWith("GUIStyles/")) return typeof(GUISkin);
			if (path.StartsWith("GUI/")) return typeof(Texture2D);
			return null;
		}

		static TextAsset Text(string path)
		{
			Object a;
			if (cache.TryGetValue("text:" + path, out a) && a != null) return (TextAsset)a;
			string dir = Engine.ResourcesDir;
			if (dir == null) return null;
			foreach (string ext in textExtensions)
			{
				string f = Path.Combine(dir, path + ext);
				if (!File.Exists(f)) continue;
				TextAsset t = new TextAsset(File.ReadAllText(f));
				t.name = Path.GetFileName(path);
				cache["text:" + path] = t;
				return t;
			}
			return null;
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			var l = new List<Object>();
			foreach (WeakReference<Object> w in Object.all)
			{
				Object o;
				if (w.TryGetTarget(out o) && !o.destroyed && type.IsInstanceOfType(o)) l.Add(o);
			}
			Array a = Array.CreateInstance(type, l.Count);
			for (int i = 0; i < l.Count; i++) a.SetValue(l[i], i);
			return (Object[])a;
		}

		/// <summary>
		/// This does nothing in this stub and returns nothing. Unity unloads assets nothing
		/// references and returns an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	// Kept in memory; Save() writes them as JSON to PlayerPrefs.json under Application.persistentDataPath.
	public sealed class PlayerPrefs
	{
		internal static Dictionary<string, object> prefs;

		class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, object> P
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, object>();
				if (!File.Exists(FilePath)) return prefs;
				Store s = JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath));
				foreach (var e in s.Ints) prefs[e.Key] = e.Value;
				foreach (var e in s.Floats) prefs[e.Key] = e.Value;
				foreach (var e in s.Strings) prefs[e.Key] = e.Value;
				return prefs;
			}
		}

		public static void SetInt(string key, int value) { P[key] = value; }
		public static void SetFloat(string key, float value) { P[key] = value; }
		public static void SetString(string key, string value) { P[key] = value; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return P.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return P.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return P.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static bool HasKey(string key) { return P.ContainsKey(key); }
		public static void DeleteKey(string key) { P.Remove(key); }

		public static void Save()
		{
			Store s = new Store();
			foreach (var e in P)
			{
				if (e.Value is int) s.Ints[e.Key] = (int)e.Value;
				else if (e.Value is float) s.Floats[e.Key] = (float)e.Value;
				else s.Strings[e.Key] = (string)e.Value;
			}
			File.WriteAllText(FilePath, JsonSerializer.Serialize(s));
		}
	}

	public sealed class Debug
	{
		public static void Log(object message) { Engine.Write("Log", message); }
		/// <summary>
		/// The context object is ignored here. Unity uses it to link the message to that object in
		/// the editor console.
		/// </summary>
		public static void Log(object message, Object context) { Engine.Write("Log", message); }
		public static void LogWarning(object message) { Engine.Write("Warning", message); }
		public static void LogError(object message) { Engine.Write("Error", message); }
	}

	// The built-in layers, and the project's own layers numbered from 8 in the order they are asked for.
	public struct LayerMask
	{
		int m_Mask;
		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }
		static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "" };
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			int i = layers.IndexOf(layerName);
			if (i >= 0) return i;
			if (layers.Count == 32) return -1;
			// A name that is not yet a layer is added here and given the next number, up to 32
			// layers. Unity returns -1 for a name with no layer defined.
			layers.Add(layerName);
			return layers.Count - 1;
		}
	}

	public sealed class Profiler
	{
		public static uint usedHeapSize { get { return (uint)GC.GetTotalMemory(false); } }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	[AttributeUsage(AttributeTargets.All)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
