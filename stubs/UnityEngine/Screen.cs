// Stand-in for the engine: Screen, 1280x720 by default; SetResolution takes effect at the end of the frame, as in the engine,
// and is kept for the next start in the player's preferences (~/.config/unity3d/prefs), as the engine's player does.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Screen
	{
		static int sWidth, sHeight, sPendingWidth, sPendingHeight;
		static string PrefsPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "prefs");

		static Screen() { reset(); }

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
			Directory.CreateDirectory(Path.GetDirectoryName(PrefsPath));
			File.WriteAllText(PrefsPath, sWidth + " " + sHeight);
		}

		internal static void reset()
		{
			sWidth = 1280;
			sHeight = 720;
			sPendingWidth = sPendingHeight = 0;
			string[] prefs = File.Exists(PrefsPath) ? File.ReadAllText(PrefsPath).Split(' ') : new string[0];
			if (prefs.Length == 2 && int.TryParse(prefs[0], out int w) && int.TryParse(prefs[1], out int h))
			{
				sWidth = w;
				sHeight = h;
			}
		}
	}
}
