// Part of a plain stand-in of the Unity engine: the stand-in-only entry (scenes, prefabs, the frame loop).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static float FrameStep = 1f / 30f;
		public static int FrameCount { get; private set; }
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static readonly List<string> OpenedUrls = new List<string>();
		public static bool QuitRequested;
		public static string CurrentScene { get; private set; }
		public static string ResourcesPath;
		/// <summary>
		/// The persistent data path lies under the system temp folder here, while Unity uses a
		/// folder for each application that depends on the platform.
		/// </summary>
		public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");
		public static Action<string, string> LogHook;
		public static bool LogToConsole = true;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static int building, buildingPrefab;
		static readonly List<Object> doomed = new List<Object>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Action<GameObject>> prefabBuilders = new Dictionary<string, Action<GameObject>>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static bool inFrame, loading;
		static float fixedTime;
		static string pendingLevel;

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		// The builder gets the prefab's root (named after the last part of the path) and fills it; the tree
		// stays out of the scene (no lifecycle, not found by Find). Resources.Load(name) returns it.
		public static void RegisterPrefab(string name, Action<GameObject> build) { prefabBuilders[name] = build; prefabs.Remove(name); }

		internal static GameObject Prefab(string name)
		{
			GameObject g;
			if (prefabs.TryGetValue(name, out g) && g != null) return g;
			Action<GameObject> build;
			if (!prefabBuilders.TryGetValue(name, out build)) return null;
			buildingPrefab++;
			try { g = new GameObject(name.Substring(name.LastIndexOf('/') + 1)); build(g); }
			catch (Exception e) { Report(e); }
			finally { buildingPrefab--; }
			return prefabs[name] = g;
		}

		// Destroys every object not kept with DontDestroyOnLoad, runs the scene's builder, then Awake and
		// OnEnable of the new components. Called during a frame or a load, it takes effect at the end of the frame.
		public static void LoadScene(string name)
		{
			if (inFrame || loading) { pendingLevel = name; return; }
			Action build;
			if (!scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Flush();
			foreach (GameObject g in objects.ToArray()) if (!g.destroyed && g.transform.parentT == null && !g.keep) DestroyNow(g);
			Compact();
			CurrentScene = name;
			loading = true;
			building++;
			try { build(); }
			catch (Exception e) { Report(e); }
			finally { building--; }
			try { Sync(null); }
			finally { loading = false; }
		}

		public static void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }

		public static void Frame()
		{
			// The clock moves by the fixed FrameStep on each frame after the first, while Unity's
			// clock follows the real time that has passed.
			if (FrameCount > 0) Time.t += FrameStep;
			FrameCount++;
			inFrame = true;
			try
			{
				Input.BeginFrame();
				Sync(null);
				MonoBehaviour[] list = behaviours.ToArray();
				foreach (MonoBehaviour b in list) if (!b.started && Live(b)) { b.started = true; Call(b, 2); }
				// FixedUpdate as often as whole fixed steps fit in the time passed.
				for (; fixedTime + Time.fixedDeltaTime <= Time.t + 0.0001f; fixedTime += Time.fixedDeltaTime)
					foreach (MonoBehaviour b in list) if (b.started && Live(b)) Call(b, 8);
				foreach (MonoBehaviour b in list) if (b.started && Live(b)) Call(b, 3);
				Flush();
				Coroutine.Pass(false);
				Flush();
				foreach (MonoBehaviour b in behaviours.ToArray()) if (b.started && Live(b)) Call(b, 4);
				Flush();
				foreach (EventType t in GUI.PassesForThisFrame())
				{
					GUI.BeginPass(t);
					foreach (MonoBehaviour b in behaviours.ToArray())
						if (b.started && Live(b) && (b.useGUILayout || t != EventType.Layout)) Call(b, 5);
				}
				Flush();
				Coroutine.Pass(true);
				Flush();
			}
			finally { inFrame = false; }
			if (pendingLevel != null) { string n = pendingLevel; pendingLevel = null; LoadScene(n); }
			Compact();
		}

		// Forgets every object, scene, prefab, coroutine, PlayerPrefs read and the clock (for tests).
		public static void Reset()
		{
			foreach (GameObject g in objects) { g.destroyed = true; foreach (Component c in g.comps) c.destroyed = true; }
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); doomed.Clear();
			scenes.Clear(); prefabBuilders.Clear(); prefabs.Clear(); Resources.cache.Clear();
			Exceptions.Clear(); OpenedUrls.Clear();
			FrameCount = 0; Time.t = 0f; fixedTime = 0f; QuitRequested = false; CurrentScene = null; pendingLevel = null;
			building = buildingPrefab = 0; loading = false;
			PlayerPrefs.prefs = null;
		}

		// A game method threw: logged with its stack trace and kept, and the frame goes on (as in Unity).
		public static void Report(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Exceptions.Add(e);
			Debug.LogError(e.GetType().FullName + ": " + e.Message + "\n" + e.StackTrace);
		}

		internal static void Write(string kind, object message)
		{
			string s = message == null ? "Null" : message.ToString();
			if (LogHook != null) LogHook(kind, s);
			if (LogToConsole) Console.WriteLine(kind == "Log" ? s : kind + ": " + s);
		}

		static bool Live(MonoBehaviour b) { return !b.destroyed && b.m_enabled && b.go.activeInHierarchy; }

		// Awake for the listed behaviours that are on active objects and not yet awake (all behaviours
		// when null), then OnEnable/OnDisable where their enabled-and-active state changed.
		internal static void Sync(List<MonoBehaviour> list)
		{
			if (building > 0) return;
			if (list == null) list = new List<MonoBehaviour>(behaviours);
			foreach (MonoBehaviour b in list)
				if (!b.awoken && !b.destroyed && b.go.activeInHierarchy) { b.awoken = true; Call(b, 0); }
			foreach (MonoBehaviour b in list)
			{
				bool on = b.awoken && Live(b);
				if (on != b.isOn) { b.isOn = on; Call(b, on ? 1 : 6); }
			}
		}

		internal static void DestroyLater(Object o) { if (!doomed.Contains(o)) doomed.Add(o); }

		static void Flush()
		{
			while (doomed.Count > 0)
			{
				Object[] a = doomed.ToArray();
				doomed.Clear();
				foreach (Object o in a) DestroyNow(o);
			}
		}

		static void Compact()
		{
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
		}

		internal static void DestroyNow(Object o)
		{
			if (o == null) return;
			GameObject g = o as GameObject;
			if (o is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed; destroy the game object '" + o.name + "' instead.");
				return;
			}
			List<MonoBehaviour> list = g != null ? g.Behaviours() : new List<MonoBehaviour>();
			if (o is MonoBehaviour) list.Add((MonoBehaviour)o);
			foreach (MonoBehaviour b in list) if (b.isOn) { b.isOn = false; Call(b, 6); }
			foreach (MonoBehaviour b in list) if (b.awoken) Call(b, 7);
			if (g != null)
			{
				Transform t = g.transform;
				if (t.parentT != null) t.parentT.children.Remove(t);
				t.parentT = null;
				MarkDestroyed(g);
			}
			else if (o is Component)
			{
				((Component)o).go.comps.Remove((Component)o);
				o.destroyed = true;
			}
			else o.destroyed = true;
		}

		static void MarkDestroyed(GameObject g)
		{
			g.destroyed = true;
			foreach (Component c in g.comps) c.destroyed = true;
			foreach (Transform t in g.transform.children) MarkDestroyed(t.go);
		}

		static readonly string[] messages = { "Awake", "OnEnable", "Start", "Update", "LateUpdate", "OnGUI", "OnDisable", "OnDestroy", "FixedUpdate" };
		static readonly Dictionary<Type, MethodInfo[]> lifecycle = new Dictionary<Type, MethodInfo[]>();
		static readonly Dictionary<KeyValuePair<Type, string>, List<MethodInfo>> receivers = new Dictionary<KeyValuePair<Type, string>, List<MethodInfo>>();
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static void Call(MonoBehaviour b, int message)
		{
			MethodInfo[] ms;
			Type type = b.GetType();
			if (!lifecycle.TryGetValue(type, out ms))
			{
				ms = new MethodInfo[messages.Length];
				for (int i = 0; i < ms.Length; i++)
					foreach (MethodInfo m in Methods(type, messages[i])) if (m.GetParameters().Length == 0) { ms[i] = m; break; }
				lifecycle[type] = ms;
			}
			if (ms[message] == null) return;
			try
			{
				object r = ms[message].Invoke(b, null);
				if (message == 2 && r is IEnumerator) b.StartCoroutine((IEnumerator)r);
			}
			catch (Exception e) { Report(e); }
		}

		// Methods of that name declared by the script's classes, most derived first, any visibility.
		static List<MethodInfo> Methods(Type type, string name)
		{
			var l = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Declared)) if (m.Name == name && m.GetParameters().Length <= 1) l.Add(m);
			return l;
		}

		// Calls the method on every MonoBehaviour of an active object; true if any had it.
		internal static bool Send(GameObject g, string name, object value)
		{
			if (!g.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in g.comps.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null) continue;
				List<MethodInfo> ms;
				var key = new KeyValuePair<Type, string>(b.GetType(), name);
				if (!receivers.TryGetValue(key, out ms)) receivers[key] = ms = Methods(b.GetType(), name);
				if (ms.Count == 0) continue;
				MethodInfo m = ms.Find(x => x.GetParameters().Length == (value == null ? 0 : 1)) ?? ms[0];
				ParameterInfo[] ps = m.GetParameters();
				object arg = ps.Length == 1 && value == null && ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : value;
				any = true;
				// As in Unity, a receiver that is a coroutine is started.
				try { IEnumerator r = m.Invoke(b, ps.Length == 0 ? null : new object[] { arg }) as IEnumerator; if (r != null) b.StartCoroutine(r); }
				catch (Exception e) { Report(e); }
			}
			return any;
		}

		static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();

		internal static Type FindComponentType(string name)
		{
			Type found;
			if (componentTypes.TryGetValue(name, out found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
					if (t != null && t.Name == name && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) { found = t; break; }
				if (found != null) break;
			}
			if (found != null) componentTypes[name] = found;
			return found;
		}

		internal static string ResourcesDir
		{
			get
			{
				if (ResourcesPath != null) return ResourcesPath;
				foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
					for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
						if (Directory.Exists(Path.Combine(d.FullName, "Resources"))) return ResourcesPath = Path.Combine(d.FullName, "Resources");
				return null;
			}
		}
	}
}
