/*
 * Sends an unloaded character whose hydration is at or below the given level to a free hydrating
 * component, and returns false when either check fails or none is free.
 */
namespace Planetbase
{
	public class AiRuleGoDrink : AiRule
	{
		IndicatorLevel mLevelThreshold;
		
		public AiRuleGoDrink(IndicatorLevel levelThreshold)
		{
			mLevelThreshold = levelThreshold;
		}

		public override bool update(Character character)
		{
			if (!character.isLoaded() && character.isIndicatorLessOrEqual(CharacterIndicator.Hydration, mLevelThreshold))
			{
				var hydratingComponent = ConstructionComponent.findFree(character, ComponentType.FlagHydrating);
				if (hydratingComponent != null)
				{
					return goTarget(character, hydratingComponent);
				}
			}

			return false;
		}
	}
}
