/*
 * Pairs a selectable object with a distance; both are set at construction and can only be read
 * after that.
 */
namespace Planetbase
{
	// Inner utility class for selection operations.
	public class SelectionInfo
	{
		private Selectable mSelectable;
		private float mDistance;

		public SelectionInfo( Selectable selectable, float distance )
		{
			mSelectable = selectable;
			mDistance = distance;
		}

		public Selectable getSelectable()
		{
			return mSelectable;
		}

		public float getDistance()
		{
			return mDistance;
		}
	}
}
