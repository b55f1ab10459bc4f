// Issue 13, jobs 1–6 of a run: fog, save and load, game over, winning, the hero's statistics and HUD, experience;
// driven through the start's commands in a debug build, whose debug panel (behind Zoom) sets the situations up.
using System;
using System.Linq;
using Xunit;

namespace Game.Tests {
	public class RunTests {
		// Spawns a Death Worm beside the hero and rests until it kills him; returns the log up to the game-over panel.
		static string Die(Session s) {
			string log = s.Give("Mob", "Death Worm");
			for (int i = 0; i < 10 && !log.Contains("You were killed"); i++)
				log += s.Run("click Rest");
			return log + s.Run("wait");
		}

		// Job 1: in view the fog is clear and things show; out of view they hide, and the visited cells stay half dark.
		[Fact]
		public void TheFogShowsWhatTheHeroSees() {
			using (var s = new Session(debugBuild: true)) {
				s.NewGame();
				Level level = World.instance.getLevel();
				UnityEngine.Texture2D fog = World.instance.GetComponent<WarFog>().FogTexture;
				Func<int, float> shade = c => fog.GetPixel(c % level.width(), c / level.width()).a;
				int start = World.instance.getHero().getPos();
				s.Run("click Zoom", "click DebugMobs", "click Larva", "click CloseMobChooser");
				Assert.Equal(new[] { 0f, 1f }, new[] { shade(start), shade(level.exit) });
				Assert.Contains(s.Show("Larva"), l => l.StartsWith("sprite (") && l.Contains("sprite:"));

				s.Run("click DebugMoveHero");
				Assert.Equal(new[] { 0.5f, 0f }, new[] { shade(start), shade(level.exit) });
				Assert.Contains(s.Show("Larva"), l => l.StartsWith("sprite (") && !l.Contains("sprite:"));
			}
		}

		// Job 2: going down saves the floor and going up loads it back; save and quit saves the run, Continue loads it.
		[Fact]
		public void GoingUpAndSaveAndQuitLoadTheRunBack() {
			using (var s = new Session(debugBuild: true)) {
				s.NewGame();
				s.Run("click Zoom", "click DebugLevelUp", "click DebugMoveHero", "click Zoom");
				int exit = World.instance.getLevel().exit;
				s.TapCell(Session.Beside(exit));
				Func<string[]> floor = () => s.Show("Mobs").Concat(s.Show("Items On Ground")).Where(l => !l.StartsWith("Tip")).ToArray();
				string[] floor1 = floor();
				Assert.Contains("You entered level 2", s.TapCell(exit));

				int entrance = World.instance.getLevel().entrance;
				s.TapCell(Session.Beside(entrance));
				string up = s.TapCell(entrance);
				Assert.DoesNotContain("You entered level", up);
				Assert.DoesNotContain("Exception", up + s.Run("wait 5")); // no item of floor 2 lands on floor 1
				Assert.Equal(floor1, floor());
				Assert.Contains(s.Show("Peppa"), l => l.StartsWith("TipHasDialogueOrQuest")); // Peppa keeps her dialogue's tip
				Assert.Equal("1F", s.Text("Floor"));
				Assert.Contains(s.Show("GameLog"), l => l.Contains("You entered level 1") && !l.Contains("You entered level 2"));

				string hero = s.Show("Hero")[0];
				Assert.Contains("game saved", s.Run("click Options", "click SaveAndQuit"));
				Assert.Equal("Normal LVL:2 FLOOR:2", s.Text("InfoText"));
				s.Run("click Continue");
				Assert.Equal(hero, s.Show("Hero")[0]);
				Assert.Equal(floor1, floor());
				Assert.Equal("LV2", s.Text("HeroLvl"));

				// a Cleaver thrown into a doorway in view, the door closed behind the hero: Continue lands it (opening the door)
				// before the hero is on the map, and loads the floor
				int door = exit + 2 * World.instance.getLevel().width() + 2;
				s.Give("Weapon", "Cleaver");
				s.Throw("Cleaver", door);
				s.TapCell(door + 1);
				s.Run("click Zoom", "click DebugMoveHero", "click Zoom", "click Options", "click SaveAndQuit", "click Continue");
				Assert.Equal(hero, s.Show("Hero")[0]);
			}
		}

