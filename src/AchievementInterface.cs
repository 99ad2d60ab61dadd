/*
 * Backend for storing achievements; AchievementManager picks one at construction, then calls
 * tick() periodically and destroy() at shutdown.
 */
namespace Planetbase
{
	public abstract class AchievementInterface
	{
		public abstract bool isAvailable();
		public abstract bool isAchievementCompleted(Achievement achievement);
		public abstract void completeAchievement(Achievement achievement);
		public abstract void resetAllAchievements();
		public abstract void tick();
		public abstract void destroy();
	}
}
