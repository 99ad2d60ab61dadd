// Stand-in for the engine: Input, fed one frame at a time by InputScript. The mouse position is in screen
// pixels with y up from the bottom, as in the engine; each change also queues the Event that OnGUI sees.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static Vector3 sMouse;
		static readonly bool[] sHeld = new bool[3], sDown = new bool[3], sUp = new bool[3];
		static readonly HashSet<KeyCode> sKeys = new HashSet<KeyCode>(), sKeysUp = new HashSet<KeyCode>();
		static float sScroll;
		internal static readonly List<Event> sEvents = new List<Event>();

		public static Vector3 mousePosition => sMouse;
		public static bool GetMouseButton(int button) => button >= 0 && button < 3 && sHeld[button];
		public static bool GetMouseButtonDown(int button) => button >= 0 && button < 3 && sDown[button];
		public static bool GetMouseButtonUp(int button) => button >= 0 && button < 3 && sUp[button];
		public static bool GetKey(KeyCode key) => sKeys.Contains(key);
		public static bool GetKeyUp(KeyCode key) => sKeysUp.Contains(key);

		// The axes of the engine's default input settings, plus the game's own "Zoom" on the scroll wheel.
		public static float GetAxisRaw(string axisName)
		{
			switch (axisName)
			{
				case "Horizontal": return axis(KeyCode.RightArrow, KeyCode.D) - axis(KeyCode.LeftArrow, KeyCode.A);
				case "Vertical": return axis(KeyCode.UpArrow, KeyCode.W) - axis(KeyCode.DownArrow, KeyCode.S);
				case "Zoom": return sScroll;
				default: throw new ArgumentException("Input Axis " + axisName + " is not setup.");
			}
		}

		static float axis(KeyCode a, KeyCode b) => sKeys.Contains(a) || sKeys.Contains(b) ? 1f : 0f;

		internal static Vector2 guiMouse => new Vector2(sMouse.x, Screen.height - sMouse.y);

		internal static void beginFrame()
		{
			Array.Clear(sDown, 0, 3);
			Array.Clear(sUp, 0, 3);
			sKeysUp.Clear();
			sScroll = 0f;
		}

		// x, y in GUI pixels (y down from the top).
		internal static void moveMouse(float x, float y)
		{
			Vector2 from = guiMouse;
			sMouse = new Vector3(x, Screen.height - y, 0f);
			int held = Array.IndexOf(sHeld, true);
			if (held >= 0) queue(EventType.MouseDrag, held, KeyCode.None, '\0', guiMouse - from);
		}

		internal static void setButton(int button, bool down)
		{
			if (sHeld[button] == down) return;
			sHeld[button] = down;
			(down ? sDown : sUp)[button] = true;
			queue(down ? EventType.MouseDown : EventType.MouseUp, button, KeyCode.None, '\0', Vector2.zero);
		}

		internal static void setKey(KeyCode key, bool down)
		{
			if (down ? !sKeys.Add(key) : !sKeys.Remove(key)) return;
			if (!down) sKeysUp.Add(key);
			queue(down ? EventType.KeyDown : EventType.KeyUp, 0, key, '\0', Vector2.zero);
		}

		internal static void typeText(string text)
		{
			foreach (char c in text) queue(EventType.KeyDown, 0, KeyCode.None, c, Vector2.zero);
		}

		// One notch is 0.1 on the wheel's axis, as in the engine; positive scrolls up (away from the user).
		internal static void scroll(float notches)
		{
			sScroll += notches * 0.1f;
			queue(EventType.ScrollWheel, 0, KeyCode.None, '\0', new Vector2(0f, -notches * 3f));
		}

		static void queue(EventType type, int button, KeyCode key, char c, Vector2 delta)
		{
			sEvents.Add(new Event { type = type, button = button, keyCode = key, character = c, delta = delta, mousePosition = guiMouse });
		}
	}
}
