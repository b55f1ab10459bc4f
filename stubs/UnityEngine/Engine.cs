// Stand-in for part of the Unity engine: the player loop (frames, lifecycle messages, coroutines, deferred Destroy,
// scene loading) that the rest of the stand-in calls into. Not a Unity API; EngineHost is its public face.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace UnityEngine {
	internal sealed class SceneData {
		internal readonly string name;
		internal bool isLoaded;

		internal SceneData(string name) { this.name = name; }
	}

	// The Unity messages of one class, found by name whatever their access (the most derived declaration wins),
	// compiled once per class into open delegates.
	internal sealed class Messages {
		static readonly Dictionary<Type, Messages> s_Cache = new Dictionary<Type, Messages>();

		internal Action<object> Awake, OnEnable, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit;
		internal Action<object, bool> OnApplicationPause;
		internal Func<object, object> Start;

		internal static Messages For(Type type) {
			lock (s_Cache) {
				if (!s_Cache.TryGetValue(type, out Messages m)) {
					m = new Messages {
						Awake = Compile<Action<object>>(type, "Awake"),
						OnEnable = Compile<Action<object>>(type, "OnEnable"),
						Update = Compile<Action<object>>(type, "Update"),
						LateUpdate = Compile<Action<object>>(type, "LateUpdate"),
						OnDisable = Compile<Action<object>>(type, "OnDisable"),
						OnDestroy = Compile<Action<object>>(type, "OnDestroy"),
						Start = Compile<Func<object, object>>(type, "Start"),
						OnApplicationQuit = Compile<Action<object>>(type, "OnApplicationQuit"),
						OnApplicationPause = Compile<Action<object, bool>>(type, "OnApplicationPause", typeof(bool)),
					};
					s_Cache[type] = m;
				}
				return m;
			}
		}

		static MethodInfo Find(Type type, string name, params Type[] parameters) {
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType) {
				MethodInfo mi = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
				if (mi != null) return mi;
			}
			return null;
		}

		// The message as a delegate taking its target as object, then its parameters. Start may return an IEnumerator,
		// which then runs as a coroutine: Start's delegate returns what it returns (null for void).
		static T Compile<T>(Type type, string name, params Type[] parameters) where T : Delegate {
			MethodInfo mi = Find(type, name, parameters);
			if (mi == null) return null;
			ParameterExpression target = Expression.Parameter(typeof(object));
			ParameterExpression[] args = Array.ConvertAll(parameters, Expression.Parameter);
			Expression call = Expression.Call(Expression.Convert(target, mi.DeclaringType), mi, args);
			if (typeof(T) == typeof(Func<object, object>)) {
				call = mi.ReturnType == typeof(void) ? Expression.Block(call, Expression.Constant(null)) : Expression.Convert(call, typeof(object));
			}
			return Expression.Lambda<T>(call, new[] { target }.Concat(args)).Compile();
		}
	}

	internal static class Engine {
		internal const float DeltaTime = 0.02f; // 50 frames a second

		internal static long frameCount;
		internal static double now;
		internal static bool inFrame;
		// While a scene builder runs, Awake and OnEnable wait until it returns.
		internal static bool building;

		internal static readonly List<GameObject> gameObjects = new List<GameObject>();
		internal static readonly List<GameObject> assets = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> s_DestroyQueue = new List<Object>();
		static bool s_ListsDirty;

		internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		internal static readonly List<string> sceneLoads = new List<string>();
		internal static readonly List<AsyncOperation> asyncOps = new List<AsyncOperation>();
		internal static readonly List<SceneData> loadedScenes = new List<SceneData>();
		internal static SceneData activeScene;
		internal static SceneData ddolScene;

		static Engine() { ResetScenes(); }

		static void ResetScenes() {
			loadedScenes.Clear();
			activeScene = new SceneData("") { isLoaded = true };
			loadedScenes.Add(activeScene);
			ddolScene = new SceneData("DontDestroyOnLoad") { isLoaded = true };
		}

		internal static IEnumerable<GameObject> LiveGameObjects() {
			for (int i = 0; i < gameObjects.Count; i++) {
				GameObject go = gameObjects[i];
				if (!go.m_Destroyed && go.m_Scene != null) yield return go;
			}
		}

		static void Call(Action<object> message, object target) {
			if (message == null) return;
			try {
				message(target);
			} catch (Exception e) {
				Debug.LogError(e);
			}
		}

		// ---- components and activation ----

		internal static void Attach(GameObject go, Component c) {
			c.m_GameObject = go;
			if (c is Transform t) {
				go.m_Transform = t;
				go.m_Components.Insert(0, t);
			} else {
				go.m_Components.Add(c);
			}
			if (c is MonoBehaviour mb && go.m_Scene != null) behaviours.Add(mb);
		}

		internal static Component AddComponent(GameObject go, Type type) {
			bool ui = typeof(UI.Graphic).IsAssignableFrom(type) || typeof(UI.Selectable).IsAssignableFrom(type) || type == typeof(Canvas);
			if (type == typeof(RectTransform) || ui) MakeRect(go);
			if (typeof(Transform).IsAssignableFrom(type)) return go.m_Transform;
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(go, c);
			if (c is MonoBehaviour mb && go.m_Scene != null && go.activeInHierarchy) Wake(mb);
			return c;
		}

		// UI components live on a RectTransform, which takes the place of the plain Transform.
		internal static void MakeRect(GameObject go) {
			Transform old = go.m_Transform;
			if (old is RectTransform) return;
			var rt = new RectTransform {
				m_LocalPosition = old.m_LocalPosition, m_LocalRotation = old.m_LocalRotation, m_LocalScale = old.m_LocalScale,
				m_Parent = old.m_Parent, m_Children = old.m_Children, m_GameObject = go
			};
			foreach (Transform child in rt.m_Children) child.m_Parent = rt;
			if ((object)old.m_Parent != null) {
				List<Transform> siblings = old.m_Parent.m_Children;
				siblings[siblings.IndexOf(old)] = rt;
			}
			go.m_Transform = rt;
			go.m_Components[0] = rt;
			old.m_Destroyed = true;
		}

		// Awake once, then OnEnable if enabled; for a component whose object is (or has become) active.
		internal static void Wake(MonoBehaviour mb) {
			if (building || mb.m_Destroyed) return;
			if (!mb.m_Awoken) {
				mb.m_Awoken = true;
				Call(mb.m_Messages.Awake, mb);
			}
			if (mb.m_Enabled && !mb.m_EnabledState && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) {
				mb.m_EnabledState = true;
				Call(mb.m_Messages.OnEnable, mb);
			}
		}

		// The object went inactive (or is being destroyed): OnDisable, and its coroutines stop.
		static void Sleep(MonoBehaviour mb) {
			StopCoroutines(mb);
			Disable(mb);
		}

		static void Disable(MonoBehaviour mb) {
			if (!mb.m_EnabledState) return;
			mb.m_EnabledState = false;
			Call(mb.m_Messages.OnDisable, mb);
		}

		internal static void EnabledChanged(MonoBehaviour mb) {
			if (!mb.m_Enabled) Disable(mb);
			else if (mb.m_Awoken && mb.m_GameObject.m_Scene != null && mb.m_GameObject.activeInHierarchy) Wake(mb);
		}

		// go's activeInHierarchy became `active`: messages for it and the children that follow it.
		internal static void ActivationChanged(GameObject go, bool active) {
			if (go.m_Scene == null || go.m_Destroyed || go.activeInHierarchy != active) return;
			foreach (Component c in go.m_Components.ToArray()) {
				if (c is MonoBehaviour mb) {
					if (active) Wake(mb); else Sleep(mb);
				}
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray()) {
				if (child.m_GameObject.m_ActiveSelf) ActivationChanged(child.m_GameObject, active);
			}
		}

		internal static void ParentChanged(GameObject go, bool wasActive) {
			Transform parent = go.m_Transform.m_Parent;
			if ((object)parent != null && parent.m_GameObject.m_Scene != go.m_Scene) {
				if (parent.m_GameObject.m_Scene == null) MakeAsset(go); else SetScene(go, parent.m_GameObject.m_Scene);
			}
			if (go.m_Scene == null) return;
			bool isActive = go.activeInHierarchy;
			if (isActive != wasActive) ActivationChanged(go, isActive);
		}

		internal static void SetScene(GameObject go, SceneData scene) {
			go.m_Scene = scene;
			foreach (Transform child in go.m_Transform.m_Children) SetScene(child.m_GameObject, scene);
		}

		internal static void MakeAsset(GameObject go) {
			if ((object)go.m_Transform.m_Parent == null) assets.Add(go);
			SetScene(go, null);
			s_ListsDirty = true;
		}

		internal static void AwakeScriptable(ScriptableObject so) {
			Messages m = Messages.For(so.GetType());
			Call(m.Awake, so);
			Call(m.OnEnable, so);
		}

		// ---- destruction ----

		internal static void QueueDestroy(Object obj) {
			if (obj.m_DestroyQueued) return;
			obj.m_DestroyQueued = true;
			s_DestroyQueue.Add(obj);
		}

		static void ProcessDestroys() {
			while (s_DestroyQueue.Count > 0) {
				Object[] queued = s_DestroyQueue.ToArray();
				s_DestroyQueue.Clear();
				foreach (Object o in queued) DestroyNow(o);
			}
		}

		static void DestroyNow(Object o) {
			if (o.m_Destroyed) return;
			if (o is GameObject go) {
				DestroyGameObject(go);
			} else if (o is Transform) {
				o.m_DestroyQueued = false;
			} else if (o is Component c) {
				if (c is MonoBehaviour mb) {
					Sleep(mb);
					if (mb.m_Awoken) Call(mb.m_Messages.OnDestroy, mb);
				}
				c.m_GameObject.m_Components.Remove(c);
				c.m_Destroyed = true;
				s_ListsDirty = true;
			} else if (o is ScriptableObject so) {
				Messages m = Messages.For(so.GetType());
				Call(m.OnDisable, so);
				Call(m.OnDestroy, so);
				so.m_Destroyed = true;
			} else {
				o.m_Destroyed = true;
			}
		}

		static void DestroyGameObject(GameObject go) {
			var all = new List<GameObject>();
			CollectTree(go, all);
			foreach (GameObject g in all) {
				foreach (Component c in g.m_Components.ToArray()) {
					if (c is MonoBehaviour mb) Sleep(mb);
				}
			}
			foreach (GameObject g in all) {
				foreach (Component c in g.m_Components.ToArray()) {
					if (c is MonoBehaviour mb && mb.m_Awoken) Call(mb.m_Messages.OnDestroy, mb);
				}
			}
			foreach (GameObject g in all) {
				foreach (Component c in g.m_Components) c.m_Destroyed = true;
				g.m_Destroyed = true;
			}
			go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
			s_ListsDirty = true;
		}

		// At once, the root objects (and so their children) of the scenes `which` picks.
		static void DestroyRoots(Predicate<SceneData> which) {
			foreach (GameObject go in gameObjects.ToArray()) {
				if (!go.m_Destroyed && go.m_Scene != null && (object)go.m_Transform.m_Parent == null && which(go.m_Scene)) DestroyGameObject(go);
			}
		}

		static void CollectTree(GameObject go, List<GameObject> all) {
			all.Add(go);
			foreach (Transform child in go.m_Transform.m_Children) CollectTree(child.m_GameObject, all);
		}

		static void Compact() {
			if (!s_ListsDirty) return;
			s_ListsDirty = false;
			gameObjects.RemoveAll(g => g.m_Destroyed || g.m_Scene == null);
			behaviours.RemoveAll(b => b.m_Destroyed || b.m_GameObject.m_Scene == null);
			assets.RemoveAll(g => g.m_Destroyed);
		}

		// ---- coroutines ----

		internal static void StepCoroutine(Coroutine c) {
			c.m_WaitOn = null;
			c.m_ReadyTime = 0;
			while (true) {
				if (c.m_Stack.Count == 0) { c.m_Done = true; return; }
				IEnumerator top = c.m_Stack.Peek();
				bool moved;
				try {
					moved = top.MoveNext();
				} catch (Exception e) {
					Debug.LogError(e);
					c.m_Done = true;
					return;
				}
				if (c.m_Done) return;
				if (!moved) { c.m_Stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { c.m_Stack.Push(nested); continue; }
				c.m_ReadyFrame = frameCount + 1;
				if (y is WaitForSeconds w) c.m_ReadyTime = now + w.m_Seconds;
				else if (y is Coroutine || y is AsyncOperation) c.m_WaitOn = y;
				return;
			}
		}

		static void RunCoroutines() {
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.m_Done || frameCount < c.m_ReadyFrame || now + 1e-7 < c.m_ReadyTime) continue;
				if (c.m_WaitOn is Coroutine other && !other.m_Done) continue;
				if (c.m_WaitOn is AsyncOperation op && !op.isDone) continue;
				StepCoroutine(c);
				if (c.m_Done) c.m_Owner.m_Coroutines?.Remove(c);
			}
			coroutines.RemoveAll(c => c.m_Done);
		}

		static void StopCoroutines(MonoBehaviour mb) {
			if (mb.m_Coroutines == null || mb.m_Coroutines.Count == 0) return;
			foreach (Coroutine c in mb.m_Coroutines) c.m_Done = true;
			mb.m_Coroutines.Clear();
		}

		// ---- the frame ----

		internal static void Frame() {
			inFrame = true;
			try {
				frameCount++;
				now = frameCount / 50.0;
				Input.NextFrame();
				Compact();
				MonoBehaviour[] all = behaviours.ToArray();
				foreach (MonoBehaviour mb in all) {
					if (mb.m_Started || !mb.m_EnabledState || mb.m_Destroyed) continue;
					mb.m_Started = true;
					if (mb.m_Messages.Start == null) continue;
					object result = null;
					try {
						result = mb.m_Messages.Start(mb);
					} catch (Exception e) {
						Debug.LogError(e);
					}
					if (result is IEnumerator routine && !mb.m_Destroyed) mb.StartCoroutine(routine);
				}
				foreach (MonoBehaviour mb in all) {
					if (mb.m_Started && mb.m_EnabledState && !mb.m_Destroyed) Call(mb.m_Messages.Update, mb);
				}
				RunCoroutines();
				foreach (MonoBehaviour mb in all) {
					if (mb.m_Started && mb.m_EnabledState && !mb.m_Destroyed) Call(mb.m_Messages.LateUpdate, mb);
				}
			} finally {
				inFrame = false;
			}
			EndOfFrame();
		}

		static void EndOfFrame() {
			ProcessDestroys();
			while (sceneLoads.Count > 0) {
				string name = sceneLoads[0];
				sceneLoads.RemoveAt(0);
				LoadSceneNow(name, null);
			}
			foreach (AsyncOperation op in asyncOps.ToArray()) op.Advance();
			asyncOps.RemoveAll(op => op.isDone);
			ProcessDestroys();
		}

		// ---- scenes ----

		// additive: the loaded scenes stay, and so does the active one.
		internal static void LoadSceneNow(string name, SceneData scene, bool additive = false) {
			if (!sceneBuilders.TryGetValue(name, out Action build)) {
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
				return;
			}
			if (!additive) {
				DestroyRoots(s => s != ddolScene);
				foreach (SceneData s in loadedScenes) s.isLoaded = false;
				loadedScenes.Clear();
			}
			scene = scene ?? new SceneData(name);
			loadedScenes.Add(scene);
			SceneData active = additive ? activeScene : scene;
			activeScene = scene;
			building = true;
			try {
				build();
			} finally {
				building = false;
				activeScene = active;
			}
			scene.isLoaded = true;
			// As a loaded scene's objects do: Awake and OnEnable after the whole scene exists, in creation order.
			foreach (GameObject go in gameObjects.ToArray()) {
				if (go.m_Destroyed || go.m_Scene == null || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components.ToArray()) {
					if (c is MonoBehaviour mb && !mb.m_Awoken) Wake(mb);
				}
			}
		}

		internal static void UnloadScene(SceneData scene) {
			DestroyRoots(s => s == scene);
			scene.isLoaded = false;
			loadedScenes.Remove(scene);
			if (activeScene == scene && loadedScenes.Count > 0) activeScene = loadedScenes[0];
		}

		// ---- host ----

		// The application leaves: OnApplicationPause(true), then OnApplicationQuit, to the live enabled behaviours.
		internal static void Quit() {
			foreach (MonoBehaviour mb in behaviours.ToArray()) {
				if (mb.m_EnabledState && !mb.m_Destroyed && mb.m_Messages.OnApplicationPause != null) {
					try { mb.m_Messages.OnApplicationPause(mb, true); } catch (Exception e) { Debug.LogError(e); }
				}
			}
			foreach (MonoBehaviour mb in behaviours.ToArray()) {
				if (mb.m_EnabledState && !mb.m_Destroyed) Call(mb.m_Messages.OnApplicationQuit, mb);
			}
		}

		internal static void Reset(int seed) {
			// As the application quitting does: OnDisable and OnDestroy of every live object.
			DestroyRoots(s => true);
			foreach (GameObject go in gameObjects) MarkDestroyed(go);
			foreach (GameObject go in assets) MarkDestroyed(go);
			gameObjects.Clear();
			assets.Clear();
			behaviours.Clear();
			coroutines.Clear();
			s_DestroyQueue.Clear();
			s_ListsDirty = false;
			sceneBuilders.Clear();
			sceneLoads.Clear();
			asyncOps.Clear();
			ResetScenes();
			frameCount = 0;
			now = 0;
			inFrame = false;
			building = false;
			Random.rng = new System.Random(seed);
			Input.Reset();
			Resources.Reset();
			PlayerPrefs.Reset();
			AudioListener.pause = false;
			UnityEngine.EventSystems.EventSystem.current = null;
			UnityEngine.Rendering.SplashScreen.Reset();
		}

		static void MarkDestroyed(GameObject go) {
			go.m_Destroyed = true;
			foreach (Component c in go.m_Components) c.m_Destroyed = true;
			foreach (Transform child in go.m_Transform.m_Children) MarkDestroyed(child.m_GameObject);
		}
	}

	// The stand-in's own entry points for the start program and the tests (not a Unity API).
	public static class EngineHost {
		// LoadScene(name) destroys what is not kept (DontDestroyOnLoad) and runs build; the Awake/OnEnable of what build
		// creates run after build returns, in creation order; Start before their first Update.
		public static void RegisterScene(string name, Action build) {
			Engine.sceneBuilders[name] = build;
		}

		// An asset GameObject: in no scene, gets no messages, not found by Find/FindObjectOfType, survives scene loads.
		// GameObjects parented under it belong to the asset too. Instantiate(asset) makes live copies.
		public static GameObject CreatePrefab(string name) {
			var go = new GameObject(name);
			Engine.MakeAsset(go);
			return go;
		}

		// Resources.Load(path) / Load<T> / LoadAll(folder) return it.
		public static void RegisterPrefab(string resourcesPath, Object asset) {
			Resources.Register(resourcesPath, asset);
		}

		// Runs one frame: the simulated clock advances by Time.deltaTime (0.02 s).
		public static void Frame() {
			Engine.Frame();
		}

		// Runs frames until that much simulated time has passed.
		public static void RunFor(float seconds) {
			long frames = (long)Math.Ceiling(seconds * 50.0 - 1e-6);
			for (long i = 0; i < frames; i++) Engine.Frame();
		}

		// The pointer for the next frame: Input.GetMouseButtonDown(0) in the first frame the button is held,
		// GetMouseButtonUp(0) in the first frame it is released.
		public static void SetMouse(Vector3 screenPosition, bool button0Held) {
			Input.Set(screenPosition, button0Held);
		}

		// The fingers on the screen for the next frame and on (none: all lifted), finger i at screenPositions[i]. The
		// first finger also sets the mouse as SetMouse does: button 0 held at its position while it is down.
		public static void SetTouches(params Vector2[] screenPositions) {
			Input.SetTouches(screenPositions);
		}

		// The application leaves, as a phone leaving the app and quitting would: OnApplicationPause(true), then
		// OnApplicationQuit.
		public static void Quit() {
			Engine.Quit();
		}

		// Tears down as a quit does (OnDisable, OnDestroy), then destroys every object and registration, sets the time
		// to 0 and seeds Random.
		public static void Reset(int seed) {
			Engine.Reset(seed);
		}
	}
}
