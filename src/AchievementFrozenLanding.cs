/*
 * Met when any character exists and the current planet index is 1.
 */
namespace Planetbase
{
	public class AchievementFrozenLanding : Achievement
	{
		public AchievementFrozenLanding()
		{
		}

		public override bool check()
		{
			return Character.getCount() > 0 && Singleton<PlanetManager>.getInstance().getCurrentPlanetIndex() == 1;
		}
	}
}
