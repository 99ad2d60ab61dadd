/*
 * Met once an operational GM tomato pad and an operational GM onion pad both exist.
 */
namespace Planetbase
{
	public class AchievementGeneticEngineer : Achievement
	{
		public AchievementGeneticEngineer()
		{
		}

		public override bool check()
		{
			return ConstructionComponent.findOperational(TypeList<ComponentType, ComponentTypeList>.find<GmTomatoPad>()) != null && ConstructionComponent.findOperational(TypeList<ComponentType, ComponentTypeList>.find<GmOnionPad>()) != null;
		}
	}
}
