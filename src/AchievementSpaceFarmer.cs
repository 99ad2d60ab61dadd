/*
 * Met once every crop that needs no tech grows in an operational vegetable pad.
 */
namespace Planetbase
{
	public class AchievementSpaceFarmer : Achievement
	{
		public override bool check()
		{
			foreach(ComponentType componentType in TypeList<ComponentType, ComponentTypeList>.get())
			{
				if((componentType is VegetablePad || componentType is VegetablePadStarchy) && componentType.getRequiredTech() == null &&
					ConstructionComponent.findOperational(componentType) == null)
				{
					return false;
				}
			}
			return true;
		}
	}
}
