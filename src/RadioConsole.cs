namespace Planetbase
{
	/*! Console used to operate the radio antenna. */
	public class RadioConsole : ComponentType
	{
		public RadioConsole()
		{
			mConstructionCosts = new ResourceAmounts();
			mConstructionCosts.add(ResourceTypeList.MetalInstance, 1);
			mConstructionCosts.add(ResourceTypeList.BioplasticInstance, 1);

			// Visual properties.
			this.mIcon = this.loadIcon();

			// Operator and usage animation.
			this.mOperatorSpecialization = SpecializationList.find<Worker>();
			this.addUsageAnimation(CharacterAnimationType.WorkSeated);

			// Other properties.
			this.mOperatedModuleType = typeof(ModuleTypeRadioAntenna).Name;
			this.mFlags = 264;
			this.initStrings();
		}
	}
}
