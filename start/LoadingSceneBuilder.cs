// What the scene "loading" would hold.
namespace GameStart {
	public static class LoadingSceneBuilder {
		public static void Build() {
		}
	}
}
