/*
 * Holds a bounded integer setting that a window changes through minus and plus presses or typed
 * text. Every change is written straight into the shared RefInt, so whoever owns that RefInt sees
 * it at once. Each change made by onMinus, onPlus or setText calls the optional change callback
 * with the selector itself, but setCurrent does not. Flags turn on a percent suffix, an infinity
 * value stored as int.MaxValue one press past the maximum, and a step size that grows with the
 * value.
 */
using UnityEngine;
namespace Planetbase
{

	/// <summary>
	/// An amount selector item for GUI windows. Lets the user select a value from within the range.
	/// </summary>
	public class GuiAmountSelector : GuiWindowItem
	{
		public GuiAmountSelector(int min, int max, int step, RefInt value, GuiDefinitions.Callback changeCallback = null, int flags = 0)
		{
			mMin               = min;
			mMax               = max;
			mStep              = step;
			mCurrent           = value;
			mChangeCallback    = changeCallback;
			mFlags             = flags;
		}

		public void onMinus()
		{
			// int.MaxValue stands for infinity, so minus leaves infinity for the maximum itself,
			// e.g. back to 100 when mMax is 100.
			if(mCurrent.get() == int.MaxValue)
			{
				mCurrent.set(mMax);
				if(mChangeCallback != null)
				{
                    mChangeCallback(this);
				}
			}
			else if(mCurrent.get() > mMin)
			{
				if(hasFlag(GuiAmountSelector.FlagProgressiveStep))
				{
					// Progressive steps are 1 up to 5, 5 up to 50 and 10 above. The bounds here
					// use <= while onPlus uses <, so 50 steps down to 45 and back up to 50, and 60
					// steps down to 50.
					if(mCurrent.get() <= 5)
					{
						mCurrent.set(mCurrent.get() - 1);
					}
					else if(mCurrent.get() <= 50)
					{
						mCurrent.set(mCurrent.get() - 5);
					}
					else
					{
						mCurrent.set(mCurrent.get() - 10);
					}
				}
				else
				{
					mCurrent.set(mCurrent.get() - mStep);
				}
				if(mChangeCallback != null)
				{
                    mChangeCallback(this);
				}
			}
		}

		public void onPlus()
		{
			// At the maximum, the next press goes to infinity only when FlagHasInfinity is set;
			// otherwise plus does nothing.
			if(mCurrent.get() < mMax)
			{
				if(hasFlag(GuiAmountSelector.FlagProgressiveStep))
				{
					if(mCurrent.get() < 5)
					{
						mCurrent.set(mCurrent.get() + 1);
					}
					else if(mCurrent.get() < 50)
					{
						mCurrent.set(mCurrent.get() + 5);
					}
					else
					{
						mCurrent.set(mCurrent.get() + 10);
					}
				}
				else
				{
					mCurrent.set(mCurrent.get() + mStep);
				}
				if(mChangeCallback != null)
				{
                    mChangeCallback(this);
				}
			}
			else if(hasFlag(GuiAmountSelector.FlagHasInfinity))
			{
				mCurrent.set(int.MaxValue);
				if(mChangeCallback != null)
				{
                    mChangeCallback(this);
				}
			}
		}

		public void setText(string text)
		{
			int result = 0;
			// Blanking '%' lets text shown with the percent suffix, such as "45%", parse back as
			// 45. A number out of range or equal to the current value changes nothing, while
			// unparseable text such as an empty string resets the value to mMin.
			text = text.Replace('%', ' ');
			if(int.TryParse(text, out result))
			{
				if(result >= mMin && result <= mMax && result != mCurrent.get())
				{
					mCurrent.set(result);
					if(mChangeCallback != null)
					{
                        mChangeCallback(this);
					}
				}
			}
			else if(mCurrent.get() != mMin)
			{
			    mCurrent.set(mMin);
			    if(mChangeCallback != null)
			    {
			        mChangeCallback(this);
			    }
			}
		}

		public string getText()
		{
			if(mCurrent.get() == int.MaxValue)
			{
				return StringList.get("infinity");
			}

			string result = mCurrent.get().ToString();
			if(hasFlag(GuiAmountSelector.FlagShowPercentages))
			{
				result += "%";
			}

			return result;
		}

		public int getCurrent()
		{
			return mCurrent.get();
		}

		/// <summary>
		/// Sets the value with no range check and no callback, which lets
		/// GuiLandingPermissions.onChange rebalance selectors without calling itself again.
		/// </summary>
		public void setCurrent(int current)
		{
			mCurrent.set(current);
		}

		public void setTooltip(string tooltip)
		{
			mTooltip = tooltip;
		}

		public string getTooltip()
		{
			return mTooltip;
		}

		/// <summary>
		/// Flags are bits, so several combine with |, e.g. 2 | 4 gives infinity and progressive
		/// steps together.
		/// </summary>
		public bool hasFlag(int flag)
		{
			return (mFlags & flag) != 0;
		}

		public const int FlagShowPercentages   = 1;
		public const int FlagHasInfinity       = 2;
		public const int FlagProgressiveStep   = 4;

		// Private
		private GuiDefinitions.Callback         mChangeCallback;
		private int                         mMin;
		private int                         mMax;
		/// <summary>
		/// The constructor always overwrites this default.
		/// </summary>
		private int                         mStep          = 5;
		private RefInt                      mCurrent;
		private string                      mTooltip;
		private int                         mFlags;
	}
}
