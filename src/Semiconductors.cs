using UnityEngine;

namespace Planetbase
{
	/*! Micro-components necessary for the electronics industry, such as robot manufacturing. */
	public class Semiconductors : ResourceType
	{
		public Semiconductors()
		{
			this.mStatsColor = new Color32(96, 172, 178, 25);
			this.mModel = this.loadModel();
			this.mIcon = this.loadIcon();
			this.mValue = 40;
			this.mSize = SmallResourceSize;
			this.mMerchantCategory = MerchantCategory.Electronics;
			this.mFlags |= 68;
		}
	}
}
