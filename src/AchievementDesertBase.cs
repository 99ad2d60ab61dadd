/*
 * Completes when at least 100 colonists live on planet index 0, PlanetList's first entry.
 */
namespace Planetbase
{
	public class AchievementDesertBase : Achievement
	{
		public AchievementDesertBase()
		{
			// empty
		}
		
		public override bool check()
		{
			return
				Character.getCountOfType<Colonist>() >= 100 &&
				PlanetManager.getInstance().getCurrentPlanetIndex() == 0;
		}
	}
}
