/*
 * Owns the chosen achievement backend and checks achievements gradually: update() counts down
 * frame time, and about every 0.923 seconds tick() pumps the backend and evaluates the next
 * achievement in AchievementList. The Steam backend is tried first, and the in-memory backend is
 * used when it is unavailable.
 */
using UnityEngine;
using Steamworks;

namespace Planetbase
{
	public class AchievementManager : Singleton<AchievementManager>
	{
		public AchievementManager()
		{
			AchievementInterface intf = new AchievementInterfaceSteam();
			if(intf.isAvailable())
			{
				mInterface = intf;
			}
			else
			{
				mInterface = new AchievementInterfaceDebug();
			}
			
			Debug.Log("Achievement interface is: " + mInterface);
		}

		public void update(float timeStep)
		{
			// Leftover time is dropped on reset, so a long frame triggers at most one tick;
			// mTimeToTick starts at 0, so the first update ticks at once.
			mTimeToTick -= timeStep;
			if(mTimeToTick <= 0.0f)
			{
				tick();
				mTimeToTick = TickTime;
			}
		}

		public void checkAll()
		{
			for(int i = 0; i < global::Planetbase.AchievementList.getCount(); ++i)
			{
				global::Planetbase.AchievementList.get()[i].check();
			}
		}
		
		private void tick()
		{
			if(mInterface != null)
			{
				Achievement achievement = global::Planetbase.AchievementList.get()[mNextAchievement];
				mInterface.tick();
				// An achievement that is already completed skips check(), and only a newly passing
				// one is reported.
				if(false == mInterface.isAchievementCompleted(achievement) && achievement.check())
				{
					mInterface.completeAchievement(achievement);
				}
			
				// Wraps around: with 24 achievements, index 23 is followed by 0, so a full pass
				// takes 24 ticks, about 22 seconds.
				mNextAchievement = (mNextAchievement + 1) % global::Planetbase.AchievementList.getCount();
			}
		}
		
		public void resetAllAchievements()
		{
			mInterface.resetAllAchievements();
		}
		
		public bool isAchievementCompleted(Achievement achievement)
		{
			return mInterface.isAchievementCompleted(achievement);
		}
		
		public string getInterfaceName()
		{
			return mInterface.GetType().Name;
		}
		
		public override void destroy()
		{
			base.destroy();

			// The backend is destroyed after the base singleton; for Steam this shuts down the
			// API.
			mInterface.destroy();
			mInterface = null;
		}

		private const float TickTime = 0.923f;

		private float mTimeToTick;
		private int mNextAchievement;
		private AchievementInterface mInterface;
	}
}
