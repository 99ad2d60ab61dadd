/*
 * Holds a short message and reports when its display time, 3 seconds by default, has run out.
 */
using UnityEngine;

namespace Planetbase
{
	public class GuiToast
	{
		private string mText;
		private float mTimeLeft;

		public GuiToast( string text, float timeleft=3f )
		{
			mText = text;
			mTimeLeft = timeleft;
		}

		/// <summary>
		/// Counts down by Unity's unscaled frame time, so Time.timeScale does not affect it.
		/// Returns true once less than zero remains.
		/// </summary>
		public bool update( float timeStep )
		{
			mTimeLeft -= Time.unscaledDeltaTime;
			if(mTimeLeft<0f)
			{
				return true;
			}
			return false;
		}

		public string getText()
		{
			return mText;
		}
	}
}
