namespace Planetbase
{
	/*! Single bed, used to heal in the Sickbay.
		Looks the same as a Bed, but doesn't act like it.
	*/
	public class SickBayBed : ComponentType
	{
		public SickBayBed()
		{
			mConstructionCosts = new ResourceAmounts();
			mConstructionCosts.add(ResourceTypeList.find<Bioplastic>(), 1);

			// Visual properties.
			this.mIcon = this.loadIcon();
			this.addUsageAnimation(CharacterAnimationType.LieDown);

			// Animations.
			this.mTransitionInAnimations = new CharacterAnimation[] { new CharacterAnimation(CharacterAnimationType.LieDownIn) };
			this.mTransitionOutAnimations = new CharacterAnimation[] { new CharacterAnimation(CharacterAnimationType.LieDownOut) };

			// Other properties.
			this.mFlags = 33554752;
			this.initStrings();
			this.mRadius = 1.3f;
			this.mWallSeparation = 1.15f;
		}
	}
}
