/*
 * Sends an empty-handed character whose Sleep indicator is at or below the given level to a
 * sleeper component. A human's own bed comes first, and any free one otherwise; with no bed the
 * rule returns false.
 */
namespace Planetbase
{
	// A tired character goes to its own bed, or else to a free one.
	public class AiRuleGoSleep : AiRule
	{
		IndicatorLevel mLevelThreshold;

		public AiRuleGoSleep(IndicatorLevel levelThreshold)
		{
			mLevelThreshold = levelThreshold;
		}

		public override bool update(Character character)
		{
			if (!character.isLoaded() && character.isIndicatorLessOrEqual(CharacterIndicator.Sleep, mLevelThreshold))
			{
				ConstructionComponent bed = null;

				Human human = character as Human;
				if (human != null)
				{
					// Only a Human owns components, so other characters go straight to a free
					// sleeper.
					bed = human.findOwnedComponent(ComponentType.FlagSleeper);
				}

				if (bed == null)
				{
					bed = ConstructionComponent.findFree(character, ComponentType.FlagSleeper);
				}

				if (bed != null)
				{
					return goTarget(character, bed);
				}
			}

			return false;
		}
	}
}
