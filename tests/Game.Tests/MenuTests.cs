// Jobs 1–4 of the start: the title menu, new game, continue and loading, driven through the start's commands.
using System.Linq;
using Xunit;

namespace Game.Tests {
	public class MenuTests {
		// Job 1: Continue and the save info show only when a save exists.
		[Fact]
		public void TitleMenuShowsTheSaveInfo() {
			using (var s = new Session()) {
				Assert.DoesNotContain(s.Show(), l => l.StartsWith("Continue"));
				Assert.Contains("No active button named Continue", s.Run("click Continue"));

				s.Run("click NewGame", "click Normal", "quit");
				s.Restart();
				Assert.Contains(s.Show(), l => l.StartsWith("Continue"));
				Assert.Equal("Normal LVL:1 FLOOR:1", s.Text("InfoText"));
			}
		}

		// Job 2: New Game opens the mode panel, or with a save asks first; No keeps the save, Yes erases it.
		[Fact]
		public void NewGameConfirmsThenGoesThroughLoadingToTheGame() {
			using (var s = new Session()) {
				s.Run("click NewGame");
				Assert.Contains(s.Show(), l => l.StartsWith("MenuModePanel"));
				Assert.Contains("You entered level 1", s.Run("click Simple"));
				s.Run("quit");

				s.Restart();
				s.Run("click NewGame");
				Assert.Equal("Are you sure to start a new game?", s.Text("Title"));
				s.Run("click No");
				Assert.DoesNotContain(s.Show(), l => l.StartsWith("ConfirmMenu") || l.StartsWith("MenuModePanel"));
				s.Restart();
				Assert.Contains(s.Show(), l => l.StartsWith("Continue"));

				s.Run("click NewGame", "click Yes");
				Assert.Contains(s.Show(), l => l.StartsWith("MenuModePanel"));
				s.Restart();
				Assert.DoesNotContain(s.Show(), l => l.StartsWith("Continue"));
				Assert.Contains("You entered level 1", s.Run("click NewGame", "click Normal"));
			}
		}

		// Job 3: Continue after leaving the app loads the floor the hero was on: its mobs, the hero, the bag and the log.
		[Fact]
		public void ContinueLoadsTheSavedFloor() {
			using (var s = new Session()) {
				s.Run("click NewGame", "click Normal");
				string[] game = s.Show("Mobs").Concat(s.Show("Hero")).Concat(s.Show("BagPanel")).ToArray();
				s.Run("quit");

				s.Restart();
				Assert.DoesNotContain("You entered level", s.Run("click Continue"));
				Assert.Equal(game, s.Show("Mobs").Concat(s.Show("Hero")).Concat(s.Show("BagPanel")));
				Assert.Equal("You entered level 1", s.Text("GameLog"));
			}
		}

		// Job 4: the loading scene loads its target scene.
		[Fact]
		public void LoadingLoadsItsTarget() {
			using (var s = new Session()) {
				LoadingScene.targetSceneName = "menu";
				UnityEngine.SceneManagement.SceneManager.LoadScene("loading");
				Assert.Contains(s.Show(), l => l.StartsWith("LoadingScene"));
				s.Run("wait 1");
				Assert.DoesNotContain(s.Show(), l => l.StartsWith("LoadingScene"));
				Assert.Contains(s.Show(), l => l.StartsWith("MenuMainPanel"));
			}
		}
	}
}
