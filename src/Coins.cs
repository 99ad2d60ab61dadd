/*
 * Defines the coin resource, with no model, a unit value of 1, and its own icon and stats colour.
 */
using UnityEngine;

namespace Planetbase
{
	public class Coins : ResourceType
	{
		public Coins()
		{
			mStatsColor = new Color32(106, 171, 105, 255);
			mModel = null;
			mIcon = loadIcon();
			mValue = 1;
			mFlags = Flags.Inmaterial;
		}
	}
}
