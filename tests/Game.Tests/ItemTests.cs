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

		// Job 11 (and issue 7's item dialog): the Bag button slides the bag up and back; a slot shows its item with the
		// amount, or the durability in colour; tapping it opens the item dialog with the buttons its type allows; "top"
		// puts the item first; a first-row slot with only Throw, or the thumb of a worn-out item, goes to choosing a cell.
		[Fact]
		public void BagSlotsOpenTheItemDialog() {
			using (var s = Start()) {
				s.Run("click DebugBombs", "click Beer", "click Beer", "click Trap", "click Antiserum", "click CloseBombChooser",
					"click DebugItems", "click Handbag", "click Zombie Makeup", "click Scarecrow", "click CloseItemChooser",
					"click DebugWeapons", "click Cleaver", "click Freeze Ray", "click CloseWeaponChooser");
				string closed = Line(s, "BagPanel");
				s.Run("click Bag");
				Assert.NotEqual(closed, Line(s, "BagPanel"));
				s.Run("click Bag");
				Assert.Equal(closed, Line(s, "BagPanel"));

				Assert.EndsWith("sprite:beer", Line(s, "Slot0"));
				Assert.EndsWith("\"2\"", s.Show("Slot0")[1]);
				Assert.EndsWith("\"32%\"", s.Show("Slot6")[1]);
				Assert.Equal(GameColors.uiOrange, Find<Text>("Slot6", "Text").color);

				s.Run("click Slot0");
				string dialog = All(s, "ModalBox");
				foreach (string part in new[] { "ModalTitle (640, 0) \"Beer\"", "\"USE\"", "\"THROW\"", "ModalTop", "ModalClose" })
					Assert.Contains(part, dialog);
				s.Run("click ModalClose");
				Assert.Equal("", All(s, "ModalBox"));
				s.Run("click Slot6");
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
		}
	}
}
