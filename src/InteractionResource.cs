/*
 * Abstract Interaction subtype holding just a protected empty constructor.
 */
namespace Planetbase
{
	public abstract class InteractionResource : Interaction
	{
		protected InteractionResource ()
		{
		}
	}
}
