// The host's part of the engine: it builds the scenes a Unity player would load, runs frames and delivers input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Headless;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
	public class Session
	{
		const int MaxSettleFrames = 30 * 60;
		const float SwipeLength = 200f;
		static readonly Dictionary<string, Vector2> Dirs = new Dictionary<string, Vector2>
		{
			{ "u", new Vector2(0, 1) }, { "d", new Vector2(0, -1) }, { "l", new Vector2(-1, 0) }, { "r", new Vector2(1, 0) },
			{ "ul", new Vector2(-1, 1) }, { "ur", new Vector2(1, 1) }, { "dl", new Vector2(-1, -1) }, { "dr", new Vector2(1, -1) },
		};
		string lastLog;
		int lastLogCount;
		StringBuilder newLogs = new StringBuilder();

		public Session(int seed, string dataDir)
		{
			// One process may hold several sessions (the tests): start from what a fresh process has.
			Player.Reset();
			GLog.clear();
			GameRunData.LoadingDataVer = 0;
			Player.DataPath = dataDir;
			UnityEngine.Random.InitState(seed);
			Player.RegisterScene("menu", buildMenu);
			Player.RegisterScene("loading", buildLoading);
			Player.RegisterScene("game", buildGame);

			// The objects a boot scene creates; they live across scenes.
			new GameObject("GameLogic").AddComponent<GameLogic>();
			new GameObject("GameRunData").AddComponent<GameRunData>();
			new GameObject("EvlaRixAds").AddComponent<EvlaRixAds>();
			new GameObject("AudioManager").AddComponent<AudioManager>();
			GameRunData.Instance.Load();
			EvlaRixAds.Instance.Init();
			SceneManager.LoadScene("menu");
			Player.RunFrame();
		}

		public World world
		{
			get { return World.instance; }
		}

		public Hero hero
		{
			get { return World.instance == null ? null : World.instance.getHero(); }
		}

		static void buildMenu()
		{
			new GameObject("Menu").AddComponent<Menu>();
		}

		static void buildLoading()
		{
			new GameObject("Loading").AddComponent<LoadingScene>();
		}

		static GameObject load(string path)
		{
			return (GameObject)Resources.Load(path);
		}

		static void buildGame()
		{
			GameObject worldGO = new GameObject("World");
			worldGO.SetActive(false);
			// TurnMgr is added first so that its Start (which clears the unit list) runs before World's.
			TurnMgr turnMgr = worldGO.AddComponent<TurnMgr>();
			World w = worldGO.AddComponent<World>();
			worldGO.AddComponent<WarFog>().warFogPrefab = load("Prefabs/WarFog");
			worldGO.AddComponent<SwipeManager>();

			new GameObject("Design").AddComponent<Design>();

			GameObject cameraGO = new GameObject("Main Camera");
			cameraGO.SetActive(false);
			cameraGO.transform.position = new Vector3(0, 0, -10);
			cameraGO.AddComponent<Camera>().orthographic = true;
			cameraGO.AddComponent<TouchCamera>();
			cameraGO.AddComponent<MouseZoomPan>();
			cameraGO.AddComponent<CameraFollowChar>();
			CameraZoomLevel zoom = cameraGO.AddComponent<CameraZoomLevel>();
			cameraGO.SetActive(true);

			new GameObject("EventSystem").AddComponent<EventSystem>();

			GameObject managers = new GameObject("Managers");
			GameObject ui = UnityEngine.Object.Instantiate(load("Prefabs/UI/GameUI"));
			ui.name = "UI";

			w.turnManager = turnMgr;
			w.heroPrefab = load("Prefabs/Hero");
			w.mobPrefab = load("Prefabs/Mob");
			w.tilePrefab = load("Prefabs/Tile");
			w.itemPrefab = load("Prefabs/Item");
			w.locationHaloPrefab = load("Prefabs/LocationHalo");
			w.heroHUDPrefab = load("Prefabs/HeroHUD");
			w.mobHUDPrefab = load("Prefabs/MobHUD");
			w.humanBloodPrefab = load("Prefabs/HumanBlood");
			w.plantBloodPrefab = load("Prefabs/PlantBlood");
			w.machineBloodPrefab = load("Prefabs/MachineBlood");
			w.bloodAnimPrefabs = new GameObject[] { load("Prefabs/BloodAnim") };
			w.fleshECSPrefab = load("Prefabs/Actors/Flesh");
			w.brainsOnGroundECSPrefab = load("Prefabs/Actors/BrainsOnGround");
			w.DialogueMgr = managers.AddComponent<DialogManager>();
			w.QuestMgr = managers.AddComponent<QuestSystem.QuestManager>();
			w.soulParticles = managers.AddComponent<SoulParticles>();
			w.effects = managers.AddComponent<Effects>();
			w.mainCamera = cameraGO;
			w.ui = ui.GetComponent<UI>();
			w.bagUI = ui.GetComponentsInChildren<BagUI>(true)[0];
			w.heroStaticsUI = ui.GetComponentsInChildren<HeroStaticsUI>(true)[0];
			// The scene's persistent listener: the zoom button drives the camera's zoom level.
			foreach (Button b in ui.GetComponentsInChildren<Button>(true))
			{
				if (b.name == "ZoomButton")
				{
					b.onClick.AddListener(zoom.switchZoomLevel);
				}
			}
			worldGO.SetActive(true);
		}

		public string execute(string line)
		{
			string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				return string.Empty;
			}
			string error = null;
			switch (words[0])
			{
				case "new":
				case "continue":
					// The menu's two buttons: a new game starts from no saved floors; Continue needs a saved hero.
					if (words[0] == "continue" && !ES2.Exists("hero.txt" + SingletonPersistMonoBehaviour<GameLogic>.Instance.profilePostfix))
					{
						error = "no saved game";
						break;
					}
					SingletonPersistMonoBehaviour<GameLogic>.Instance.IsNewGame = words[0] == "new";
					if (words[0] == "new")
					{
						Menu.clearSaveData();
					}
					LoadingScene.targetSceneName = "game";
					SceneManager.LoadScene("loading");
					settle(2);
					break;
				case "tap":
					error = tap(words);
					break;
				case "swipe":
					error = swipe(words);
					break;
				case "drag":
					error = drag(words);
					break;
				case "pinch":
					error = pinch(words);
					break;
				case "click":
					error = click(line.Trim().Substring(5).Trim());
					break;
				case "wait":
					float seconds;
					if (words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
					{
						error = "usage: wait S";
						break;
					}
					for (int i = 0; i < Mathf.RoundToInt(seconds * 60); i++)
					{
						frame();
					}
					break;
				case "show":
					return show();
				default:
					error = "unknown command: " + words[0];
					break;
			}
			return error ?? newLogLines();
		}

		public void quit()
		{
			Player.SendApplicationPause(true);
			frame();
		}

		// Runs frames until nothing moves and the hero waits for input, at most 30 s of game time.
		public void settle(int minFrames)
		{
			int quiet = 0;
			for (int i = 0; i < MaxSettleFrames; i++)
			{
				frame();
				quiet = (i + 1 >= minFrames && isWaitingForInput()) ? quiet + 1 : 0;
				if (quiet >= 2)
				{
					return;
				}
			}
		}

		bool isWaitingForInput()
		{
			Hero h = hero;
			return h != null && h.isAlive() && !h.isFinishedMyTurn() && !h.isDoingOtherAction() && DOTween.TotalPlayingTweens() == 0;
		}

		string tap(string[] words)
		{
			int x, y;
			if (words.Length != 3 || !int.TryParse(words[1], out x) || !int.TryParse(words[2], out y))
			{
				return "usage: tap X Y";
			}
			if (world == null || world.getLevel() == null)
			{
				return "no game: use new or continue";
			}
			Level level = world.getLevel();
			if (x < 0 || y < 0 || x >= level.width() || y >= level.height())
			{
				return "outside the map";
			}
			// Aimed a quarter tile above the centre: the game reads a tap on a tile's lower half, over an object
			// or on a wall, as meant for the tile below (World.worldPosToTile), and the centre is not exact in floats.
			Vector3 screen = Camera.main.WorldToScreenPoint(World.TileToWorldPos(x, y) + new Vector3(0, World.TileSize / 4, 0));
			Player.SetMouse(screen, true);
			frame();
			Player.SetMouse(screen, false);
			settle(1);
			return null;
		}

		string swipe(string[] words)
		{
			Vector2 dir;
			if (words.Length != 2 || !Dirs.TryGetValue(words[1], out dir))
			{
				return "usage: swipe u|d|l|r|ul|ur|dl|dr";
			}
			Vector3 start = new Vector3(Screen.width / 2, Screen.height / 2, 0);
			Player.SetMouse(start, true);
			frame();
			Player.SetMouse(start + (Vector3)(dir * (SwipeLength / 2)), true);
			frame();
			Player.SetMouse(start + (Vector3)(dir * SwipeLength), false);
			settle(1);
			return null;
		}

		// One finger held past the camera's hold time at the centre, then moved three cells that way and lifted.
		string drag(string[] words)
		{
			Vector2 dir;
			if (words.Length != 2 || !Dirs.TryGetValue(words[1], out dir))
			{
				return "usage: drag u|d|l|r|ul|ur|dl|dr";
			}
			if (world == null)
			{
				return "no game: use new or continue";
			}
			Vector2 at = new Vector2(Screen.width / 2, Screen.height / 2);
			// A cell in screen pixels at the camera's size; the finger moves half a cell a frame.
			float cell = World.TileSize * Screen.height / (2 * Camera.main.orthographicSize);
			touch(TouchPhase.Began, at);
			for (int i = 0; i <= TouchCamera.HoldingTime * 60; i++)
			{
				touch(TouchPhase.Stationary, at);
			}
			for (int i = 0; i < 6; i++)
			{
				at += dir * (cell / 2);
				touch(TouchPhase.Moved, at);
			}
			touch(TouchPhase.Ended, at);
			Player.SetTouches(null);
			settle(1);
			return null;
		}

		// Two fingers either side of the centre: in spreads them to twice their distance, out brings them to half.
		string pinch(string[] words)
		{
			if (words.Length != 2 || (words[1] != "in" && words[1] != "out"))
			{
				return "usage: pinch in|out";
			}
			if (world == null)
			{
				return "no game: use new or continue";
			}
			Vector2 centre = new Vector2(Screen.width / 2, Screen.height / 2), d = new Vector2(0, 0);
			float from = words[1] == "in" ? 50 : 100, to = words[1] == "in" ? 100 : 50;
			for (int i = 0; i <= 6; i++)
			{
				d = new Vector2(from + (to - from) * i / 6, 0);
				touch(i == 0 ? TouchPhase.Began : TouchPhase.Moved, centre - d, centre + d);
			}
			touch(TouchPhase.Ended, centre - d, centre + d);
			Player.SetTouches(null);
			settle(1);
			return null;
		}

		// One frame with fingers at these screen points; as on a phone, the mouse follows the first finger.
		void touch(TouchPhase phase, params Vector2[] at)
		{
			Player.SetTouches(Array.ConvertAll(at, p => new Touch { position = p, phase = phase }));
			Player.SetMouse(at[0], phase != TouchPhase.Ended);
			frame();
		}

		string click(string name)
		{
			List<Button> found = new List<Button>();
			foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(Button)))
			{
				Button b = (Button)o;
				string path = pathOf(b.transform);
				if (b.name == name || path == name || path.EndsWith("/" + name))
				{
					found.Add(b);
				}
			}
			if (found.Count == 0)
			{
				return "no active button named " + name;
			}
			// Buttons with one path are copies that look alike (a shop's units of one item): the first is pressed.
			List<string> paths = found.ConvertAll(b => pathOf(b.transform));
			if (paths.Exists(p => p != paths[0]))
			{
				return "ambiguous: " + string.Join(", ", paths);
			}
			if (!found[0].interactable)
			{
				return name + " is not interactable";
			}
			// A click runs between frames; an exception in a listener is logged as Unity's event system does.
			try
			{
				found[0].onClick.Invoke();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			settle(1);
			return null;
		}

		static string pathOf(Transform t)
		{
			string path = t.name;
			for (Transform p = t.parent; p != null; p = p.parent)
			{
				path = p.name + "/" + path;
			}
			return path;
		}

		static string plain(string text)
		{
			return Regex.Replace(text ?? string.Empty, "<[^>]*>", string.Empty).Replace("\n", " | ");
		}

		// One frame; the log lines it adds are kept for the command's output (a restart clears the log).
		void frame()
		{
			Player.RunFrame();
			List<string> logs = GLog.getFullLogs();
			int from = lastLogCount;
			if (from > logs.Count || (from > 0 && !ReferenceEquals(logs[from - 1], lastLog)))
			{
				// Cleared, or the oldest lines were dropped at capacity: look for the last line seen.
				from = logs.Count;
				while (from > 0 && !ReferenceEquals(logs[from - 1], lastLog))
				{
					from--;
				}
			}
			for (int i = from; i < logs.Count; i++)
			{
				newLogs.Append(newLogs.Length > 0 ? "\n" : string.Empty).Append("log: ").Append(plain(logs[i]));
			}
			lastLog = logs.Count > 0 ? logs[logs.Count - 1] : null;
			lastLogCount = logs.Count;
		}

		string newLogLines()
		{
			string lines = newLogs.ToString();
			newLogs.Clear();
			return lines;
		}

		public string show()
		{
			StringBuilder sb = new StringBuilder();
			if (world != null && world.getLevel() != null && hero != null)
			{
				showMap(sb);
			}
			else
			{
				sb.AppendLine("(no game: use new or continue)");
			}
			foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(Text)))
			{
				Text t = (Text)o;
				if (string.IsNullOrEmpty(t.text))
				{
					continue;
				}
				// A text over a map object (a name, a speech bubble) is shown with its owner, while it is in view.
				BaseObject owner = t.GetComponentInParent<BaseObject>();
				if (owner != null && world != null && world.getLevel() != null && owner.getPos() >= 0)
				{
					if (!world.Visible(owner.getPos()))
					{
						continue;
					}
					Level level = world.getLevel();
					sb.Append(owner == hero ? "hero" : owner.name).Append(" (").Append(owner.getPos() % level.width()).Append(',')
						.Append(owner.getPos() / level.width()).Append(") ");
				}
				sb.Append(t.name).Append(": ").AppendLine(plain(t.text));
			}
			List<string> logs = GLog.getFullLogs();
			for (int i = Math.Max(0, logs.Count - 6); i < logs.Count; i++)
			{
				sb.Append("log: ").AppendLine(plain(logs[i]));
			}
			newLogs.Clear();
			return sb.ToString().TrimEnd();
		}

		void showMap(StringBuilder sb)
		{
			Level level = world.getLevel();
			int width = level.width();
			int hx = hero.getPos() % width, hy = hero.getPos() / width;
			int x0 = Math.Max(0, hx - 20), x1 = Math.Min(width - 1, hx + 20);
			int y0 = Math.Max(0, hy - 10), y1 = Math.Min(level.height() - 1, hy + 10);
			sb.Append("Depth ").Append(world.Depth).Append("  hero at (").Append(hx).Append(',').Append(hy).Append(")  HP ")
				.Append(hero.HP).Append('/').Append(hero.MaxHP);
			Camera cam = Camera.main;
			sb.Append("  camera at (").Append(Mathf.RoundToInt(cam.transform.position.x / World.TileSize)).Append(',')
				.Append(Mathf.RoundToInt(cam.transform.position.y / World.TileSize)).Append(") size ")
				.AppendLine(cam.orthographicSize.ToString("0.##", CultureInfo.InvariantCulture));
			StringBuilder tens = new StringBuilder("    "), units = new StringBuilder("    ");
			for (int x = x0; x <= x1; x++)
			{
				tens.Append(x % 10 == 0 ? (char)('0' + x / 10 % 10) : ' ');
				units.Append((char)('0' + x % 10));
			}
			sb.AppendLine(tens.ToString().TrimEnd()).AppendLine(units.ToString());
			List<string> legend = new List<string>();
			for (int y = y1; y >= y0; y--)
			{
				sb.Append(y.ToString().PadLeft(3)).Append(' ');
				for (int x = x0; x <= x1; x++)
				{
					sb.Append(glyph(level, x + y * width, legend));
				}
				sb.AppendLine();
			}
			foreach (string l in legend)
			{
				sb.AppendLine(l);
			}
		}

		char glyph(Level level, int cell, List<string> legend)
		{
			LevelCell c = level.map[cell];
			if (!c.visited && !c.mapped)
			{
				return ' ';
			}
			string at = " (" + (cell % level.width()) + "," + (cell / level.width()) + ")";
			if (cell == hero.getPos())
			{
				return '@';
			}
			if (world.Visible(cell))
			{
				List<BaseObject> objects = world.getBaseObjectsInCell(cell);
				Character ch = objects.Find(o => o is Character && o != hero) as Character;
				if (ch != null)
				{
					char g = char.ToUpperInvariant(ch.name[0]);
					legend.Add(g + " " + ch.name + at + " HP " + ch.HP + "/" + ch.MaxHP + " " + ch.Camp);
					return g;
				}
				List<Item> items = world.getItemsAtPos(cell);
				if (items != null && items.Count > 0)
				{
					legend.Add("* " + string.Join(", ", items.ConvertAll(i => i.name)) + at);
					return '*';
				}
				BaseObject thing = objects.Find(o => o != hero);
				if (thing != null)
				{
					legend.Add("& " + thing.name + at);
					return '&';
				}
			}
			switch (c.type)
			{
				case Tiles.ENTRANCE:
					return '<';
				case Tiles.EXIT:
				case Tiles.LOCKED_EXIT:
					return '>';
				case Tiles.DOOR:
				case Tiles.OPEN_DOOR:
				case Tiles.LOCKED_DOOR:
					return '+';
			}
			return c.passable ? '.' : '#';
		}
	}
}
