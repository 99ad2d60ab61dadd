namespace Planetbase
{
	// Moon: no atmosphere (nothing that needs air outside), full sunlight, and the worst solar flares and meteor showers.
	public class PlanetClassM : Planet
	{
		public PlanetClassM()
		{
			mAtmosphereDensity = Quantity.None;
			mLightAmount = Quantity.High;
			mSandstormRisk = Quantity.None;
			mSolarFlareRisk = Quantity.High;
			mMeteorRisk = DisasterRisk.High;
			mDifficulty = Quantity.High;
			mMilestonesToUnlock = 8;
			mStartingHumans = 4;
			mIntruderMinPrestige = 0.1f;
			mExtraIntruders = 2;
			mInitialMusicTrack = 2;

			mStartingMeals = 10;
			mStartingBioplastic = 12;
			mStartingMetal = 12;
			mStartingSpares = 4;
			mStartingMedicalSupplies = 2;
		}
	}
}
