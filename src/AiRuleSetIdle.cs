/*
 * Catch-all target rule: sets the character idle and always returns true.
 */
namespace Planetbase
{
	public class AiRuleSetIdle : AiTargetRule
	{
		public override bool update(Character character)
		{
			character.setIdle();
			return true;
		}
	}
}
