/*
 * Milestone whose constructor sets its flags to FlagIncreasePopulation alone.
 */
namespace Planetbase
{
    public class MilestoneExpansion : Milestone
    {
        public MilestoneExpansion()
        {
            mFlags = FlagIncreasePopulation;
        }
    }
}
