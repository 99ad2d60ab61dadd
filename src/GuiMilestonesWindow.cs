/*
 * Lists every milestone in a two-column grid. Each label shows a completed or pending gauge icon,
 * with the milestone description as its tooltip and no background.
 */
using UnityEngine;
namespace Planetbase
{
	/// <summary>
	/// A milestones window for GUI windows.
	/// </summary>
	public class GuiMilestonesWindow : GuiWindow
	{
		public GuiMilestonesWindow() : base(new GuiLabelItem(StringList.get("milestones")))
		{
			GuiRowItem row = new GuiRowItem(2);
			mRootItem.addChild(row);
			foreach(Milestone milestone in TypeList<Milestone, MilestoneList>.get())
			{
				bool    completed = Singleton<MilestoneManager>.getInstance().isCompleted(milestone);
				Texture2D icon      = completed ? ResourceList.getInstance().TextureMilestoneGaugeCompleted : ResourceList.getInstance().TextureMilestoneGauge;
				row.addChild(new GuiLabelItem(milestone.getName(), icon, milestone.getDescription(), GuiLabelItem.FlagNobackground));
				// A new row is added as soon as one fills, so an even count leaves an empty last
				// row, e.g. 4 milestones give 3 rows.
				if(row.getChildren().Count >= 2)
				{
					row = new GuiRowItem(2);
					mRootItem.addChild(row);
				}
			}
		}

		public override float getWidth()
		{
			// Wider than the other windows so two labelled columns fit.
			return Screen.height * 0.75f;
		}
	}
}
