/*
 * Sets up a Guard-operated console with the same costs, seated animation and flag value as
 * RadioConsole. It has a surveyed construction count of 20.
 */
namespace Planetbase
{
	/*! A console used for surveillance. */
	public class SecurityConsole : ComponentType
	{
		public SecurityConsole()
		{
			mConstructionCosts = new ResourceAmounts();
			mConstructionCosts.add(ResourceTypeList.MetalInstance, 1);
			mConstructionCosts.add(ResourceTypeList.BioplasticInstance, 1);

			// Visual properties.
			this.mIcon = this.loadIcon();

			// Usage animation.
			this.addUsageAnimation(CharacterAnimationType.WorkSeated);

			// Other properties.
			this.mOperatorSpecialization = SpecializationList.find<Guard>();
			this.mFlags = 264;
			this.mSurveyedConstructionCount = 20;
			this.initStrings();
		}
	}
}
