/*
 * Sets the canteen module type's settings in its constructor. It loads the icon, sets a power draw
 * and a size range of 1 to 3, and lists the component types that go inside. It also sets the dome
 * and lighting flags, a cross layout and the oxygen generator as the structure it requires.
 */
namespace Planetbase
{
	// Dome where colonists eat and drink: meals are made and served here.
	public class ModuleTypeCanteen : ModuleType
	{
		public ModuleTypeCanteen()
		{
			mIcon = loadIcon();

			mPowerGeneration = -1000;

			mMinSize = 1;
			mMaxSize = 3;

			mComponentTypes = new ComponentType[]
			{
				TypeList<ComponentType, ComponentTypeList>.find<MealMaker>(),
				TypeList<ComponentType, ComponentTypeList>.find<Table>(),
				TypeList<ComponentType, ComponentTypeList>.find<TableSmall>(),
				TypeList<ComponentType, ComponentTypeList>.find<VideoScreen>(),
				TypeList<ComponentType, ComponentTypeList>.find<DrinkingFountain>(),
			};

			mFlags = FlagDome | FlagLightAtNight | FlagWalkable | FlagSnapComponents;

			mLayoutType = LayoutType.Cross;

			mRequiredStructure.set<ModuleTypeOxygenGenerator>();

			initStrings();
		}
	}
}
