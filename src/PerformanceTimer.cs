/*
 * Times code with a Stopwatch: call start, then stop, log or check, each of which ends the timing
 * and updates the last and average tick counts. Named timers register with ProfileManager under a
 * page; the parameterless one does not.
 */
using System.Diagnostics;

namespace Planetbase
{
	public class PerformanceTimer
	{
		private int mPage;
		private long mLast;
		private long mAverage = -1L;
		private long mRuns;
		private string mName;

		private Stopwatch mStopwatch = new Stopwatch();

		public PerformanceTimer(string name, int page = 0)
		{
			mName = name;
			mPage = page;
			ProfileManager.getInstance().addTimer(this);
		}

		public PerformanceTimer()
		{
			mName = "Temp";
			mPage = -1;
		}

		public void start()
		{
			mStopwatch.Reset();
			mStopwatch.Start();
		}

		public void stop()
		{
			mStopwatch.Stop();
			mLast = mStopwatch.ElapsedTicks;
			// The running average is weighted by run count, with the count capped at 1000: an
			// average of 100 over 3 runs plus 200 gives (300+200)/4 = 125. The first run
			// overwrites the -1 sentinel.
			mAverage = (mRuns * mAverage + mLast) / (mRuns + 1);
			if(mRuns < 1000)
				++mRuns;
		}

		public void log(string context)
		{
			stop();
			long micros = getLastMicros();
			UnityEngine.Debug.Log(context + ": " + formatTime(micros));
		}

		public void check(string context, int thresholdMillis)
		{
			stop();
			long millis = getLastMillis();
			// Compares truncated whole milliseconds, so 1.9 ms does not exceed a threshold of 1.
			if(millis > thresholdMillis)
				UnityEngine.Debug.LogWarning(context + " is taking " + formatTime(getLastMicros()));
		}

		private string formatTime(long micros)
		{
			// Picks the unit by size: 2,500 microseconds prints as 2.50ms.
			if(micros > 1000000)
			{
				float seconds = micros * 0.000001f;
				return seconds.ToString("n2") + "s";
			}
			else if(micros > 1000)
			{
				return (micros * 0.001f).ToString("n2") + "ms";
			}
			else
			{
				return getLastMicros() + "us";
			}
		}

		public long getLastMicros()
		{
			return 1000000 * mLast / Stopwatch.Frequency;
		}

		public long getLastMillis()
		{
			return 1000 * mLast / Stopwatch.Frequency;
		}

		public long getAverageMicros()
		{
			return 1000000 * mAverage / Stopwatch.Frequency;
		}

		public string getName()
		{
			return mName;
		}

		public int getPage()
		{
			return mPage;
		}

		public void clear()
		{
			mAverage = -1;
			mLast = 0;
			mRuns = 0;
		}
	}
}
