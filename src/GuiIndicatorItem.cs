namespace Planetbase
{
	/// <summary>
	/// An indicator item for GUI windows.
	/// </summary>
	public class GuiIndicatorItem : GuiWindowItem
	{
		public GuiIndicatorItem(Indicator indicator)
		{
			mIndicator = indicator;
		}

		public Indicator getIndicator()
		{
			return mIndicator;
		}

		public void setIndicator(Indicator indicator)
		{
			mIndicator = indicator;
		}

		// Private
		private Indicator mIndicator;
	}
}
