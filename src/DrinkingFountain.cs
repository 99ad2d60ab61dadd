/*
 * Sets up a fountain whose only recovery slot is Hydration, over
 * DrinkingFountainWaterRecoveryTime. Its water generation is -250, negative like the factories'
 * power values. A single UseFountain animation plays during use, with no transition animations.
 */
namespace Planetbase
{
	/*!
		Drinking water fountain.
	*/
	public class DrinkingFountain : ComponentType
	{
		public DrinkingFountain()
		{
			mConstructionCosts = new ResourceAmounts();
			mConstructionCosts.add(ResourceTypeList.find<Bioplastic>(), 1);

			// Visual properties.
			this.mIcon = this.loadIcon();

			// Recover hydration over time.
			this.mStatusRecoveryTimes = new float[(int)CharacterIndicator.Count];
			this.mStatusRecoveryTimes[(int)CharacterIndicator.Hydration] = GameplayConstants.DrinkingFountainWaterRecoveryTime;
			this.mPrimaryStatusRecovery = CharacterIndicator.Hydration;

			// Water generation.
			this.mWaterGeneration = -250;

			// Usage animation.
			this.addUsageAnimation(CharacterAnimationType.UseFountain);

			// Other properties.
			this.mFlags = 67112992;
			this.mRadius = 0.5f;
			this.initStrings();
		}
	}
}
