using UnityEngine;

namespace Planetbase
{
	// Now and then, an idle character inside walks to a spot in the structure it is in, or in one linked to it.
	public class AiRuleWanderInterior : AiRule
	{
		public override bool update(Character character)
		{
			if (character.getLocation() == Location.Interior && character.isWanderTime())
			{
				Construction construction = character.getCurrentConstruction();
				if (construction == null)
				{
					construction = Module.findClosest(character.getPosition());
				}

				if (construction != null && construction.getLinkCount() > 0 && Random.Range(0, 2) == 0)
				{
					construction = construction.getLink(Random.Range(0, construction.getLinkCount()));
				}

				if (construction != null && construction.getLocation() == Location.Interior && construction.isBuilt() && construction.isSurvivable(character))
				{
					Vector3 position;
					if (!construction.getIdlePosition(out position))
					{
						position = construction.getRandomWalkablePosition();
					}

					character.resetWanderTime();
					character.startWalking(new Target(position, Location.Interior));
					return true;
				}
			}

			return false;
		}
	}
}
