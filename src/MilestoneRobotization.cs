/*
 * Milestone whose constructor sets its bot count value to 10.
 */
namespace Planetbase
{
    public class MilestoneRobotization : Milestone
    {
        public MilestoneRobotization()
        {
            mBots = 10;
        }
    }
}
