/*
 * Keeps transformer candidates sorted by ascending distance, so getTransformer(0) is always the
 * nearest. add walks the list and inserts the new entry before the first entry that is strictly
 * farther away, or appends it if none is. Because the comparison is strict, entries at equal
 * distance keep the order they were added in.
 */
using System.Collections.Generic;

namespace Planetbase
{
	public class TransformerList
	{
		public TransformerList()
		{
		}

		public int getCount() { return mTransformers.Count; }
		public TransformerEntry getTransformer( int i ) { return mTransformers[i]; }
		public void add( TransformerEntry entry )
		{
			for ( int i = 0; i < mTransformers.Count; ++i )
			{
				// Example: with distances 3 and 7 already stored, adding 5 inserts at index 1;
				// adding another 3 goes after the existing 3.
				if ( entry.getDistance() < mTransformers[i].getDistance() )
				{
					mTransformers.Insert( i, entry );
					return;
				}
			}

			mTransformers.Add( entry );
		}

		public List<TransformerEntry> mTransformers = new List<TransformerEntry>();
	}

	public class TransformerEntry
	{
		public TransformerEntry( ConstructionComponent transformer, float distance, List<ResourceType> predictedNeededResources )
		{
			m_transformer = transformer;
			m_distance = distance;
			m_predictedNeededResources = predictedNeededResources;
		}

		public float getDistance() { return m_distance; }
		public ConstructionComponent getTransformer() { return m_transformer; }
		public List<ResourceType> getPredictedNeededResources() { return m_predictedNeededResources; }

		private ConstructionComponent m_transformer;
		private float m_distance;
		private List<ResourceType> m_predictedNeededResources;
	}
}
