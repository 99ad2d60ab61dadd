/*
 * Shows a fixed-size window with the text of the "Text/update" resource in a scrolling area.
 */
using UnityEngine;

namespace Planetbase
{
	public class GuiUpdateWindow : GuiWindow
	{
		public GuiUpdateWindow() : base(new GuiLabelItem("Updates"))
		{
			// The loaded resource is cast straight to TextAsset, and its text is read on the next
			// line.
			TextAsset updateText = (TextAsset)Resources.Load("Text/update");

			GuiScrollTextItem updateTextItem = new GuiScrollTextItem(updateText.text);
			// The scroll area is 40% of screen height, and the width below is 75% of screen
			// height.
			updateTextItem.setHeight(Screen.height * 0.4f);
			mRootItem.addChild(updateTextItem);
		}

		

		//----------------------------------------------------------------------
		public override float getWidth()
		{
			return Screen.height * 0.75f;
		}
	}
}
