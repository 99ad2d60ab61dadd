namespace Planetbase
{
	// Kinds of warning signs; the values index SignManager's textures, and between signs of the
	// same severity the later type is the more important.
	public enum SignType
	{
		Unknown,
		Power,
		Oxygen,
		Food,
		Water,
		Sleep,
		Condition,
		Morale,
		Health,
		Disabled,
		Locked,
		Unoperated,
		HighPriority,
		HumanCondition
	}
}
