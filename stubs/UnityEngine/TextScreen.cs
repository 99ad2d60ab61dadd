// Stand-in for the engine's renderer (a stand-in extra, not engine API): what the last complete OnGUI
// repaint drew, one line a control: kind, text, rect in GUI pixels (visible part), tooltip, image, enabled.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
	public static class TextScreen
	{
		public sealed class Item
		{
			public string Kind, Text, Tooltip, Image;
			public Rect Rect;
			public bool Enabled;

			public bool Interactive => Kind == "Button" || Kind == "TextField" || Kind == "TextArea";

			public override string ToString()
			{
				StringBuilder s = new StringBuilder();
				s.AppendFormat(CultureInfo.InvariantCulture, "[{0}] \"{1}\" ({2},{3},{4},{5})", Kind, escape(Text),
					Math.Round(Rect.x), Math.Round(Rect.y), Math.Round(Rect.width), Math.Round(Rect.height));
				if (!string.IsNullOrEmpty(Tooltip)) s.Append(" tooltip=\"").Append(escape(Tooltip)).Append('"');
				if (Image != null) s.Append(" image=\"").Append(Image).Append('"');
				if (!Enabled) s.Append(" disabled");
				return s.ToString();
			}

			static string escape(string text) => text.Replace("\n", "\\n");
		}

		static List<Item> sLast = new List<Item>();
		internal static List<Item> sDrawing;

		public static IReadOnlyList<Item> Items => sLast;

		public static string Print()
		{
			StringBuilder s = new StringBuilder();
			foreach (Item item in sLast) s.Append(item).Append('\n');
			return s.ToString();
		}

		// The first enabled control whose text (else tooltip) equals, else contains, the given text; buttons
		// and text fields before labels and boxes of the same match. Textures are not matched.
		public static Item Find(string text)
		{
			Item best = null;
			int bestRank = NoMatch;
			foreach (Item item in sLast)
			{
				if (!item.Enabled || item.Kind == "Texture") continue;
				int rank = Math.Min(match(item.Text, text, 0), match(item.Tooltip, text, 2));
				if (rank == NoMatch) continue;
				rank = rank * 2 + (item.Interactive ? 0 : 1);
				if (rank < bestRank)
				{
					best = item;
					bestRank = rank;
				}
			}
			return best;
		}

		const int NoMatch = 100;

		static int match(string value, string text, int rank)
		{
			if (string.IsNullOrEmpty(value)) return NoMatch;
			if (string.Equals(value, text, StringComparison.OrdinalIgnoreCase)) return rank;
			return value.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0 ? rank + 1 : NoMatch;
		}

		internal static void add(string kind, Rect rect, string text, string tooltip, Texture image)
		{
			sDrawing?.Add(new Item { Kind = kind, Rect = rect, Text = text ?? "", Tooltip = tooltip, Image = image == null ? null : image.name, Enabled = GUI.enabled });
		}

		internal static void commit()
		{
			if (sDrawing != null) sLast = sDrawing;
			sDrawing = null;
		}
	}
}
