/*
 * Milestone whose constructor sets its prestige value to 100.
 */
namespace Planetbase
{
    public class MilestoneStanding : Milestone
    {
        public MilestoneStanding()
        {
            mPrestige = 100;
        }
    }
}
