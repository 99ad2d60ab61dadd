namespace Planetbase
{
	/*! Trauma injuries come from various accidents. */
	public class ConditionTraumaInjuries : ConditionType
	{
		public ConditionTraumaInjuries()
		{
			mFlags = FlagRequiresTratment;
		}
	}
}
