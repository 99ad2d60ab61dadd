/*
 * A chart item that holds a count history per statistic name and a visibility toggle per name,
 * with a height of 30% of the screen height.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Planetbase
{
	/// <summary>
	/// A line chart item for GUI windows.
	/// </summary>
	public class GuiChartItem : GuiWindowItem
	{
		public GuiChartItem(Dictionary<string, CountHistory> data, Dictionary<string, RefBool> objectsToShow)
		{
			mData           = data;
			mObjectsToShow  = objectsToShow;
			mHeight         = Screen.height * 0.3f;
		}

		public Dictionary<string, CountHistory> getData()
		{
			return mData;
		}

		public bool isStatEnabled(string name)
		{
			// A name with no entry in the toggle map counts as disabled instead of throwing.
			return mObjectsToShow.ContainsKey(name) && mObjectsToShow[name].get();
		}

		// Private
		private Dictionary<string, CountHistory>	mData;
		private Dictionary<string, RefBool>			mObjectsToShow;
	}
}
