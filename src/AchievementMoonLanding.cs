/*
 * Met when any character exists and the current planet index is 2.
 */
namespace Planetbase
{
	public class AchievementMoonLanding : Achievement
	{
		public AchievementMoonLanding()
		{
		}

		public override bool check()
		{
			return Character.getCount() > 0 && Singleton<PlanetManager>.getInstance().getCurrentPlanetIndex() == 2;
		}
	}
}
