// Jobs 11–16: the bag, equipment, consumables, throwing, bombs and wands, driven through the start's commands with
// items and mobs from the debug panel of a debug build. On the fixed seed's first floor the hero starts in a small
// room, with its cell on the right free (where the debug panel spawns a mob).
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests {
	public class ItemTests {
		// A new game in a debug build, with the debug panel opened by the Zoom button.
		static Session Start() {
			var s = new Session(debugBuild: true);
			s.NewGame();
			s.Run("click Zoom");
			return s;
		}

		// Taps the cell dx, dy away from the hero's.
		static string Tap(Session s, int dx, int dy) {
			return s.TapCell(World.instance.getHero().getPos() + dx + dy * World.instance.getLevel().width());
		}

		// What `show NAME` prints on its first line (name, position, sprite, text), or all of it joined.
		static string Line(Session s, string name) {
			return s.Show(name)[0];
		}

		static string All(Session s, string name) {
			return string.Join("\n", s.Show(name));
		}

		static T Find<T>(string name, string child = null) {
			Transform t = GameObject.Find(name).transform;
			return (child == null ? t : t.Find(child)).GetComponent<T>();
		}

		// Job 11 (and issue 7's item dialog): a debug chooser gives items once its button has opened it; the Bag button
		// slides the bag up and back; a slot shows its item with the amount, or the durability in colour; tapping it opens
		// the item dialog with the buttons its type allows; "top" puts the item first; a first-row slot with only Throw,
		// or the thumb of a worn-out item, goes to choosing a cell.
		[Fact]
		public void BagSlotsOpenTheItemDialog() {
			using (var s = Start()) {
				Assert.Contains("No active button named Beer", s.Run("click Beer"));
				s.Run("click DebugBombs", "click Beer", "click Beer", "click Trap", "click Antiserum", "click CloseBombChooser",
					"click DebugItems", "click Handbag", "click Zombie Makeup", "click Scarecrow", "click CloseItemChooser",
					"click DebugWeapons", "click Freeze Ray", "click Cleaver", "click CloseWeaponChooser");
				string closed = Line(s, "BagPanel");
				s.Run("click Bag");
				Assert.NotEqual(closed, Line(s, "BagPanel"));
				s.Run("click Bag");
				Assert.Equal(closed, Line(s, "BagPanel"));

				Assert.EndsWith("sprite:beer", Line(s, "Slot0"));
				Assert.Equal("2", s.Text("Slot0"));
				Assert.Equal("28%", s.Text("Slot7"));
				Assert.Equal(GameColors.uiOrange, Find<Text>("Slot7", "Text").color);

				s.Run("click Slot0");
				string dialog = All(s, "ModalBox");
				foreach (string part in new[] { "\"Beer\"", "\"USE\"", "\"THROW\"", "ModalTop", "ModalClose" })
					Assert.Contains(part, dialog);
				s.Run("click ModalClose");
				Assert.Equal("", All(s, "ModalBox"));
				s.Run("click Slot7");
				Assert.Contains("\"EQUIP\"", All(s, "ModalBox"));
				s.Run("click ModalTop");
				Assert.EndsWith("sprite:cleaver", Line(s, "Slot0"));
				s.Run("click Slot7");
				Assert.Contains("\"CAST\"", All(s, "ModalBox"));
				s.Run("click ModalClose");

				s.Run("click Slot2");
				Assert.Contains("\"Choose where to throw\"", All(s, "ModalBox"));
				Assert.StartsWith("ChooseCell", Line(s, "ChooseCell"));
				s.Run("click ModalClose");
				Assert.Equal("", Line(s, "ChooseCell"));
				s.Run("click Thumb0");
				Assert.Contains("\"Cleaver\"", All(s, "ModalBox"));
			}
		}

		// Job 12 (and the statistics bars): a worn weapon wears with each hit until it breaks; Equip puts an item on (its
		// slot in the statistics panel shows it, the stats change) and the old one goes back to the bag; the slot's
		// Takeoff takes it off. The hero is levelled up (and healed) to outlast the zombies that come meanwhile.
		[Fact]
		public void EquipTakeOffAndBreak() {
			using (var s = Start()) {
				s.Run("click DebugArmors", "click Leather Jacket", "click CloseArmorChooser", "click DebugWeapons", "click Cleaver",
					"click Kitchen Knife", "click CloseWeaponChooser", "click DebugMobs", "click Robot", "click CloseMobChooser", "click Stats");
				string worn = s.Show("Hand1Slot")[1], log = "";
				for (int i = 0; i < 12 && !log.Contains("was broken."); i++) {
					log += Tap(s, 1, 0);
					if (log.Contains("You hit Robot") && !log.Contains("was broken."))
						Assert.NotEqual(worn, s.Show("Hand1Slot")[1]);
				}
				Assert.Contains("Beer Bottle was broken.", log);
				Assert.DoesNotContain("sprite", Line(s, "Hand1Slot"));

				s.Run("click DebugLevelUp5");
				string ac = Line(s, "acText");
				float acBar = Find<Image>("acBar").fillAmount;
				Assert.Contains("You put on Leather Jacket", s.Run("click Slot0", "click ModalButton1"));
				Assert.EndsWith("sprite:leather_jacket", Line(s, "BodySlot"));
				Assert.NotEqual(ac, Line(s, "acText"));
				Assert.True(Find<Image>("acBar").fillAmount > acBar);
				Assert.Contains("You put on Cleaver", s.Run("click Slot0", "click ModalButton1"));
				Assert.Contains("You put on Kitchen Knife", s.Run("click Slot0", "click ModalButton1"));
				Assert.EndsWith("sprite:kitchen_knife", Line(s, "Hand1Slot"));
				Assert.EndsWith("sprite:cleaver", Line(s, "Slot0"));
				Assert.Contains("You took off Kitchen Knife", s.Run("click Hand1Slot", "click ModalButton1"));
				Assert.DoesNotContain("sprite", Line(s, "Hand1Slot"));
				Assert.EndsWith("sprite:kitchen_knife", Line(s, "Slot1"));
			}
			// a jacket thrown off the body no longer wears when the hero is hit
			using (var s = Start()) {
				s.Run("click DebugArmors", "click Leather Jacket", "click CloseArmorChooser", "click DebugMobs", "click Zombie",
					"click CloseMobChooser", "click Zoom", "click Slot0", "click ModalButton1", "click Stats", "click BodySlot", "click ModalButton2");
				Equipment jacket = World.instance.getHero().GetEquipment(Character.BodyPart.Body);
				Tap(s, -1, 1);
				float landed = jacket.Durability;
				string hits = "";
				for (int i = 0; i < 10 && !hits.Contains("hit You"); i++)
					hits += s.Run("click Rest");
				Assert.Contains("hit You", hits);
				Assert.Equal(landed, jacket.Durability);
			}
		}

		// Job 13 (and the HP and infection bars): Use applies a potion, antiserum or makeup to the hero and spends its
		// turn: HP restored (after the hero's own acid bottle hurt it), infection raised by a brain and lowered by the
		// antiserum, a permanent change of a stat, the disguise (the buffs: InfectionTests' potion test).
		[Fact]
		public void UseConsumables() {
			using (var s = Start()) {
				s.Run("click DebugBombs", "click Acid Bottle", "click Beer", "click Brain", "click Antiserum", "click Strange Brain",
					"click CloseBombChooser", "click DebugItems", "click Zombie Makeup", "click CloseItemChooser");
				s.Run("click Bag", "click Slot0");
				Assert.Contains("The Acid Bottle caused You", Tap(s, 1, 0));
				Assert.NotEqual("20", s.Text("HeroHPNum"));
				Assert.True(Find<Image>("HeroHP").fillAmount < 1);
				int turns = int.Parse(s.Text("Turns"));
				s.Run("click Slot0", "click ModalButton1");
				Assert.Equal("20", s.Text("HeroHPNum"));
				Assert.Equal(1, Find<Image>("HeroHP").fillAmount);
				Assert.Equal(turns + 1, int.Parse(s.Text("Turns")));
				Assert.Contains("sprite:beer_bottle", All(s, "BagPanel"));

				Assert.Contains("Your infection increased 20%", s.Run("click Slot0", "click ModalButton1"));
				Assert.NotEqual("0 %", s.Text("InfectionNum"));
				Assert.True(Find<Image>("InfectionBar").fillAmount > 0);
				Assert.Contains("decreased", s.Run("click Slot0", "click ModalButton1"));
				Assert.Equal("0 %", s.Text("InfectionNum"));
				Assert.Matches("You (gained|lost) .+ permanently\\.", s.Run("click Slot0", "click ModalButton1"));
				Assert.Contains("You now look like a zombie", s.Run("click Slot0", "click ModalButton1"));
				Assert.EndsWith("sprite:monster_01", s.Show("Hero")[1]);
			}
		}

		// Job 14: Throw, then a tapped cell: an antiserum turns the zombie there back to human, a beer breaks into liquid
		// and leaves its bottle, the worn weapon flies to a mob and hits it (a Beer Bottle from the debug panel, put on for it:
		// the hero's own, at 7 of 12, would break on the hit).
		[Fact]
		public void ThrowItems() {
			using (var s = Start()) {
				s.Run("click DebugLevelUp5", "click DebugBombs", "click Antiserum", "click Beer", "click CloseBombChooser",
					"click DebugMobs", "click Zombie", "click CloseMobChooser", "click DebugWeapons", "click Beer Bottle",
					"click CloseWeaponChooser", "click Bag", "click Slot0", "click ModalButton2");
				Assert.Contains("\"Choose where to throw\"", All(s, "ModalBox"));
				Assert.Contains("Zombie turned into Man", Tap(s, 1, 0));
				s.Run("click Slot0", "click ModalButton2");
				Tap(s, -2, 2);
				Assert.True(s.Show("Pooled Objs").Count(l => l.StartsWith("Beer on the ground")) > 1);
				s.Run("wait");
				Assert.Contains(s.Show("Items On Ground"), l => l.StartsWith("Beer Bottle"));

				Tap(s, 0, 1);
				s.Run("click Slot0", "click ModalButton1", "click DebugMobs", "click Robot", "click CloseMobChooser", "click Stats",
					"click Hand1Slot", "click ModalButton2");
				Tap(s, 1, 0);
				Assert.Contains("HPBar", All(s, "Robot"));
				Assert.DoesNotContain("sprite", Line(s, "Hand1Slot"));
				Assert.Contains("Beer Bottle" + Line(s, "Robot").Substring("Robot".Length), s.Show("Items On Ground"));
			}
		}

		// Job 15: a thrown bomb goes off on its trigger and hurts whoever is around: a Molotov cocktail as it lands (its
		// bottle stays), a bomb after its time, a trap when a zombie steps on it (the debuffs: InfectionTests).
		[Fact]
		public void BombsGoOffOnTheirTriggers() {
			using (var s = Start()) {
				s.Run("click DebugBombs", "click Molotov Cocktail", "click Bomb Plus", "click Trap", "click CloseBombChooser",
					"click DebugMobs", "click Robot", "click CloseMobChooser");
				Tap(s, -2, 2);
				s.Run("click Bag", "click Slot0");
				Assert.Contains("The Molotov Cocktail caused Robot", Tap(s, 3, -2));
				s.Run("wait");
				Assert.Contains("Beer Bottle" + Line(s, "Robot").Substring("Robot".Length), s.Show("Items On Ground"));

				s.Run("click Slot0");
				Assert.DoesNotContain("caused", Tap(s, 3, -2));
				s.Run("quit"); // the planted bomb is saved, and goes off once loaded back
				s.Restart();
				s.Run("click Continue", "click Bag", "click Slot0");
				Tap(s, 0, -1);
				string log = s.Run("click Rest", "click Rest", "click Rest");
				Assert.Contains("The Bomb Plus caused Robot", log);
				Assert.Contains("The Trap caused Zombie", log);
			}
			// a trap planted under the hero and saved goes off, once loaded back, under the zombie that follows him
			using (var s = Start()) {
				s.Run("click DebugBombs", "click Trap", "click CloseBombChooser", "click DebugMobs", "click Zombie",
					"click CloseMobChooser", "click Zoom", "click Slot0", "click THROW");
				Tap(s, 0, 0);
				s.Run("quit");
				s.Restart();
				s.Run("click Continue");
				Assert.Contains("The Trap caused Zombie", Tap(s, -1, 0));
			}
		}

		// Job 16: Cast, then a tapped cell: each ray lands on the zombie there and the wand wears: the Freeze Ray freezes
		// it, the Thriller casts a random spell on it, the Chaos Ray makes it human (its HP bar turns from a foe's red to
		// green), the Holographic Ray makes a copy of it, the Death Ray hits it.
		[Fact]
		public void WandsCastTheirRays() {
			using (var s = Start()) {
				s.Run("click DebugWeapons", "click Freeze Ray", "click Thriller", "click Chaos Ray", "click Holographic Ray",
					"click Death Ray", "click CloseWeaponChooser", "click DebugMobs", "click Zombie", "click CloseMobChooser", "click Bag");
				var zombie = World.instance.findActor(World.instance.getHero().getPos() + 1);
				System.Func<string[]> shown = () => zombie.GetComponentsInChildren<Transform>().Select(t => t.name).ToArray();
				Image hpBar = zombie.GetComponentsInChildren<Image>(true).First(i => i.name == "HPBar");
				string durability = s.Show("Slot0")[1];
				s.Run("click Slot0");
				Assert.Contains("\"Choose where to cast\"", All(s, "ModalBox"));
				Tap(s, 1, 0);
				Assert.NotEqual(durability, s.Show("Slot0")[1]);
				Assert.Contains("StateIconFreeze", shown());

				int icons = shown().Count(n => n.StartsWith("StateIcon"));
				s.Run("click Slot1");
				Tap(s, 1, 0);
				Assert.True(shown().Count(n => n.StartsWith("StateIcon")) > icons);
				Assert.Equal(GameColors.hpRed, hpBar.color);
				s.Run("click Slot2");
				Tap(s, 1, 0);
				Assert.Equal(GameColors.hpGreen, hpBar.color);
				int zombies = s.Show("Mobs").Count(l => l.StartsWith("Zombie "));
				s.Run("click Slot3");
				Tap(s, 1, 0);
				Assert.Equal(zombies + 1, s.Show("Mobs").Count(l => l.StartsWith("Zombie ")));
				s.Run("click Slot4");
				Assert.Contains("Death Ray hits Zombie", Tap(s, 1, 0));
			}
		}
	}
}
