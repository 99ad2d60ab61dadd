/*
 * Pairs a specialization with a count; both are set in the constructor and only read afterwards,
 * since the class has no setters.
 */
namespace Planetbase
{
    public class SpecializationCount
    {
        public SpecializationCount(Specialization specialization, int count)
        {
            mSpecialization = specialization;
            mCount = count;
        }

        public Specialization getSpecialization()
        {
            return mSpecialization;
        }

        public int getCount()
        {
            return mCount;
        }

        private Specialization mSpecialization;
        private int mCount;
    }
}
