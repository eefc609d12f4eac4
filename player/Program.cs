// The start: does the engine's part for the scripts (see README). Options: --size WxH, --data DIR, --scene NAME (first scene).
// Commands come from the arguments (one per argument) or, with none, from stdin, one a line.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			var commands = new List<string>();
			int width = 1920, height = 1080;
			string firstScene = "Splash";
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--size" && i + 1 < args.Length)
				{
					string[] wh = args[++i].Split('x');
					width = int.Parse(wh[0]);
					height = int.Parse(wh[1]);
				}
				else if (args[i] == "--data" && i + 1 < args.Length)
					EngineHost.DataPath = args[++i];
				else if (args[i] == "--scene" && i + 1 < args.Length)
					firstScene = args[++i];
				else
					commands.Add(args[i]);
			}
			var player = new GamePlayer(width, height);
			player.Start(firstScene);
			IEnumerable<string> lines = commands.Count > 0 ? commands : ReadStdin();
			foreach (string line in lines)
			{
				string output = player.Run(line);
				if (!string.IsNullOrEmpty(output))
					Console.WriteLine(output);
				if (EngineHost.QuitRequested)
				{
					Console.WriteLine("quit");
					break;
				}
			}
			return 0;
		}

		static IEnumerable<string> ReadStdin()
		{
			string line;
			while ((line = Console.ReadLine()) != null)
				yield return line;
		}
	}
}
