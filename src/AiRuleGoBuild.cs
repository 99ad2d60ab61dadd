using UnityEngine;

namespace Planetbase
{
	// A builder with nothing in its hands goes to the nearest structure or component that has all its
	// materials and is waiting to be built, preferring the ones where the builder already is.
	public class AiRuleGoBuild : AiRule
	{
		public override bool update(Character character)
		{
			if (character.hasFlag(Specialization.FlagBuilder) && canBuild(character) && hasBuildPriority(character))
			{
				Buildable component = ConstructionComponent.findAwaitingBuilder(character);
				Buildable construction = Construction.findAwaitingBuilder(character);
				Buildable buildable = character.getLocation() == Location.Interior ? component : construction;
				if (buildable == null)
				{
					buildable = character.getLocation() == Location.Interior ? construction : component;
				}

				if (buildable != null)
				{
					// Walk near the build point; the build interaction steps to the exact spot.
					Vector3 direction;
					Target target = new Target(buildable, buildable.getBuildTarget(character.getPosition(), out direction));
					target.setRadius(1.0f);
					return goTarget(character, target, null, buildable.getBuildLocation());
				}
			}

			return false;
		}
	}
}
