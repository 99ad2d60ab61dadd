/*
 * Gives a character who can work and carries nothing a buildable that needs repair, then sends
 * them to fetch its repair resource, which is looked up by the class name of the resource type.
 */
namespace Planetbase
{
	public class AiRuleGoGetResourceToRepair : AiRule
	{
		public AiRuleGoGetResourceToRepair()
		{
		}
		
		public override bool update(Character character)
		{
			if (canWork(character) && !character.isLoaded())
			{
				Buildable toRepair = findBuildableToRepair(character);
				if (toRepair != null)
				{
					var resourceType = toRepair.getRepairResource();
					if (resourceType != null && hasBuildPriority(character))
					{
						if (toRepair != null)
						{
							return goGetResource(character, TypeList<ResourceType, ResourceTypeList>.find(resourceType.GetType().Name), toRepair);
						}
					}
				}
			}
			
			return false;
		}
	}
}
