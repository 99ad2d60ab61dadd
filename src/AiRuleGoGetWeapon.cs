/*
 * Characters whose specialization security has combating, not armed and with empty
 * hands, fetch the Gun resource type; goGetResource is called only after the other checks pass.
 */
namespace Planetbase
{
	/** Characters will go get an assigned weapon. */
	public class AiRuleGoGetWeapon : AiRule
	{
		public override bool update(Character character)
		{
			return Singleton<SecurityManager>.getInstance().isSpecializationCombating(character.getSpecialization()) && !character.hasStatusFlag(Character.StatusFlagArmed) &&
				!character.isLoaded() && goGetResource(character, TypeList<ResourceType, ResourceTypeList>.find<Gun>());
		}
	}
}
