/*
 * Small Medical-category resource valued at 25, with a light grey stats colour and its own model
 * and icon.
 */
using UnityEngine;

namespace Planetbase
{
	// Medical supplies - a medical resource.
	public class MedicalSupplies : ResourceType
	{
		public MedicalSupplies()
		{
			mStatsColor = new Color32(220, 220, 220, 255);
			mModel = loadModel();
			mIcon = loadIcon();
			mValue = 25;
			mMerchantCategory = MerchantCategory.Medical;
			mFlags = 100;
			mSize = SmallResourceSize;
		}
	}
}
