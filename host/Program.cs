// The start: `dotnet run --project host [-- SceneName]` (default GameScene). PlayerPrefs live in the file
// named by the PLAYERPREFS environment variable (default ./playerprefs.txt); GAME_SEED seeds Random
// (default 1). Typed commands come from stdin until `quit` or end of input.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string scene = args.Length > 0 ? args[0] : "GameScene";
		string prefs = Environment.GetEnvironmentVariable("PLAYERPREFS");
		if (string.IsNullOrEmpty(prefs)) prefs = Path.Combine(Directory.GetCurrentDirectory(), "playerprefs.txt");
		int seed;
		if (!int.TryParse(Environment.GetEnvironmentVariable("GAME_SEED"), out seed)) seed = 1;

		Scenes.Setup(prefs, seed);
		if (Array.IndexOf(Scenes.Names, scene) < 0)
		{
			Console.Error.WriteLine("unknown scene '" + scene + "'; scenes: " + string.Join(", ", Scenes.Names));
			return 2;
		}
		Commands commands = new Commands(Console.Out);
		Console.Out.WriteLine("scene " + scene + " (prefs: " + prefs + "); type help for the commands");
		Scenes.Start(scene);
		Engine.Frame();	// a scene is shown, and can be touched, after its first frame
		commands.ReportErrors();

		bool echo = Console.IsInputRedirected;
		string line;
		while (!commands.Quit && (line = Console.In.ReadLine()) != null)
		{
			if (echo && line.Trim().Length > 0) Console.Out.WriteLine("> " + line.Trim());
			commands.Run(line);
		}
		return 0;
	}
}
