using UnityEngine;

namespace Planetbase
{
	// A human who is not a colonist: a visitor, or an intruder. Intruders come armed and aggressive, and
	// are detected once they fight or walk into a structure that a security console surveys.
	public class Guest : Human
	{
		protected override void init(Specialization specialization, Vector3 position, Location location)
		{
			base.init(specialization, position, location);

			if (specialization == SpecializationList.IntruderInstance)
			{
				mStatusFlags |= StatusFlagArmed | StatusFlagAggressive;
			}
		}

		public override void tick(float timeStep)
		{
			base.tick(timeStep);

			if (hasStatusFlag(StatusFlagAggressive) && !hasStatusFlag(StatusFlagDetected))
			{
				if (isFighting() || (mLocation == Location.Interior && mCurrentConstruction != null && mCurrentConstruction.isSurveyed()))
				{
					mStatusFlags |= StatusFlagDetected;
				}
			}
		}
	}
}
