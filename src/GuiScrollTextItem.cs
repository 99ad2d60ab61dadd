using UnityEngine;
namespace Planetbase
{
	/// <summary>
	/// A scrolling text item for GUI windows.
	/// </summary>
	public class GuiScrollTextItem : GuiWindowItem
	{
		public GuiScrollTextItem(string text)
		{
			mText           = text;
			if(mText != null)
			{
				// Replace \n markers with actual line breaks.
				mText       = mText.Replace("\\n", "\n");
			}

			// Eight times the default height.
			mHeight         *= 8.0f;
		}

		public string getText()
		{
			return mText;
		}

		public Vector2 getScrollPosition()
		{
			return mScrollPosition;
		}

		public void setScrollPosition(Vector2 scrollPostion)
		{
			mScrollPosition = scrollPostion;
		}

		public override float calculateTotalHeight()
		{
			return mHeight + GuiStyles.getIconMargin();
		}

		public void setBoxed(bool boxed)
		{
			mBoxed          = boxed;
		}

		public bool isBoxed()
		{
			return mBoxed;
		}

		// Private
		private string          mText;
		private Vector2         mScrollPosition = Vector2.zero;
		private bool            mBoxed;
	}
}
