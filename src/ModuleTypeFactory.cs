using UnityEngine;
namespace Planetbase
{
	/// <summary>
	/// Type of a module with workshops for spares, semiconductors and arms, linked to the manufacturing limits panel.
	/// </summary>
	public class ModuleTypeFactory : ModuleType
	{
		public ModuleTypeFactory()
		{
			mIcon                = loadIcon();
			mPowerGeneration     = -2000;
			mMinSize             = 1;
			mMaxSize             = 2;
			mLayoutType          = ModuleType.LayoutType.Cross;
			mComponentTypes      = new ComponentType[]
			{
				TypeList<ComponentType, ComponentTypeList>.find<SparesWorkshop>(),
				TypeList<ComponentType, ComponentTypeList>.find<SemiconductorFoundry>(),
				TypeList<ComponentType, ComponentTypeList>.find<ArmsWorkshop>()
			};
			mFlags               = 1058864;
			mRequiredStructure.set<ModuleTypeProcessingPlant>();

			initStrings();
			mRelatedPanel        = ModuleType.Panel.ManufacturingLimits;
		}
	}
}
