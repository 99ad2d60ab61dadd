/*
 * Milestone whose constructor sets its population value to 100.
 */
namespace Planetbase
{
    public class MilestoneCentury : Milestone
    {
        public MilestoneCentury()
        {
            mPopulation = 100;
        }
    }
}
