/*
 * Checks that a new game starts at depth 0 on a passable cell, with the Base floor shown.
 */
using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		[Fact]
		public void newGameLandsInTheBase()
		{
			var s = Play.newGame(1);
			Assert.Equal(0, s.world.Depth);
			Assert.True(s.world.getLevel().map[s.hero.getPos()].passable);
			Assert.Contains("FloorText: Base", s.show());
			Play.noErrors();
		}
	}
}
