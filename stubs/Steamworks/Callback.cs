// Stand-in for Steam: Callback<T>, a handler for the results that SteamAPI.RunCallbacks delivers.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public sealed class Callback<T> where T : struct
	{
		public delegate void DispatchDelegate(T param);

		readonly DispatchDelegate mFunc;

		Callback(DispatchDelegate func) { mFunc = func; }

		public static Callback<T> Create(DispatchDelegate func)
		{
			var callback = new Callback<T>(func);
			CallbackDispatcher.register(typeof(T), result => callback.mFunc((T)result));
			return callback;
		}
	}

	// The queued results and the handlers registered for each result type.
	static class CallbackDispatcher
	{
		static readonly Dictionary<Type, List<Action<object>>> sHandlers = new Dictionary<Type, List<Action<object>>>();
		static readonly Queue<object> sQueue = new Queue<object>();

		internal static void register(Type type, Action<object> handler)
		{
			List<Action<object>> handlers;
			if (!sHandlers.TryGetValue(type, out handlers))
			{
				sHandlers[type] = handlers = new List<Action<object>>();
			}
			handlers.Add(handler);
		}

		internal static void post(object result) { sQueue.Enqueue(result); }

		// Delivers what was queued before this call; results queued by handlers wait for the next one.
		internal static void run()
		{
			for (int count = sQueue.Count; count > 0; --count)
			{
				object result = sQueue.Dequeue();
				List<Action<object>> handlers;
				if (sHandlers.TryGetValue(result.GetType(), out handlers))
				{
					foreach (Action<object> handler in handlers.ToArray())
					{
						handler(result);
					}
				}
			}
		}

		internal static void clear()
		{
			sHandlers.Clear();
			sQueue.Clear();
		}
	}
}
