namespace Planetbase
{
	// Specialization flags by role.
	public static class SpecializationFlags
	{
		// Engineers and constructor bots are builders.
		public const int Constructor = Specialization.FlagBuilder;
	}
}
