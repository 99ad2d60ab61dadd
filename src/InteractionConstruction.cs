namespace Planetbase
{
	// Character interaction for manipulating structures (use, repair, etc.)
	public abstract class InteractionConstruction : Interaction
	{
		protected InteractionConstruction()
		{
		}
	}
}
