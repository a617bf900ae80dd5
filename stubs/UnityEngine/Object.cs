// Part of a plain stand-in of the Unity engine: Object (identity, Destroy, Instantiate, the destroyed == null rule).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		static int pruneAt = 4096;
		internal static readonly List<WeakReference<Object>> all = new List<WeakReference<Object>>();
		int id;
		internal string m_name = "";
		internal bool destroyed;

		public Object() { Track(this); }

		internal static void Track(Object o)
		{
			o.id = ++lastId;
			all.Add(new WeakReference<Object>(o));
			if (all.Count < pruneAt) return;
			all.RemoveAll(w => { Object x; return !w.TryGetTarget(out x) || x.destroyed; });
			pruneAt = Math.Max(4096, all.Count * 2);
		}

		public virtual string name { get { return m_name; } set { m_name = value; } }
		public int GetInstanceID() { return id; }
		public override int GetHashCode() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if ((object)o == null && other != null) return false;
			return this == o;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }

		public static void Destroy(Object obj) { if (obj != null) Engine.DestroyLater(obj); }
		public static void DestroyImmediate(Object obj) { if (obj != null) Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject;
			if (g == null && target is Component) g = ((Component)target).gameObject;
			if (g == null) return;
			while (g.transform.parentT != null) g = g.transform.parentT.go;
			// For a non-root object, this stub walks up and marks the root. Unity warns that it
			// only works on root GameObjects and does not keep a non-root object.
			g.keep = true;
		}

		public static Object Instantiate(Object original) { return Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }

		// A GameObject tree (or a component's whole GameObject) is copied with the components' field values:
		// engine components copy all their fields, game scripts the fields Unity serializes (public or
		// [SerializeField]); references into the copied tree point to the copies. Other objects are copied as they are.
		static Object Clone(Object original, bool place, Vector3 pos, Quaternion rot)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<Object, Object>();
			GameObject src = original as GameObject;
			if (src == null && original is Component) src = ((Component)original).gameObject;
			if (src == null)
			{
				Object a = (Object)memberwiseClone.Invoke(original, null);
				CopyFields(original, a, Fields(original.GetType()), map, 0);
				Track(a);
				a.destroyed = false;
				a.m_name = original.name + "(Clone)";
				return a;
			}
			var pairs = new List<Component>();
			GameObject root = CloneTree(src, null, map, pairs);
			for (int i = 0; i < pairs.Count; i += 2)
			{
				Component s = pairs[i], d = pairs[i + 1];
				CopyFields(s, d, Fields(s.GetType()), map, 0);
				if (s is Behaviour) ((Behaviour)d).m_enabled = ((Behaviour)s).m_enabled;
				if (s is MonoBehaviour) ((MonoBehaviour)d).useGUILayout = ((MonoBehaviour)s).useGUILayout;
			}
			root.m_name = src.m_name + "(Clone)";
			root.transform.localPosition = place ? pos : src.transform.position;
			root.transform.localRotation = place ? rot : src.transform.rotation;
			if (!root.prefab) Engine.Sync(root.Behaviours());
			return original is Component ? map[original] : root;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> pairs)
		{
			GameObject g = new GameObject(src.m_name);
			g.layer = src.layer;
			g.tag = src.tag;
			g.selfActive = src.selfActive;
			Transform st = src.transform, t = g.transform;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			if (parent != null) t.Attach(parent);
			map[src] = g;
			map[st] = t;
			for (int i = 1; i < src.comps.Count; i++)
			{
				Component c = g.AddRaw(src.comps[i].GetType());
				map[src.comps[i]] = c;
				pairs.Add(src.comps[i]);
				pairs.Add(c);
			}
			foreach (Transform ch in st.children) CloneTree(ch.go, t, map, pairs);
			return g;
		}

		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		static bool IsEngine(Type t) { return t.Assembly == typeof(Object).Assembly; }

		static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] r;
			if (fieldCache.TryGetValue(type, out r)) return r;
			var l = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsEngine(t) || !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType)) l.Add(f);
			return fieldCache[type] = l.ToArray();
		}

		static bool Serializable(Type t)
		{
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return CustomClass(t);
		}

		static bool CustomClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t)
				&& t.Assembly != typeof(object).Assembly && !t.Assembly.FullName.StartsWith("System");
		}

		static void CopyFields(object src, object dst, FieldInfo[] fields, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in fields) f.SetValue(dst, Dup(f.GetValue(src), map, IsEngine(f.DeclaringType), depth));
		}

		static object Dup(object v, Dictionary<Object, Object> map, bool eng, int depth)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			Object o = v as Object;
			if ((object)o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Type t = v.GetType();
			if (depth > 7) return eng ? v : null;
			if (v is Array)
			{
				Array a = (Array)((Array)v).Clone();
				if (!t.GetElementType().IsValueType)
					for (int i = 0; i < a.Length; i++) a.SetValue(Dup(a.GetValue(i), map, eng, depth + 1), i);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) n.Add(Dup(x, map, eng, depth + 1));
				return n;
			}
			if (eng && v is IDictionary && t.GetConstructor(Type.EmptyTypes) != null)
			{
				IDictionary n = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in (IDictionary)v) n[e.Key] = Dup(e.Value, map, eng, depth + 1);
				return n;
			}
			if (eng ? IsEngine(t) : CustomClass(t))
			{
				object n = eng ? memberwiseClone.Invoke(v, null) : Activator.CreateInstance(t, true);
				CopyFields(v, n, Fields(t), map, depth + 1);
				return n;
			}
			return v;
		}

		// A blank instance of an asset type: its parameterless constructor, else an uninitialised object.
		internal static Object New(Type t)
		{
			if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return (Object)Activator.CreateInstance(t, true);
			Object o = (Object)RuntimeHelpers.GetUninitializedObject(t);
			o.m_name = "";
			Track(o);
			return o;
		}
	}
}
