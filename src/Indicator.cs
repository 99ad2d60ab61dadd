/*
 * Holds one gauge value against a maximum and turns it into what the interface shows: a level
 * band, a colour, an icon, a short text and a cached tooltip. Callers move the value with
 * setValue, increase or decrease. getLevel divides the value by the maximum and compares the ratio
 * against four ascending thresholds, and the colour, severity, level text and isLow family all
 * build on that level. Grid, oxygen-balance and cargo types may exceed their maximum and always
 * count as valid, which is shown as overload. Other types treat a value outside 0..max, such as
 * InvalidValue, as invalid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	public class Indicator
	{
		/// <summary>
		/// Lies below zero, so for non-grid types isValidValue rejects it and getLevel reports
		/// Invalid.
		/// </summary>
		public const float InvalidValue = -1f;

		private string mName;

		private float mValue;

		private float mMax;

		private IndicatorType mType;

		private List<Texture2D> mIcons = new List<Texture2D>();

		/// <summary>
		/// Four ratio thresholds; getLevel returns the first band whose threshold the ratio falls
		/// below.
		/// </summary>
		private float[] mLevels;

		private IndicatorOrientation mOrientation;

		private string mTooltip;

		private SignType mSignType = SignType.Unknown;

		/// <summary>
		/// The value the cached mTooltip was built from; getTooltip compares against it to decide
		/// whether to rebuild.
		/// </summary>
		private float mTooltipValue = -1f;


		public Indicator(string name, Texture2D icon, IndicatorType type = IndicatorType.Normal, float value = 0f, float max = 1f, SignType sign = SignType.Unknown)
		{
			this.mName = name;
			this.mValue = value;
			this.mMax = max;
			this.mType = type;
			if (icon != null)
			{
				this.mIcons.Add(icon);
			}
			// With these defaults a ratio of 0.6 fails the 0.25 and 0.5 tests, passes the 0.75
			// test and gives Low.
			this.mLevels = new float[4];
			this.mLevels[0] = 0.25f;
			this.mLevels[1] = 0.5f;
			this.mLevels[2] = 0.75f;
			this.mLevels[3] = 0.9f;
			this.mSignType = sign;
		}


		/// <summary>
		/// Thresholds are tested in order, so they are expected to ascend; nothing here checks
		/// that.
		/// </summary>
		public void setLevels(float level0, float level1, float level2, float level3)
		{
			this.mLevels[0] = level0;
			this.mLevels[1] = level1;
			this.mLevels[2] = level2;
			this.mLevels[3] = level3;
		}


		public void setOrientation(IndicatorOrientation orientation)
		{
			this.mOrientation = orientation;
		}


		public void setName(string value)
		{
			this.mName = value;
		}


		/// <summary>
		/// Not clamped; for non-grid types a value outside 0..max makes the indicator invalid.
		/// </summary>
		public void setValue(float value)
		{
			this.mValue = value;
		}


		public void setIcon(Texture2D icon)
		{
			this.mIcons.Clear();
			this.mIcons.Add(icon);
		}


		public void setMax(float max)
		{
			this.mMax = max;
		}


		/// <summary>
		/// Returns the live array, so a caller's writes change the level bands.
		/// </summary>
		public float[] getLevels()
		{
			return this.mLevels;
		}


		public string getName()
		{
			return this.mName;
		}


		public float getValue()
		{
			return this.mValue;
		}


		public float getMax()
		{
			return this.mMax;
		}


		public IndicatorType getType()
		{
			return this.mType;
		}


		/// <summary>
		/// Clamps at zero and returns true only when clamping happened, e.g. 0.1 minus 0.3 gives 0
		/// and true. An invalid value is left unchanged and a warning is logged.
		/// </summary>
		public bool decrease(float amount)
		{
			if (this.isValidValue())
			{
				this.mValue -= amount;
				if (this.mValue < 0f)
				{
					this.mValue = 0f;
					return true;
				}
			}
			else
			{
				Debug.LogWarning("Trying to decrease invalid indicator: " + this.mName);
			}
			return false;
		}


		/// <summary>
		/// Clamps at the maximum and returns true only then. An invalid value is reset to 0 without
		/// adding the amount.
		/// </summary>
		public bool increase(float amount)
		{
			if (this.isValidValue())
			{
				this.mValue += amount;
				if (this.mValue > this.mMax)
				{
					this.mValue = this.mMax;
					return true;
				}
			}
			else
			{
				this.mValue = 0f;
			}
			return false;
		}


		public Color getColor()
		{
			if (this.mType == IndicatorType.Time || this.mType == IndicatorType.Progress || this.mType == IndicatorType.Storage)
			{
				return GuiStyles.UiColorMain;
			}
			if (this.mType == IndicatorType.PowerGrid || this.mType == IndicatorType.WaterGrid || this.mType == IndicatorType.OxygenBalance || this.mType == IndicatorType.Cargo)
			{
				// Grid-like types show the alarm colour only when the value is above the maximum.
				if (!(this.mValue > this.mMax))
				{
					return GuiStyles.UiColorMain;
				}
				return GuiStyles.UiColorExtremelyLow;
			}
			IndicatorLevel level = this.getLevel();
			if (level == IndicatorLevel.ExtremelyLow)
			{
				return GuiStyles.UiColorExtremelyLow;
			}
			if (level == IndicatorLevel.VeryLow)
			{
				return GuiStyles.UiColorVeryLow;
			}
			if (level == IndicatorLevel.Low)
			{
				return GuiStyles.UiColorLow;
			}
			return GuiStyles.UiColorMain;
		}


		/// <summary>
		/// Example with default thresholds: value 30 and max 100 give a ratio of 0.3, which is
		/// VeryLow. With max 0 and value 0 the ratio is NaN, every comparison fails, and the result
		/// is Optimal.
		/// </summary>
		public IndicatorLevel getLevel()
		{
			if (!this.isValidValue())
			{
				return IndicatorLevel.Invalid;
			}
			float ratio = this.mValue / this.mMax;
			if (ratio < this.mLevels[0])
			{
				return IndicatorLevel.ExtremelyLow;
			}
			if (ratio < this.mLevels[1])
			{
				return IndicatorLevel.VeryLow;
			}
			if (ratio < this.mLevels[2])
			{
				return IndicatorLevel.Low;
			}
			if (ratio < this.mLevels[3])
			{
				return IndicatorLevel.Suboptimal;
			}
			return IndicatorLevel.Optimal;
		}


		/// <summary>
		/// Invalid, Low, Suboptimal and Optimal all map to the Low severity.
		/// </summary>
		public Sign.Severity getSignSeverity()
		{
			IndicatorLevel level = this.getLevel();
			if (level == IndicatorLevel.ExtremelyLow)
			{
				return Sign.Severity.Critical;
			}
			if (level != IndicatorLevel.VeryLow)
			{
				return Sign.Severity.Low;
			}
			return Sign.Severity.High;
		}


		/// <summary>
		/// Condition indicators use quality words instead of amount words. Invalid matches no case
		/// and yields an empty string.
		/// </summary>
		public string getLevelString()
		{
			IndicatorLevel level = this.getLevel();
			if (this.mType == IndicatorType.Condition)
			{
				switch (level)
				{
				case IndicatorLevel.ExtremelyLow:
					return StringList.get("very_poor");
				case IndicatorLevel.VeryLow:
					return StringList.get("poor");
				case IndicatorLevel.Suboptimal:
					return StringList.get("good");
				case IndicatorLevel.Low:
					return StringList.get("decent");
				case IndicatorLevel.Optimal:
					return StringList.get("excellent");
				}
			}
			else
			{
				switch (level)
				{
				case IndicatorLevel.ExtremelyLow:
					return StringList.get("extremely_low");
				case IndicatorLevel.VeryLow:
					return StringList.get("very_low");
				case IndicatorLevel.Suboptimal:
					return StringList.get("suboptimal");
				case IndicatorLevel.Low:
					return StringList.get("low");
				case IndicatorLevel.Optimal:
					return StringList.get("optimal");
				}
			}
			return string.Empty;
		}


		/// <summary>
		/// Relies on the declaration order of IndicatorLevel.
		/// </summary>
		public bool isLessOrEquals(IndicatorLevel refLevel)
		{
			return this.getLevel() <= refLevel;
		}


		public bool isExtremelyLow()
		{
			return this.getLevel() == IndicatorLevel.ExtremelyLow;
		}


		public bool isLow()
		{
			IndicatorLevel level = this.getLevel();
			return level == IndicatorLevel.ExtremelyLow || level == IndicatorLevel.VeryLow || level == IndicatorLevel.Low;
		}


		public bool isVeryLow()
		{
			IndicatorLevel level = this.getLevel();
			return level == IndicatorLevel.ExtremelyLow || level == IndicatorLevel.VeryLow;
		}


		/// <summary>
		/// Does not check validity, so an overloaded grid value also counts as maxed out.
		/// </summary>
		public bool isMaxedOut()
		{
			return this.mValue >= this.mMax;
		}


		public bool isMin()
		{
			return this.mValue <= 0f;
		}


		/// <summary>
		/// For Time the value is the fraction of a day. Combined with getTimeHour, the Day icon
		/// covers 06:00 up to 18:00.
		/// </summary>
		public Texture2D getIcon()
		{
			if (this.mType == IndicatorType.Time)
			{
				if (this.mValue < 0.5f)
				{
					return ResourceList.StaticIcons.Day;
				}
				return ResourceList.StaticIcons.Night;
			}
			else if (this.mIcons.Count > 0)
			{
				return this.mIcons[0];
			}
			return null;
		}


		/// <summary>
		/// Grid, oxygen-balance and cargo values are accepted unchecked; every other type requires
		/// 0 &lt;= value &lt;= max.
		/// </summary>
		public bool isValidValue()
		{
			if (this.mType == IndicatorType.PowerGrid || this.mType == IndicatorType.WaterGrid || this.mType == IndicatorType.OxygenBalance || this.mType == IndicatorType.Cargo)
			{
				return true;
			}
			return this.mValue >= 0f && this.mValue <= this.mMax;
		}


		/// <summary>
		/// Normal, cargo and oxygen-balance show truncated "value / max" only when max is not 1.
		/// Oxygen 0.5 shows 11%. Progress 30 of 120 shows 25%. An InterceptionChance of 0.4 shows
		/// 40%.
		/// </summary>
		public string getText()
		{
			string text = string.Empty;
			if (this.mType == IndicatorType.Normal || this.mType == IndicatorType.Cargo || this.mType == IndicatorType.OxygenBalance)
			{
				if (this.mMax != 1f)
				{
					text = text + (int)this.mValue + " / " + (int)this.mMax;
				}
			}
			else if (this.mType == IndicatorType.Oxygen)
			{
				text += Mathf.RoundToInt(this.mValue * 22f);
				text += "%";
			}
			else if (this.mType == IndicatorType.PowerGrid || this.mType == IndicatorType.WaterGrid || this.mType == IndicatorType.Storage)
			{
				text = text + Util.gridResourceToString(Mathf.RoundToInt(this.mValue)) + " / " + Util.gridResourceToString(Mathf.RoundToInt(this.mMax));
			}
			else if (this.mType == IndicatorType.Condition)
			{
				text += this.getLevelString();
			}
			else if (this.mType == IndicatorType.Progress)
			{
				text += Mathf.RoundToInt(100f * this.mValue / this.mMax);
				text += "%";
			}
			else if (this.mType == IndicatorType.InterceptionChance)
			{
				text += Mathf.RoundToInt(this.mValue * 100f);
				text += "%";
			}
			return text;
		}


		/// <summary>
		/// Grid and oxygen-balance tooltips append an overloaded note when the value exceeds the
		/// maximum. The Time day number is game time divided by the day length, truncated.
		/// </summary>
		private string generateTooltip()
		{
			if (this.mType == IndicatorType.Wind)
			{
				return this.mName + " " + this.getWindMs(this.mValue) + " m/s";
			}
			if (this.mType == IndicatorType.PowerGrid)
			{
				string text = StringList.get("power_grid_tooltip",
					Util.powerToString(Mathf.RoundToInt(this.mValue)),
					Util.powerToString(Mathf.RoundToInt(this.mMax))
				);
				if (this.mValue > this.mMax)
				{
					text = text + " (" + StringList.get("overloaded") + ")";
				}
				return text;
			}
			if (this.mType == IndicatorType.WaterGrid)
			{
				string text = StringList.get("water_grid_tooltip",
					Util.gridResourceToString(Mathf.RoundToInt(this.mValue)),
					Util.gridResourceToString(Mathf.RoundToInt(this.mMax))
				);
				if (this.mValue > this.mMax)
				{
					text = text + " (" + StringList.get("overloaded") + ")";
				}
				return text;
			}
			if (this.mType == IndicatorType.OxygenBalance)
			{
				string text = StringList.get("oxygen_balance_tooltip",
					Mathf.RoundToInt(this.mValue).ToString(),
					Mathf.RoundToInt(this.mMax).ToString()
				);
				if (this.mValue > this.mMax)
				{
					text = text + " (" + StringList.get("overloaded") + ")";
				}
				return text;
			}
			if (this.mType == IndicatorType.Time)
			{
				int day = (int)(Singleton<Colony>.getInstance().getGameTime() / Singleton<EnvironmentManager>.getInstance().getTime1Day());
				return StringList.get("time_tooltip",
					day,
					this.getTimeHour(this.mValue)
				);
			}
			string valueText = this.getText();
			if (valueText.Length > 0)
			{
				return this.mName + ": " + this.getText();
			}
			return this.mName;
		}


		/// <summary>
		/// Shifts by six hours so value 0 reads 06:00; value 0.8 gives 25.2 % 24 = 1.2, so hour 1.
		/// </summary>
		private int getTimeHour(float value)
		{
			return (int)((value * 24f + 6f) % 24f);
		}


		/// <summary>
		/// Truncates, e.g. 0.25 gives 15.
		/// </summary>
		private int getWindMs(float value)
		{
			return (int)(value * 60f);
		}


		/// <summary>
		/// Wind and time tooltips are rebuilt only when the displayed whole number changes. Other
		/// types are rebuilt when the exact value changes. PowerGrid never matches any cache test,
		/// so it is rebuilt on every call.
		/// </summary>
		public string getTooltip()
		{
			if (this.mType == IndicatorType.Wind && this.getWindMs(this.mTooltipValue) == this.getWindMs(this.mValue) && this.mTooltip != null)
			{
				return this.mTooltip;
			}
			if (this.mType == IndicatorType.Time && this.getTimeHour(this.mTooltipValue) == this.getTimeHour(this.mValue) && this.mTooltip != null)
			{
				return this.mTooltip;
			}
			if (this.mType != IndicatorType.PowerGrid && this.mTooltipValue == this.mValue && this.mTooltip != null)
			{
				return this.mTooltip;
			}
			this.mTooltip = this.generateTooltip();
			this.mTooltipValue = this.mValue;
			return this.mTooltip;
		}


		/// <summary>
		/// Returns 0 for a zero maximum or an invalid value; otherwise the ratio is clamped to
		/// 0..1.
		/// </summary>
		public float getRatio()
		{
			if (this.mMax == 0f || !this.isValidValue())
			{
				return 0f;
			}
			return Mathf.Clamp01(this.mValue / this.mMax);
		}


		/// <summary>
		/// The Time bar fills twice per day, e.g. 0.75 gives 0.25 * 2 = 0.5.
		/// </summary>
		public float getUiRatio()
		{
			if (this.mType == IndicatorType.Time)
			{
				return this.mValue % 0.5f * 2f;
			}
			return this.getRatio();
		}


		public SignType getSignType()
		{
			return this.mSignType;
		}


		public IndicatorOrientation getOrientation()
		{
			return this.mOrientation;
		}


		public void clearIcons()
		{
			this.mIcons.Clear();
		}


		public void addIcon(Texture2D icon)
		{
			this.mIcons.Add(icon);
		}


		public int getIconCount()
		{
			return this.mIcons.Count;
		}


		/// <summary>
		/// Time ignores the index. For other types the index must be below getIconCount.
		/// </summary>
		public Texture2D getIcon(int i)
		{
			if (this.mType == IndicatorType.Time)
			{
				return this.getIcon();
			}
			return this.mIcons[i];
		}
	}
}
