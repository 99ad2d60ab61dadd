/*
 * Defines the exterior solar panel module type. It generates 20000 power and comes in sizes 1 to
 * 3, with size 4 unlocked by TechColossalPanel. It has a condition decay time of 2400 and is
 * repaired with Spares.
 */
using UnityEngine;

namespace Planetbase
{
    public class ModuleTypeSolarPanel : ModuleType
    {
        public ModuleTypeSolarPanel()
        {
            mIcon = loadIcon();

            mPowerGeneration = 20000;
            mExterior = true;
            mMinSize = 1;
            mMaxSize = 3;
            mExtraSize = 4;
            mExtraSizeTech = TypeList<Tech, TechList>.find<TechColossalPanel>();
            mHeight = 1.5f;
            mCondicionDecayTime = GameplayConstants.SolarPanelConditionDecayTime;
            mFlags = FlagNeedsLight;
            mRepairResource = TypeList<ResourceType, ResourceTypeList>.find<Spares>();
            mExteriorNavRadius = 2.0f;
            
            initStrings();
        }
    }
}
