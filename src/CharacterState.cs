namespace Planetbase
{
	// Character states.
	public class CharacterState
	{
		// Status flags, beside the ones Character declares.
		public static class StatusFlag
		{
			public const int SolarFlaring = 1 << 3;
		}
	}
}
