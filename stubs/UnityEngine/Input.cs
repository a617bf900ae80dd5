// Part of a plain stand-in of the Unity engine: Input, Touch, TouchPhase, KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public enum KeyCode { Escape = 27, Minus = 45, Equals = 61 }

	public struct Touch
	{
		Vector2 m_Position;
		Vector2 m_DeltaPosition;
		TouchPhase m_Phase;

		// Stand-in only: Unity's Touch is made by the engine.
		public Touch(Vector2 position, TouchPhase phase, Vector2 deltaPosition)
		{
			m_Position = position;
			m_Phase = phase;
			m_DeltaPosition = deltaPosition;
		}

		public Touch(Vector2 position, TouchPhase phase) : this(position, phase, Vector2.zero) {}

		public Vector2 position { get { return m_Position; } }
		public Vector2 deltaPosition { get { return m_DeltaPosition; } }
		public TouchPhase phase { get { return m_Phase; } }
	}

	public sealed class Input
	{
		// What the start program or a test set for the next frame. Mouse and keys stay as set;
		// touches last one frame.
		static Vector3 s_NextMouse;
		static readonly bool[] s_NextButtons = new bool[3];
		static Touch[] s_NextTouches = new Touch[0];
		static readonly HashSet<KeyCode> s_NextKeys = new HashSet<KeyCode>();

		static Vector3 s_Mouse;
		static readonly bool[] s_Buttons = new bool[3];
		static readonly bool[] s_PrevButtons = new bool[3];
		static Touch[] s_Touches = new Touch[0];
		static HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_PrevKeys = new HashSet<KeyCode>();
		static Vector3 s_PressPosition;

		// Stand-in only: the mouse position (screen pixels, bottom-left origin) and button 0.
		public static void SetMouse(Vector3 position, bool button0Down)
		{
			s_NextMouse = position;
			s_NextButtons[0] = button0Down;
		}

		// Stand-in only: one mouse button (0..2) held or not.
		public static void SetMouseButton(int button, bool down)
		{
			s_NextButtons[button] = down;
		}

		// Stand-in only: the touches of the next frame. As on the device, touch 0 also moves the
		// mouse and holds button 0 until it ends.
		public static void SetTouches(params Touch[] touches)
		{
			s_NextTouches = touches ?? new Touch[0];
		}

		// Stand-in only: a key held or not.
		public static void SetKey(KeyCode key, bool down)
		{
			if (down) s_NextKeys.Add(key); else s_NextKeys.Remove(key);
		}

		internal static void BeginFrame()
		{
			if (s_NextTouches.Length > 0)
			{
				Touch t = s_NextTouches[0];
				s_NextMouse = new Vector3(t.position.x, t.position.y, 0f);
				s_NextButtons[0] = t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled;
			}
			for (int i = 0; i < s_Buttons.Length; i++)
			{
				s_PrevButtons[i] = s_Buttons[i];
				s_Buttons[i] = s_NextButtons[i];
			}
			s_Mouse = s_NextMouse;
			if (s_Buttons[0] && !s_PrevButtons[0])
				s_PressPosition = s_Mouse;
			s_Touches = s_NextTouches;
			s_NextTouches = new Touch[0];
			s_PrevKeys = s_Keys;
			s_Keys = new HashSet<KeyCode>(s_NextKeys);
		}

		internal static Vector3 pressPosition { get { return s_PressPosition; } }

		internal static bool AnyKeyDown()
		{
			foreach (KeyCode k in s_Keys)
				if (!s_PrevKeys.Contains(k)) return true;
			return false;
		}

		public static Vector3 mousePosition { get { return s_Mouse; } }

		public static bool GetMouseButton(int button) { return s_Buttons[button]; }

		public static bool GetMouseButtonDown(int button) { return s_Buttons[button] && !s_PrevButtons[button]; }

		public static bool GetMouseButtonUp(int button) { return !s_Buttons[button] && s_PrevButtons[button]; }

		public static bool GetKey(KeyCode key) { return s_Keys.Contains(key); }

		public static bool GetKeyDown(KeyCode key) { return s_Keys.Contains(key) && !s_PrevKeys.Contains(key); }

		public static int touchCount { get { return s_Touches.Length; } }

		public static Touch GetTouch(int index) { return s_Touches[index]; }

		public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.LandscapeLeft; } }
	}
}
