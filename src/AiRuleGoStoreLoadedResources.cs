/*
 * When a fit character is carrying a resource that is not being traded, this rule sends it to a
 * storage component registered for that resource type. Otherwise it sends the character to a slot
 * in any storage module, aiming at the slot's position with Location.Unknown. When nothing is
 * found it returns false.
 */
namespace Planetbase
{	
	public class AiRuleGoStoreLoadedResources : AiRule
	{
		/////////////////////////////////////////////
		// Functions
		/////////////////////////////////////////////
		public override bool update(Character character)
		{
			if (character.isFitForCriticalWork())
			{
				Resource resource = character.getLoadedResource();

				if (resource != null && !resource.isTraded())
				{
					// If the resource is preferred somewhere, store it there.
					ConstructionComponent storageComponent = ConstructionComponent.findStorage(character, resource.getResourceType());

					if (storageComponent != null)
					{
						return (goTarget(character, storageComponent));
					}
					// Otherwise, store anywhere.
					else
					{
						Module module = Module.findStorage(character);

						if (module != null)
						{
							StorageSlot storageSlot = module.findStorageSlot(character.getPosition());

							if (storageSlot != null)
							{
								return (goTarget(character, new Target(module, storageSlot.getPosition()), null, Location.Unknown));
							}
						}
					}
				}
			}

			return false;
		}
	}
}
