/*
 * Exterior wind turbine module type generating 20000 power, with sizes 0 to 2 plus an extra size 3
 * tied to the Goliath turbine tech. It has a condition decay time, uses spares for repair,
 * requires a solar panel, and has navigation radius 2.
 */
namespace Planetbase
{
    public class ModuleTypeWindTurbine : ModuleType
    {
        public ModuleTypeWindTurbine()
        {
            mIcon = loadIcon();

            mPowerGeneration = 20000;

            mExterior = true;

            mMinSize = 0;
            mMaxSize = 2;

            mExtraSize = 3;
            mExtraSizeTech = TypeList<Tech, TechList>.find<TechGoliathTurbine>();

            mHeight = 2.0f;

            mCondicionDecayTime = GameplayConstants.WindTurbineConditionDecayTime;

            mFlags = 65600;

            mRepairResource = TypeList<ResourceType, ResourceTypeList>.find<Spares>();

            mRequiredStructure.set<ModuleTypeSolarPanel>();

            mExteriorNavRadius = 2.0f;

            initStrings();
        }
    }
}
