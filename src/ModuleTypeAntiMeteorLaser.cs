/*
 * Defines an exterior module fixed at size 1 with power generation -3000, built from metal,
 * bioplastic and semiconductors, that names the telescope module as its required structure.
 */
using UnityEngine;

namespace Planetbase {
  public class ModuleTypeAntiMeteorLaser : ModuleType {
    public ModuleTypeAntiMeteorLaser() {
      mPowerGeneration = -3000;
      mIcon = loadIcon();
      mExterior = true;
      mMinSize = 1;
      mMaxSize = 1;
      mHeight = 2f;
      mCost = new ResourceAmounts();
      mCost.add(ResourceTypeList.find<Metal>(), 5);
      mCost.add(ResourceTypeList.find<Bioplastic>(), 2);
      mCost.add(ResourceTypeList.find<Semiconductors>(), 2);

      mRequiredStructure.set<ModuleTypeTelescope>();

      mFlags = FlagAntiMeteorLaser;

      initStrings();
    }
  }

}
