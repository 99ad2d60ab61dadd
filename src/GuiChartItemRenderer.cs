/*
 * Draws a chart in a box spanning the window from x to its right edge, less two icon margins. A
 * first pass over the enabled stats finds the range, with min and max both starting at zero. A
 * second pass draws each stat as a staircase of textured rectangles in its own color, ends it with
 * a square marker on the newest count, and labels the range.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	// Draws a GuiChartItem: one line per enabled stat over its recorded counts, newest on the
	// right, scaled between the smallest and largest value shown (zero always included).
	public class GuiChartItemRenderer
	{
		/// <summary>
		/// Fallback colors are picked by the stat's position among all entries, disabled ones
		/// included, so a stat keeps its color when others are toggled; the ninth stat wraps to the
		/// first color.
		/// </summary>
		private static readonly Color[] Palette = new Color[]
		{
			new Color(0.27f, 1.0f, 0.45f), new Color(0.3f, 0.6f, 1.0f), new Color(1.0f, 0.8f, 0.2f), new Color(1.0f, 0.4f, 0.3f),
			new Color(0.8f, 0.4f, 1.0f), new Color(0.3f, 0.9f, 0.9f), new Color(1.0f, 0.6f, 0.8f), new Color(0.7f, 0.7f, 0.7f)
		};

		public void render(GuiRenderer renderer, GuiWindow window, GuiChartItem item, float x, float y)
		{
			int iconMargin = GuiStyles.getIconMargin();
			float width = window.getWidth() - (x - window.getX()) - iconMargin * 2;
			Rect rect = new Rect(x, y, width, item.getHeight());
			GUI.Box(rect, string.Empty, renderer.getBoxStyle());

			int min = 0;
			int max = 0;
			foreach(KeyValuePair<string, CountHistory> entry in item.getData())
			{
				if(item.isStatEnabled(entry.Key))
				{
					foreach(int count in entry.Value.getList())
					{
						min = Mathf.Min(min, count);
						max = Mathf.Max(max, count);
					}
				}
			}
			// Keeps toY from dividing by zero; if every count is 0, the range becomes 0 to 1.
			if(max == min)
			{
				max = min + 1;
			}

			float margin = iconMargin * 0.5f;
			Rect area = new Rect(rect.x + margin, rect.y + margin, rect.width - margin * 2, rect.height - margin * 2);
			// At least 2 pixels, growing with the screen: 1080 high gives 2, 2160 gives 4.
			float thickness = Mathf.Max(2.0f, Screen.height / 540.0f);
			// The spacing fits a full backlog across the width, so a shorter history ends at the
			// right edge.
			float step = area.width / (StatsCollector.Backlog - 1);

			// Zero line.
			GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.25f);
			GUI.DrawTexture(new Rect(area.x, toY(0, min, max, area), area.width, 1.0f), Texture2D.whiteTexture);

			int index = 0;
			foreach(KeyValuePair<string, CountHistory> entry in item.getData())
			{
				if(item.isStatEnabled(entry.Key))
				{
					GUI.color = getColor(entry.Key, index);
					List<int> counts = entry.Value.getList();
					for(int i = 0; i < counts.Count; ++i)
					{
						// With 3 counts, the last one sits at the right edge and the first two
						// steps to its left.
						float pointX = area.x + area.width - step * (counts.Count - 1 - i);
						float pointY = toY(counts[i], min, max, area);
						if(i + 1 < counts.Count)
						{
							// Step to the next count: along at this value, then up or down to the next one.
							float nextY = toY(counts[i + 1], min, max, area);
							GUI.DrawTexture(new Rect(pointX, pointY - thickness * 0.5f, step, thickness), Texture2D.whiteTexture);
							GUI.DrawTexture(new Rect(pointX + step - thickness * 0.5f, Mathf.Min(pointY, nextY) - thickness * 0.5f, thickness, Mathf.Abs(nextY - pointY) + thickness), Texture2D.whiteTexture);
						}
						else
						{
							GUI.DrawTexture(new Rect(pointX - thickness, pointY - thickness, thickness * 2, thickness * 2), Texture2D.whiteTexture);
						}
					}
				}
				++index;
			}
			GUI.color = Color.white;

			// Range of the values shown.
			GUI.Label(area, max.ToString(), renderer.getLabelStyle(FontSize.Normal, FontStyle.Bold, TextAnchor.UpperLeft));
			GUI.Label(area, min.ToString(), renderer.getLabelStyle(FontSize.Normal, FontStyle.Bold, TextAnchor.LowerLeft));
		}

		private float toY(int value, int min, int max, Rect area)
		{
			// With min 0 and max 10, a value of 5 lands mid-height, min at the bottom and max at
			// the top.
			return area.y + area.height - area.height * (value - min) / (max - min);
		}

		// Resources are drawn in their stats color and specializations in theirs; other stats take
		// a palette color.
		private Color getColor(string statName, int index)
		{
			// Resource types are looked up before specializations, so a name found in both takes
			// the resource color.
			ResourceType resourceType = TypeList<ResourceType, ResourceTypeList>.find(statName);
			if(resourceType != null)
			{
				return resourceType.getStatsColor();
			}
			Specialization specialization = TypeList<Specialization, SpecializationList>.find(statName);
			if(specialization != null)
			{
				return specialization.getColor();
			}
			return Palette[index % Palette.Length];
		}
	}
}
