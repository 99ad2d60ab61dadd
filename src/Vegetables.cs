/*
 * Configures the vegetable good as a small food item that merchants trade, worth 5.
 */
using UnityEngine;

namespace Planetbase
{
	public class Vegetables : ResourceType
	{
		public Vegetables() : base()
		{
			mStatsColor = new Color32( 0xff, 0x66, 0x38, 0xff );
			mModel = loadModel();
			mIcon = loadIcon();
			mValue = 5;
			mSize = SmallResourceSize;
			mMerchantCategory = MerchantCategory.Food;
			mFlags = 4;
		}
	}
}
