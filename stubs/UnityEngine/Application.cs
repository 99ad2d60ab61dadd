// Stand-in for the engine: the application (quit, language, log callback, URLs, screenshots), the log,
// assertions and the quality level.
using System;
using System.Diagnostics;
using System.IO;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		public static bool isEditor => false;
		public static SystemLanguage systemLanguage => SystemLanguage.English;

		// The host stops after the current frame.
		public static void Quit() { EngineLoop.QuitRequested = true; }

		// Nothing is opened.
		public static void OpenURL(string url) { }

		// Nothing is rendered, so the screenshot is a blank image of the screen's size.
		public static void CaptureScreenshot(string filename)
		{
			File.WriteAllBytes(filename, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
		}

		internal static void raise(string condition, string stackTrace, LogType type)
		{
			try
			{
				logMessageReceived?.Invoke(condition, stackTrace, type);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("[Exception in log callback] " + e);
			}
		}
	}

	// Writes to stderr and raises Application.logMessageReceived with the type and a stack trace.
	public static class Debug
	{
		public static void Log(object message) => log(LogType.Log, message);
		public static void LogWarning(object message) => log(LogType.Warning, message);
		public static void LogError(object message) => log(LogType.Error, message);

		public static void LogException(Exception exception)
		{
			string condition = exception.GetType().Name + ": " + exception.Message;
			Console.Error.WriteLine("[Exception] " + exception);
			Application.raise(condition, exception.StackTrace ?? "", LogType.Exception);
		}

		internal static void log(LogType type, object message)
		{
			string condition = message?.ToString() ?? "Null";
			Console.Error.WriteLine("[" + type + "] " + condition);
			Application.raise(condition, new StackTrace(2, false).ToString(), type);
		}
	}

	public static class QualitySettings
	{
		// Four levels, starting at the one the game's settings default to.
		const int LevelCount = 4, DefaultLevel = 1;
		static int sLevel = DefaultLevel;

		public static int GetQualityLevel() => sLevel;
		public static void SetQualityLevel(int index) { sLevel = Mathf.Clamp(index, 0, LevelCount - 1); }
		public static int antiAliasing { get; set; }
	}
}

namespace UnityEngine.Assertions
{
	// Only its namespace is used (by the game's using lines).
	public static class Assert { }
}
