using System;
using System.IO;
using Xunit;

namespace Game.Tests
{
	public class InfectionTests
	{
		static string st(Host.Session s)
		{
			return "== inf " + s.hero.Infection() + " " + s.hero.getHeroForm() + " camp " + s.hero.Camp + " HP " + s.hero.HP + " portrait " + s.world.ui.heroPortrait.body.sprite?.name + " skill " + s.world.ui.skillText.text;
		}

		[Fact]
		public void probe()
		{
			var s = Play.newGame(1);
			var o = new System.Text.StringBuilder();
			s.execute("wait 4");
			foreach (var c in new[] { "tap 7 4", "tap 8 4", "tap 9 4", "tap 13 4" }) o.AppendLine(s.execute(c));
			o.AppendLine(s.show());
			int hx = s.hero.getPos() % s.world.getLevel().width(), hy = s.hero.getPos() / s.world.getLevel().width();
			s.hero.changeInfection(100);
			o.AppendLine(st(s));
			var z = s.world.createMob("Zombie", hx + 1, hy);
			var m = s.world.createMob("Man", hx - 1, hy);
			var m2 = s.world.createMob("Researcher", hx, hy + 1);
			o.AppendLine(s.show());
			for (int i = 0; i < 4; i++) { o.AppendLine(s.execute($"tap {hx} {hy}")); o.AppendLine(st(s)); }
			o.AppendLine(s.show());
			o.AppendLine(s.execute("click SkillButton"));
			o.AppendLine(st(s));
			o.AppendLine(s.show());
			for (int i = 0; i < 3; i++) { o.AppendLine(s.execute($"tap {hx} {hy}")); o.AppendLine(st(s)); }
			o.AppendLine(s.show());
			s.world.createItemInCharBag("Antiserum", s.hero, 2);
			o.AppendLine(s.execute("click BagButton"));
			o.AppendLine(s.execute("click Slot1"));
			o.AppendLine(s.execute("click Button1"));
			o.AppendLine(st(s));
			o.AppendLine(s.execute("click Slot1"));
			o.AppendLine(s.execute("click Button1"));
			o.AppendLine(st(s));
			o.AppendLine(s.show());
			o.AppendLine(string.Join("\n", UnityEngine.Headless.Player.Errors));
			File.WriteAllText("/tmp/infx/probe.txt", o.ToString());
		}
			[Fact]
		public void probe2()
		{
			var s = Play.newGame(2);
			var o = new System.Text.StringBuilder();
			s.execute("wait 4");
			s.hero.changeInfection(95);
			o.AppendLine(st(s) + " form " + s.world.ui.formText.text);
			s.world.createItemInCharBag("Antiserum", s.hero, 2);
			s.world.createItemInCharBag("Zombie Makeup", s.hero, 2);
			o.AppendLine(s.execute("click BagButton"));
			o.AppendLine(s.execute("click Slot1"));
			o.AppendLine(s.show());
			o.AppendLine(s.execute("click Button1"));
			o.AppendLine(st(s) + " form " + s.world.ui.formText.text);
			o.AppendLine(s.execute("click Slot1"));
			o.AppendLine(s.execute("click Button1"));
			o.AppendLine(st(s) + " form " + s.world.ui.formText.text);
			o.AppendLine(s.execute("click Slot1"));
			o.AppendLine(s.show());
			o.AppendLine(s.execute("click Button1"));
			o.AppendLine(st(s) + " form " + s.world.ui.formText.text + " sprite " + s.hero.transform.Find("sprite").GetComponent<UnityEngine.SpriteRenderer>().sprite?.name);
			o.AppendLine(s.execute("click CloseButton"));
			foreach (var c in new[] { "tap 7 4", "tap 8 4", "tap 9 4", "tap 13 4" }) o.AppendLine(s.execute(c));
			o.AppendLine(s.execute("click BagButton"));
			o.AppendLine(s.execute("click Slot1"));
			o.AppendLine(s.execute("click Button1"));
			o.AppendLine(s.execute("click CloseButton"));
			int hx = s.hero.getPos() % s.world.getLevel().width(), hy = s.hero.getPos() / s.world.getLevel().width();
			var z = s.world.createMob("Zombie", hx + 1, hy);
			o.AppendLine(st(s) + " form " + s.world.ui.formText.text);
			for (int i = 0; i < 3; i++) { o.AppendLine(s.execute($"tap {hx} {hy}")); o.AppendLine(st(s)); }
			o.AppendLine(s.show());
			int w = s.world.getLevel().width();
			o.AppendLine(s.execute($"tap {z.getPos() % w} {z.getPos() / w}"));
			o.AppendLine(st(s) + " form " + s.world.ui.formText.text + " sprite " + s.hero.transform.Find("sprite").GetComponent<UnityEngine.SpriteRenderer>().sprite?.name);
			for (int i = 0; i < 3; i++) { o.AppendLine(s.execute($"tap {hx} {hy}")); o.AppendLine(st(s)); }
			o.AppendLine(s.show());
			o.AppendLine(string.Join("\n", UnityEngine.Headless.Player.Errors));
			File.WriteAllText("/tmp/infx/probe2.txt", o.ToString());
		}
			[Fact]
		public void probe3()
		{
			var s = Play.newGame(3);
			var o = new System.Text.StringBuilder();
			s.execute("wait 4");
			foreach (var c in new[] { "tap 7 4", "tap 8 4", "tap 9 4", "tap 13 4" }) o.AppendLine(s.execute(c));
			int w = s.world.getLevel().width();
			int hx = s.hero.getPos() % w, hy = s.hero.getPos() / w;
			o.AppendLine(s.show());
			var z = s.world.createMob("Zombie", hx + 1, hy);
			var z2 = s.world.createMob("Zombie", hx + 3, hy);
			var m = s.world.createMob("Man", hx - 1, hy);
			z.addHP(-5); m.addHP(-5);
			o.AppendLine(s.show());
			o.AppendLine(s.execute("click SkillButton"));
			o.AppendLine(st(s));
			o.AppendLine(s.show());
			for (int i = 0; i < 32; i++) { o.AppendLine(s.execute("click SkillButton")); o.AppendLine(s.execute("swipe l") + s.execute("swipe r")); o.AppendLine(st(s)); }
			o.AppendLine(s.show());
			o.AppendLine(string.Join("\n", UnityEngine.Headless.Player.Errors));
			File.WriteAllText("/tmp/infx/probe3.txt", o.ToString());
		}
			[Fact]
		public void probe4()
		{
			var s = Play.newGame(3);
			var o = new System.Text.StringBuilder();
			s.execute("wait 4");
			foreach (var c in new[] { "tap 7 4", "tap 8 4", "tap 9 4", "tap 13 4" }) o.AppendLine(s.execute(c));
			int w = s.world.getLevel().width();
			int hx = s.hero.getPos() % w, hy = s.hero.getPos() / w;
			s.hero.changeInfection(100);
			var m = s.world.createMob("Man", hx - 1, hy);
			m.addHP(100);
			o.AppendLine(s.execute("click SkillButton"));
			o.AppendLine(st(s) + " buffs " + s.hero.findBuff(Buff.BuffType.CanInfect));
			for (int i = 0; i < 6; i++) { o.AppendLine(s.execute($"tap {hx - 1} {hy}")); o.AppendLine(st(s) + " man inf " + (m ? m.findBuff(Buff.BuffType.Infect)+"" : "gone")); }
			o.AppendLine(s.show());
			o.AppendLine("created " + s.hero.zombiesCreated);
			o.AppendLine(string.Join("\n", UnityEngine.Headless.Player.Errors));
			File.WriteAllText("/tmp/infx/probe4.txt", o.ToString());
		}
			[Fact]
		public void probe5()
		{
			var s = Play.newGame(3);
			var o = new System.Text.StringBuilder();
			s.execute("wait 4");
			s.hero.changeInfection(95);
			s.world.createItemInCharBag("Human Makeup", s.hero, 1);
			o.AppendLine(st(s) + " form " + s.world.ui.formText.text);
			foreach (var c in new[] { "tap 7 4", "tap 8 4", "tap 9 4", "tap 13 4" }) o.AppendLine(s.execute(c));
			o.AppendLine(st(s) + " form " + s.world.ui.formText.text + " sprite " + s.hero.transform.Find("sprite").GetComponent<UnityEngine.SpriteRenderer>().sprite?.name);
			o.AppendLine(s.show());
			o.AppendLine(s.execute("click BagButton"));
			o.AppendLine(s.execute("click Slot1"));
			o.AppendLine(s.execute("click Button1"));
			o.AppendLine(st(s) + " form " + s.world.ui.formText.text + " sprite " + s.hero.transform.Find("sprite").GetComponent<UnityEngine.SpriteRenderer>().sprite?.name);
			o.AppendLine(s.execute("click CloseButton"));
			int w = s.world.getLevel().width();
			int hx = s.hero.getPos() % w, hy = s.hero.getPos() / w;
			o.AppendLine(s.execute($"tap {hx-6} {hy}"));
			o.AppendLine(st(s) + " form " + s.world.ui.formText.text + " sprite " + s.hero.transform.Find("sprite").GetComponent<UnityEngine.SpriteRenderer>().sprite?.name);
			o.AppendLine(s.execute($"tap {hx} {hy}"));
			o.AppendLine(st(s) + " form " + s.world.ui.formText.text + " sprite " + s.hero.transform.Find("sprite").GetComponent<UnityEngine.SpriteRenderer>().sprite?.name);
			o.AppendLine(s.show());
			o.AppendLine(string.Join("\n", UnityEngine.Headless.Player.Errors));
			File.WriteAllText("/tmp/infx/probe5.txt", o.ToString());
		}
			[Fact]
		public void probe6()
		{
			var s = Play.newGame(3);
			var o = new System.Text.StringBuilder();
			s.execute("wait 4");
			foreach (var c in new[] { "tap 7 4", "tap 8 4", "tap 9 4", "tap 13 4" }) o.AppendLine(s.execute(c));
			int w = s.world.getLevel().width();
			int hx = s.hero.getPos() % w, hy = s.hero.getPos() / w;
			s.hero.changeInfection(50);
			o.AppendLine(st(s));
			s.world.createItemInCell("Toilet", s.hero.getPos() - 1, 1);
			o.AppendLine(s.show());
			o.AppendLine(s.execute($"tap {hx-1} {hy}"));
			o.AppendLine(st(s));
			s.world.getLevel().map[s.hero.getPos() - 1].type = 262;
			o.AppendLine(s.execute($"tap {hx-2} {hy}"));
			o.AppendLine(s.execute($"tap {hx-1} {hy}"));
			o.AppendLine(st(s));
			o.AppendLine(s.execute($"tap {hx-2} {hy}"));
			var imp = s.world.createMob("Infection Stealer", hx - 1, hy);
			o.AppendLine(s.show());
			o.AppendLine(string.Join("\n", UnityEngine.Headless.Player.Errors));
			File.WriteAllText("/tmp/infx/probe6.txt", o.ToString());
		}
	}
}
