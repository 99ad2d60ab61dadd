namespace Planetbase
{
	// Desert planet: the easy start, plenty of sun and wind, but frequent sandstorms.
	public class PlanetClassD : Planet
	{
		public PlanetClassD()
		{
			mAtmosphereDensity = Quantity.Medium;
			mLightAmount = Quantity.High;
			mSandstormRisk = Quantity.High;
			mSolarFlareRisk = Quantity.None;
			mMeteorRisk = DisasterRisk.None;
			mDifficulty = Quantity.Low;
			mMilestonesToUnlock = 0;
			mStartingHumans = 6;
			mIntruderMinPrestige = 0.4f;
			mExtraIntruders = 0;
			mInitialMusicTrack = 0;

			mStartingMeals = 16;
			mStartingBioplastic = 20;
			mStartingMetal = 20;
			mStartingSpares = 6;
			mStartingMedicalSupplies = 6;
		}
	}
}
