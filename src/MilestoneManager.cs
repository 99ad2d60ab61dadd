/*
 * Checks milestones one per update in round-robin order and records the ones completed. When a
 * check passes, the completion callback set by init runs, the milestone joins the completed set
 * and the current planet's profile entry, and the profile is saved. Completed milestones are saved
 * and restored by class name.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Planetbase
{
	public class MilestoneManager : Singleton<MilestoneManager>
	{
		private GuiDefinitions.Callback mCompletionCallback;

		private int mLastChecked = 0;

		private HashSet<Milestone> mCompletedMilestones = new HashSet<Milestone>();

		public MilestoneManager()
		{
		}

		public void update(float timeStep)
		{
			var milestones = TypeList<Milestone, MilestoneList>.get();
			// Only one milestone is tested per update, so with N milestones each is rechecked
			// every N updates; completed ones are skipped.
			Milestone milestone = milestones[mLastChecked];
			if (!mCompletedMilestones.Contains(milestone))
			{
				if (milestone.check())
				{
					onMilestoneCompleted(milestone);
				}
			}

			mLastChecked = (mLastChecked + 1) % milestones.Count;
		}

		public void onMilestoneCompleted(Milestone milestone)
		{
			// init must have run before any completion, since the callback is invoked directly.
			mCompletionCallback(milestone);
			mCompletedMilestones.Add(milestone);

			// Save in profile
			Profile profile = Profile.getInstance();
			profile.addPlanetMilestone(PlanetManager.getInstance().getCurrentPlanetIndex(), milestone);
			profile.save();
		}

		public void serialize(XmlNode rootNode, string name)
		{
			var _node = Serialization.createNode(rootNode, name, null);
			foreach (var milestone in mCompletedMilestones)
			{
				Serialization.serializeString(_node, "milestone", milestone.GetType().Name);
			}
		}

		public void deserialize(XmlNode node)
		{
			foreach (XmlNode child in node.ChildNodes)
			{
				// Names that match no known milestone are skipped.
				Milestone milestone = TypeList<Milestone, MilestoneList>.find(Serialization.deserializeString(child));
				if (null != milestone)
				{
					mCompletedMilestones.Add(milestone);
				}
			}
		}

		public bool isCompleted(Milestone milestone)
		{
			return mCompletedMilestones.Contains(milestone);
		}

		public void init(GuiDefinitions.Callback completionCallback)
		{
			mCompletionCallback = completionCallback;
		}
	}
}
