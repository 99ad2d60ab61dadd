// Runs the game as its user does: the host program with an input script, HOME pointing at a scratch folder.
using System;
using System.Diagnostics;
using System.IO;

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

	public static HostResult Run(string script, string home = null, int frames = -1, bool screen = true)
	{
		home = home ?? NewHome();
		string scriptFile = Path.Combine(home, "input-" + Guid.NewGuid().ToString("N") + ".txt");
		File.WriteAllText(scriptFile, script);
		var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
		info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
		info.ArgumentList.Add("--input");
		info.ArgumentList.Add(scriptFile);
		if (frames >= 0) { info.ArgumentList.Add("--frames"); info.ArgumentList.Add(frames.ToString()); }
		if (screen) info.ArgumentList.Add("--screen");
		info.Environment["HOME"] = home;
		info.Environment.Remove("SteamAppId");
		using var process = Process.Start(info);
		var errors = process.StandardError.ReadToEndAsync();
		string output = process.StandardOutput.ReadToEnd();
		process.WaitForExit();
		return new HostResult { ExitCode = process.ExitCode, Output = output, Errors = errors.Result, Home = home };
	}
}
