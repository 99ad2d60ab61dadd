/*
 * Achievement that passes once the colony's total coins exceed 1000; exactly 1000 is not enough.
 */
namespace Planetbase
{
	public class AchievementCapitalist : Achievement
	{
		public override bool check()
		{
			return Resource.getTotalAmounts().getAmount(ResourceTypeList.CoinsInstance) > 1000;
		}
	}
}
