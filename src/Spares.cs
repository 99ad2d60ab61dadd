using UnityEngine;

namespace Planetbase
{
	/*! Mechanical spare parts, made from Metal and Bioplastic. */
	public class Spares : ResourceType
	{
		public Spares()
		{
			this.mStatsColor = new Color32(96, 172, 178, 255);
			this.mModel = this.loadModel();
			this.mIcon = this.loadIcon();
			this.mValue = 15;
			this.mMerchantCategory = MerchantCategory.Industrial;
			this.mSize = LargeResourceSize;
			this.mFlags |= 96;
		}
	}
}
