/*
 * Requires an operational Monolith module and uses the Monolith type as its focus module type.
 */
namespace Planetbase
{
	public class MilestoneMegalomania : Milestone
	{
		public MilestoneMegalomania()
		{
			mRequiredModules = new[]{ global::Planetbase.ModuleTypeList.find<ModuleTypeMonolith>() };
			mFocusModuleType = global::Planetbase.ModuleTypeList.find<ModuleTypeMonolith>();;
		}
	}
}
