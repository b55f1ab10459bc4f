// Issue 12, jobs 1–5: objects, dialogues, quests, allies and the shop, driven through the start's commands on the
// fixed seed's floors, with the debug panel of a debug build to give items and spawn mobs next to the hero.
using System.Linq;
using QuestSystem;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	public class WorldTests {
		// Job 1: a trash can opens and drops its items, thrown brains are eaten (infection rises), a wood box lets a zombie out.
		[Fact]
		public void TappingObjectsOpensEatsAndBreaksThem() {
			using (var s = new Session(debugBuild: true)) {
				s.NewGame();
				s.Run("tap 15 15", "tap 15 17");
				Assert.Equal(2, s.Show("TrashCan(Clone)").Count(l => l.EndsWith("sprite:TrashCan opened")));
				Assert.Contains(s.Show("Items On Ground"), l => l.StartsWith("Gold "));

				s.Give("Bomb", "Brain");
				s.Throw("Brain", Cell(13, 16));
				Assert.Contains(s.Show("Destroyable Objs"), l => l.StartsWith("Brains(Clone)"));
				int infection = Infection(s);
				s.Run("tap 13 16");
				Assert.True(Infection(s) >= infection + 2);
			}
			using (var s = new Session(debugBuild: true)) {
				s.NewGame();
				// floor 3: the hero steps next to the wood box at (42, 5); it takes two of his bare-handed hits
				s.Run("click Zoom", "click DebugNextLevel", "click DebugNextLevel", "click Zoom", "tap 42 4");
				Assert.Contains("You hit Wood Box ", s.Run("tap 42 5", "tap 42 5"));
				Assert.DoesNotContain(s.Show("Destroyable Objs"), l => l.StartsWith("Wood Box(Clone) (13.44, 1.6)"));
				Assert.Contains("Zombie (13.44, 1.6)", s.Show("Mobs"));
			}
		}

		// Job 2: a cured zombie's dialogue (World.tryAssignRandomQuest), the speaker's name filled in; a choice's failed event
		// leads to its own line, the next click back; another choice ends it and turns the speaker into a zombie.
		[Fact]
		public void TalkingToANpcFollowsTheChoicesAndEvents() {
			using (var s = new Session(debugBuild: true)) {
				s.NewGame();
				Mob npc = Giver(s, 1003);
				string name = "<color=orange>" + npc.displayName + "</color> : ";
				s.TapCell(npc.getPos());
				Assert.Equal(name + "I ran out of medicine. Bring me the potions I need and I will pay you.", s.Text("DialogueText"));
				Assert.Equal(new[] { "I will find them.", "Are you hurt?", "Not now." }, Choices(s));

				s.Run("click Choice2");
				Assert.Equal(name + "I was bitten. An Antiserum would help me.", s.Text("DialogueText"));
				s.Run("click Choice1");
				Assert.Equal(name + "You have none? Never mind.", s.Text("DialogueText"));
				Assert.Empty(Choices(s));
				s.Run("click DialogueNext");
				Assert.Equal(3, Choices(s).Length);

				s.Run("click Choice2", "click Choice2");
				Assert.Equal(name + "Then it is too late for me...", s.Text("DialogueText"));
				Assert.Contains(npc.displayName + " turned into Zombie", s.Run("click DialogueNext"));
				Assert.Null(s.Text("DialogueText"));
			}
		}

		// Job 3: quests from cured zombies: a kill quest progresses with a kill and fails when its giver is lost (turned by a
		// thrown Brain: the hero, human, can't hurt a human, and Mob.turnToForm counts it as the giver's death); a
		// collection quest is taken (an item given in the dialogue), completed and paid. Every quest id the cured ones were
		// given resolved to a quest prefab (issue 9). Then: a kill quest fails when its giver is killed (by the hero in
		// zombie makeup), and another is done (the debug panel's kills) and paid; on floor 5 as the seed builds it after
		// some rests, a man's target is killed and its bounty paid, and a man is guarded to the marked cell (Convoy) and
		// pays by the floor, with an Antiserum.
		[Fact]
		public void QuestsAreTakenProgressPaidAndFailed() {
			using (var s = new Session(debugBuild: true)) {
				s.NewGame();
				Mob killGiver = Giver(s, 1006);
				s.TapCell(killGiver.getPos());
				s.Run("click Choice1", "click DialogueNext");
				string killQuest = s.Text("QuestLog");
				Assert.StartsWith("口 Kill <color=orange>" + killGiver.QuestEnemiesKillNum + "</color> <color=orange>Zombie</color> for <color=orange>" + killGiver.displayName, killQuest);
				Assert.EndsWith(" [ 0/" + killGiver.QuestEnemiesKillNum + " ]", killQuest);
				Arm(s);
				s.Run("tap 13 16");
				Mob zombie = s.Spawn("Zombie");
				for (int i = 0; i < 5 && zombie != null; i++)
					s.TapCell(zombie.getPos());
				killQuest = killQuest.Replace("[ 0/", "[ 1/");
				Assert.Equal(killQuest, s.Text("QuestLog"));

				s.Give("Bomb", "Brain");
				s.Throw("Brain", killGiver.getPos());
				Assert.Equal("<color=red>" + killQuest + "</color>", s.Text("QuestLog"));

				Mob giver = Giver(s, 1003);
				s.Give("Bomb", "Antiserum");
				s.TapCell(giver.getPos());
				s.Run("click Choice2", "click Choice1");
				Assert.EndsWith("Thank you, I feel better already.", s.Text("DialogueText"));
				Assert.DoesNotContain(World.instance.getHero().getBagItems(), i => i.name == "Antiserum");
				s.Run("click DialogueNext", "click Choice1", "click DialogueNext");
				var collect = (ObjectiveCollection)World.instance.QuestMgr.getQuests().Last().objectives[0];
				string quest = "Bring the potions <color=orange>" + giver.displayName + "</color> needs [ ";
				Assert.Equal("口 " + quest + "0/" + collect.CollectionAmount + " ]", s.Text("QuestLog"));
				for (int i = 0; i < collect.CollectionAmount; i++)
					s.Give("Bomb", collect.ItemTypeName);
				Assert.StartsWith("<color=lime>√  " + quest + collect.CollectionAmount + "/", s.Text("QuestLog"));

				s.TapCell(giver.getPos());
				Assert.EndsWith("You found them! Here is your money.", s.Text("DialogueText"));
				string paid = s.Run("click DialogueNext");
				Assert.Contains("You gained 30 bucks.", paid);
				Assert.Contains("You gained 30 EXP.", paid);
				Assert.Equal("30", s.Text("GoldNum"));
				Assert.Null(s.Text("QuestLog"));
				Assert.DoesNotContain("There is no quest for ID: 2", s.Output);
			}
			using (var s = new Session(debugBuild: true)) {
				s.NewGame();
				Mob killed = Giver(s, 1006);
				s.TapCell(killed.getPos());
				s.Run("click Choice1", "click DialogueNext");
				string killQuest = s.Text("QuestLog");
				Arm(s);
				s.Give("Item", "Zombie Makeup");
				s.Run("click Slot" + World.instance.getHero().getBagItems().FindIndex(i => i.name == "Zombie Makeup"), "click USE");
				Assert.DoesNotContain(" turned into ", s.TapCell(killed.getPos()));
				Assert.True(killed == null);
				Assert.Equal("<color=red>" + killQuest + "</color>", s.Text("QuestLog"));

				Mob killGiver = Giver(s, 1006);
				s.TapCell(killGiver.getPos());
				s.Run("click Choice1", "click DialogueNext");
				for (int i = 0; i < 12 && !s.Text("QuestLog").StartsWith("<color=lime>√"); i++)
					s.Run("click Zoom", "click DebugKillMob", "click Zoom");
				Assert.EndsWith(" [ 4/4 ]</color>", s.Text("QuestLog"));
				s.TapCell(killGiver.getPos());
				Assert.EndsWith("Well done! Here is your reward.", s.Text("DialogueText"));
				string paid = s.Run("click DialogueNext");
				Assert.Contains("You gained 36 bucks.", paid); // a Zombie's gold 3, × 3, × 4 kills
				Assert.Contains("You gained 60 EXP.", paid);
			}
			using (var s = new Session(debugBuild: true)) {
				s.NewGame();
				Mob giver = Floor5(s, 9, 3, 1005);
				Mob target = (Mob)giver.QuestKillTarget.Ref();
				s.WalkTo(giver.getPos());
				s.TapCell(giver.getPos());
				Assert.EndsWith("Kill <color=orange>" + target.displayName + "</color> for me. You will get <color=orange>$50</color> for it.", s.Text("DialogueText"));
				s.Run("click Choice1", "click DialogueNext");
				s.WalkTo(target.getPos());
				for (int i = 0; i < 5 && target != null; i++)
					s.TapCell(target.getPos());
				Assert.StartsWith("<color=lime>√  Kill <color=orange>", s.Text("QuestLog"));
				s.WalkTo(giver.getPos());
				s.TapCell(giver.getPos());
				Assert.EndsWith("It is dead! Here is your money.", s.Text("DialogueText"));
				Assert.Contains("You gained 50 bucks.", s.Run("click DialogueNext"));
			}
			using (var s = new Session(debugBuild: true)) {
				s.NewGame();
				Mob giver = Floor5(s, 8, 9, 1007);
				int marked = giver.questTargetPos;
				Level level = World.instance.getLevel();
				for (int i = 0; i < 30 && !level.adjacent(giver.getPos(), World.instance.getHero().getPos()); i++)
					Guard(s, giver, 1);
				s.TapCell(giver.getPos());
				s.Run("click Choice1", "click DialogueNext");
				Assert.Contains(s.Show("cell" + marked), l => l.EndsWith("sprite:cellHalo"));
				for (int i = 0; i < 30 && !s.Text("QuestLog").StartsWith("<color=lime>√"); i++)
					Guard(s, giver, 2);
				Assert.StartsWith("<color=lime>√  Escort <color=orange>" + giver.displayName, s.Text("QuestLog"));
				Assert.Equal(marked, giver.getPos());
				s.TapCell(giver.getPos());
				Assert.EndsWith("We made it! Please take this.", s.Text("DialogueText"));
				string paid = s.Run("click DialogueNext");
				Assert.Contains("You gained 70 bucks.", paid); // 20 + 10 a floor
				Assert.Contains(giver.displayName + " gave 1 Antiserum to You", paid);
				Assert.DoesNotContain(s.Show("cell" + marked), l => l.EndsWith("sprite:cellHalo"));
			}
		}

		// Job 4: a worker hired in his dialogue (for gold) follows the hero; he, a robot activated by a thrown chip and a
		// thrown turret fight a zombie. A worker also mends the hero's worn weapon for gold (dialogue event FixHand1Weapon).
		[Fact]
		public void HiredAndActivatedAlliesFollowAndFight() {
			using (var s = new Session(debugBuild: true)) {
				s.NewGame();
				Mob worker = s.Spawn("Worker");
				s.TapCell(worker.getPos());
				s.Run("click Choice2");
				Assert.EndsWith("You can't pay me enough.", s.Text("DialogueText"));
				s.Run("click DialogueNext", "click Zoom", "click DebugAddGold", "click Zoom");
				s.TapCell(worker.getPos());
				Assert.Contains("You spent $48.", s.Run("click Choice2"));
				s.Run("click DialogueNext");
				Assert.Equal("952", s.Text("GoldNum"));
				int hired = worker.getPos();
				s.Run("tap 13 16", "tap 12 17");
				Assert.NotEqual(hired, worker.getPos());
				Assert.True(World.instance.getLevel().distance(worker.getPos(), World.instance.getHero().getPos()) <= 2);

				Mob robot = s.Spawn("Robot");
				s.Give("Armor", "Basic Chip");
				s.Throw("Basic Chip", robot.getPos());
				s.Give("Item", "Turret γ");
				s.Throw("Turret γ", Cell(13, 18));
				s.Give("Mob", "Zombie");
				string fight = s.Run("click Rest", "click Rest", "click Rest");
				Assert.Contains(worker.displayName + " hit Zombie", fight);
				Assert.Contains("-GO hit Zombie", fight);
				Assert.Contains("Turret γ hit Zombie", fight);
			}
			using (var s = new Session(debugBuild: true)) {
				s.NewGame();
				Arm(s);
				Assert.Equal("57%", s.Text("Hand1Slot"));
				Mob worker = s.Spawn("Worker");
				s.Run("click Zoom", "click DebugAddGold", "click Zoom");
				s.TapCell(worker.getPos());
				Assert.Contains("You spent $104.", s.Run("click Choice1"));
				Assert.EndsWith("Done. It is as good as new.", s.Text("DialogueText"));
				Assert.Equal("100%", s.Text("Hand1Slot"));
			}
			// a robot the level activated for a zombie (floor 4 as the seed builds it after one rest) outlives him, and goes on
			// after Continue with no master, as does a Turret α from the debug panel
			using (var s = new Session(debugBuild: true)) {
				s.NewGame();
				s.Run("click Rest", "click Zoom", "click DebugNextLevel", "click DebugNextLevel", "click DebugNextLevel");
				Mob robot = Object.FindObjectsOfType(typeof(MobRobot)).Cast<Mob>().First(r => r.isPetOrHired());
				for (int i = 0; i < 30 && robot.isPetOrHired(); i++)
					s.Run("click DebugKillMob");
				s.Run("click DebugMobs", "click Turret α", "click CloseMobChooser", "click Zoom", "quit");
				s.Restart();
				Assert.DoesNotContain("Error", s.Run("click Continue", "click Rest"));
			}
		}

		// Job 5: the shopkeeper (floor 1, seed 1: Peppa, reached in zombie makeup, worn off by resting) sells her items; a
		// map tap while talking after two trades is still taken by the dialogue (the close button must count one click
		// block off per close), and a reopened shop lists just her items. A vendor (World.createVendorECS: floor 4 as the
		// seed builds it after seven rests) sells too.
		[Fact]
		public void TradingWithTheShopkeeperSellsHerItems() {
			using (var s = new Session(debugBuild: true)) {
				s.NewGame();
				s.Give("Item", "Zombie Makeup");
				s.Run("click Zoom", "click DebugAddGold", "click Zoom", "click Slot0", "click USE");
				s.Run("tap 12 14", "tap 17 11", "tap 18 11", "click Rest", "click Rest", "click Rest", "click Rest", "click Rest");
				int peppa = Session.CellOf("Peppa");
				s.TapCell(peppa);
				Assert.Equal("<color=orange>Peppa</color> : I have some things to trade. Want to take a look?", s.Text("DialogueText"));
				s.Run("click Choice1");
				Assert.Equal("Peppa", s.Text("ShopTitle"));
				Assert.Equal("$1000", s.Text("ShopGold"));
				Assert.Equal(new[] { "Beer Bottle", "$5" }, s.Show("ShopItem(Clone)").Skip(2).Take(2).Select(l => l.Split('"')[1]));
				Assert.Contains("You spent $5.", s.Run("click ShopItem(Clone)"));
				Assert.Equal("$995", s.Text("ShopGold"));
				Assert.Equal("995", s.Text("GoldNum"));
				Assert.Contains(World.instance.getHero().getBagItems(), i => i.name == "Beer Bottle");
				s.Run("click CloseShop");
				Assert.DoesNotContain(s.Show("Shop"), l => l.Length > 0);

				s.TapCell(peppa);
				s.Run("click Choice1");
				Assert.Equal(World.instance.findCharByName("Peppa").getBagItems().Count, s.Show("ShopItems").Count(l => l.StartsWith("ShopItem(Clone)")));
				s.Run("click CloseShop");
				s.TapCell(peppa);
				int hero = World.instance.getHero().getPos();
				s.TapCell(hero - World.instance.getLevel().width());
				Assert.Equal(hero, World.instance.getHero().getPos());
				Assert.NotNull(s.Text("DialogueText"));
			}
			using (var s = new Session(debugBuild: true)) {
				s.NewGame();
				s.Run(Enumerable.Repeat("click Rest", 7).Concat(new[] { "click Zoom", "click DebugNextLevel", "click DebugNextLevel", "click DebugNextLevel",
					"click DebugAddGold", "click DebugLevelUp5", "click Zoom" }).ToArray());
				int vendor = Object.FindObjectOfType<InteractItemSeller>().GetComponent<BaseObject>().getPos();
				s.WalkTo(vendor);
				s.TapCell(vendor);
				Assert.Equal("Vendor", s.Text("ShopTitle"));
				Assert.Equal(new[] { "Beer", "$10" }, s.Show("ShopItem(Clone)").Skip(2).Take(2).Select(l => l.Split('"')[1]));
				int gold = int.Parse(s.Text("ShopGold").Substring(1));
				Assert.Contains("You spent $10.", s.Run("click ShopItem(Clone)"));
				Assert.Equal("$" + (gold - 10), s.Text("ShopGold"));
				Assert.Contains(World.instance.getHero().getBagItems(), i => i.name == "Beer");
			}
		}

		// Cures a zombie spawned next to the hero with a thrown Antiserum (the cured one may be given a quest:
		// World.tryAssignRandomQuest), and turns the cured back with a Brain, until one offers the dialogue wanted. The
		// turned ones hit the hero meanwhile: he is raised five levels first.
		static Mob Giver(Session s, int dialogue) {
			s.Run("click Zoom", "click DebugLevelUp5", "click Zoom");
			Mob mob = s.Spawn("Zombie");
			for (int i = 0; i < 20; i++) {
				Dialogue d = World.instance.DialogueMgr.findDialogue(mob.DialogueID);
				if (mob.Camp == Camp.Human && d != null && d.DesignID == dialogue)
					return mob;
				string item = mob.Camp == Camp.Zombie ? "Antiserum" : "Brain";
				s.Give("Bomb", item);
				s.Throw(item, mob.getPos());
				mob = Object.FindObjectsOfType(typeof(Mob)).Cast<Mob>().Last(); // the turned one is made anew
			}
			throw new Xunit.Sdk.XunitException("No cured zombie offered dialogue " + dialogue);
		}

		// Floor 5 as the seed builds it after REST1 rests on floor 1 and REST2 on floor 2, the hero raised ten levels and
		// armed; returns the nearest human there who offers DIALOGUE (World.createDialoguesForMobs).
		static Mob Floor5(Session s, int rest1, int rest2, int dialogue) {
			s.Run(Enumerable.Repeat("click Rest", rest1).Concat(new[] { "click Zoom", "click DebugNextLevel", "click Zoom" })
				.Concat(Enumerable.Repeat("click Rest", rest2)).Concat(new[] { "click Zoom", "click DebugNextLevel", "click DebugNextLevel",
				"click DebugNextLevel", "click DebugLevelUp5", "click DebugLevelUp5", "click Zoom" }).ToArray());
			Arm(s);
			int hero = World.instance.getHero().getPos();
			return Object.FindObjectsOfType(typeof(Mob)).Cast<Mob>().OrderBy(m => World.instance.getLevel().distance(m.getPos(), hero))
				.First(m => m.Camp == Camp.Human && World.instance.DialogueMgr.findDialogue(m.DialogueID)?.DesignID == dialogue);
		}

		// One turn of the hero guarding MOB: he fights the nearest zombie in his sight, or steps towards MOB when it is
		// out of sight or farther than NEAR, or rests.
		static void Guard(Session s, Mob mob, int near) {
			Level level = World.instance.getLevel();
			Hero hero = World.instance.getHero();
			Mob zombie = Object.FindObjectsOfType(typeof(Mob)).Cast<Mob>().Where(m => m.Camp == Camp.Zombie && level.map[m.getPos()].fieldOfView)
				.OrderBy(m => level.distance(m.getPos(), hero.getPos())).FirstOrDefault();
			if (zombie != null)
				s.TapCell(zombie.getPos());
			else if (level.distance(mob.getPos(), hero.getPos()) > near || !World.instance.Visible(mob.getPos()))
				s.TapCell(World.instance.findPath(hero, hero.getPos(), mob.getPos(), Session.Walkable(), level.map));
			else
				s.Run("click Rest");
		}

		// Gives the hero an Electric Katana and equips it.
		static void Arm(Session s) {
			s.Give("Weapon", "Electric Katana");
			s.Run("click Slot" + World.instance.getHero().getBagItems().FindIndex(i => i.name == "Electric Katana"), "click EQUIP");
		}

		static int Cell(int x, int y) {
			return y * World.instance.getLevel().width() + x;
		}

		static int Infection(Session s) {
			return int.Parse(s.Text("InfectionNum").Split(' ')[0]);
		}

		// The labels of the dialogue's choice buttons shown.
		static string[] Choices(Session s) {
			return s.Show("DialogueBox").Where(l => l.StartsWith("Text (")).Select(l => l.Substring(l.IndexOf('"') + 1).TrimEnd('"')).ToArray();
		}
	}
}
