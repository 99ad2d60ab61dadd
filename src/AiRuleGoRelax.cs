/*
 * Sends an unloaded character whose morale is at or below the given level to a relaxing component,
 * and returns false when none is found.
 */
namespace Planetbase
{
	public class AiRuleGoRelax : AiRule
	{
		IndicatorLevel mIndicatorLevel;

		public AiRuleGoRelax(IndicatorLevel indicatorLevel)
		{
			mIndicatorLevel = indicatorLevel;
		}

		public override bool update(Character character)
		{
			if (!character.isLoaded() && character.isIndicatorLessOrEqual(CharacterIndicator.Morale, mIndicatorLevel))
			{
				var human = character as Human;

				ConstructionComponent relaxComponent = null;

				// Non-humans skip this lookup. Humans first try a relaxing component they own with
				// no usage cooldown left, then fall back to any free one.
				if (human != null)
				{
					relaxComponent = human.findOwnedComponent(ComponentType.FlagRelaxing);
				}

				if (relaxComponent == null)
				{
					relaxComponent = ConstructionComponent.findFree(character, ComponentType.FlagRelaxing);
				}

				if (relaxComponent != null)
				{
					return goTarget(character, relaxComponent);
				}
			}

			return false;
		}
	}
}
