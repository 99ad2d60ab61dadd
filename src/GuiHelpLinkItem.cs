/*
 * A window item with text and an icon. When invoked, it passes its stored help item id to the help
 * callback, so one callback can serve many links.
 */
using UnityEngine;
namespace Planetbase
{
	/// <summary>
	/// A help link item for GUI windows.
	/// </summary>
	public class GuiHelpLinkItem : GuiWindowItem
	{
		public GuiHelpLinkItem(string text, Texture2D icon, GuiDefinitions.Callback helpCallback, string helpItemId)
		{
			mText              = text;
			mHelpCallback      = helpCallback;
			mHelpItemId        = helpItemId;
			mIcon              = icon;
		}

		public string getText()
		{
			return mText;
		}

		public void invokeHelpCallback()
		{
            mHelpCallback(mHelpItemId);
		}

		public Texture2D getIcon()
		{
			return mIcon;
		}

		// Private
		private string						mText;
		private string						mHelpItemId;
		private Texture2D					mIcon;
		private GuiDefinitions.Callback     mHelpCallback;
	}
}
