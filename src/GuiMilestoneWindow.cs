/*
 * Shows a reached milestone: its name in a large font, its text in a scroll area 20% of the screen
 * height tall, and an OK button that runs the cancel callback supplied by the caller.
 */
using UnityEngine;
namespace Planetbase
{
	/// <summary>
	/// A milestone window for GUI windows.
	/// </summary>
	public class GuiMilestoneWindow : GuiWindow
	{
		public GuiMilestoneWindow(Milestone milestone, GuiDefinitions.Callback onCancelCallback)
			: base(new GuiLabelItem(StringList.get("milestone_reached"), ResourceList.StaticIcons.Milestone))
		{
			mRootItem.addChild(new GuiLabelItem(milestone.getName(), null, null, 0, FontSize.Large));
			GuiScrollTextItem scrollTextItem = new GuiScrollTextItem(milestone.getText());
			scrollTextItem.setHeight(Screen.height * 0.2f);
			mRootItem.addChild(scrollTextItem);
			mRootItem.addChild(new GuiButtonItem(StringList.get("ok"), onCancelCallback));
		}
	}
}
