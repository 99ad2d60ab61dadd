// Stand-in for the engine: game and unscaled time, advanced by EngineLoop by a fixed step per frame.
namespace UnityEngine
{
	public static class Time
	{
		internal const float FrameStep = 1f / 30f;
		internal static double sTime, sUnscaledTime, sFixedTime;
		internal static bool sInFixedUpdate;

		public static float deltaTime { get; internal set; } = FrameStep;
		public static float unscaledDeltaTime { get; internal set; } = FrameStep;
		public static float smoothDeltaTime { get; internal set; } = FrameStep;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static float time => (float)(sInFixedUpdate ? sFixedTime : sTime);
		public static float unscaledTime => (float)sUnscaledTime;
		public static int frameCount { get; internal set; }

		internal static void reset()
		{
			sTime = sUnscaledTime = sFixedTime = 0.0;
			sInFixedUpdate = false;
			deltaTime = unscaledDeltaTime = smoothDeltaTime = FrameStep;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}
