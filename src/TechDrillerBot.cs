/*
 * Loads tech data, then sets value 200 in the Electronics category.
 */
using UnityEngine;

namespace Planetbase
{
	public class TechDrillerBot : Tech
	{
		public TechDrillerBot() : base()
		{
			load();
			mValue = 200;
			mMerchantCategory = MerchantCategory.Electronics;
		}
	}
}
