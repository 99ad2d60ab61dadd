/*
 * Keeps completed achievements in an in-memory set that lasts only as long as this object;
 * AchievementManager falls back to it when the Steam backend reports it is unavailable.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	public class AchievementInterfaceDebug : AchievementInterface
	{
		private HashSet<Achievement> mCompletedAchievements = new HashSet<Achievement>();
		
		public AchievementInterfaceDebug()
		{
			// empty
		}
		
		public override bool isAvailable()
		{
			// Always reports available, so the fallback never fails.
			return true;
		}
		
		public override bool isAchievementCompleted(Achievement achievement)
		{
			return mCompletedAchievements.Contains(achievement);
		}
		
		public override void completeAchievement(Achievement achievement)
		{
			// Completing an achievement twice has no further effect because the set ignores
			// duplicates.
			mCompletedAchievements.Add(achievement);
			Debug.Log("Completed Achievements: " + achievement);
		}
		
		public override void resetAllAchievements()
		{
			mCompletedAchievements.Clear();
		}
				
		public override void tick()
		{
			// empty
		}
				
		public override void destroy()
		{
			// empty
		}
	}
}
