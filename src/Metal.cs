using UnityEngine;

namespace Planetbase
{
	// Metal resource
	public class Metal : ResourceType
	{
		public Metal()
		{
			mStatsColor = new Color32( 0, 164, 244, 255 );
			mModel = loadModel();
			mIcon = loadIcon();
			
			// Size and Value of the resource
			mSize = LargeResourceSize;
			mValue = 15;
			mMerchantCategory = MerchantCategory.Industrial;
		}
	}
}
