// What the scene "game" would hold.
namespace GameStart {
	public static class GameScene {
		public static void Build() {
		}
	}
}
