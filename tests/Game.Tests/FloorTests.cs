// Issue 10 (jobs 5–10 of the game scene): new floors, stairs, moving, the turn loop, attacking and picking up, driven
// through the start's commands on the fixed seed's floors; a debug build's panel (behind Zoom) sets situations up.
using System;
using System.Globalization;
using System.Linq;
using Xunit;

namespace Game.Tests {
	public class FloorTests {
		// The cells of the floor whose tile is of that type.
		static int[] Cells(int type) {
			return World.instance.getLevel().map.Where(c => c.type == type).Select(c => c.index).ToArray();
		}

		// Taps the mob until it is gone; returns the output.
		static string Fight(Session s, Mob mob) {
			string printed = "";
			for (int i = 0; i < 20 && mob != null; i++)
				printed += s.TapCell(mob.getPos());
			return printed;
		}

		// Job 5: a new game builds floor 1, and each floor down to the last one is built the same way, a boss on every
		// third.
		[Fact]
		public void NewFloorsAreBuiltDownToTheLastOne() {
			using (var s = new Session(debugBuild: true)) {
				Assert.Contains("You entered level 1", s.NewGame());
				Assert.Equal("I - The vestibule", s.Text("LevelName"));
				s.Run("click Zoom");
				for (int depth = 1; depth <= 6; depth++) {
					Assert.Equal(depth + "F", s.Text("Floor"));
					string[] floor = s.Show("level").Concat(s.Show("Mobs")).ToArray();
					Assert.Contains(floor, l => l.EndsWith("sprite:entrance"));
					Assert.Contains(floor, l => l.EndsWith("sprite:door_closed"));
					Assert.Contains(floor, l => l.StartsWith("Zombie"));
					if (depth % 3 == 0)
						Assert.Contains(floor, l => l.StartsWith(depth == 3 ? "Assassin" : "Rocker"));
					Assert.Contains(depth < 6 ? "You entered level " + (depth + 1) : "You Win!", s.Run("click DebugNextLevel"));
				}
			}
		}

		// Job 6, with the path the level generator must leave: at the top the entrance goes nowhere; walking onto the
		// exit saves and builds floor 2; its entrance leads back to floor 1 at the exit, and the exit down again to
		// floor 2 as it was left.
		[Fact]
		public void StairsLeadDownToNewFloorsAndBackToSavedOnes() {
			using (var s = new Session()) {
				s.NewGame();
				int entrance = World.instance.getHero().getPos();
				s.TapCell(Session.Beside(entrance));
				Assert.Contains("You are at top level.", s.TapCell(entrance));

				string down = s.WalkTo(World.instance.getLevel().exit);
				Assert.Contains("game saved", down);
				Assert.Contains("You entered level 2", down);
				Assert.Equal("2F", s.Text("Floor"));

				entrance = World.instance.getHero().getPos();
				s.TapCell(Session.Beside(entrance));
				// an activated robot (α-GO …) shows its name panel once it is loaded (Mob.load), as the game does
				Func<string[]> mobs = () => s.Show("Mobs").Where(l => !l.StartsWith("NamePanel")).ToArray();
				string[] floor2 = mobs();
				Assert.Contains("game saved", s.TapCell(entrance));
				Assert.Equal("1F", s.Text("Floor"));
				int exit = World.instance.getLevel().exit;
				Assert.Equal(s.Where("cell" + exit), s.Where("Hero"));

				s.TapCell(Session.Beside(exit));
				Assert.DoesNotContain("You entered level", s.TapCell(exit));
				Assert.Equal("2F", s.Text("Floor"));
				Assert.Equal(floor2, mobs());
			}
		}

		// Jobs 7 and 8: a tap walks the hero a step a turn while the mobs take theirs; rest and a tap on the hero pass a
		// turn; a door opens under him; a locked door wants the floor's Key; high grass is cut.
		[Fact]
		public void TappingWalksTheHeroThroughDoorsTurnByTurn() {
			using (var s = new Session(debugBuild: true)) {
				s.NewGame();
				World world = World.instance;
				Func<int, int> next = from => world.findPath(world.getHero(), from, world.getLevel().exit, Session.Walkable(), world.getLevel().map);
				int twoSteps = next(next(world.getHero().getPos()));
				string[] mobs = s.Show("Mobs");
				s.TapCell(twoSteps);
				Assert.Equal(s.Where("cell" + twoSteps), s.Where("Hero"));
				Assert.Equal("2", s.Text("Turns"));
				s.Run("click Rest");
				s.TapCell(world.getHero().getPos());
				Assert.Equal("4", s.Text("Turns"));
				Assert.NotEqual(mobs, s.Show("Mobs"));

				// stronger, to live through the zombies on the way
				s.Run("click Zoom", "click DebugLevelUp5", "click DebugLevelUp5", "click Zoom");
				int door = Cells(Tiles.DOOR).OrderBy(c => world.getLevel().distance(c, world.getHero().getPos())).First();
				string walked = s.WalkTo(door);
				Assert.EndsWith("sprite:door_open", s.Show("cell" + door)[0]);
				int locked = Cells(Tiles.LOCKED_DOOR)[0];
				walked += s.WalkTo(locked);
				Assert.Contains("You need a Key to unlock it.", s.TapCell(locked));
				Assert.Contains("You picked up 1 Key", s.WalkTo(world.findItemsOnGround("Key")[0].getPos()));
				Assert.Equal("1", s.Text("Keys"));
				walked += s.WalkTo(locked);
				s.TapCell(locked);
				Assert.Equal("0", s.Text("Keys"));
				s.TapCell(locked);
				Assert.Equal(s.Where("cell" + locked), s.Where("Hero"));
				Assert.Contains("Zombie hit You for", walked);

				s.Run("click Zoom");
				for (int i = 0; i < 5 && Cells(Tiles.HIGH_GRASS).Length == 0; i++)
					s.Run("click DebugNextLevel");
				int grass = Cells(Tiles.HIGH_GRASS)[0];
				s.WalkTo(grass);
				Assert.EndsWith("sprite:grass", s.Show("cell" + grass)[0]);
			}
		}

