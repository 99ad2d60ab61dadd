/*
 * Loads tech data, then sets value 200 in the Electronics category.
 */
using UnityEngine;

namespace Planetbase
{
	public class TechConstructorBot : Tech
	{
		public TechConstructorBot() : base()
		{
			load();
			mValue = 200;
			mMerchantCategory = MerchantCategory.Electronics;
		}
	}
}
