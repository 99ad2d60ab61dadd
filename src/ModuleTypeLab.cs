/*
 * Lab module type with power generation -1000, sizes 0 to 1, normal layout, workbench and tissue
 * synthesizer components, and the oxygen generator as required structure.
 */
namespace Planetbase
{
    public class ModuleTypeLab : ModuleType
    {
        public ModuleTypeLab()
        {
            mIcon = loadIcon();

            mPowerGeneration = -1000;

            mMinSize = 0;
            mMaxSize = 1;

            mLayoutType = LayoutType.Normal;

            mComponentTypes = new ComponentType[]
            {
                TypeList<ComponentType, ComponentTypeList>.find<Workbench>(),
                TypeList<ComponentType, ComponentTypeList>.find<TissueSynthesizer>(),
            };

            mFlags = 1050672;

            mRequiredStructure.set<ModuleTypeOxygenGenerator>();

            initStrings();

            // Set after initStrings, linking the lab to the manufacturing limits panel.
            mRelatedPanel = Panel.ManufacturingLimits;
        }
    }
}
