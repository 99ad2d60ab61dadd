/*
 * Small Food-category resource valued at 5, with a red stats colour and its own model and icon.
 */
using UnityEngine;

namespace Planetbase
{
	// Vitromeat - a food resource.
	public class Vitromeat : ResourceType
	{
		public Vitromeat()
		{
			mStatsColor = new Color32(255, 56, 56, 255);
			mModel = loadModel();
			mIcon = loadIcon();
			mValue = 5;
			mSize = SmallResourceSize;
			mMerchantCategory = MerchantCategory.Food;
			mFlags = 4;
		}
	}
}
