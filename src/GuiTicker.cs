/*
 * Drives a scrolling ticker of resource and colony figures. GuiTicker keeps a queue of up to 13
 * GuiTickerItems. Each visible update advances an offset and drops the front item once it scrolls
 * past. gatherItem() adds one item per update while the queue is short. It cycles through every
 * resource total and then colonists, bots, power storage and water storage. The renderer reads
 * items, getOffset() and getMaxOffset().
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

namespace Planetbase
{
	public class GuiTickerItem
	{
		//--------------------------------------------------------------------------
		public GuiTickerItem(ResourceType resourceType, int amount)
		{
			mContent = new GUIContent();

			// The trend is shown only when it is non-zero. For example, 120 with +3 gives the text
			// "120 (+3)" and a tooltip "Name (+3)". With -2 the number keeps its own sign, giving
			// "120 (-2)".
			int evolution = Singleton<StatsCollector>.getInstance().getEvolution(resourceType.GetType());
			StringBuilder text = new StringBuilder();
			string amountText = amount.ToString();
			if(evolution < 0)
			{
				text.AppendFormat("{0} ({1})", resourceType.getName(), evolution);
				amountText += " (" + evolution + ")";
			}
			else if(evolution > 0)
			{
				text.AppendFormat("{0} (+{1})", resourceType.getName(), evolution);
				amountText += " (+" + evolution + ")";
			}
			else
			{
				text.Append(resourceType.getName());
			}
			mContent.tooltip = text.ToString();
			mContent.text = amountText;
			mContent.image = resourceType.getIcon();
		}

		//--------------------------------------------------------------------------
		public GuiTickerItem(string text, Texture2D texture, string tooltip = null)
		{
			mContent = new GUIContent(text, texture, tooltip);
		}

		//--------------------------------------------------------------------------
		public GUIContent getContent()
		{
			return mContent;
		}

		//--------------------------------------------------------------------------
		// Members
		GUIContent mContent;
	};

	//------------------------------------------------------------------------------
	public class GuiTicker
	{
		//----------------------------------------------------------------------------
		/**
		 * Constructor.
		 */
		public GuiTicker()
		{
		}

		//----------------------------------------------------------------------------
		/**
		 * Per tick update.
		 */
		public void update(float timeStep)
		{
			if(mVisible)
			{
				// The maximum offset is recomputed from the screen height on every visible update.
				// The initial value of 10 applies only until then.
				mMaxOffset = Screen.height * 0.15f;
				// The offset grows by 2.5 per unit of timeStep. Past 10, after 4 units, it resets
				// and the front item is removed.
				mOffset += timeStep * 2.5f;
				if(mOffset > 10f)
				{
					mOffset = 0f;
					if(mItems.Count > 0)
					{
						mItems.RemoveAt(0);
					}
				}

				// At most one item is added per update, so a queue that has emptied refills
				// gradually.
				if(mItems.Count < MaxItems)
				{
					gatherItem();
				}
			}
		}


		//----------------------------------------------------------------------------
		/**
		 * Sets visibility.
		 */
		public void setVisible(bool visible)
		{
			mVisible = visible;
		}


		//----------------------------------------------------------------------------
		/**
		 * Checks visibility.
		 */
		public bool isVisible()
		{
			return mVisible;
		}


		//----------------------------------------------------------------------------
		/**
		 * Refreshes next item.
		 */
		private void gatherItem()
		{
			ResourceAmounts totalAmounts = Resource.getTotalAmounts();
			int resourceCount = totalAmounts.getCount();

			// With N resources, indices 0 to N-1 show resource totals, then N shows colonists, N+1
			// bots, N+2 power storage and N+3 water storage. For example, with 5 resources the
			// water item is at index 8, and resetting to -1 plus the increment below restarts the
			// cycle at 0.
			if(resourceCount == mLastItem)
			{
				mItems.Add(new GuiTickerItem(Character.getCountOfType<Colonist>().ToString(), ResourceList.StaticIcons.Male, StringList.get("colonist")));
			}
			else if(resourceCount + 1 == mLastItem)
			{
				mItems.Add(new GuiTickerItem(Character.getCountOfType<Bot>().ToString(), ResourceList.StaticIcons.Bot, StringList.get("bot")));
			}
			else if(resourceCount + 2 == mLastItem)
			{
				mItems.Add(new GuiTickerItem(Module.getOverallPowerStorage().ToString(), ResourceList.StaticIcons.PowerStorage, StringList.get("power_storage")));
			}
			else if(resourceCount + 3 == mLastItem)
			{
				mItems.Add(new GuiTickerItem(Module.getOverallWaterStorage().ToString(), ResourceList.StaticIcons.Water, StringList.get("water_storage")));
				mLastItem = -1;
			}
			else if(resourceCount > 0)
			{
				// The modulo keeps the index within the current resource count. The resourceCount
				// > 0 check prevents dividing by zero.
				ResourceAmount resourceAmount = totalAmounts.getAmount(mLastItem % resourceCount);
				mItems.Add(new GuiTickerItem(resourceAmount.getResourceType(), resourceAmount.getAmount()));
			}

			++mLastItem;
		}


		//----------------------------------------------------------------------------
		/**
		 * Gets item at given index.
		 */
		public  GuiTickerItem getItem(int i)
		{
			return mItems[i];
		}


		//----------------------------------------------------------------------------
		/**
		 * Gets item count.
		 */
		public int getItemCount()
		{
			return mItems.Count;
		}


		//----------------------------------------------------------------------------
		/**
		 * Gets max. item offset.
		 */
		public float getMaxOffset()
		{
			return mMaxOffset;
		}


		//--------------------------------------------------------------------------
		/**
		 * Gets current offset.
		 */
		public float getOffset()
		{
			// The offset is scaled from the 0 to 10 range down to 0 to 1.
			return mOffset * 0.1f;
		}


		//----------------------------------------------------------------------------
		// Constants
		const int MaxItems = 13;

		// Members
		List<GuiTickerItem> mItems = new List<GuiTickerItem>();
		/// <summary>
		/// mLastItem is the cycle position for the next gathered item. It starts at 0, the first
		/// resource.
		/// </summary>
		int mLastItem;
		float mOffset;
		float mMaxOffset = 10f;
		bool mVisible;
	}
}
