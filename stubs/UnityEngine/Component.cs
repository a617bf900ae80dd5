// Part of a plain stand-in of the Unity engine: Component, Behaviour, MonoBehaviour and the Transform tree.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool active { get { return go.active; } set { go.active = value; } }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }

		public void SendMessage(string methodName) { go.SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
		public void SendMessageUpwards(string methodName) { go.SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { go.SendMessageUpwards(methodName, null, options); }
		public void SendMessageUpwards(string methodName, object value) { go.SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { go.SendMessageUpwards(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;
		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (this is MonoBehaviour && go != null && !go.prefab) Engine.Sync(new List<MonoBehaviour> { (MonoBehaviour)this });
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, isOn, started;
		public bool useGUILayout = true;

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine); }
		/// <summary>
		/// Coroutines started in this stub are stopped only through this method, since
		/// StopCoroutine and the StartCoroutine overload that takes a method name, both found in
		/// Unity, are absent.
		/// </summary>
		public void StopAllCoroutines() { foreach (Coroutine c in Engine.coroutines) if (c.owner == (object)this) c.done = true; }
	}

	/// <summary>
	/// This stub's Transform lacks several of Unity's members, such as TransformPoint,
	/// InverseTransformPoint, TransformDirection and LookAt.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 lp = Vector3.zero, ls = Vector3.one;
		Quaternion lr = Quaternion.identity;

		internal Transform() { }

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }

		public Vector3 position
		{
			get { return parentT == null ? lp : parentT.ToWorld(lp); }
			set { lp = parentT == null ? value : parentT.ToLocal(value); }
		}
		public Quaternion rotation
		{
			get { return parentT == null ? lr : parentT.rotation * lr; }
			set { lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale
		{
			get { Vector3 s = parentT == null ? Vector3.one : parentT.lossyScale; return new Vector3(s.x * ls.x, s.y * ls.y, s.z * ls.z); }
		}
		public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(position, rotation, lossyScale); } }
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		// A point in this transform's space to world space, and back.
		Vector3 ToWorld(Vector3 p)
		{
			Vector3 q = lp + lr * new Vector3(ls.x * p.x, ls.y * p.y, ls.z * p.z);
			return parentT == null ? q : parentT.ToWorld(q);
		}
		Vector3 ToLocal(Vector3 w)
		{
			Vector3 q = Quaternion.Inverse(lr) * ((parentT == null ? w : parentT.ToLocal(w)) - lp);
			return new Vector3(Div(q.x, ls.x), Div(q.y, ls.y), Div(q.z, ls.z));
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		// Unity 4: the world position, rotation and scale stay when the parent changes.
		public Transform parent
		{
			get { return parentT; }
			set
			{
				if ((object)value == parentT) return;
				for (Transform t = value; t != null; t = t.parentT)
					if (t == (object)this) { Debug.LogError("Can't set the parent of '" + name + "' to itself or a child"); return; }
				Vector3 wp = position, ws = lossyScale;
				Quaternion wr = rotation;
				if (parentT != null) parentT.children.Remove(this);
				parentT = null;
				if (value != null) Attach(value);
				position = wp;
				rotation = wr;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
				if (!go.prefab) Engine.Sync(go.Behaviours());
			}
		}
		internal void Attach(Transform p) { parentT = p; p.children.Add(this); }

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { for (int i = 0; i < children.Count; i++) yield return children[i]; }

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform n = null;
				foreach (Transform c in t.children) if (c.go.m_name == part) { n = c; break; }
				if (n == null) return null;
				t = n;
			}
			return t;
		}

		public void Translate(Vector3 translation) { position = position + rotation * translation; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Translate(float x, float y, float z, Transform relativeTo)
		{
			Vector3 v = new Vector3(x, y, z);
			position = position + (relativeTo != null ? relativeTo.rotation * v : v);
		}
		/// <summary>
		/// Only the local-space form exists here, while Unity also has overloads that take a Space
		/// or an axis and an angle.
		/// </summary>
		public void Rotate(float xAngle, float yAngle, float zAngle) { lr = lr * Quaternion.Euler(xAngle, yAngle, zAngle); }
	}
}
