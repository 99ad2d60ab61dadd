/*
 * Finishes when the base component update finishes, or once health is maxed and no condition
 * remains.
 */
namespace Planetbase
{
	public class InteractionWaitForHealing : InteractionComponent
	{
		public override bool update(float timeStep)
		{
			if(base.update(timeStep))
				return true;

			return mCharacter.isStatusMaxedOut(CharacterIndicator.Health) && (mCharacter.getCondition() == null);
		}

		public override bool isRestoreStatusInteraction()
		{
			return true;
		}
	}
}
