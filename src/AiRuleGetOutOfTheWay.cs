using UnityEngine;

namespace Planetbase
{
	public class AiRuleGetOutOfTheWay : AiRule
	{
		public override bool update(Character character)
		{
			// Set out character so they're properly walking around, but avoid some edge cases.
			if (character.getLocation() == Location.Exterior && !character.isWaitingForAirlock())
			{
				// If it's stuck inside a module, move it out.
				Construction nearestConstruction = Construction.findNearestConstruction(character.getPosition());

				if (nearestConstruction != null)
				{
					float minDistance = nearestConstruction.getRadius() * 1.5f;
					float distanceSqr = (nearestConstruction.getPosition() - character.getPosition()).sqrMagnitude;

					if (distanceSqr < minDistance * minDistance)
					{
						// Move it out towards the nearest node side.
						Vector3 dirFromCenter = (character.getPosition() - nearestConstruction.getPosition()).normalized;
						Vector3 moveTargetPos = NavigationGraph.getExterior().findNearestNode(nearestConstruction.getPosition() + dirFromCenter * minDistance * 2, 0).getPosition(); // Modules change states so shouldn't be blocked
						moveTargetPos += MathUtil.randFlatVector(0.5f);
						character.startWalking(new Target(moveTargetPos, Location.Exterior));
						return true;
					}
				}

				// If it's too close to someone, move away.
				Character nearestCharacter = Character.findNearestCharacter(character);

				if (nearestCharacter != null)
				{
					float minDistance = 2.0f;
					float distSqr = (nearestCharacter.getPosition() - character.getPosition()).sqrMagnitude;

					if (distSqr < minDistance * minDistance)
					{
						Vector3 dirFromCharacter = new Vector3(Random.Range(-1.0f, 1.0f), 0, Random.Range(-1.0f, 1.0f));

						if (dirFromCharacter.sqrMagnitude < 0.01f)
						{
							dirFromCharacter = Vector3.one;
						}

						dirFromCharacter.Normalize();

						Vector3 moveTargetPos = NavigationGraph.getExterior().findNearestNode(nearestCharacter.getPosition() + dirFromCharacter * 3, 0).getPosition();
						character.startWalking(new Target(moveTargetPos, Location.Exterior));
						return true;
					}
				}
			}

			return false;
		}
	}
}
