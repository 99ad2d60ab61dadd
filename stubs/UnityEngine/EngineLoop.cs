// Stand-in for the engine: the player loop. The host (or a test) calls Frame() once per frame.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		// Set by Application.Quit: the host stops after the current frame.
		public static bool QuitRequested;

		internal static readonly List<GameObject> sObjects = new List<GameObject>();
		// Scene components whose class has any of the messages below.
		internal static readonly List<Component> sRunners = new List<Component>();
		internal static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
		internal static readonly List<Object> sPendingDestroy = new List<Object>();

		/// <summary>
		/// Only these messages reach scripts here: OnEnable, OnDisable and OnDestroy, which the
		/// engine sends when a behaviour is enabled, disabled or destroyed, are never sent.
		/// </summary>
		enum Message { Awake, Start, FixedUpdate, Update, LateUpdate, OnGUI, OnApplicationQuit }
		static readonly Dictionary<Type, MethodInfo[]> sMessages = new Dictionary<Type, MethodInfo[]>();

		public static void Frame()
		{
			float step = Time.FrameStep;
			Time.unscaledDeltaTime = step;
			Time.deltaTime = step * Time.timeScale;
			Time.smoothDeltaTime += (Time.deltaTime - Time.smoothDeltaTime) * 0.2f;
			Time.sTime += Time.deltaTime;
			run(Message.Start);
			while (Time.fixedDeltaTime > 0f && Time.sFixedTime + Time.fixedDeltaTime <= Time.sTime + 1e-6)
			{
				Time.sFixedTime += Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				run(Message.FixedUpdate);
			}
			Time.deltaTime = step * Time.timeScale;
			run(Message.Update);
			resume(false);
			run(Message.LateUpdate);
			GuiPasses.Run(() => run(Message.OnGUI));
			resume(true);
			destroyPending();
			Time.frameCount++;
		}

		// Sends OnApplicationQuit to the live behaviours of active objects.
		public static void Quit()
		{
			foreach (Component c in sRunners.ToArray())
				if (!c.mDestroyed && c.mAwoken && c.gameObject.activeInHierarchy) invoke(messages(c.GetType())[(int)Message.OnApplicationQuit], c);
		}

		static void run(Message message)
		{
			foreach (Component c in sRunners.ToArray())
			{
				if (!runnable(c)) continue;
				MethodInfo[] methods = messages(c.GetType());
				if (!c.mStarted)
				{
					c.mStarted = true;
					invoke(methods[(int)Message.Start], c);
					if (!runnable(c)) continue;
				}
				if (message != Message.Start) invoke(methods[(int)message], c);
			}
		}

		static bool runnable(Component c) =>
			!c.mDestroyed && c.mAwoken && c.gameObject.activeInHierarchy && !(c is Behaviour b && !b.enabled);

		static void resume(bool endOfFrame)
		{
			foreach (Coroutine co in sCoroutines.ToArray())
				if (!co.mDone && co.ready(endOfFrame) && !co.step()) co.mDone = true;
			sCoroutines.RemoveAll(co => co.mDone);
		}

		static void destroyPending()
		{
			if (sPendingDestroy.Count == 0) return;
			Object[] pending = sPendingDestroy.ToArray();
			sPendingDestroy.Clear();
			foreach (Object o in pending)
			{
				if (o.mDestroyed) continue;
				if (o is GameObject go)
				{
					go.transform.mParent?.mChildren.Remove(go.transform);
					go.transform.mParent = null;
					markDestroyed(go);
				}
				else if (o is Component c)
				{
					// Destroying a Transform is skipped here without a word, while the engine
					// refuses it and logs an error.
					if (c is Transform) continue;
					c.gameObject.mComponents.Remove(c);
					c.mDestroyed = true;
				}
				else o.mDestroyed = true;
			}
			sObjects.RemoveAll(go => go.mDestroyed);
			sRunners.RemoveAll(c => c.mDestroyed);
		}

		internal static void markDestroyed(GameObject go)
		{
			go.mDestroyed = true;
			go.mInScene = false;
			foreach (Component c in go.mComponents) c.mDestroyed = true;
			foreach (Transform child in go.transform.mChildren) markDestroyed(child.gameObject);
		}

		// A new hierarchy enters the scene: registered, then its active objects are awoken.
		internal static void addToScene(GameObject root)
		{
			register(root);
			if (root.activeInHierarchy) awakeHierarchy(root);
		}

		static void register(GameObject go)
		{
			go.mInScene = true;
			sObjects.Add(go);
			foreach (Component c in go.mComponents)
				if (hasMessages(c)) sRunners.Add(c);
			foreach (Transform child in go.transform.mChildren) register(child.gameObject);
		}

		internal static void addComponent(Component c)
		{
			if (hasMessages(c)) sRunners.Add(c);
			if (c.gameObject.activeInHierarchy) awake(c);
		}

		internal static void awakeHierarchy(GameObject go)
		{
			foreach (Component c in go.mComponents.ToArray())
				if (!c.mAwoken) awake(c);
			foreach (Transform child in go.transform.mChildren.ToArray())
				if (child.gameObject.mActive) awakeHierarchy(child.gameObject);
		}

		static void awake(Component c)
		{
			c.mAwoken = true;
			invoke(messages(c.GetType())[(int)Message.Awake], c);
		}

		static bool hasMessages(Component c)
		{
			MethodInfo[] methods = messages(c.GetType());
			for (int i = (int)Message.Start; i < methods.Length; i++)
				if (methods[i] != null) return true;
			return false;
		}

		// The engine's messages of a class, private ones and inherited ones too.
		static MethodInfo[] messages(Type type)
		{
			if (sMessages.TryGetValue(type, out MethodInfo[] methods)) return methods;
			string[] names = Enum.GetNames(typeof(Message));
			methods = new MethodInfo[names.Length];
			for (int i = 0; i < names.Length; i++)
				for (Type t = type; t != typeof(Component) && methods[i] == null; t = t.BaseType)
					methods[i] = t.GetMethod(names[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			sMessages[type] = methods;
			return methods;
		}

		// An exception in a message is logged, as the engine does, and the frame goes on.
		static void invoke(MethodInfo method, Component target)
		{
			if (method == null) return;
			try
			{
				// A Start written as an IEnumerator only has its iterator created and dropped
				// here, so its body never runs, unlike the engine, which runs such a Start as a
				// coroutine.
				method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
}
