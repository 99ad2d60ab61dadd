/*
 * Achievement types each decide through check whether they are earned, reading tutorial completion
 * from the profile or built connections.
 */
namespace Planetbase
{
	public abstract class Achievement
	{
		public abstract bool check();
	}

	public class AchievementPlanetaryApprentice : Achievement
	{
		public override bool check()
		{
			return Singleton<Profile>.getInstance().isTutorialCompleted();
		}
	}

	public class AchievementLinkToTheFuture : Achievement
	{
		public override bool check()
		{
			return Connection.anyBuilt();
		}
	}
}
