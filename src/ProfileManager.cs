using System;
using System.Collections.Generic;
using UnityEngine;
namespace Planetbase
{
	// Manager for collecting and displaying profile data.
	public class ProfileManager
	{
		// Get the singleton instance (create if necessary).
		public static ProfileManager getInstance()
		{
			if (mInstance == null)
			{
				mInstance = new ProfileManager();
			}
			return mInstance;
		}
		public void onGui()
		{
			if (mRenderEnabled)
			{
				float y = 100.0f;
				float timerLabelX = 100.0f;
				float lastLabelX = 300.0f;
				float averageLabelX = 400.0f;
				float percentLabelX = 500.0f;
				if (mPage == -1)
				{
					gatherObjectStats();
					int totalObjects = 0;
					GUI.Label(new Rect(timerLabelX, y, 300.0f, 100.0f), "Active object stats");
					y += 40.0f;
					foreach (var objectStat in mObjectStats)
					{
						GUI.Label(new Rect(timerLabelX, y, 400.0f, 100.0f), objectStat.Key + ": " + objectStat.Value);
						y += 20.0f;
						totalObjects += objectStat.Value;
					}
					y += 10.0f;
					GUI.Label(new Rect(timerLabelX, y, 300.0f, 100.0f), "Total: " + totalObjects);
				}
				else
				{
					mObjectStats = null;
					GUI.Label(new Rect(timerLabelX, y, 200.0f, 100.0f), "Timer");
					GUI.Label(new Rect(lastLabelX, y, 200.0f, 100.0f), "Last (us)");
					GUI.Label(new Rect(averageLabelX, y, 200.0f, 100.0f), "Average (us)");
					GUI.Label(new Rect(percentLabelX, y, 200.0f, 100.0f), "% of 60Hz");
					if (GUI.Button(new Rect(600.0f, y, 80.0f, 40.0f), "Clear"))
					{
						clear();
					}
					foreach (PerformanceTimer timer in mTimers.Values)
					{
						if (timer.getPage() == mPage)
						{
							y += 20.0f;
							long averageMicros = timer.getAverageMicros();
							GUI.Label(new Rect(timerLabelX, y, 200.0f, 100.0f), timer.getName());
							GUI.Label(new Rect(lastLabelX, y, 200.0f, 100.0f), timer.getLastMicros().ToString());
							GUI.Label(new Rect(averageLabelX, y, 200.0f, 100.0f), averageMicros.ToString());
							GUI.Label(new Rect(percentLabelX, y, 200.0f, 100.0f), (averageMicros * 0.006f).ToString("n2") + "%");
						}
					}
					y += 30.0f;
				}
			}
			// determine whether a new page should be displayed
			if (Event.current.type == EventType.KeyDown)
			{
				if (mPage < 10 && Event.current.keyCode == KeyCode.PageDown)
				{
					++mPage;
				}
				if (mPage > -1 && Event.current.keyCode == KeyCode.PageUp)
				{
					--mPage;
				}
			}
		}
		private void clear()
		{
			foreach (PerformanceTimer timer in mTimers.Values)
			{
				timer.clear();
			}
		}
		public void toggle()
		{
			mRenderEnabled = !mRenderEnabled;
		}
		// Add a new timer to be managed.
		// The timer is shown on the page it reports.
		public void addTimer(PerformanceTimer timer)
		{
			mTimers[timer.getName()] = timer;
		}
		// Gather statistics of the number of active objects.
		public void gatherObjectStats()
		{
			if (mObjectStats == null)
			{
				mObjectStats = new Dictionary<string, int>();
				var objects = GameObject.FindObjectsOfType<GameObject>();
				foreach (var gameObject in objects)
				{
					if (gameObject.transform.parent == null)
					{
						addStatsRecursive(null, gameObject);
					}
				}
			}
		}
		// Get an identifier for the given game object.
		// The preferred identifier is the game object's layer, but if that is not set then the object's tag will be used.
		private string getObjectId(GameObject gameObject)
		{
			if (gameObject.layer != 0)
			{
				return LayerMask.LayerToName(gameObject.layer);
			}
			else if (gameObject.tag != "Untagged")
			{
				return gameObject.tag;
			}
			return null;
		}
		private void addStatsRecursive(string id, GameObject gameObject)
		{
			string objectId = getObjectId(gameObject);
			if (objectId != null)
			{
				id = objectId;
			}
			string key = id;
			if (key == null)
			{
				key = gameObject.name;
				
				if (gameObject.transform.parent != null)
				{
					key += " (" + gameObject.transform.parent.gameObject.name + ")";
				}
			}
			if (gameObject.activeInHierarchy && gameObject.GetComponent<Renderer>() != null && gameObject.GetComponent<Renderer>().enabled)
			{
				int count = 0;
				if (mObjectStats.TryGetValue(key, out count))
				{
					mObjectStats[key] = count + 1;
				}
				else
				{
					mObjectStats[key] = 1;
				}
			}
			foreach (Transform child in gameObject.transform)
			{
				addStatsRecursive(id, child.gameObject);
			}
		}
		// Remove an active object (i.e. they was destroyed before new statistics were gathered)
		public void removeObject(string tag)
		{
			if (mObjectStats != null && mObjectStats.ContainsKey(tag))
			{
				mObjectStats[tag] = mObjectStats[tag] - 1;
			}
		}
		// Map of active performance timers.
		// Key is the timer's identifier, while the value is the timer itself.
		private Dictionary<string, PerformanceTimer> mTimers = new Dictionary<string, PerformanceTimer>();
		// Dictionary of active objects, by tag.
		private Dictionary<string, int> mObjectStats;
		// Flag whether rendering is enabled.
		private bool mRenderEnabled;
		// Index of the page that is currently rendered.
		private int mPage;
		// Singleton instance.
		private static ProfileManager mInstance = null;
	}
}
