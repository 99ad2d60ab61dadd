/*
 * Milestone whose constructor sets its population value to 300.
 */
namespace Planetbase
{
    public class MilestoneConsolidation : Milestone
    {
        public MilestoneConsolidation()
        {
            mPopulation = 300;
        }
    }
}
