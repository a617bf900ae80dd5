// Part of a plain stand-in of the Unity engine: GameObject (components, activity, Find, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool selfActive = true, keep, prefab;
		public int layer;
		/// <summary>
		/// Any string can be stored in this tag field in this stub, while Unity throws when a
		/// script assigns a tag that is not defined in the tag manager.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			m_name = name;
			prefab = Engine.buildingPrefab > 0;
			Transform t = new Transform();
			t.go = this;
			comps.Add(t);
			if (!prefab) Engine.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)comps[0]; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }

		public bool activeSelf { get { return selfActive; } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		/// <summary>
		/// activeInHierarchy is internal in this stub, while Unity exposes
		/// GameObject.activeInHierarchy as a public property.
		/// </summary>
		internal bool activeInHierarchy
		{
			get
			{
				if (destroyed) return false;
				for (Transform t = transform; t != null; t = t.parentT) if (!t.go.selfActive) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			selfActive = value;
			if (!prefab) Engine.Sync(Behaviours());
		}

		// The MonoBehaviours of this object and its children, parents first.
		internal List<MonoBehaviour> Behaviours()
		{
			var l = new List<MonoBehaviour>();
			Collect(this, l);
			return l;
		}
		static void Collect(GameObject g, List<MonoBehaviour> l)
		{
			foreach (Component c in g.comps) if (c is MonoBehaviour) l.Add((MonoBehaviour)c);
			foreach (Transform t in g.transform.children) Collect(t.go, l);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className)
		{
			Type t = Engine.FindComponentType(className);
			if (t == null) { Debug.LogError("AddComponent asking for invalid class name '" + className + "'"); return null; }
			return AddComponent(t);
		}
		internal Component AddComponent(Type t)
		{
			if (t == typeof(Transform)) return transform;
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.m_Type0 != null && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = AddRaw(t);
			if (c is MonoBehaviour && !prefab) Engine.Sync(new List<MonoBehaviour> { (MonoBehaviour)c });
			return c;
		}
		internal Component AddRaw(Type t)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			c.go = this;
			comps.Add(c);
			if (c is MonoBehaviour && !prefab) Engine.behaviours.Add((MonoBehaviour)c);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in comps) if (c is T) return (T)c;
			return null;
		}
		public Component GetComponent(Type type)
		{
			foreach (Component c in comps) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in comps)
				for (Type t = c.GetType(); t != null; t = t.BaseType) if (t.Name == type) return c;
			return null;
		}

		/// <summary>
		/// GetComponentInChildren is internal in this stub, while Unity offers it as a public
		/// method on GameObject.
		/// </summary>
		internal T GetComponentInChildren<T>() where T : Component
		{
			if (!activeInHierarchy) return null;
			T c = GetComponent<T>();
			if (c != null) return c;
			foreach (Transform t in transform.children)
			{
				c = t.go.GetComponentInChildren<T>();
				if (c != null) return c;
			}
			return null;
		}
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			var l = new List<T>();
			InChildren(this, l);
			return l.ToArray();
		}
		static void InChildren<T>(GameObject g, List<T> l) where T : Component
		{
			if (!g.activeInHierarchy) return;
			foreach (Component c in g.comps) if (c is T) l.Add((T)c);
			foreach (Transform t in g.transform.children) InChildren(t.go, l);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			for (Transform t = transform; t != null; t = t.parentT) any |= Engine.Send(t.go, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// A literal name first (names may contain '/'), then a path "a/b/c" ("/a/b" from a root); active objects only.
		public static GameObject Find(string name)
		{
			foreach (GameObject g in Engine.objects) if (g.m_name == name && g.activeInHierarchy) return g;
			if (name.IndexOf('/') < 0) return null;
			bool rooted = name[0] == '/';
			foreach (GameObject g in Engine.objects)
			{
				if (!g.activeInHierarchy) continue;
				string rest = rooted ? name.Substring(1) : name;
				for (Transform t = g.transform; t != null && rest.EndsWith(t.go.m_name); t = t.parentT)
				{
					int cut = rest.Length - t.go.m_name.Length;
					if (cut == 0) { if (!rooted || t.parentT == null) return g; break; }
					if (rest[cut - 1] != '/') break;
					rest = rest.Substring(0, cut - 1);
				}
			}
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws
		/// a UnityException.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var l = new List<GameObject>();
			foreach (GameObject g in Engine.objects) if (g.tag == tag && g.activeInHierarchy) l.Add(g);
			return l.ToArray();
		}
	}
}
