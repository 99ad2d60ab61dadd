/*
 * Starch resource with a fixed stats color, model and icon, value 5 and large size, traded as raw
 * material.
 */
using UnityEngine;

namespace Planetbase
{
	// Starchy food.
	public class Starch : ResourceType
	{
		public Starch() : base()
		{
			mStatsColor = new Color32(241,229,134,255);
			mModel = loadModel();
			mIcon = loadIcon();
			
			mValue = 5;
			mSize = ResourceType.LargeResourceSize;
			mMerchantCategory = MerchantCategory.RawMaterial;
		}
	}
}
