/*
 * Completes when at least 100 colonists live on planet index 1, PlanetList's second entry.
 */
namespace Planetbase
{
	public class AchievementFrozenBase : Achievement
	{
		public AchievementFrozenBase()
		{
			// empty
		}
		
		public override bool check()
		{
			return
				Character.getCountOfType<Colonist>() >= 100 &&
				PlanetManager.getInstance().getCurrentPlanetIndex() == 1;
		}
	}
}
