// Stand-in for part of the Unity engine: UnityEngine.SceneManagement (scenes built by the builders registered with
// EngineHost.RegisterScene) and AsyncOperation.
using System;

namespace UnityEngine {
	// A background scene load: progress rises over a few frames and stops at 0.9 until allowSceneActivation.
	public class AsyncOperation {
		internal readonly string m_SceneName;
		internal readonly SceneData m_Scene;
		internal bool m_Additive;
		int m_Steps;
		float m_Progress;
		bool m_IsDone;

		internal AsyncOperation(string sceneName, SceneData scene) {
			m_SceneName = sceneName;
			m_Scene = scene;
		}

		public bool allowSceneActivation { get; set; } = true;
		public bool isDone { get { return m_IsDone; } }
		public float progress { get { return m_Progress; } }

		internal void Finish() {
			m_Progress = 1f;
			m_IsDone = true;
		}

		// Called at the end of every frame.
		internal void Advance() {
			if (m_IsDone) return;
			if (m_Progress < 0.9f) {
				m_Steps++;
				m_Progress = m_Steps >= 3 ? 0.9f : m_Steps * 0.3f;
			} else if (allowSceneActivation) {
				Engine.LoadSceneNow(m_SceneName, m_Scene, m_Additive);
				Finish();
			}
		}
	}
}

namespace UnityEngine.SceneManagement {
	public enum LoadSceneMode { Single, Additive }

	public struct Scene {
		internal SceneData m_Data;

		public bool isLoaded { get { return m_Data != null && m_Data.isLoaded; } }
	}

	public class SceneManager {
		// At the end of the current frame, or at once outside a frame.
		public static void LoadScene(string sceneName) {
			if (Engine.inFrame) Engine.sceneLoads.Add(sceneName);
			else Engine.LoadSceneNow(sceneName, null);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) {
			var op = new AsyncOperation(sceneName, new SceneData(sceneName)) { m_Additive = mode == LoadSceneMode.Additive };
			Engine.asyncOps.Add(op);
			return op;
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName) {
			SceneData scene = Engine.loadedScenes.Find(s => s.name == sceneName);
			if (scene == null) return null;
			Engine.UnloadScene(scene);
			var op = new AsyncOperation(sceneName, scene);
			op.Finish();
			return op;
		}

		// A loaded scene, or one being loaded in the background (not loaded yet).
		public static Scene GetSceneByName(string name) {
			SceneData scene = Engine.loadedScenes.Find(s => s.name == name);
			if (scene == null) scene = Engine.asyncOps.Find(op => op.m_SceneName == name)?.m_Scene;
			return new Scene { m_Data = scene };
		}

		public static bool SetActiveScene(Scene scene) {
			if (!scene.isLoaded) return false;
			Engine.activeScene = scene.m_Data;
			return true;
		}
	}
}
