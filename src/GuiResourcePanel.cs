/*
 * Keeps a sorted list of ResourceInfo entries that mirrors the colony's total resource amounts,
 * along with the column count and vertical offset given at construction. update must be called to
 * refresh the list before the getters read it.
 */
using System.Collections.Generic;

namespace Planetbase
{
	public class GuiResourcePanel
	{
		public GuiResourcePanel( int columns, float yOffset )
		{
			mYOffset = yOffset;
			mColumns = columns;
		}
		
		public void update()
		{
			ResourceAmounts resourceAmounts = Resource.getTotalAmounts();
			int countOfAmounts = resourceAmounts.getCount();
			// Update the resource infos list
			if(mResourceInfos.Count == countOfAmounts)
			{
				for(int i=0; i<countOfAmounts; ++i)
				{
					ResourceAmount resourceAmount = resourceAmounts.getAmount(i);
					mResourceInfos[i].setAmount( resourceAmount.getResourceType(), resourceAmount.getAmount() );
				}
			}
			else
			{
				// A changed count rebuilds the list. An empty total leaves it empty.
				mResourceInfos.Clear();
				for(int i=0; i<countOfAmounts; ++i)
				{
					ResourceAmount resourceAmount = resourceAmounts.getAmount(i);
					mResourceInfos.Add( new ResourceInfo(resourceAmount.getResourceType(),resourceAmount.getAmount()) );
				}
			}
			// Sort the resource infos
			mResourceInfos.Sort(new ResourceInfoComparer());
		}

		/// <summary>
		/// i must be below getResourceInfoCount.
		/// </summary>
		public ResourceInfo getResourceInfo( int i )
		{
			return mResourceInfos[i];
		}

		public int getResourceInfoCount()
		{
			return mResourceInfos.Count;
		}

		public float getYOffset()
		{
			return mYOffset;
		}

		public int getColumns()
		{
			return mColumns;
		}

		private List<ResourceInfo> mResourceInfos = new List<ResourceInfo>();
		private float mYOffset;
		private int mColumns;
	}
}
