/*
 * Milestone whose tech requirement is the count of techs in the tech list.
 */
namespace Planetbase
{
	public class MilestoneTechnocracy : Milestone
	{
		public MilestoneTechnocracy()
		{
			// Every tech acquired.
			mTechs = TypeList<Tech, TechList>.getCount();
		}
	}
}
