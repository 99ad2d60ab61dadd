/*
 * Completes once the colony holds 350 or more colonists, on any planet.
 */
namespace Planetbase
{
	public class AchievementOverpopulation : Achievement
	{
		public AchievementOverpopulation()
		{
			// empty
		}
		
		public override bool check()
		{
			return Character.getCountOfType<Colonist>() >= 350;
		}
	}
}
