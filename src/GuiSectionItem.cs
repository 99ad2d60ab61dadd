namespace Planetbase
{
	/// <summary>
	/// A section header item for GUI windows.
	/// </summary>
	public class GuiSectionItem : GuiWindowItem
	{
		public GuiSectionItem(string text)
		{
			mText = text;
			mHeight = GuiStyles.getIconSizeMedium();
		}

		public override float calculateTotalHeight()
		{
			return base.calculateTotalHeight() + GuiStyles.getIconMargin();
		}
		public string getText()
		{
			return mText;
		}

		// Private
		private string mText;
	}
}
