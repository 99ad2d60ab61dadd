/*
 * Milestone with power value 500000 and the solar panel module type as its focus.
 */
namespace Planetbase
{
    public class MilestonePowerMonger : Milestone
    {
        public MilestonePowerMonger()
        {
            mPower = 500000;
            mFocusModuleType = TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeSolarPanel>();
        }
    }
}
