/*
 * Defines a wall-mounted console built from one metal and one bioplastic that needs a seated
 * Engineer operator and ties to the telescope module by that type's class name.
 */
namespace Planetbase {
  public class TelescopeConsole : ComponentType {
    public TelescopeConsole() {
      mConstructionCosts = new ResourceAmounts();
      mConstructionCosts.add(ResourceTypeList.MetalInstance, 1);
      mConstructionCosts.add(ResourceTypeList.BioplasticInstance, 1);

      mIcon = loadIcon();

      addUsageAnimation(CharacterAnimationType.WorkSeated);

      mOperatorSpecialization = SpecializationList.find<Engineer>();
      mOperatedModuleType = typeof(ModuleTypeTelescope).Name;

      mFlags = FlagWallComponent | FlagRequiresOperator;

      initStrings();
    }
  }

}
