namespace Planetbase
{
	/// <summary>
	/// A resource amounts item for GUI windows.
	/// </summary>
	public class GuiResourceAmountsItem : GuiWindowItem
	{
		public GuiResourceAmountsItem(ResourceAmounts resourceAmounts)
		{
			mResourceAmounts = resourceAmounts;
			mHeight          = GuiStyles.getIconSize();
		}

		public ResourceAmounts getResourceAmounts()
		{
			return mResourceAmounts;
		}

		// Private
		private ResourceAmounts mResourceAmounts;
	}
}