		// Job 3 (and issue 10's starting kits and Simple checkpoints): the hero at 0 HP dies; the game-over panel goes to
		// the title, or restarts: Simple mode loads its checkpoint of floors 1, 4, 7 … (which the title offers too); the
		// assists start anew with a Cleaver and 2–5 weapons, or a Beer Bottle and potions (a new game: the bottle alone).
		[Fact]
		public void DeathEndsTheRunAndRestarts() {
			using (var s = new Session(debugBuild: true)) {
				s.NewGame();
				Assert.EndsWith("sprite:beer_bottle", s.Show("Hand1Slot")[0]);
				Assert.Empty(s.Bag());
				s.Run("quit"); // a Normal run continued in the app started again keeps its mode: no checkpoint on floor 4
				s.Restart();
				s.Run("click Continue", "click Zoom", "click DebugNextLevel", "click DebugNextLevel", "click DebugNextLevel", "click Zoom");
				string death = Die(s);
				Assert.Contains("You were killed by Death Worm", death);
				Assert.Contains("Game Over", death);
				Assert.Contains(s.Show("Tip"), l => l.Contains("\"TIP: "));
				Assert.Equal("Restart", s.Text("RestartNoAssist"));
				s.Run("click ToMenu");
				Assert.Contains(s.Show(), l => l.StartsWith("MenuMainPanel"));
				Assert.DoesNotContain(s.Show(), l => l.StartsWith("Continue"));

				s.Run("click NewGame", "click Simple", "click Zoom", "click DebugNextLevel", "click DebugNextLevel", "click DebugNextLevel",
					"click DebugNextLevel", "click Zoom");
				Assert.Equal("5F", s.Text("Floor"));
				Die(s);
				Assert.Equal("Load from Checkpoint", s.Text("RestartNoAssist"));
				s.Run("click ToMenu");
				Assert.Equal("Simple LVL:1 FLOOR:4", s.Text("InfoText"));
				s.Run("click Continue", "quit"); // the checkpoint's floor is saved as the run's: Continue finds it
				s.Restart();
				s.Run("click Continue");
				Assert.Equal("4F", s.Text("Floor"));
				Die(s);
				s.Run("click RestartNoAssist");
				Assert.Equal("4F", s.Text("Floor"));
				Assert.Equal("20", s.Text("HeroHPNum"));
				int entrance = World.instance.getLevel().entrance; // game over cleared the floors above: the stairs up lead nowhere
				s.WalkTo(Session.Beside(entrance));
				Assert.Contains("You are at top level.", s.TapCell(entrance));
				Assert.Equal("4F", s.Text("Floor"));

				Die(s);
				Assert.Contains("You entered level 1", s.Run("click RestartWeapons"));
				Assert.EndsWith("sprite:cleaver", s.Show("Hand1Slot")[0]);
				string[] weapons = s.Bag();
				Assert.InRange(weapons.Length, 2, 5);
				Assert.All(weapons, t => Assert.EndsWith("%\"", t));

				Die(s);
				Assert.Contains("You entered level 1", s.Run("click RestartItems"));
				Assert.EndsWith("sprite:beer_bottle", s.Show("Hand1Slot")[0]);
				string[] potions = s.Bag();
				Assert.InRange(potions.Length, 2, 7);
				Assert.All(potions, t => Assert.DoesNotContain("%", t));
			}
		}

		// Job 4: the stairs down on the last floor win; the win panel's button shows the statistics; the saves are gone.
		[Fact]
		public void TheStairsDownOnTheLastFloorWin() {
			using (var s = new Session(debugBuild: true)) {
				s.NewGame();
				s.Run("click Zoom", "click DebugNextLevel", "click DebugNextLevel", "click DebugNextLevel", "click DebugNextLevel", "click DebugNextLevel");
				// the boss's death opens the exit: the Rocker comes fourth in the floor's mobs, after a Butcher, a Cerberus and a
				// Zkateboarder, so the fourth kill is his
				s.Run("click DebugKillMob", "click DebugKillMob", "click DebugKillMob", "click DebugKillMob", "click DebugMoveHero", "click Zoom");
				int exit = World.instance.getLevel().exit;
				s.TapCell(Session.Beside(exit));
				Assert.Contains("You Win!", s.TapCell(exit));
				Assert.Equal("This is an early access version, please wait for the full version.\\n", s.Text("WinText"));

				s.Run("click WinStatistics");
				int[] statistics = s.Text("StatisticsText").Split("\\n").Select(int.Parse).ToArray();
				Assert.Equal(new[] { 0, 0, 4 }, statistics.Skip(1).Take(3)); // people saved, zombies created, enemies killed
				Assert.Equal((int)Math.Round(4 * 5 * 200f * 6 / statistics[0]), statistics[4]);
				s.Run("click WinToMenu");
				Assert.DoesNotContain(s.Show(), l => l.StartsWith("Continue"));
			}
		}

		// Job 5: the HUD shows HP, level, gold, keys, floor, turns and infection; Stats shows and hides the statistics.
		[Fact]
		public void TheHudAndTheStatisticsPanelShowTheHero() {
			using (var s = new Session(debugBuild: true)) {
				s.NewGame();
				s.Run("click Rest", "click Zoom", "click DebugAddGold", "click DebugItems", "click Key", "click CloseItemChooser", "click Zoom");
				foreach (var hud in new[] { "HeroHPNum 20", "HeroLvl LV1", "GoldNum 1000", "Keys 1", "Floor 1F", "Turns 1", "InfectionNum 0 %" })
					Assert.Equal(hud.Split(' ', 2)[1], s.Text(hud.Split(' ', 2)[0]));

				string hidden = s.Show("HeroPanel")[0];
				s.Run("click Stats");
				Assert.NotEqual(hidden, s.Show("HeroPanel")[0]);
				foreach (var stat in new[] { "strText 14", "accText 14", "criText 14", "acText 0", "speedText 100%", "hpText 20 / 20", "expText 0 / 180", "LevelText LEVEL 1" })
					Assert.Equal(stat.Split(' ', 2)[1], s.Text(stat.Split(' ', 2)[0]));
				Assert.Contains(s.Show("Hand1Slot"), l => l.Contains("sprite:beer_bottle"));
				s.Run("click Stats");
				Assert.Equal(hidden, s.Show("HeroPanel")[0]);
			}
		}

		// Job 6: the experience of kills levels the hero up, by as many levels as it reaches (the debug level buttons:
		// ScreenTests' debug panel test).
		[Fact]
		public void ExperienceLevelsTheHeroUp() {
			using (var s = new Session(debugBuild: true)) {
				s.NewGame();
				string log = s.Run("click Zoom", "click DebugMobs", "click Ultimate Form", "click CloseMobChooser");
				for (int i = 0; i < 20 && !log.Contains("You upgraded"); i++)
					log += s.Run("click DebugKillMob");
				Assert.Contains("You upgraded to level 2", log);
				Assert.Contains("Your HP, strength, hit points and critical points has increased.", log);
				// the floor's mobs give 60, the Ultimate Form 400: its one kill passes 180 and 360, two levels
				Assert.Contains("You upgraded to level 3", log);
				Assert.Equal("LV3", s.Text("HeroLvl"));
			}
		}
	}
}
