/*
 * Abstract Interaction subtype with only a protected parameterless constructor.
 */
namespace Planetbase
{
	public abstract class InteractionBuildable : Interaction
	{
		protected InteractionBuildable ()
		{
		}
	}
}
