// The start: builds the scene "game" and plays it from commands on standard input, one a line:
// tap NAME [K], drag NAME [K] DX DY, wait N, back, show [NAME]. The save folder is --save DIR,
// else the environment variable GAME_SAVE, else save/ under the working directory.
using System;
using UnityEngine;

static class Program {

	static void Main (string[] args) {
		string save = args.Length > 1 && args [0] == "--save" ? args [1] : Environment.GetEnvironmentVariable ("GAME_SAVE") ?? "save";
		GameScene.Start (save, 1);
		for (string line; !PlayerLoop.quit && (line = Console.ReadLine ()) != null;) {
			Console.WriteLine ("> " + line);
			Commands.Run (line);
		}
	}
}
