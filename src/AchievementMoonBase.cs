/*
 * Completes when at least 100 colonists live on planet index 2, PlanetList's third entry.
 */
namespace Planetbase
{
	public class AchievementMoonBase : Achievement
	{
		public AchievementMoonBase()
		{
			// empty
		}
		
		public override bool check()
		{
			return
				Character.getCountOfType<Colonist>() >= 100 &&
				PlanetManager.getInstance().getCurrentPlanetIndex() == 2;
		}
	}
}
