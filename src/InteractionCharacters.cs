/*
 * Abstract Interaction subtype declaring nothing beyond a protected constructor.
 */
namespace Planetbase
{
	public abstract class InteractionCharacters : Interaction
	{
		protected InteractionCharacters ()
		{
		}
	}
}
