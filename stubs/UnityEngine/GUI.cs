// Stand-in for the engine: the immediate-mode GUI. Controls answer the Event of the pass as the engine's do
// (a button clicks on mouse up after a mouse down inside it, a text field is focused by a click and takes
// typed characters and Backspace); instead of drawing, the repaint pass records each control on the TextScreen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static string tooltip => sTooltip ?? "";
		public static GUISkin skin => sSkin ?? (sSkin = new GUISkin());

		static GUISkin sSkin;
		static string sTooltip;
		static int sId;
		internal static int sHotControl, sKeyboardControl;
		static Rect sClip;
		static Vector2 sOffset;
		static readonly Stack<ScrollView> sScrollViews = new Stack<ScrollView>();
		static readonly Dictionary<int, Vector2> sScrollApplied = new Dictionary<int, Vector2>();

		struct ScrollView
		{
			public int id;
			public Rect position, view, clip;
			public Vector2 scroll, offset;
		}

		public static void Label(Rect position, string text) => Label(position, new GUIContent(text), skin.label);
		public static void Label(Rect position, GUIContent content) => Label(position, content, skin.label);
		public static void Label(Rect position, string text, GUIStyle style) => Label(position, new GUIContent(text), style);
		public static void Label(Rect position, GUIContent content, GUIStyle style) => draw("Label", position, content);

		public static void Box(Rect position, string text, GUIStyle style) => draw("Box", position, new GUIContent(text));

		public static void DrawTexture(Rect position, Texture image) => drawTexture(position, image);
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) => drawTexture(position, image);

		static void drawTexture(Rect position, Texture image)
		{
			if (Event.current.type != EventType.Repaint) return;
			if (image == null)
			{
				Debug.LogWarning("null texture passed to GUI.DrawTexture");
				return;
			}
			draw("Texture", position, new GUIContent(image.name));
		}

		public static bool Button(Rect position, string text) => Button(position, new GUIContent(text), skin.button);
		public static bool Button(Rect position, string text, GUIStyle style) => Button(position, new GUIContent(text), style);
		public static bool Button(Rect position, Texture image, GUIStyle style) => Button(position, new GUIContent("", image, ""), style);

		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			int id = ++sId;
			Event e = Event.current;
			switch (e.type)
			{
				case EventType.MouseDown:
					if (enabled && hit(position))
					{
						sHotControl = id;
						e.Use();
					}
					break;
				case EventType.MouseUp:
					if (sHotControl == id)
					{
						sHotControl = 0;
						e.Use();
						return enabled && hit(position);
					}
					break;
				case EventType.MouseDrag:
					if (sHotControl == id) e.Use();
					break;
				case EventType.Repaint:
					draw("Button", position, content);
					break;
			}
			return false;
		}

		public static string TextField(Rect position, string text, GUIStyle style) => edit("TextField", position, text, false);
		public static string TextArea(Rect position, string text, GUIStyle style) => edit("TextArea", position, text, true);

		static string edit(string kind, Rect position, string text, bool multiline)
		{
			int id = ++sId;
			Event e = Event.current;
			text = text ?? "";
			switch (e.type)
			{
				case EventType.MouseDown:
					if (enabled && hit(position))
					{
						sHotControl = sKeyboardControl = id;
						e.Use();
					}
					else if (sKeyboardControl == id) sKeyboardControl = 0;
					break;
				case EventType.MouseUp:
					if (sHotControl == id)
					{
						sHotControl = 0;
						e.Use();
					}
					break;
				case EventType.KeyDown:
					if (!enabled || sKeyboardControl != id) break;
					if (e.keyCode == KeyCode.Backspace)
					{
						if (text.Length > 0) text = text.Substring(0, text.Length - 1);
						e.Use();
					}
					else if (e.character >= ' ' || multiline && e.character == '\n')
					{
						text += e.character;
						e.Use();
					}
					break;
				case EventType.Repaint:
					draw(kind, position, new GUIContent(text));
					break;
			}
			return text;
		}

		// Content inside is laid out in viewRect's coordinates, moved by the scroll position and clipped to position;
		// the scroll wheel over it scrolls 20 pixels per step of the event's delta, applied on the next pass.
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			int id = ++sId;
			if (sScrollApplied.TryGetValue(id, out Vector2 applied))
			{
				scrollPosition = applied;
				sScrollApplied.Remove(id);
			}
			scrollPosition = clampScroll(scrollPosition, position, viewRect);
			sScrollViews.Push(new ScrollView { id = id, position = position, view = viewRect, scroll = scrollPosition, clip = sClip, offset = sOffset });
			Rect screenRect = new Rect(position.x + sOffset.x, position.y + sOffset.y, position.width, position.height);
			sClip = intersect(sClip, screenRect);
			Vector2 offset = new Vector2(screenRect.x - viewRect.x - scrollPosition.x, screenRect.y - viewRect.y - scrollPosition.y);
			Event.current.mousePosition += sOffset - offset;
			sOffset = offset;
			return scrollPosition;
		}

		public static void EndScrollView()
		{
			ScrollView view = sScrollViews.Pop();
			Event e = Event.current;
			e.mousePosition += sOffset - view.offset;
			sClip = view.clip;
			sOffset = view.offset;
			if (e.type == EventType.ScrollWheel && hit(view.position))
			{
				sScrollApplied[view.id] = clampScroll(view.scroll + e.delta * 20f, view.position, view.view);
				e.Use();
			}
		}

		static Vector2 clampScroll(Vector2 scroll, Rect position, Rect view)
		{
			return new Vector2(Math.Clamp(scroll.x, 0f, Math.Max(view.width - position.width, 0f)),
				Math.Clamp(scroll.y, 0f, Math.Max(view.height - position.height, 0f)));
		}

		static Rect intersect(Rect a, Rect b)
		{
			float x = Math.Max(a.x, b.x), y = Math.Max(a.y, b.y);
			return new Rect(x, y, Math.Max(0f, Math.Min(a.x + a.width, b.x + b.width) - x), Math.Max(0f, Math.Min(a.y + a.height, b.y + b.height) - y));
		}

		// The mouse of the event (in the coordinates of the current scroll view) over the rect and its clip.
		static bool hit(Rect position)
		{
			Vector2 mouse = Event.current.mousePosition;
			return position.Contains(mouse) && sClip.Contains(mouse + sOffset);
		}

		// Repaint only: the hovered control's tooltip becomes GUI.tooltip; the visible part is recorded.
		static void draw(string kind, Rect position, GUIContent content)
		{
			if (Event.current.type != EventType.Repaint) return;
			if (!string.IsNullOrEmpty(content.tooltip) && hit(position)) sTooltip = content.tooltip;
			float x = position.x + sOffset.x, y = position.y + sOffset.y;
			if (!overlaps(x, position.width, sClip.x, sClip.width) || !overlaps(y, position.height, sClip.y, sClip.height)) return;
			Rect visible = intersect(sClip, new Rect(x, y, position.width, position.height));
			if (kind == "Texture") TextScreen.add(kind, visible, content.text, null, null);
			else TextScreen.add(kind, visible, content.text, content.tooltip, content.image);
		}

		// A sized control must overlap the clip; an empty one (text that overflows it) must start within.
		static bool overlaps(float start, float size, float clipStart, float clipSize) =>
			size > 0f ? start < clipStart + clipSize && start + size > clipStart : start >= clipStart && start <= clipStart + clipSize;

		internal static void beginPass(Event e)
		{
			Event.current = e;
			sId = 0;
			enabled = true;
			color = backgroundColor = Color.white;
			sClip = new Rect(0f, 0f, Screen.width, Screen.height);
			sOffset = Vector2.zero;
			sScrollViews.Clear();
			if (e.type == EventType.Repaint) sTooltip = null;
		}
	}

	public static class GuiPasses
	{
		// Runs OnGUI as the engine does each frame: a layout pass and an event pass for each input event of the
		// frame, then a layout pass and the repaint pass, whose controls become the TextScreen.
		public static void Run(Action onGui)
		{
			Event[] events = Input.sEvents.ToArray();
			Input.sEvents.Clear();
			foreach (Event e in events)
			{
				bool mouseUp = e.type == EventType.MouseUp;
				pass(onGui, new Event { type = EventType.Layout, mousePosition = e.mousePosition });
				pass(onGui, e);
				if (mouseUp) GUI.sHotControl = 0;
			}
			Vector2 mouse = Input.guiMouse;
			pass(onGui, new Event { type = EventType.Layout, mousePosition = mouse });
			TextScreen.sDrawing = new List<TextScreen.Item>();
			try
			{
				pass(onGui, new Event { type = EventType.Repaint, mousePosition = mouse });
				TextScreen.commit();
			}
			finally
			{
				TextScreen.sDrawing = null;
				Screen.endFrame();
			}
		}

		static void pass(Action onGui, Event e)
		{
			GUI.beginPass(e);
			try
			{
				onGui();
			}
			finally
			{
				Event.current = null;
			}
		}
	}
}
