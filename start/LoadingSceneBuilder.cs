// What the scene "loading" would hold: the LoadingScene with its background image.
using UnityEngine;
using UnityEngine.UI;

namespace GameStart {
	public static class LoadingSceneBuilder {
		public static void Build() {
			Transform canvas = GameStart.Build.Add<Canvas>("Canvas").transform;
			var loading = GameStart.Build.Add<LoadingScene>("LoadingScene", canvas);
			loading.bg = GameStart.Build.Add<Image>("Background", loading.transform);
			GameStart.Build.Label("Text", loading.transform, "Loading...");
		}
	}
}
