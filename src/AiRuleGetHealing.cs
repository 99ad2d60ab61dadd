/*
 * When an unloaded character whose health is suboptimal, or who has any condition, targets an
 * operational sick-bay component, starts InteractionWaitForHealing and returns true.
 */
namespace Planetbase
{
	public class AiRuleGetHealing : AiTargetRule
	{
		public override bool update(Character character)
		{
			if(!character.isLoaded() && (character.isStatusSuboptimal(CharacterIndicator.Health) || (character.getCondition() != null)))
			{
				ConstructionComponent component = character.getTargetComponent();
				if((component != null) && component.isOperational() && component.hasFlag(ComponentType.FlagHeal))
				{
					Interaction.create<InteractionWaitForHealing>(character, component);
					return true;
				}
			}
			return false;
		}
	}
}
