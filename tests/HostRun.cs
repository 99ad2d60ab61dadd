// Runs the game as its user does: the host program with an input script, HOME pointing at a scratch folder; and the
// script pieces in the game's text and the in-process game that the test classes share.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Planetbase;
using UnityEngine;
using Xunit;

public class HostResult
{
	public int ExitCode;
	public string Output;
	public string Errors;
	public string Home;

	// The files folder the game writes to (Util.getFilesFolder(): the one folder under HOME/Documents)
	public string FilesFolder => Directory.GetDirectories(Path.Combine(Home, "Documents"))[0];
}

public static class HostRun
{
	public static string NewHome()
	{
		string home = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(home);
		return home;
	}

	public static HostResult Run(string script, string home = null, int frames = -1)
	{
		home = home ?? NewHome();
		string scriptFile = Path.Combine(home, "input-" + Guid.NewGuid().ToString("N") + ".txt");
		File.WriteAllText(scriptFile, script);
		var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
		info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
		info.ArgumentList.Add("--input");
		info.ArgumentList.Add(scriptFile);
		if (frames >= 0) { info.ArgumentList.Add("--frames"); info.ArgumentList.Add(frames.ToString()); }
		info.ArgumentList.Add("--screen");
		info.Environment["HOME"] = home;
		info.Environment.Remove("SteamAppId");
		using var process = Process.Start(info);
		var errors = process.StandardError.ReadToEndAsync();
		string output = process.StandardOutput.ReadToEnd();
		process.WaitForExit();
		return new HostResult { ExitCode = process.ExitCode, Output = output, Errors = errors.Result, Home = home };
	}
}

// Script pieces in the game's English text as the screens show it ("[key]" where a string is missing)
public static class Script
{
	static readonly Dictionary<string, string> sStrings = new[] { "en_main", "en_help", "en_tutorial" }
		.SelectMany(f => XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "Strings", f + ".xml")).Root.Elements("string"))
		.GroupBy(e => e.Attribute("key").Value).ToDictionary(g => g.Key, g => g.First().Value);
	public static string S(string key) => sStrings.TryGetValue(key, out string text) ? text : "[" + key + "]";
	public static string click(string key) => "click \"" + S(key) + "\"\n";
	public static string wait(string key) => "wait \"" + S(key) + "\"\n";
	public static string[] screens(HostResult r) => r.Output.Split("--- screen").Skip(1).ToArray();

	// Title -> new game on the planet drawn at x (the tutorial suggestion declined, unless the player has played it) ->
	// past the loading screen; the landing cinematic still runs
	public static string NewGame(int planetX = 256, bool tutorialPlayed = false) => wait("new_game") + "wait 30\n" + click("new_game")
		+ (tutorialPlayed ? "" : click("no")) + wait("select_planet") + "wait 5\nclick " + planetX + " 360\n" + wait("start_game") + "wait 10\n"
		+ click("start_game") + wait("press_any_key") + "key Space\n";
}

// The game in this process, for the tests that drive its own classes: one scene for every class that runs the engine here, games
// chained by the game's own state switch
public static class InProcess
{
	// The scene, made once (the game starts at its title)
	public static void Scene()
	{
		if (UnityEngine.Object.FindObjectsOfType<GameBehaviour>().Length == 0)
		{
			Environment.SetEnvironmentVariable("HOME", HostRun.NewHome());
			GameHost.CreateScene();
		}
	}

	// A new colony (any game before it ends), run past its landing
	public static void NewColony(int planetIndex = 0)
	{
		Scene();
		GameManager.getInstance().setGameStateGameNew(7, planetIndex, false);
		Run(Script.wait("press_any_key") + "key Space\n");
		for (int i = 0; i < 1500 && (Colony.getInstance().getColonistCount() == 0 || CameraManager.getInstance().isCinematic()); i++) EngineLoop.Frame();
		Assert.False(CameraManager.getInstance().isCinematic());
	}

	public static void Run(string script)
	{
		GameHost.Run(new InputScript(script));
		Assert.False(ErrorManager.hasErrorOcurred());
	}
}
