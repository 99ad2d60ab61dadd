// Stand-in for the engine: coroutines and what they can wait for; EngineLoop resumes them each frame.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour mOwner;
		readonly IEnumerator mRoutine;
		internal object mWait;
		internal int mFrame;
		internal bool mDone;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { mOwner = owner; mRoutine = routine; }

		// Resumes the routine; false once it has ended, failed, or its object is gone or inactive.
		internal bool step()
		{
			if (mOwner == null || !mOwner.gameObject.activeInHierarchy) return false;
			try
			{
				if (!mRoutine.MoveNext()) return false;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return false;
			}
			mWait = mRoutine.Current;
			mFrame = Time.frameCount;
			return true;
		}

		internal bool ready(bool endOfFrame)
		{
			if (mWait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			return mFrame < Time.frameCount;
		}
	}
}
