/*
 * Medical resource with a white stats color, value 10 and small size. Its flags are assigned
 * outright rather than combined.
 */
using UnityEngine;

namespace Planetbase
{
	public class MedicinalPlants : ResourceType
	{
		public MedicinalPlants() : base()
		{
			mStatsColor = Color.white;
			mModel = loadModel();
			mIcon = loadIcon();

			mValue = 10;
			mSize = ResourceType.SmallResourceSize;
			mMerchantCategory = MerchantCategory.Medical;
		
			mFlags = 4;
		}
	}
}
