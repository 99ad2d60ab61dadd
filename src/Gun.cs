/*
 * Sets the Gun resource type's fixed data: stats color, model, icon, value 80, small size,
 * industrial merchant category and flag value 69.
 */
using UnityEngine;

namespace Planetbase
{
	/** Weapon resource that characters can wield to defend themselves. */
	public class Gun : ResourceType
	{
		public Gun()
		{
			mStatsColor = new Color32(96, 172, 178, 255);
			mModel = loadModel();
			mIcon = loadIcon();
			mValue = 80;
			mSize = SmallResourceSize;
			mMerchantCategory = MerchantCategory.Industrial;
			mFlags = 69;
		}
	}
}
