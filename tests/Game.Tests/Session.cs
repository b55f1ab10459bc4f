// A game session for a test: a fresh save folder, the start booted with a fixed seed, commands run through the
// start's own Commands, and what the program prints captured.
using System;
using System.IO;
using System.Linq;
using System.Text;
using GameStart;
using UnityEngine;
using Xunit;

// The engine is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests {
	public sealed class Session : IDisposable {
		readonly string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		readonly TextWriter console = Console.Out;
		readonly StringWriter output = new StringWriter();
		readonly int seed;

		// debugBuild: as a development build (Debug.isDebugBuild), with the debug panel behind the Zoom button; seed: the
		// floors' random seed.
		public Session(bool debugBuild = false, int seed = 1) {
			this.seed = seed;
			Directory.CreateDirectory(dir);
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
			Environment.SetEnvironmentVariable("UNITY_DEBUG_BUILD", debugBuild ? "1" : null);
			Console.SetOut(output);
			Boot.Init(seed);
		}

		// Starts the program again on the same saves, as the player opening the app again.
		public void Restart() {
			Boot.Init(seed);
		}

		// Runs the command lines; returns what they printed.
		public string Run(params string[] lines) {
			int from = output.GetStringBuilder().Length;
			foreach (string line in lines)
				Commands.Run(line);
			return output.ToString().Substring(from);
		}

		// A new Normal game from the title menu; returns what it printed ("You entered level 1" …).
		public string NewGame() {
			return Run("click NewGame", "click Normal");
		}

		// Taps a map cell given by its index, as `tap X Y` does.
		public string TapCell(int cell) {
			int width = World.instance.getLevel().width();
			return Run("tap " + cell % width + " " + cell / width);
		}

		// The active hierarchy, one "name (x, y) sprite "text"" line an object, without indentation.
		public string[] Show(string name = null) {
			return Run(name == null ? "show" : "show " + name).Split('\n').Select(l => l.Trim()).ToArray();
		}

		// The text NAME shows, or else its first child with a text (escaped as show prints it); null when none is shown.
		public string Text(string name) {
			string line = Show(name).FirstOrDefault(l => l.EndsWith("\""));
			return line?.Substring(line.IndexOf('"') + 1).TrimEnd('"');
		}

		// Where NAME is drawn: "(x, y)".
		public string Where(string name) {
			string line = Show(name)[0].Substring(name.Length + 1);
			return line.Substring(0, line.IndexOf(')') + 1);
		}

		// Clicks NAMES in the debug panel's chooser (Item, Weapon, Armor, Bomb or Mob): items go to the bag, mobs next to
		// the hero, on his right.
		public string Give(string chooser, params string[] names) {
			return Run(new[] { "click Zoom", "click Debug" + chooser + "s" }.Concat(names.Select(n => "click " + n))
				.Concat(new[] { "click Close" + chooser + "Chooser", "click Zoom" }).ToArray());
		}

		// Gives the mob (see Give) and returns it.
		public Mob Spawn(string mob) {
			Give("Mob", mob);
			return World.instance.findActor(World.instance.getHero().getPos() + 1) as Mob;
		}

		// Throws the bag's ITEM at a cell: its slot, then Throw (an item with no other use goes straight to the cell),
		// then the cell.
		public string Throw(string item, int cell) {
			int slot = World.instance.getHero().getBagItems().FindIndex(i => i.name == item);
			Run("click Slot" + slot, "click THROW");
			return TapCell(cell);
		}

		// A cell next to CELL that the hero can step on, with no one on it (to step off the stairs and on again).
		public static int Beside(int cell) {
			Level level = World.instance.getLevel();
			return Level.NEIGHBOURS8.Select(d => cell + d).First(c => level.map[c].passable && World.instance.findActor(c) == null);
		}

		// The cell of the character named NAME.
		public static int CellOf(string name) {
			return World.instance.findCharByName(name).getPos();
		}

		// The bag's filled slots: each one's icon and text (an equipment's durability, a stack's amount), as `pistol "32%"`.
		public string[] Bag() {
			string[] lines = Show("BagPanel");
			return Enumerable.Range(0, lines.Length - 1).Where(i => lines[i].StartsWith("Slot") && lines[i].Contains("sprite:"))
				.Select(i => lines[i].Substring(lines[i].IndexOf("sprite:") + 7) + " " + lines[i + 1].Substring(lines[i + 1].IndexOf('"'))).ToArray();
		}

		// The cells the hero may step on.
		public static bool[] Walkable() {
			return World.instance.getLevel().map.Select(c => c.passable || c.avoid).ToArray();
		}

		// Taps the next cell of the game's own path (World.findPath over the floor's walkable cells) until the hero
		// stands on the target, is next to it when it can't be stood on, or the floor changes; returns the output.
		public string WalkTo(int target) {
			var printed = new StringBuilder();
			World world = World.instance;
			int depth = world.Depth;
			for (int i = 0; i < 200 && world.Depth == depth && world.getHero().getPos() != target; i++) {
				int step = world.findPath(world.getHero(), world.getHero().getPos(), target, Walkable(), world.getLevel().map);
				if (step < 0)
					break;
				printed.Append(TapCell(step));
			}
			return printed.ToString();
		}

		public string Output { get { return output.ToString(); } }

		public void Dispose() {
			EngineHost.Reset(0);
			Console.SetOut(console);
			Directory.Delete(dir, true);
		}
	}
}
