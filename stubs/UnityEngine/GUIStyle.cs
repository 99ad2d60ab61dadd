// Stand-in for the engine: GUI styles, contents, the skin and fonts. Text is measured with a plain
// monospace metric from the font size (a character is half the size wide, a line 1.2 times the size high).
using System.Text.RegularExpressions;

namespace UnityEngine
{
	/// <summary>
	/// Unity's FontStyle also has Italic, with the value 2, which is left out here.
	/// </summary>
	public enum FontStyle { Normal = 0, Bold = 1, BoldAndItalic = 3 }

	/// <summary>
	/// Unity's TextAnchor also has UpperRight, LowerCenter and LowerRight, which are left out here.
	/// </summary>
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6 }

	public enum TextClipping { Overflow = 0, Clip = 1 }

	public class Font : Object
	{
		public Font() { }
	}

	public class GUIContent
	{
		public string text;
		public Texture image;
		public string tooltip;

		public GUIContent() : this("", null, "") { }
		public GUIContent(string text) : this(text, null, "") { }
		public GUIContent(string text, string tooltip) : this(text, null, tooltip) { }
		public GUIContent(string text, Texture image, string tooltip) { this.text = text; this.image = image; this.tooltip = tooltip; }
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = new Color(0f, 0f, 0f, 1f);

		public GUIStyleState() { }
		internal GUIStyleState(GUIStyleState other) { background = other.background; textColor = other.textColor; }
	}

	public class GUIStyle
	{
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public Font font;
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState();
		public RectOffset padding = new RectOffset(), margin = new RectOffset(), border = new RectOffset();
		public TextClipping clipping;
		public bool wordWrap;
		public bool richText = true;
		public Vector2 contentOffset;

		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
			alignment = other.alignment;
			font = other.font;
			normal = new GUIStyleState(other.normal);
			hover = new GUIStyleState(other.hover);
			active = new GUIStyleState(other.active);
			padding = copy(other.padding);
			margin = copy(other.margin);
			border = copy(other.border);
			clipping = other.clipping;
			wordWrap = other.wordWrap;
			richText = other.richText;
			contentOffset = other.contentOffset;
		}

		static RectOffset copy(RectOffset o) => new RectOffset(o.left, o.right, o.top, o.bottom);

		/// <summary>
		/// A fontSize of 0 is measured as 13 here. In Unity a fontSize of 0 means the font's own
		/// size, which this stub has no way to know.
		/// </summary>
		float size => fontSize > 0 ? fontSize : 13f;
		float charWidth => size * 0.5f;
		float lineHeight => size * 1.2f;

		static readonly Regex sTags = new Regex("</?(b|i|size|color)(=[^>]*)?>");

		string[] lines(GUIContent content)
		{
			string text = content.text ?? "";
			return (richText ? sTags.Replace(text, "") : text).Split('\n');
		}

		public Vector2 CalcSize(GUIContent content)
		{
			string[] textLines = lines(content);
			int columns = 0;
			foreach (string line in textLines) columns = System.Math.Max(columns, line.Length);
			float width = columns * charWidth, height = textLines.Length * lineHeight;
			if (content.image != null)
			{
				width += content.image.width;
				height = System.Math.Max(height, content.image.height);
			}
			return new Vector2(width + padding.horizontal, height + padding.vertical);
		}

		// Word-wrapped to the width when wordWrap is set.
		public float CalcHeight(GUIContent content, float width)
		{
			int columns = System.Math.Max(1, (int)((width - padding.horizontal) / charWidth));
			int count = 0;
			foreach (string line in lines(content)) count += wordWrap ? wrappedLines(line, columns) : 1;
			float height = count * lineHeight;
			if (content.image != null) height = System.Math.Max(height, content.image.height);
			return height + padding.vertical;
		}

		static int wrappedLines(string line, int columns)
		{
			int count = 1, column = 0;
			foreach (string word in line.Split(' '))
			{
				if (column > 0 && column + 1 + word.Length > columns)
				{
					count++;
					column = 0;
				}
				column += (column > 0 ? 1 : 0) + word.Length;
				for (; column > columns; column -= columns) count++;
			}
			return count;
		}
	}

	// The built-in skin's styles the game reads or copies.
	public class GUISkin
	{
		/// <summary>
		/// Unity's GUISkin is a ScriptableObject that holds more styles and looks up custom ones by
		/// name. Here it is a plain class with only these seven styles.
		/// </summary>
		public GUIStyle label = style(TextAnchor.UpperLeft, true, new RectOffset(2, 2, 1, 2));
		public GUIStyle box = style(TextAnchor.UpperCenter, false, new RectOffset(4, 4, 4, 4));
		public GUIStyle button = style(TextAnchor.MiddleCenter, false, new RectOffset(6, 6, 3, 3));
		public GUIStyle toggle = style(TextAnchor.UpperLeft, false, new RectOffset(15, 0, 3, 0));
		public GUIStyle textField = style(TextAnchor.UpperLeft, false, new RectOffset(3, 3, 1, 2));
		public GUIStyle verticalScrollbar = style(TextAnchor.UpperLeft, false, new RectOffset());
		public GUIStyle verticalScrollbarThumb = style(TextAnchor.UpperLeft, false, new RectOffset());

		static GUIStyle style(TextAnchor alignment, bool wordWrap, RectOffset padding)
		{
			GUIStyle s = new GUIStyle { alignment = alignment, wordWrap = wordWrap, padding = padding };
			s.normal.textColor = new Color(0.9f, 0.9f, 0.9f, 1f);
			return s;
		}
	}
}
