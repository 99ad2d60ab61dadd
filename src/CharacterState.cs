namespace Planetbase
{
	// Character states.
	public class CharacterState
	{
		// Status flags under other names: the police state's guards are the armed ones.
		public static class StatusFlag
		{
			public const int SolarFlaring = Character.StatusFlagArmed;
		}
	}
}