		// Job 9: tapping a mob of the other camp attacks it, it strikes back, and killed it gives experience and drops;
		// a ranged weapon shoots.
		[Fact]
		public void TappingAMobFightsItToTheDeath() {
			using (var s = new Session(debugBuild: true)) {
				s.NewGame();
				int items = s.Show("Items On Ground").Length;
				s.Run("click Rest"); // a turn first: on the fixed seed's draws the Zombie then drops Gold
				string fight = Fight(s, s.Spawn("Zombie"));
				Assert.Contains("You hit Zombie for", fight);
				Assert.Contains("Zombie hit You for", fight);
				Assert.Equal("5 / 180", s.Text("expText"));
				Assert.True(s.Show("Items On Ground").Length > items || s.Text("GoldNum") != "0");

				s.Give("Weapon", "Pistol");
				s.Run("click Slot0", "click ModalButton1");
				Assert.EndsWith("sprite:pistol", s.Show("Hand1Slot")[0]);
				Assert.Contains("You shoot Zombie for", Fight(s, s.Spawn("Zombie")));
			}
			// on a phone whose language writes decimals with a comma, a mob's drop list ("Small Antiserum:0.2") still reads
			CultureInfo culture = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
			try {
				using (var s = new Session(debugBuild: true)) {
					s.NewGame();
					Assert.DoesNotContain("Error parsing droplist", s.Give("Mob", "Witch"));
				}
			} finally {
				CultureInfo.CurrentCulture = culture;
			}
			// the Queen, with the hero in view out of her reach, lays her eggs around where he is (a Continue keeps no target
			// of hers): her turn ends and the turns go on
			using (var s = new Session(debugBuild: true)) {
				s.NewGame();
				s.Run("click Zoom", "click DebugLevelUp5", "click Zoom");
				s.Spawn("Queen");
				s.TapCell(World.instance.getHero().getPos() - 1);
				s.Run("quit");
				s.Restart();
				s.Run("click Continue", "click Rest");
				int turns = int.Parse(s.Text("Turns"));
				s.Run("click Rest", "click Rest");
				Assert.Equal(turns + 2, int.Parse(s.Text("Turns")));
			}
		}

		// Job 10: ending a move on an item puts it in the bag, a stack with the same one; gold goes to the gold; a
		// full bag leaves the item on the ground. The items come out of the two containers beside the hero on the new
		// floor (trash cans, opened after a turn's rest: Beers, Gold and a Rotten Egg), each drawn on the cell it lies on.
		[Fact]
		public void WalkingOntoItemsPicksThemUp() {
			using (var s = new Session(debugBuild: true)) {
				s.NewGame();
				World world = World.instance;
				s.Run("click Zoom", "click DebugBombs", "click Beer", "click CloseBombChooser", "click Rest");
				BaseObject[] containers = UnityEngine.Object.FindObjectsOfType(typeof(ItemContainer)).Cast<ItemContainer>()
					.Select(c => c.GetComponent<BaseObject>()).OrderBy(c => world.getLevel().distance(c.getPos(), world.getHero().getPos())).Take(2).ToArray();
				foreach (BaseObject container in containers) {
					s.WalkTo(container.getPos());
					s.TapCell(container.getPos());
				}
				Assert.All(UnityEngine.Object.FindObjectsOfType(typeof(Item)).Cast<Item>().Where(i => i.Owner == null),
					i => Assert.Equal(World.TileToWorldPos(i.getPos()), i.transform.position)); // drawn where it lies
				s.WalkTo(world.findItemsOnGround("Gold")[0].getPos());
				Assert.NotEqual("0", s.Text("GoldNum"));

				s.Run("click DebugWeapons");
				s.Run(Enumerable.Repeat("click Pistol", 45).ToArray()); // the Beer and the Rotten Egg (it lay with the Gold) fill the rest
				Assert.Equal(47, s.Bag().Length);
				Assert.Contains("You picked up 1 Beer", s.WalkTo(world.findItemsOnGround("Beer")[0].getPos()));
				Assert.Contains("beer \"2\"", s.Bag());

				s.Run("click Pistol");
				int pos = world.getHero().getPos();
				s.TapCell(Session.Beside(pos));
				Assert.DoesNotContain("You picked up", s.TapCell(pos));
				Assert.Contains(s.Show("Items On Ground"), l => l.StartsWith("Pistol"));
			}
		}
	}
}
