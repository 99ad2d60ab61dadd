/*
 * Caches the colonist and bot counts as display strings and refreshes them at most once per second
 * of update time, instead of every frame.
 */
using UnityEngine;

namespace Planetbase
{
	public class GuiGeneralPanel
	{
		public GuiGeneralPanel()
		{}
		
		public void update( float timeStep )
		{
			mTimeSinceUpdate -= timeStep;
			// The timer starts at 0, so the first update with a positive step refreshes at once.
			// Until then both getters return null.
			if(mTimeSinceUpdate<0f)
			{
				mColonistCountString = Singleton<Colony>.getInstance().getColonistCount().ToString();
				mBotCountString = Character.getCountOfType<Bot>().ToString();
				mTimeSinceUpdate = 1f;
			}
		}

		public string getColonistCountString()
		{
			return mColonistCountString;
		}
		
		public string getBotCountString()
		{
			return mBotCountString;
		}

		float mTimeSinceUpdate = 0f;
		string mColonistCountString;
		string mBotCountString;
	}
}
