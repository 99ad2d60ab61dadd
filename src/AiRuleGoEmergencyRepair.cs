/*
 * Sends a builder who is fit for critical work and has build priority to an extremely damaged
 * interior construction, and returns false when any check fails.
 */
namespace Planetbase
{
	public class AiRuleGoEmergencyRepair : AiRule
	{
		public AiRuleGoEmergencyRepair()
		{
		}

		public override bool update(Character character)
		{
			if (character.getSpecialization().hasFlag(Specialization.FlagBuilder))
			{
				if (character.isFitForCriticalWork())
				{
					if (hasBuildPriority(character))
					{
						Construction damagedConstruction = Construction.findExtremelyDamagedInterior(character);
						if (damagedConstruction != null)
						{
							Target target = new Target(damagedConstruction);

							// Only a character already inside ignores locks on its way there.
							if (character.getLocation() == Location.Interior)
							{
								target.setFlag(Target.FlagIgnoreLocks);
							}

							target.setRadius(damagedConstruction.getRepairRadius());
							target.setPosition(damagedConstruction.getFloorPosition());

							// A loaded character gets false even when a damaged construction was
							// found.
							if (!character.isLoaded())
							{
								return goTarget(character, target);
							}
						}
					}
				}
			}

			return false;
		}
	}
}
