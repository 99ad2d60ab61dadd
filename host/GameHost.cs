// The engine's part that the game's scene and player do, reusable by the tests: the scene's starting
// objects and the frame loop fed by an input script.
using Planetbase;
using UnityEngine;

public static class GameHost
{
	// Frames run after the input script has ended, when no frame count is given.
	public const int FramesAfterScript = 90;

	// The scene the engine loads: the main camera and the object carrying the game's behaviour.
	public static GameObject CreateScene()
	{
		// A desktop has a Documents folder, where the game keeps its files (Util.getFilesFolder())
		System.IO.Directory.CreateDirectory(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile) + "/Documents");
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		GameObject game = new GameObject("Game");
		game.AddComponent<GameBehaviour>();
		return game;
	}

	// Runs frames (all of them, or when frames < 0 until the script has ended and FramesAfterScript more),
	// stopping after a frame that called Application.Quit. Returns the number of frames run.
	public static int Run(InputScript script, int frames = -1)
	{
		int count = 0, after = 0;
		while (frames >= 0 ? count < frames : !(script.IsFinished && after++ >= FramesAfterScript))
		{
			script.ApplyFrame();
			EngineLoop.Frame();
			count++;
			if (EngineLoop.QuitRequested) break;
		}
		return count;
	}
}
