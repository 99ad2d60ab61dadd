/*
 * A clickable window item with text, font and an optional sound, sized to the medium icon size
 * plus one icon margin. Its callback consumes the current Unity GUI event before calling the
 * stored callback with a null parameter.
 */
using UnityEngine;
namespace Planetbase
{
	/// <summary>
	/// A button item for GUI windows.
	/// </summary>
	public class GuiButtonItem : GuiWindowItem
	{
		public GuiButtonItem(string text, GuiDefinitions.Callback callback, FontType fontType = FontType.Normal)
		{
			mText           = text;
			mCallback       = callback;
			mFontType       = fontType;
			mHeight         = GuiStyles.getIconSizeMedium();
		}

		public override float calculateTotalHeight()
		{
			return mHeight + GuiStyles.getIconMargin();
		}

		public string getText()
		{
			return mText;
		}

		public void callback()
		{
			// Marking the event used keeps later GUI code in the same pass from handling this
			// click again.
			Event.current.Use();
            mCallback(null);
		}

		public FontType getFontType()
		{
			return mFontType;
		}

		public void setSoundDefinition(SoundDefinition soundDefinition)
		{
			mSoundDefinition = soundDefinition;
		}

		public SoundDefinition getSoundDefinition()
		{
			return mSoundDefinition;
		}

		// Private
		private SoundDefinition				mSoundDefinition;
		private string						mText;
		private FontType					mFontType;
		private GuiDefinitions.Callback	mCallback;
	}
}
