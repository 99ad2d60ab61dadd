/*
 * Met when any character exists and the current planet index is 0.
 */
namespace Planetbase
{
	public class AchievementDesertLanding : Achievement
	{
		public AchievementDesertLanding()
		{
		}

		public override bool check()
		{
			return Character.getCount() > 0 && Singleton<PlanetManager>.getInstance().getCurrentPlanetIndex() == 0;
		}
	}
}
