// Shared set-up for the tests: a host session with its own data folder and seed, run one test at a time.
using System;
using System.IO;
using Host;
using UnityEngine.Headless;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public static class Play
	{
		public static Session start(int seed, string data = null)
		{
			data = data ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			return new Session(seed, data);
		}

		public static Session newGame(int seed)
		{
			Session s = start(seed);
			s.execute("new");
			return s;
		}

		public static void noErrors()
		{
			Assert.True(Player.ErrorCount == 0, string.Join("\n", Player.Errors));
		}
	}
}
