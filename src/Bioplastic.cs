using UnityEngine;

namespace Planetbase
{
	// Bioplastic resource, a large and valuable industrial good
	public class Bioplastic : ResourceType
	{
		public Bioplastic()
		{
			mStatsColor = new Color32( 185, 253, 05, 255 );
			mModel = loadModel();
			mIcon = loadIcon();
			
			mValue = 10;
			mSize = LargeResourceSize;
			mMerchantCategory = MerchantCategory.Industrial;
		}
	}
}
