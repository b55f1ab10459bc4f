// What the scene "menu" would hold.
namespace GameStart {
	public static class MenuScene {
		public static void Build() {
		}
	}
}
