using System.Collections.Generic;
using Host;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
	public class ThrowTests
	{
		ITestOutputHelper o;
		public ThrowTests(ITestOutputHelper o) { this.o = o; }
		void P(string s) { o.WriteLine(s); }

		Session start(out Mob z, int x = 5, string mob = "Zombie")
		{
			Session s = Play.newGame(1);
			s.execute("wait 4");
			z = mob == null ? null : s.world.createMob(mob, x, 4);
			return s;
		}
		void E() { P("ERR " + string.Join("\n", UnityEngine.Headless.Player.Errors)); }

		[Fact]
		public void pickPlanted()
		{
			Mob z; Session s = start(out z, 6, null);
			Item b = s.world.createItemInCharBag("Pipe Bomb", s.hero, 1);
			s.execute("click Shortcut1");
			P(s.execute("tap 4 4"));
			P("units " + s.world.turnManager.getUnitCount() + " t " + s.world.turnManager.getWorldTime());
			P(s.execute("tap 4 4"));
			P("bag " + s.hero.getBagItems().Count + " hero " + s.hero.getPos() + " units " + s.world.turnManager.getUnitCount());
			for (int i = 0; i < 5; i++) P(s.execute("tap 5 4") + s.execute("tap 4 4") + " hp " + s.hero.HP + " bag " + s.hero.getBagItems().Count + " hero " + s.hero.getPos() + " t " + s.world.turnManager.getWorldTime() + " b " + (b == null ? "null" : b.getPos()+""));
			E();
		}

		[Fact]
		public void wall()
		{
			Mob z; Session s = start(out z, 4, null);
			Item b = s.world.createItemInCharBag("Bomb Plus", s.hero, 1);
			s.execute("click Shortcut1");
			P(s.execute("tap 3 0"));
			P("hero " + s.hero.HP + " bomb " + (b == null ? "null" : b.getPos() + ""));
			P(s.show());
			E();
		}

		[Fact]
		public void cancel()
		{
			Mob z; Session s = start(out z, 4, null);
			s.world.createItemInCharBag("Bomb Plus", s.hero, 1);
			s.execute("click Shortcut1");
			P(s.execute("click CancelButton"));
			P(s.execute("tap 4 4"));
			P("hero at " + s.hero.getPos() + " bag " + s.hero.getBagItems()[0].Amount);
			P(s.execute("tap 5 4"));
			P("hero at " + s.hero.getPos() + " bag " + s.hero.getBagItems()[0].Amount);
			E();
		}
	}
}
