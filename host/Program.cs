// Starts the game: dotnet run --project host -- [--frames N] [--input FILE] [--screen]
using System;
using UnityEngine;

// --frames and --input each take the argument after them; a flag given last without its value, or
// any unknown argument, prints the usage and exits with code 2.
int frames = -1;
string input = null;
bool screen = false;
for (int i = 0; i < args.Length; i++)
{
	if (args[i] == "--frames" && i + 1 < args.Length) frames = int.Parse(args[++i]);
	else if (args[i] == "--input" && i + 1 < args.Length) input = args[++i];
	else if (args[i] == "--screen") screen = true;
	else
	{
		Console.Error.WriteLine("usage: Host [--frames N] [--input FILE] [--screen]");
		return 2;
	}
}

// Without --input an empty script is used, so only --frames or the end of that script limits the
// run.
InputScript script = input != null ? InputScript.FromFile(input) : new InputScript("");
GameHost.CreateScene();
int ran;
try
{
	ran = GameHost.Run(script, frames);
}
catch (FormatException e)
{
	Console.Error.WriteLine(e.Message);
	return 3;
}
if (screen) script.PrintScreen();
EngineLoop.Quit();
Console.WriteLine("ran " + ran + " frames" + (EngineLoop.QuitRequested ? ", quit by the game" : ""));
// When the game has shown its error screen, the exit code is 1 and not 0.
if (Planetbase.ErrorManager.hasErrorOcurred())
{
	Console.Error.WriteLine("the game showed its error screen");
	return 1;
}
return 0;
