// Issue 13, jobs 7–13: the log, the camera, sound, bubbles and floating texts, the options panel, share and rate, and
// the debug helpers, driven through the start's commands.
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	public class ScreenTests {
		static AudioSource[] Sources() {
			return AudioManager.Instance.GetComponentsInChildren<AudioSource>();
		}

		// Job 7: the game log shows the last six lines; the full log shows all of them, newest first, and closes. On seed
		// 2's first floor no zombie comes to the stairs up in the twelve turns the steps take (on seed 1's they do, and
		// their hits fill the log).
		[Fact]
		public void GameLogShowsTheLastSixLinesAndTheFullLogAllOfThem() {
			using (var s = new Session(seed: 2)) {
				s.NewGame();
				int stairsUp = World.instance.getHero().getPos();
				for (int i = 0; i < 6; i++) {
					s.TapCell(stairsUp + 1);
					s.TapCell(stairsUp);
				}
				const string top = "You are at top level.";
				Assert.Equal(string.Join("\\n", Enumerable.Repeat(top, 6)), s.Text("GameLog"));

				s.Run("click Options", "click FullLog");
				string full = string.Concat(Enumerable.Range(2, 6).Reverse().Select(n => "[" + n + "]" + top + "\\n"));
				Assert.Equal(full + "[1]You entered level 1\\n", s.Text("FullGameLog"));
				s.Run("click CloseFullLog");
				Assert.DoesNotContain(s.Show(), l => l.StartsWith("FullLogsPanel"));
			}
		}

		// Job 8: the camera follows the hero; Zoom steps 100% → 200% → 400% → 50%, and the zoom is kept.
		[Fact]
		public void CameraFollowsTheHeroAndZoomStepsAndIsKept() {
			using (var s = new Session()) {
				s.NewGame();
				string start = s.Where("Hero");
				Assert.Equal(start, s.Where("Main Camera"));
				s.TapCell(World.instance.getHero().getPos() + 1);
				Assert.NotEqual(start, s.Where("Hero"));
				Assert.Equal(s.Where("Hero"), s.Where("Main Camera"));

				Assert.Equal("100%", s.Text("Zoom"));
				Assert.Equal(new[] { "200%", "400%", "50%" }, Enumerable.Range(0, 3).Select(_ => {
					s.Run("click Zoom");
					return s.Text("Zoom");
				}));
				Assert.Equal(1.8f, Camera.main.orthographicSize);
				s.Run("quit");
				s.Restart();
				s.Run("click Continue");
				Assert.Equal("50%", s.Text("Zoom"));
				Assert.Equal(1.8f, Camera.main.orthographicSize);
			}
		}

		// Touch: a drag pans the view with the finger, turns the follow off and is no tap (the hero stays); his next step
		// turns the follow on again; a pinch divides the size by its factor, within 1–14. Zoomed out past the map (taller
		// than wide), a drag keeps the view on its centre.
		[Fact]
		public void DragPansAndPinchZoomsTheCameraByTouch() {
			using (var s = new Session()) {
				s.NewGame();
				Vector3 hero = World.instance.getHero().transform.position;
				int w = World.instance.getLevel().width(), cell = World.instance.getHero().getPos() + 1;
				s.Run("drag " + cell % w + " " + cell / w + " " + (cell % w + 4) + " " + cell / w);
				Assert.Equal(hero, World.instance.getHero().transform.position);
				Assert.False(Camera.main.GetComponent<CameraFollowChar>().enabled);
				Assert.Equal(hero.x - 4 * 0.32f, Camera.main.transform.position.x, 3);
				Assert.Equal(hero.y, Camera.main.transform.position.y, 3);
				s.TapCell(World.instance.getHero().getPos() + 1);
				Assert.Equal(s.Where("Hero"), s.Where("Main Camera"));

				Assert.EndsWith("size:2.3", s.Show("Main Camera")[0]);
				Assert.EndsWith("size:1.15", s.Run("pinch 2", "show Main Camera").Trim());
				Assert.EndsWith("size:14", s.Run("pinch 0.05", "show Main Camera").Trim());
				s.Run("drag " + cell % w + " " + cell / w + " " + cell % w + " " + (cell / w - 6));
				Assert.Equal(w * 0.16f - 0.32f, Camera.main.transform.position.x, 3);
				Assert.Equal(World.instance.getLevel().height() * 0.16f - 0.32f, Camera.main.transform.position.y, 3);
				Assert.EndsWith("size:1", s.Run("pinch 20", "show Main Camera").Trim());
			}
		}

		// Job 9: music and effects play by name; the sound switch and the volumes change and are kept.
		[Fact]
		public void SoundPlaysByNameAndItsSettingsAreKept() {
			using (var s = new Session()) {
				Assert.Contains(Sources(), a => a.clip != null && a.clip.name == "menu1" && a.isPlaying && a.volume == 1f);
				s.NewGame();
				Assert.DoesNotContain(Sources(), a => a.clip != null && a.clip.name == "menu1");
				Assert.Contains(Sources(), a => a.clip != null && a.clip.name == "decend_HitsLong");
				s.Run("click Options", "slide MusicVolume 0.5", "slide SoundVolume 0.25", "click Sound");
				Assert.True(AudioListener.pause);
				s.Run("quit");

				s.Restart();
				Assert.DoesNotContain(Sources(), a => a.isPlaying);
				s.Run("click Continue", "click Options", "click Sound");
				Assert.False(AudioListener.pause);
				s.Restart();
				Assert.Contains(Sources(), a => a.clip != null && a.clip.name == "menu1" && a.isPlaying && a.volume == 0.5f);
				s.Run("click NewGame");
				Assert.Contains(Sources(), a => a.clip != null && a.clip.name == "popup_diag" && a.volume == 0.25f);
			}
		}

		// Job 10: the floor's intro bubble shows over the hero and goes; a floating text rises over the hero and goes.
		[Fact]
		public void BubblesAndFloatingTextsShowOverTheHeroAndGo() {
			using (var s = new Session(debugBuild: true)) {
				s.NewGame();
				s.Run("wait 2");
				string hero = s.Where("Hero");
				Assert.Equal(hero, s.Where("SpeakBubble(Clone)"));
				Assert.Equal("I have to get out of this house.", s.Text("SpeakBubble(Clone)"));
				s.Run("wait 3");
				Assert.DoesNotContain(s.Show("Effects"), l => l.StartsWith("SpeakBubble"));

				s.Run("click Zoom", "click DebugAddGold");
				Assert.DoesNotContain(s.Show("Effects"), l => l.StartsWith("EffectText"));
				FlowtingText text = World.instance.effects.GetComponentsInChildren<FlowtingText>(true).Single();
				Assert.Equal("+ 1000", text.GetComponent<UnityEngine.UI.Text>().text);
				Vector3 heroPos = World.instance.getHero().transform.position;
				Assert.Equal(heroPos.x, text.transform.position.x, 2);
				Assert.True(text.transform.position.y > heroPos.y);
			}
		}

		// Job 11: the options panel opens (the top and the log slide away, the map takes no taps) and closes;
		// save-and-quit saves and goes to the title.
		[Fact]
		public void OptionsPanelOpensClosesAndSavesAndQuits() {
			using (var s = new Session()) {
				s.NewGame();
				string[] top = s.Show("Options").Concat(s.Show("GlobalInfo")).ToArray();
				s.Run("click Options");
				Assert.Contains(s.Show(), l => l.StartsWith("OptionsPanel"));
				Assert.DoesNotContain(s.Show(), l => l.StartsWith("GameLog ("));
				Assert.NotEqual(top, s.Show("Options").Concat(s.Show("GlobalInfo")));
				string hero = s.Where("Hero");
				s.TapCell(World.instance.getHero().getPos() + 1);
				Assert.Equal(hero, s.Where("Hero"));

				s.Run("click CloseOptions");
				Assert.DoesNotContain(s.Show(), l => l.StartsWith("OptionsPanel"));
				Assert.Contains(s.Show(), l => l.StartsWith("GameLog ("));
				Assert.Equal(top, s.Show("Options").Concat(s.Show("GlobalInfo")));
				s.TapCell(World.instance.getHero().getPos() + 1);
				Assert.NotEqual(hero, s.Where("Hero"));
				hero = s.Where("Hero");

				s.Run("click Options", "click SaveAndQuit");
				Assert.Equal("Normal LVL:1 FLOOR:1", s.Text("InfoText"));
				s.Run("click Continue");
				Assert.Equal(hero, s.Where("Hero"));
			}
		}

		// Job 12: Share and Rate hand the request to NativeShare and UniRate.
		[Fact]
		public void ShareAndRateCallTheirPlugins() {
			using (var s = new Session()) {
				s.NewGame();
				s.Run("click Options");
				Assert.Contains("NativeShare: share requested by EvlaRixShare", s.Run("click Share"));
				Assert.Contains("UniRate: rate prompt requested", s.Run("click Rate"));
			}
		}

		// Job 13: in a debug build Zoom opens the debug panel; its choosers give an item or spawn a mob next to the
		// hero; its buttons level the hero up (by one or five) and down, add gold, kill a mob and go down a floor (the
		// skills' cooldown: InfectionTests' Infect test).
		[Fact]
		public void DebugPanelHelpsInADebugBuild() {
			using (var s = new Session(debugBuild: true)) {
				s.NewGame();
				s.Run("click Zoom");
				Assert.Contains(s.Show(), l => l.StartsWith("DebugPanel"));
				Assert.Equal("100%", s.Text("Zoom"));

				s.Run("click CloseItemChooser");
				Assert.DoesNotContain(s.Show(), l => l.StartsWith("DebugItemChooser"));
				s.Run("click DebugBombs", "click Antiserum");
				Assert.Contains(s.Show("Slot0"), l => l.EndsWith("sprite:antiserum"));
				int next = World.instance.getHero().getPos() + 1, width = World.instance.getLevel().width();
				Vector3 p = World.TileToWorldPos(next % width, next / width);
				s.Run("click DebugMobs", "click Zombie");
				Assert.Contains(s.Show("Mobs"), l => l.StartsWith(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Zombie ({0:0.##}, {1:0.##})", p.x, p.y)));

				Assert.Contains("You upgraded to level 2", s.Run("click DebugLevelUp"));
				Assert.Equal("LV2", s.Text("HeroLvl"));
				Assert.Contains("You down-graded to level 1", s.Run("click DebugLevelDown"));
				Assert.Equal("LV1", s.Text("HeroLvl"));
				Assert.Contains("You upgraded to level 6", s.Run("click DebugLevelUp5"));
				Assert.Equal("LV6", s.Text("HeroLvl"));
				s.Run("click DebugAddGold");
				Assert.Equal("1000", s.Text("GoldNum"));
				Assert.Contains(s.Show("Mobs"), l => l.StartsWith("Peppa"));
				s.Run("click DebugKillMob");
				Assert.DoesNotContain(s.Show("Mobs"), l => l.StartsWith("Peppa"));

				Assert.Contains("You entered level 2", s.Run("click DebugNextLevel"));
				Assert.Equal("2F", s.Text("Floor"));
			}
		}
	}
}
