// Console host: the start command. Reads commands from stdin and prints what the player would see.
using System;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			// Session passes the seed to UnityEngine.Random.InitState, so two runs repeat each
			// other only when both are given the same --seed.
			int seed = Environment.TickCount;
			string data = "save";
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--seed" && i + 1 < args.Length)
				{
					seed = int.Parse(args[++i]);
				}
				else if (args[i] == "--data" && i + 1 < args.Length)
				{
					data = args[++i];
				}
				else
				{
					// Any unknown argument, or a flag given as the last word with no value after
					// it, prints usage and exits with code 2 before a session is built.
					Console.Error.WriteLine("usage: Host [--seed N] [--data DIR]");
					return 2;
				}
			}

			Session session = new Session(seed, data);
			Console.WriteLine("Commands: new, continue, tap X Y, swipe DIR, drag DIR, pinch in|out, click NAME, wait S, show, quit");
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				// Both "quit" and the end of stdin fall through to session.quit, which sends an
				// application pause and runs one more frame.
				if (line.Trim() == "quit")
				{
					break;
				}
				string output = session.execute(line);
				// A command that adds no log lines returns an empty string, so nothing is printed.
				if (output.Length > 0)
				{
					Console.WriteLine(output);
				}
			}
			session.quit();
			return 0;
		}
	}
}
