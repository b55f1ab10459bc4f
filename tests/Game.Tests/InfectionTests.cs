// Jobs 6–10 of issue 12: infection, the infect skill, buffs and debuffs, curing and infecting NPCs, bosses; set up
// with the debug panel of a debug build on the fixed seed's floors.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests {
	public class InfectionTests {
		// Job 6: infection rises with time and brains; 50% makes the hero hybrid, 90% a zombie; antiserum turns him back.
		[Fact]
		public void InfectionTurnsTheHeroAndAntiserumTurnsHimBack() {
			using (var s = Game()) {
				s.Give("Bomb", "Brain", "Brain", "Brain", "Brain", "Brain", "Antiserum", "Antiserum");
				s.Run("click Rest", "click Rest");
				Assert.Equal("1 %", s.Text("InfectionNum"));

				Assert.Contains("Your infection increased 20%", Use(s));
				Use(s);
				Use(s);
				Assert.Contains(s.Show("Stats"), l => l.EndsWith("sprite:portrait_hybrid"));
				Assert.Contains(s.Show("Hero"), l => l.EndsWith("sprite:hero_04"));

				Use(s);
				Assert.Contains("The infection turned You into a zombie", Use(s));
				Assert.Equal("100 %", s.Text("InfectionNum"));
				Assert.Equal(1f, GameObject.Find("InfectionBar").GetComponent<Image>().fillAmount);
				Assert.Contains(s.Show("Stats"), l => l.EndsWith("sprite:portrait_zombie"));
				Assert.Contains(s.Show("Infect"), l => l.EndsWith("sprite:infect_zombie"));

				Assert.Contains("decreased 40%", Use(s));
				Assert.Contains("You turned back into human", Use(s));
				Assert.Contains(s.Show("Stats"), l => l.EndsWith("sprite:portrait_human"));
				Assert.Contains(s.Show("Hero"), l => l.EndsWith("sprite:hero_01"));
			}
		}

		// Job 7 (and the can-infect and infected buffs of job 8): Infect casts Bloodlust around the hero, which kills the
		// zombie beside him and heals the man; the cast turns the hybrid hero into a zombie who infects the man he hits,
		// and the man rises as a zombie. The button waits for its cooldown.
		[Fact]
		public void InfectCastsBloodlustAndCoolsDown() {
			using (var s = Game()) {
				s.Give("Bomb", "Brain", "Brain", "Brain", "Brain");
				s.Give("Mob", "Zombie", "Man");
				for (int i = 0; i < 4; i++)
					Use(s);

				string cast = s.Run("click Infect");
				Assert.Contains("You feel the power of M-Virus comming out of your body.", cast);
				Assert.Contains("The infection turned You into a zombie", cast);
				Assert.Equal("5 / 180", s.Text("expText"));
				Assert.Contains(s.Show("Man"), l => l.StartsWith("heal(Clone)"));
				Assert.Contains(s.Show("Hero"), l => l.StartsWith("StateIconCanInfect"));

				Assert.Contains("You hit Man", s.TapCell(Session.CellOf("Man")));
				Assert.Contains(s.Show("Man"), l => l.StartsWith("StateIconInfected"));
				Assert.Contains("Man turned into Zombie", s.TapCell(Session.CellOf("Man")));

				Assert.Contains("No active button named Infect", s.Run("click Infect"));
				s.Run("click Zoom", "click DebugCooldown", "click Zoom");
				Assert.Contains("M-Virus", s.Run("click Infect"));
			}
		}

		// Job 8: potions give the hero speed, attack, AC and HP over time, with their icons and stats, until they wear off;
		// spilt expired beer poisons him.
		[Fact]
		public void PotionsBuffTheHeroUntilTheyWearOff() {
			using (var s = Game()) {
				// On floor 2, where no mob comes to him while he rests (floor 1's zombies wander up to the stairs and kill him).
				s.Run("click Zoom", "click DebugNextLevel", "click Zoom");
				s.Give("Bomb", "Energy Drink", "Adrenaline", "Iron Skin Pill", "Ice Beer");
				for (int i = 0; i < 4; i++)
					Use(s);
				string[] icons = { "StateIconSpeedUp", "StateIconAttackUp", "StateIconAcUp", "StateIconHpUp" };
				string[] hud = s.Show("HeroHUD(Clone)");
				Assert.All(icons, icon => Assert.Contains(hud, l => l.StartsWith(icon)));
				Assert.Equal("150%", s.Text("speedText"));
				Assert.Equal("5", s.Text("acText"));

				// Saved and loaded back, each buff shows the same icon.
				s.Run("quit");
				s.Restart();
				s.Run("click Continue");
				hud = s.Show("HeroHUD(Clone)");
				Assert.All(icons, icon => Assert.Contains(hud, l => l.StartsWith(icon)));

				s.Run(Enumerable.Repeat("click Rest", 20).ToArray());
				hud = s.Show("HeroHUD(Clone)");
				Assert.All(icons, icon => Assert.DoesNotContain(hud, l => l.StartsWith(icon)));
				Assert.Equal("100%", s.Text("speedText"));
				Assert.Equal("0", s.Text("acText"));

				// Expired beer spilt beside him poisons him where it flows: HP down, with the acid effect each turn.
				s.Give("Bomb", "Expired Beer");
				s.Throw("Expired Beer", Session.Beside(World.instance.getHero().getPos()));
				s.Run("click Rest");
				Assert.Contains(s.Show("HeroHUD(Clone)"), l => l.StartsWith("StateIconHpDown"));
				Assert.Contains(s.Show("Hero"), l => l.StartsWith("acidDamage"));
			}
		}

		// Job 8: the freeze ray holds a man in place; bombs thrown at him from afar stun, burn (his HP bar falls each turn),
		// slow and corrode him.
		[Fact]
		public void AWandAndBombsDebuffAMob() {
			using (var s = Game()) {
				s.Give("Mob", "George");
				s.Give("Weapon", "Freeze Ray");
				s.Give("Bomb", "Anesthetic", "Molotov Cocktail", "Acid Bottle");
				int george = Session.CellOf("George");
				s.Run("click Slot0"); // a first-row slot goes straight to choosing the cell
				s.TapCell(george);
				Assert.Contains(s.Show("George"), l => l.StartsWith("StateIconFreeze"));

				s.TapCell(george - 3 + 2 * World.instance.getLevel().width()); // out of the bombs' reach
				for (int i = 0; i < 3; i++) {
					s.Run("click Slot1");
					s.TapCell(george);
				}
				string[] hud = s.Show("George");
				foreach (string icon in new[] { "StateIconFreeze", "StateIconStun", "StateIconHpDown", "StateIconSpeedDown", "StateIconAcDown" })
					Assert.Contains(hud, l => l.StartsWith(icon));
				Assert.Equal(george, Session.CellOf("George"));
				Image hp = GameObject.Find("George").transform.GetComponentInChildren<HPValueBar>().GetComponent<Image>();
				float before = hp.fillAmount;
				s.Run("click Rest");
				Assert.True(hp.fillAmount < before);
			}
		}

		// Job 9: antiserum thrown at a zombie makes him human; a brain thrown at the man makes him a zombie again.
		[Fact]
		public void AntiserumAndBrainsTurnMobs() {
			using (var s = Game()) {
				s.Give("Mob", "Zombie");
				s.Give("Bomb", "Antiserum", "Brain");
				Assert.Contains("Zombie turned into Man", s.Throw("Antiserum", World.instance.getHero().getPos() + 1));
				string man = GameObject.Find("Man").GetComponent<Mob>().displayName;
				Assert.Contains(man + " turned into Zombie", s.Throw("Brain", Session.CellOf("Man")));
			}
		}

		// Job 10: the third floor's boss guards the sealed exit, talks, plays his music and summons avatars; his death
		// plays the slain effect and opens the exit. Another boss keeps to his number of summons.
		[Fact]
		public void TheBossSealsTheExitUntilHisDeath() {
			using (var s = Game()) {
				s.Run("click Zoom", "click DebugLevelUp5", "click DebugNextLevel", "click DebugNextLevel", "click DebugMoveHero");
				s.Run("click Rest", "wait 1");
				Assert.Contains(s.Show("Effects"), l => l.EndsWith("\"You won't leave this house alive.\""));
				Assert.True(Playing("boss ninja"));
				Assert.Contains("Assassin summoned an avatar", s.Run("click Rest", "click Rest", "click Rest"));

				int exit = World.instance.getLevel().exit;
				s.Run("click Zoom");
				s.TapCell(exit + 1);
				Assert.Contains("You need a Zombie Key to unlock it.", s.TapCell(exit));

				s.Run("click Zoom", "click DebugKillMob");
				Assert.Contains(s.Show(), l => l.StartsWith("BossSlain"));
				s.Run("wait 0.5");
				Assert.True(Playing("boss_slay_mood"));
				s.Run("click Zoom");
				Assert.Contains("You entered level 4", s.TapCell(exit));
			}
			// the Pharaoh, in that room with the floor cleared, has at most three mummies at once; once loaded back, the
			// deaths of his mummies still count, and he calls up more
			using (var s = Game()) {
				s.Run(new[] { "click Zoom", "click DebugNextLevel", "click DebugNextLevel" }.Concat(Enumerable.Repeat("click DebugLevelUp5", 8)).ToArray());
				while (Object.FindObjectOfType(typeof(Mob)) != null)
					s.Run("click DebugKillMob");
				s.Run("click DebugMoveHero", "click Zoom");
				s.TapCell(World.instance.getLevel().exit - 3);
				s.Spawn("Pharaoh");
				for (int i = 0; i < 90; i++) {
					s.Run("click Rest");
					Assert.True(Mummies().Length <= 3);
				}
				s.Run("quit");
				s.Restart();
				s.Run("click Continue");
				foreach (Mob mummy in Mummies())
					for (int i = 0; i < 20 && mummy != null; i++)
						s.TapCell(mummy.getPos());
				Assert.Contains("Pharaoh summoned a Mummy", s.Run(Enumerable.Repeat("click Rest", 12).ToArray()));
			}
		}

		static Mob[] Mummies() {
			return Object.FindObjectsOfType(typeof(Mob)).Cast<Mob>().Where(m => m.name == "Mummy" && m.Camp == Camp.Hybrid).ToArray();
		}

		static Session Game() {
			var s = new Session(debugBuild: true);
			s.NewGame();
			return s;
		}

		// Uses the first item of the bag.
		static string Use(Session s) {
			return s.Run("click Slot0", "click ModalButton1");
		}

		static bool Playing(string clip) {
			return Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Any(a => a.isPlaying && a.clip != null && a.clip.name == clip);
		}
	}
}
