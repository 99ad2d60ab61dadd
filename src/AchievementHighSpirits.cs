/*
 * Unlocks once at least 100 colonists exist and the colony's welfare indicator ratio reaches 0.95.
 */
namespace Planetbase
{
	public class AchievementHighSpirits : Achievement
	{
		public AchievementHighSpirits()
		{
			return;
		}

		
		public override bool check()
		{
			return Character.getCountOfType<Colonist>() >= 100 && Singleton<Colony>.getInstance().getWelfareIndicator().getRatio() >= 0.95f;
		}
	}
}
