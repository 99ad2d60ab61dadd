using UnityEngine;

namespace Planetbase
{
	/*! Raw material from which Metal can be made. */
	public class Ore : ResourceType
	{
		public Ore()
		{
			this.mStatsColor = new Color32(137, 177, 187, 255);
			this.mModel = this.loadModel();
			this.mIcon = this.loadIcon();
			this.mValue = 10;
			this.mMerchantCategory = MerchantCategory.RawMaterial;
			this.mSize = LargeResourceSize;
		}
	}
}
