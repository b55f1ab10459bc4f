// Registers the scene builders and the prefabs with the engine stand-in and loads the first scene, as the player would.
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GameStart {
	public static class Boot {
		public static void Init(int seed) {
			EngineHost.Reset(seed);
			EngineHost.RegisterScene("menu", MenuScene.Build);
			EngineHost.RegisterScene("loading", LoadingSceneBuilder.Build);
			EngineHost.RegisterScene("game", GameScene.Build);
			Prefabs.RegisterAll();
			SceneManager.LoadScene("menu");
			EngineHost.RunFor(Commands.StepSeconds);
		}
	}
}
