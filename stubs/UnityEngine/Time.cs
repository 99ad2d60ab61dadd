// Stand-in for the engine: game and unscaled time, advanced by EngineLoop by a fixed step per frame.
namespace UnityEngine
{
	public static class Time
	{
		internal const float FrameStep = 1f / 30f;
		internal static double sTime, sFixedTime;

		public static float deltaTime { get; internal set; } = FrameStep;
		public static float unscaledDeltaTime { get; internal set; } = FrameStep;
		public static float smoothDeltaTime { get; internal set; } = FrameStep;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
	}
}
