namespace Planetbase
{
	// Frozen planet: far from its sun, so solar power is weak, but a thick windy atmosphere; some meteors and storms.
	public class PlanetClassF : Planet
	{
		public PlanetClassF()
		{
			mAtmosphereDensity = Quantity.High;
			mLightAmount = Quantity.Low;
			mSandstormRisk = Quantity.Low;
			mSolarFlareRisk = Quantity.None;
			mMeteorRisk = DisasterRisk.Low;
			mDifficulty = Quantity.Medium;
			mMilestonesToUnlock = 4;
			mStartingHumans = 5;
			mIntruderMinPrestige = 0.25f;
			mExtraIntruders = 1;
			mInitialMusicTrack = 1;

			mStartingMeals = 12;
			mStartingBioplastic = 16;
			mStartingMetal = 16;
			mStartingSpares = 4;
			mStartingMedicalSupplies = 4;
		}
	}
}
