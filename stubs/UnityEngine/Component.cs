// Stand-in for the engine: components live on a GameObject; behaviours can be disabled; MonoBehaviours
// get the engine's messages from EngineLoop and run coroutines.
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject mGameObject;
		internal bool mAwoken, mStarted;

		public GameObject gameObject => mGameObject;
		public Transform transform => mGameObject.transform;
		public override string name { get => mGameObject?.name ?? base.name; set => mGameObject.name = value; }

		public T GetComponent<T>() => mGameObject.GetComponent<T>();
	}

	public class Behaviour : Component
	{
		[SerializeField] bool mEnabled = true;

		public bool enabled { get => mEnabled; set => mEnabled = value; }
	}

	public class MonoBehaviour : Behaviour
	{
		// Runs the routine up to its first yield now; EngineLoop resumes it (null: next frame,
		// WaitForEndOfFrame: after this frame's OnGUI).
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine(this, routine);
			if (coroutine.step()) EngineLoop.sCoroutines.Add(coroutine);
			else coroutine.mDone = true;
			return coroutine;
		}
	}
}
