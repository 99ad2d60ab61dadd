/*
 * Holds game speed as an index into a fixed table of multipliers, plus a separate pause flag, and
 * derives the effective time scale from both. Every change to speed or pause pushes the new scale
 * and pause state to characters, constructions, components, sandstorms and particles, so callers
 * only need to call these methods.
 */
using UnityEngine;

namespace Planetbase
{
	public class TimeManager : Singleton<TimeManager>
	{
		private const int NormalTimescaleIndex = 0;

		private bool mPaused = false;
		private int mScaleIndex = 0;
		/// <summary>
		/// Indices 0 to 2 give 1x, 2x and 4x; increaseSpeed and decreaseSpeed do nothing at either
		/// end and send no notification.
		/// </summary>
		private readonly float[] TimeScales = new float[] { 1.0f, 2.0f, 4.0f };
	
		public void increaseSpeed()
		{
			if (mScaleIndex < TimeScales.Length - 1)
			{
				++mScaleIndex;
				onTimeScaleChanged();
			}
		}

		public void decreaseSpeed()
		{
			if (mScaleIndex > 0)
			{
				--mScaleIndex;
				onTimeScaleChanged();
			}
		}

		public void setNormalSpeed()
		{
			mScaleIndex = NormalTimescaleIndex;
			onTimeScaleChanged();
		}

		public void pause()
		{
			mPaused = true;
			onTimeScaleChanged();
		}

		public void unpause()
		{
			mPaused = false;
			onTimeScaleChanged();
		}

		public float getTimeScale()
		{
			if (mPaused)
			{
				return 0.0f;
			}

			return TimeScales[mScaleIndex];
		}

		/// <summary>
		/// The square root softens speed-ups: 4x gives 2, 2x gives about 1.41, and pause gives 0.
		/// </summary>
		public float getReducedTimeScale()
		{
			return Mathf.Sqrt(getTimeScale());
		}

		public bool isPaused()
		{
			return mPaused;
		}

		void onTimeScaleChanged()
		{
			float timeScale = getTimeScale();
			Character.onTimeScaleChanged(timeScale, mPaused);
			Construction.onTimeScaleChanged(timeScale, mPaused);
			ConstructionComponent.onTimeScaleChanged(timeScale, mPaused);
			SandstormManager.getInstance().onTimeScaleChanged(timeScale, mPaused);
			ParticleManager.getInstance().onTimeScaleChanged(timeScale, mPaused);
		}
	}
}
