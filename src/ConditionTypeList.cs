/*
 * Registers one instance of each of five condition types with the TypeList base, in fixed order.
 */
namespace Planetbase
{
	public class ConditionTypeList : TypeList<ConditionType, ConditionTypeList>
	{
		public ConditionTypeList()
		{
			add(new ConditionFlu());
			add(new ConditionTraumaInjuries());
			add(new ConditionMalnutrition());
			add(new ConditionRadiation());
			add(new ConditionCombatWounds());
		}
	}
}
