/*
 * Sends a character to fetch the resource type registered for T once a chosen indicator is at or
 * below a threshold level. The rule is skipped while the character carries something or while its
 * oxygen is low. Outdoors it also requires that some operational module exists before fetching.
 */
using UnityEngine;

namespace Planetbase
{
	/** Character will decide to consume a resource to improve its indicators based on how low they are. */
	public class AiRuleGoGetResourceToConsume<T> : AiRule
	{
		IndicatorLevel	mLevelThreshold; /** Character will resort to consuming resources when its indicator falls below this level. */
		CharacterIndicator	mIndicator; /** Indicator that will affect whether consumption will happen. */

		/** Constructor. */
		public AiRuleGoGetResourceToConsume(CharacterIndicator indicator, IndicatorLevel levelThreshold)
		{
			mIndicator = indicator;
			mLevelThreshold = levelThreshold;
		}

		/** @copydoc AiRule.update */
		public override bool update(Character character)
		{
			if(!character.isLoaded() && !character.isIndicatorLow(CharacterIndicator.Oxygen) && character.isIndicatorLessOrEqual(mIndicator, mLevelThreshold))
			{
				// When outside, make sure that there's an operational module to go to.
				if(character.getLocation() == Location.Exterior)
				{
					// The result is only checked for null; the module is not used as the
					// destination.
					Module operationalModule = Module.findOperational(character, ModuleType.FlagAirlock, int.MaxValue);
					if(operationalModule == null)
					{
						return false;
					}
				}
				
				return goGetResource(character, TypeList<ResourceType, ResourceTypeList>.find<T>());
			}

			return false;
		}
	}
}
