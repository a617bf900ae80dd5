// Part of a plain stand-in of the Unity engine: immediate-mode GUI that draws nothing but reports clicks.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0, MouseUp = 1, KeyDown = 4, Repaint = 7, Layout = 8,
		repaint = 7
	}

	public sealed class Event
	{
		internal bool used;

		public Event() {}
		internal Event(EventType type) { this.type = type; }

		public EventType type { get; set; }
		public static Event current { get; set; }
	}

	public class GUIContent
	{
		internal string text = string.Empty;
		internal Texture image;
		internal string tooltip = string.Empty;

		public GUIContent() {}
		public GUIContent(string text) { this.text = text; }
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
		public GUIContent(Texture image, string tooltip) { this.image = image; this.tooltip = tooltip; }
	}

	[System.Serializable]
	public class GUIStyleState
	{
		public Texture2D background { get; set; }
		public Color textColor { get; set; } = Color.black;
	}

	[System.Serializable]
	public class GUIStyle
	{
		GUIStyleState m_Normal = new GUIStyleState();
		GUIStyleState m_Hover = new GUIStyleState();

		public GUIStyle() {}

		public GUIStyleState normal { get { return m_Normal; } set { m_Normal = value; } }
		public GUIStyleState hover { get { return m_Hover; } set { m_Hover = value; } }
		public TextAnchor alignment { get; set; }
		public Vector2 contentOffset { get; set; }
		public Font font { get; set; }
		public bool wordWrap { get; set; }

		// Text is measured as 0.6 of the font size per character and one line height per line.
		public Vector2 CalcSize(GUIContent content)
		{
			// The font size is always 14 here, whatever the style's font is, while Unity measures
			// with the real metrics of the font.
			const float fontSize = 14f;
			string[] lines = (content == null || content.text == null ? string.Empty : content.text).Split('\n');
			int longest = 0;
			foreach (string l in lines)
				if (l.Length > longest) longest = l.Length;
			return new Vector2((float)System.Math.Ceiling(longest * fontSize * 0.6f), lines.Length * (fontSize + 2f));
		}
	}

	public sealed class GUISkin : Object
	{
		Dictionary<string, GUIStyle> m_Styles = new Dictionary<string, GUIStyle>();

		public GUISkin() {}

		public Font font { get; set; }
		public GUIStyle label { get; set; } = new GUIStyle();
		public GUIStyle textField { get; set; } = new GUIStyle();
		public GUIStyle window { get; set; } = new GUIStyle();
		public GUIStyle verticalScrollbar { get; set; } = new GUIStyle();

		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle s;
			if (!m_Styles.TryGetValue(styleName, out s))
			{
				s = new GUIStyle();
				m_Styles[styleName] = s;
			}
			return s;
		}
	}

	public class GUI
	{
		public delegate void WindowFunction(int id);

		struct Area
		{
			public Vector2 offset;
			public Rect clip;
		}

		static GUISkin s_Skin;
		static GUISkin s_DefaultSkin;
		static readonly Stack<Area> s_Areas = new Stack<Area>();
		static Area s_Area = NoArea();
		static string s_NextText;

		public static GUISkin skin
		{
			get
			{
				if (s_Skin != null) return s_Skin;
				// The default skin here is a blank GUISkin whose styles are new and empty, while
				// Unity's default skin comes with its built-in styles.
				if (s_DefaultSkin == null) s_DefaultSkin = new GUISkin();
				return s_DefaultSkin;
			}
			set { s_Skin = value; }
		}

		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static Color color { get; set; } = Color.white;
		public static int depth { get; set; }

		static Area NoArea()
		{
			Area a;
			a.offset = Vector2.zero;
			a.clip = new Rect(-1e9f, -1e9f, 2e9f, 2e9f);
			return a;
		}

		internal static IEnumerable<EventType> PassesForThisFrame()
		{
			// Here Layout is sent once per frame, ahead of all the other events, while Unity sends
			// a Layout event before each event it delivers to OnGUI.
			yield return EventType.Layout;
			// Only the left mouse button produces mouse events here, while Unity delivers events
			// for any button.
			if (Input.GetMouseButtonDown(0)) yield return EventType.MouseDown;
			if (Input.GetMouseButtonUp(0)) yield return EventType.MouseUp;
			if (Input.AnyKeyDown()) yield return EventType.KeyDown;
			yield return EventType.Repaint;
		}

		internal static void BeginPass(EventType t)
		{
			Event.current = new Event(t);
			matrix = Matrix4x4.identity;
			color = Color.white;
			depth = 0;
			s_Areas.Clear();
			s_Area = NoArea();
		}

		// Stand-in only: the text that the next GUI.TextField call returns (as if typed).
		public static void StandInSetNextText(string text)
		{
			s_NextText = text;
		}

		static void Push(Rect r, Vector2 inner)
		{
			s_Areas.Push(s_Area);
			Rect abs = new Rect(s_Area.offset.x + r.x, s_Area.offset.y + r.y, r.width, r.height);
			Rect c = s_Area.clip;
			float xMin = System.Math.Max(c.xMin, abs.xMin), yMin = System.Math.Max(c.yMin, abs.yMin);
			float xMax = System.Math.Min(c.xMax, abs.xMax), yMax = System.Math.Min(c.yMax, abs.yMax);
			s_Area.clip = Rect.MinMaxRect(xMin, yMin, System.Math.Max(xMin, xMax), System.Math.Max(yMin, yMax));
			s_Area.offset = new Vector2(abs.x - inner.x, abs.y - inner.y);
		}

		static void Pop()
		{
			s_Area = s_Areas.Count > 0 ? s_Areas.Pop() : NoArea();
		}

		// A screen point in the space of GUI.matrix, before group offsets.
		static Vector2 ToGui(Vector3 screen)
		{
			Vector3 p = matrix.inverse.MultiplyPoint(new Vector3(screen.x, Screen.height - screen.y, 0f));
			return new Vector2(p.x, p.y);
		}

		static bool Hit(Rect r, Vector2 p)
		{
			return s_Area.clip.Contains(p) && r.Contains(new Vector2(p.x - s_Area.offset.x, p.y - s_Area.offset.y));
		}

		static bool Clicked(Rect position)
		{
			Event e = Event.current;
			if (e == null || e.type != EventType.MouseUp || e.used) return false;
			if (!Hit(position, ToGui(Input.pressPosition)) || !Hit(position, ToGui(Input.mousePosition))) return false;
			e.used = true;
			return true;
		}

		public static bool Button(Rect position, string text) { return Clicked(position); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Clicked(position); }
		public static bool Button(Rect position, Texture image) { return Clicked(position); }
		public static bool Button(Rect position, GUIContent content) { return Clicked(position); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style) { return Clicked(position); }

		public static void Label(Rect position, string text) {}
		public static void Label(Rect position, string text, GUIStyle style) {}
		public static void Box(Rect position, string text) {}
		public static void DrawTexture(Rect position, Texture image) {}
		public static void BringWindowToFront(int windowID) {}

		public static string TextField(Rect position, string text, int maxLength)
		{
			if (s_NextText == null) return text;
			string t = s_NextText;
			s_NextText = null;
			return t.Length > maxLength ? t.Substring(0, maxLength) : t;
		}

		/// <summary>
		/// Here the window function runs right away and the rect comes back unchanged, while Unity
		/// calls window functions after OnGUI and returns the rect as the user drags it.
		/// </summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content)
		{
			Push(clientRect, Vector2.zero);
			try { func(id); }
			finally { Pop(); }
			return clientRect;
		}

		public static void BeginGroup(Rect position)
		{
			Push(position, Vector2.zero);
		}

		public static void EndGroup()
		{
			Pop();
		}

		/// <summary>
		/// The scroll position comes back unchanged here, so the view never scrolls, while Unity
		/// returns the position as the user scrolls.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			Push(position, new Vector2(scrollPosition.x + viewRect.x, scrollPosition.y + viewRect.y));
			return scrollPosition;
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
		{
			return BeginScrollView(position, scrollPosition, viewRect);
		}

		public static void EndScrollView()
		{
			Pop();
		}
	}
}
