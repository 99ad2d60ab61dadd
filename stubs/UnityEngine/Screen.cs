// Stand-in for the engine: Screen, 1280x720 by default; SetResolution takes effect at the end of the frame, as in the engine.
namespace UnityEngine
{
	public static class Screen
	{
		static int sWidth = 1280, sHeight = 720, sPendingWidth, sPendingHeight;

		public static int width => sWidth;
		public static int height => sHeight;

		public static Resolution[] resolutions => new[]
		{
			new Resolution { width = 1024, height = 768 }, new Resolution { width = 1280, height = 720 },
			new Resolution { width = 1600, height = 900 }, new Resolution { width = 1920, height = 1080 }
		};

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			sPendingWidth = width;
			sPendingHeight = height;
		}

		internal static void endFrame()
		{
			if (sPendingWidth <= 0 || sPendingHeight <= 0) return;
			sWidth = sPendingWidth;
			sHeight = sPendingHeight;
			sPendingWidth = sPendingHeight = 0;
		}

		internal static void reset()
		{
			sWidth = 1280;
			sHeight = 720;
			sPendingWidth = sPendingHeight = 0;
		}
	}
}
