/*
 * Sends a character that has carrying priority and can work to carry a storable resource to a
 * storage module, returning false when any of the three is missing.
 */
namespace Planetbase
{
	public class AiRuleGoLoadResourcesToStore : AiRule
	{
		/////////////////////////////////////////////
		// Functions
		/////////////////////////////////////////////
		public override bool update(Character character)
		{
			if (hasCarryPriority(character) && canWork(character))
			{
				Module storageModule = Module.findStorage(character);

				if (storageModule != null)
				{
					Resource resource = Resource.findStorable(character);

					if (resource != null)
					{
						return (goTarget(character, resource, storageModule));
					}
				}
			}

			return false;
		}
	}
}
