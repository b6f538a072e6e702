// Stand-in for UnityEngine.SceneManagement (the Unity engine is not available here): scenes are built by registered builders.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement {
	public enum LoadSceneMode { Single, Additive }

	internal sealed class SceneData {
		internal string name, path;
		internal int buildIndex = -1;
		internal bool loaded;
		internal List<GameObject> roots = new List<GameObject>();
	}

	public struct Scene {
		internal SceneData data;
		internal Scene(SceneData data) { this.data = data; }

		public string name { get { return data?.name; } }
		public string path { get { return data != null ? data.path : ""; } }
		public int buildIndex { get { return data != null ? data.buildIndex : -1; } }

		public static bool operator ==(Scene a, Scene b) { return a.data == b.data; }
		public static bool operator !=(Scene a, Scene b) { return a.data != b.data; }
		public override bool Equals(object other) { return other is Scene s && s.data == data; }
		public override int GetHashCode() { return data != null ? data.GetHashCode() : 0; }
		public override string ToString() { return name; }
	}

	/// <summary>
	/// There is no GetActiveScene, SetActiveScene or LoadScene by build index here, and
	/// UnloadSceneAsync takes only a build index, while Unity's also accepts a name or a Scene.
	/// </summary>
	public static class SceneManager {
		sealed class SceneOp {
			internal SceneData scene;
			internal Action builder;
			internal LoadSceneMode mode;
			internal bool unload, async;
			internal AsyncOperation op = new AsyncOperation();
		}

		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly Dictionary<string, int> buildIndices = new Dictionary<string, int>();
		static readonly List<SceneData> scenes = new List<SceneData>();
		static readonly List<SceneOp> ops = new List<SceneOp>();
		static SceneData active, building, dontDestroy;

		// Called with the scene name for every name without a registered builder.
		public static Action<string> FallbackBuilder;

		// Stands in for a scene file: the builder creates the scene's objects (they get messages once it returns).
		public static void RegisterBuilder(string sceneName, Action builder) {
			builders[sceneName] = builder;
			IndexOf(sceneName);
		}

		public static int sceneCount { get { return scenes.Count; } }

		public static Scene GetSceneAt(int index) {
			if (index < 0 || index >= scenes.Count)
				throw new ArgumentException("Invalid scene index " + index);
			return new Scene(scenes[index]);
		}

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

		public static void LoadScene(string sceneName, LoadSceneMode mode) { Enqueue(sceneName, mode, false); }

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Enqueue(sceneName, mode, true)?.op; }

		public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) { return Unload(scenes.Find(s => s.loaded && s.buildIndex == sceneBuildIndex)); }

		static AsyncOperation Unload(SceneData sd) {
			if (sd == null) {
				Debug.LogError("Scene to unload is invalid");
				return null;
			}
			if (scenes.FindAll(s => s.loaded).Count <= 1) {
				Debug.LogError("Unloading the last loaded scene " + sd.path + "(" + sd.name + "), is not supported.");
				return null;
			}
			var existing = ops.Find(o => o.unload && o.scene == sd);
			if (existing != null)
				return existing.op;
			var op = new SceneOp { scene = sd, unload = true, async = true };
			ops.Add(op);
			return op.op;
		}

		static SceneOp Enqueue(string sceneName, LoadSceneMode mode, bool async) {
			var builder = FindBuilder(sceneName);
			if (builder == null) {
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return null;
			}
			bool fullPath = sceneName.StartsWith("Assets/") && sceneName.EndsWith(".unity");
			var sd = new SceneData {
				name = LastSegment(sceneName),
				path = fullPath ? sceneName : "Assets/" + sceneName + ".unity",
				buildIndex = IndexOf(sceneName)
			};
			scenes.Add(sd);
			var op = new SceneOp { scene = sd, builder = builder, mode = mode, async = async };
			ops.Add(op);
			return op;
		}

		static Action FindBuilder(string sceneName) {
			if (builders.TryGetValue(sceneName, out var b))
				return b;
			foreach (var kv in builders)
				if (LastSegment(kv.Key) == LastSegment(sceneName))
					return kv.Value;
			var fallback = FallbackBuilder;
			return fallback != null ? () => fallback(sceneName) : (Action)null;
		}

		static string LastSegment(string sceneName) {
			var n = sceneName.EndsWith(".unity") ? sceneName.Substring(0, sceneName.Length - 6) : sceneName;
			int i = n.LastIndexOf('/');
			return i >= 0 ? n.Substring(i + 1) : n;
		}

		/// <summary>
		/// Indices are handed out by the order in which names are first registered or loaded,
		/// starting at 0, instead of being read from build settings as in Unity.
		/// </summary>
		static int IndexOf(string sceneName) {
			var key = LastSegment(sceneName);
			if (!buildIndices.TryGetValue(key, out var index))
				buildIndices[key] = index = buildIndices.Count;
			return index;
		}

		// The scene step of a frame: async progress, activation, loads and unloads.
		internal static void Step() {
			foreach (var op in ops.ToArray()) {
				if (op.unload) {
					UnloadNow(op.scene);
				} else if (op.async && op.op.progressValue < 0.9f) {
					// Progress is faked at 0.3 per frame, capped at 0.9: 0.3, 0.6, then 0.9. An
					// async load therefore finishes on its fourth scene step at the earliest,
					// whereas Unity reports real loading progress.
					op.op.progressValue = Math.Min(0.9f, op.op.progressValue + 0.3f);
					continue;
				} else if (op.async && !op.op.allowSceneActivation)
					continue;
				else
					LoadNow(op);
				ops.Remove(op);
				op.op.progressValue = 1f;
				op.op.done = true;
			}
		}

		static void LoadNow(SceneOp op) {
			var sd = op.scene;
			if (op.mode == LoadSceneMode.Single)
				foreach (var other in scenes.ToArray())
					if (other != sd && other.loaded)
						UnloadNow(other);
			var previous = building;
			building = sd;
			try {
				op.builder();
			} catch (Exception e) {
				Debug.LogException(e);
			} finally {
				building = previous;
			}
			sd.loaded = true;
			if (op.mode == LoadSceneMode.Single || active == null || !active.loaded)
				active = sd;
			foreach (var root in sd.roots.ToArray())
				if (root.activeSelf && !root.destroyed)
					Engine.Activate(root);
		}

		static void UnloadNow(SceneData sd) {
			foreach (var root in sd.roots.ToArray())
				Engine.DestroyNow(root);
			sd.loaded = false;
			scenes.Remove(sd);
			if (active == sd)
				active = scenes.Find(s => s.loaded);
		}

		// Where new GameObjects go: the scene being built, else the active scene (an empty one is made if none is loaded).
		internal static SceneData TargetScene() {
			if (building != null)
				return building;
			if (active != null && active.loaded)
				return active;
			active = scenes.Find(s => s.loaded);
			if (active == null) {
				active = new SceneData { name = "Untitled", path = "", loaded = true };
				scenes.Add(active);
			}
			return active;
		}

		internal static void MoveToDontDestroyOnLoad(GameObject go) {
			if (dontDestroy == null)
				dontDestroy = new SceneData { name = "DontDestroyOnLoad", path = "", loaded = true };
			if (go.sceneData == dontDestroy)
				return;
			bool wasLive = go.IsLive && go.activeInHierarchy;
			go.sceneData?.roots.Remove(go);
			dontDestroy.roots.Add(go);
			go.tr.SetScene(dontDestroy);
			if (!wasLive && go.activeInHierarchy)
				Engine.Activate(go);
		}

		internal static List<SceneData> AllScenes() {
			var all = new List<SceneData>(scenes);
			if (dontDestroy != null)
				all.Add(dontDestroy);
			return all;
		}

		internal static void ResetScenes() {
			scenes.Clear();
			ops.Clear();
			active = building = dontDestroy = null;
		}
	}
}
