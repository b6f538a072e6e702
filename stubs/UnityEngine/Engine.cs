// Stand-in for the Unity player loop (the Unity engine is not available here): frames, lifecycle messages, destruction.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public static class Engine {
		internal enum Phase { Idle, Start, Update, Coroutines, LateUpdate, EndOfFrame, Destroy, Scenes }

		public static float FrameStep = 1f / 60f;
		public static event Action FrameTick;
		public static event Action ResetRequested;
		public static bool QuitRequested { get; set; }

		internal static bool inFrame;
		internal static Phase phase;
		internal static List<Object> pendingDestroy = new List<Object>();

		/// <summary>
		/// Unity runs its player loop by itself; here a frame happens only when a caller invokes
		/// this, and calling it from inside a frame throws.
		/// </summary>
		public static void RunFrame() {
			if (inFrame)
				throw new InvalidOperationException("Engine.RunFrame cannot be called from inside a frame.");
			inFrame = true;
			try {
				Time.BeginFrame();
				Input.Advance();
				phase = Phase.Start;
				foreach (var c in LiveComponents())
					if (!c.startSent && c.awoken && c.enableSent && IsRunning(c)) {
						c.startSent = true;
						Send(c, Messages.Of(c).Start);
					}
				phase = Phase.Update;
				foreach (var c in LiveComponents())
					if (c.startSent && IsRunning(c))
						Send(c, Messages.Of(c).Update);
				phase = Phase.Coroutines;
				Coroutines.ResumeAfterUpdate();
				foreach (var c in LiveComponents())
					if (c.enableSent && IsRunning(c))
						c.EngineTick();
				phase = Phase.LateUpdate;
				foreach (var c in LiveComponents())
					if (c.startSent && IsRunning(c))
						Send(c, Messages.Of(c).LateUpdate);
				try {
					FrameTick?.Invoke();
				} catch (Exception e) {
					Debug.LogException(e);
				}
				phase = Phase.EndOfFrame;
				Coroutines.ResumeEndOfFrame();
				phase = Phase.Destroy;
				ProcessPendingDestroy();
				phase = Phase.Scenes;
				SceneManager.Step();
				ProcessPendingDestroy();
			} finally {
				Time.frameCount++;
				phase = Phase.Idle;
				inFrame = false;
			}
		}

		public static void RunFrames(int n) {
			for (int i = 0; i < n; i++)
				RunFrame();
		}

		public static void RunSeconds(float unscaledSeconds) {
			int n = (int)Math.Ceiling(unscaledSeconds / FrameStep - 1e-4);
			RunFrames(Math.Max(n, 0));
		}

		// A GameObject outside every scene; it never gets messages and serves as an Instantiate original.
		public static GameObject NewPrefab(string name) { return new GameObject(name, (SceneData)null); }

		public static void Reset() {
			inFrame = false;
			phase = Phase.Idle;
			foreach (var sd in SceneManager.AllScenes())
				foreach (var g in sd.roots.ToArray())
					DestroyNow(g);
			pendingDestroy.Clear();
			Coroutines.Clear();
			SceneManager.ResetScenes();
			Time.ResetTime();
			Input.ResetInput();
			QuitRequested = false;
			Application.ResetApplication();
			Social.Active = null;
			ResetRequested?.Invoke();
		}

		static bool IsRunning(Component c) {
			return !c.destroyed && c.go != null && c.IsEnabledForMessages && c.go.activeInHierarchy && c.go.IsLive;
		}

		// Every component of the active GameObjects of the loaded scenes, in hierarchy order (a snapshot).
		internal static List<Component> LiveComponents() {
			// Messages go out in hierarchy order, and no script execution order setting is
			// applied, unlike Unity, which orders messages by those settings.
			var list = new List<Component>();
			foreach (var sd in SceneManager.AllScenes())
				if (sd.loaded)
					foreach (var g in sd.roots.ToArray())
						CollectActive(g, list);
			return list;
		}

		static void CollectActive(GameObject g, List<Component> list) {
			if (!g.activeSelfField || g.destroyed)
				return;
			list.AddRange(g.comps);
			foreach (var child in g.tr.children)
				CollectActive(child.go, list);
		}

		internal static void Send(Component c, MethodInfo m) {
			if (m == null)
				return;
			try {
				// The return value is dropped, so a Start declared as IEnumerator never runs its
				// body here, unlike Unity, which starts such a Start as a coroutine.
				m.Invoke(c, null);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e, c);
			}
		}

		// The GameObject has just become active in a loaded scene: Awake and OnEnable down its active subtree.
		internal static void Activate(GameObject root) {
			var list = new List<GameObject>();
			CollectActiveObjects(root, list);
			foreach (var g in list)
				foreach (var c in g.comps.ToArray())
					ActivateComponent(c);
		}

		static void CollectActiveObjects(GameObject g, List<GameObject> list) {
			list.Add(g);
			foreach (var child in g.tr.children)
				if (child.go.activeSelfField)
					CollectActiveObjects(child.go, list);
		}

		internal static void ActivateComponent(Component c) {
			var g = c.go;
			if (c.destroyed || g == null || !g.IsLive || !g.activeInHierarchy)
				return;
			if (!c.awoken) {
				c.awoken = true;
				Send(c, Messages.Of(c).Awake);
			}
			if (!c.destroyed && g.activeInHierarchy && g.IsLive && c.IsEnabledForMessages && !c.enableSent) {
				c.enableSent = true;
				Send(c, Messages.Of(c).OnEnable);
				c.EngineEnabled();
			}
		}

		// The GameObject is no longer active in hierarchy: OnDisable and stopped coroutines down its subtree.
		internal static void Deactivate(GameObject root) {
			var list = new List<GameObject>();
			CollectAll(root, list);
			foreach (var g in list)
				foreach (var c in g.comps.ToArray()) {
					if (g.activeInHierarchy && g.IsLive)
						continue;
					if (c is MonoBehaviour mb)
						mb.StopAllCoroutines();
					DisableComponent(c);
				}
		}

		static void DisableComponent(Component c) {
			if (!c.enableSent)
				return;
			c.enableSent = false;
			Send(c, Messages.Of(c).OnDisable);
		}

		static void CollectAll(GameObject g, List<GameObject> list) {
			list.Add(g);
			foreach (var child in g.tr.children)
				CollectAll(child.go, list);
		}

		internal static void EnabledChanged(Behaviour b) {
			var g = b.go;
			if (g == null || b.destroyed || !g.IsLive || !g.activeInHierarchy)
				return;
			if (b.enabled)
				ActivateComponent(b);
			else
				DisableComponent(b);
		}

		internal static void ProcessPendingDestroy() {
			while (pendingDestroy.Count > 0) {
				var o = pendingDestroy[0];
				pendingDestroy.RemoveAt(0);
				DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object o) {
			if (o.destroyed)
				return;
			o.destroyPending = true;
			if (o is GameObject g) {
				var list = new List<GameObject>();
				CollectAll(g, list);
				foreach (var x in list)
					foreach (var c in x.comps.ToArray()) {
						if (c is MonoBehaviour mb)
							mb.StopAllCoroutines();
						DisableComponent(c);
					}
				foreach (var x in list)
					foreach (var c in x.comps.ToArray())
						if (c.awoken && !c.destroyed)
							Send(c, Messages.Of(c).OnDestroy);
				var t = g.tr;
				if (t.parentT != null)
					t.parentT.children.Remove(t);
				else
					g.sceneData?.roots.Remove(g);
				foreach (var x in list) {
					foreach (var c in x.comps)
						c.destroyed = true;
					x.destroyed = true;
				}
			} else if (o is Component c) {
				if (c is MonoBehaviour mb)
					mb.StopAllCoroutines();
				DisableComponent(c);
				if (c.awoken)
					Send(c, Messages.Of(c).OnDestroy);
				c.go?.comps.Remove(c);
				c.destroyed = true;
			} else
				o.destroyed = true;
		}

		// OnApplicationQuit to every awake component of the active objects.
		internal static void SendQuit() {
			foreach (var c in LiveComponents())
				if (c.awoken && !c.destroyed)
					Send(c, Messages.Of(c).OnApplicationQuit);
		}

		internal sealed class Messages {
			static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();
			/// <summary>
			/// Only these eight messages are looked up. Unity also sends others, such as
			/// FixedUpdate, OnApplicationPause and OnApplicationFocus, and none of those is ever
			/// called here.
			/// </summary>
			public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit;

			public static Messages Of(Component c) {
				var type = c.GetType();
				if (!cache.TryGetValue(type, out var m)) {
					m = new Messages {
						Awake = Find(type, "Awake"), OnEnable = Find(type, "OnEnable"), Start = Find(type, "Start"),
						Update = Find(type, "Update"), LateUpdate = Find(type, "LateUpdate"), OnDisable = Find(type, "OnDisable"),
						OnDestroy = Find(type, "OnDestroy"), OnApplicationQuit = Find(type, "OnApplicationQuit")
					};
					cache[type] = m;
				}
				return m;
			}

			static MethodInfo Find(Type type, string name) {
				for (var t = type; t != null && t != typeof(Component); t = t.BaseType) {
					var m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
					if (m != null && !m.IsAbstract)
						return m;
				}
				return null;
			}
		}
	}
}
