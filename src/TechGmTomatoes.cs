/*
 * Loads tech data, then sets value 400 in the Food category.
 */
using UnityEngine;

namespace Planetbase
{
	public class TechGmTomatoes : Tech
	{
		public TechGmTomatoes() : base()
		{
			load();
			mValue = 400;
			mMerchantCategory = MerchantCategory.Food;
		}
	}
}
