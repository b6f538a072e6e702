// Stand-in for UnityEngine.GameObject (the Unity engine is not available here): components, activation, scene membership.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public sealed class GameObject : Object {
		[NonSerialized] internal Transform tr;
		[NonSerialized] internal List<Component> comps = new List<Component>();
		[NonSerialized] internal bool activeSelfField = true;
		[NonSerialized] internal SceneData sceneData;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, SceneManager.TargetScene()) { }

		public GameObject(string name, params Type[] components) : this(name) {
			foreach (var t in components)
				AddComponent(t);
		}

		internal GameObject(string name, SceneData scene, Type transformType = null) {
			this.name = name;
			tr = (Transform)Activator.CreateInstance(transformType ?? typeof(Transform), true);
			tr.go = this;
			comps.Add(tr);
			if (scene != null) {
				sceneData = scene;
				scene.roots.Add(this);
			}
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public Scene scene { get { return new Scene(sceneData); } }
		public bool activeSelf { get { return activeSelfField; } }

		public bool activeInHierarchy {
			get {
				for (var t = tr; t != null; t = t.parentT)
					if (!t.go.activeSelfField)
						return false;
				return true;
			}
		}

		internal bool IsLive { get { return sceneData != null && sceneData.loaded && !destroyed; } }

		public void SetActive(bool value) {
			if (activeSelfField == value)
				return;
			bool wasActive = activeInHierarchy;
			activeSelfField = value;
			bool isActive = activeInHierarchy;
			if (!IsLive || wasActive == isActive)
				return;
			if (isActive)
				Engine.Activate(this);
			else
				Engine.Deactivate(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) {
			if (destroyed)
				return null;
			if (typeof(Transform).IsAssignableFrom(type)) {
				if (type.IsInstanceOfType(tr))
					return tr;
				if (type == typeof(RectTransform))
					return ReplaceTransform();
				Debug.LogError("Cannot add a second Transform to " + name);
				return null;
			}
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) {
				Debug.LogError("AddComponent: cannot add abstract or non-component type " + type.Name);
				return null;
			}
			if (Attribute.IsDefined(type, typeof(DisallowMultipleComponent), true) && GetComponent(type) != null) {
				Debug.LogWarning("Can't add component '" + type.Name + "' to " + name + " because such a component is already added to the game object!");
				return null;
			}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (rt != null && GetComponent(rt) == null)
						AddComponent(rt);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			if (IsLive && activeInHierarchy)
				Engine.ActivateComponent(c);
			return c;
		}

		RectTransform ReplaceTransform() {
			var old = tr;
			var rt = new RectTransform();
			rt.go = this;
			rt.CopyLocalFrom(old);
			rt.parentT = old.parentT;
			rt.children = old.children;
			foreach (var child in rt.children)
				child.parentT = rt;
			if (old.parentT != null)
				old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
			comps[comps.IndexOf(old)] = rt;
			tr = rt;
			old.destroyed = true;
			return rt;
		}

		public T GetComponent<T>() {
			foreach (var c in comps)
				if (c is T t)
					return t;
			return default(T);
		}

		public Component GetComponent(Type type) {
			foreach (var c in comps)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T[] GetComponents<T>() {
			var list = new List<T>();
			foreach (var c in comps)
				if (c is T t)
					list.Add(t);
			return list.ToArray();
		}

		public Component[] GetComponents(Type type) {
			var list = new List<Component>();
			foreach (var c in comps)
				if (type.IsInstanceOfType(c))
					list.Add(c);
			return list.ToArray();
		}

		internal void CollectInChildren(Type type, bool includeInactive, List<Component> into, bool firstOnly) {
			// The game reads children of its hidden states, so the object searched and its
			// ancestors may be inactive; only an inactive child is skipped.
			Collect(this, type, includeInactive, into, firstOnly, true);
		}

		static void Collect(GameObject g, Type type, bool includeInactive, List<Component> into, bool firstOnly, bool root = false) {
			if (!includeInactive && !root && !g.activeSelfField)
				return;
			foreach (var c in g.comps)
				if (type.IsInstanceOfType(c)) {
					into.Add(c);
					if (firstOnly)
						return;
				}
			foreach (var child in g.tr.children) {
				Collect(child.go, type, includeInactive, into, firstOnly);
				if (firstOnly && into.Count > 0)
					return;
			}
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive) {
			var list = new List<Component>();
			CollectInChildren(typeof(T), includeInactive, list, true);
			return list.Count > 0 ? (T)(object)list[0] : default(T);
		}

		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

		public Component GetComponentInChildren(Type type, bool includeInactive) {
			var list = new List<Component>();
			CollectInChildren(type, includeInactive, list, true);
			return list.Count > 0 ? list[0] : null;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			var list = new List<Component>();
			CollectInChildren(typeof(T), includeInactive, list, false);
			var result = new T[list.Count];
			for (int i = 0; i < result.Length; i++)
				result[i] = (T)(object)list[i];
			return result;
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) {
			var list = new List<Component>();
			CollectInChildren(type, includeInactive, list, false);
			return list.ToArray();
		}

		public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }

		public T GetComponentInParent<T>(bool includeInactive) {
			var c = GetComponentInParent(typeof(T), includeInactive);
			return c != null ? (T)(object)c : default(T);
		}

		public Component GetComponentInParent(Type type) { return GetComponentInParent(type, false); }

		public Component GetComponentInParent(Type type, bool includeInactive) {
			for (var t = tr; t != null; t = t.parentT) {
				if (!includeInactive && !t.go.activeInHierarchy)
					continue;
				var c = t.go.GetComponent(type);
				if (c != null)
					return c;
			}
			return null;
		}

		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }

		public T[] GetComponentsInParent<T>(bool includeInactive) {
			var list = new List<T>();
			for (var t = tr; t != null; t = t.parentT)
				if (includeInactive || t.go.activeInHierarchy)
					foreach (var c in t.go.comps)
						if (c is T x)
							list.Add(x);
			return list.ToArray();
		}

		// Finds an active GameObject by name or by path ("a/b", "/root/a") in the loaded scenes.
		public static GameObject Find(string name) {
			var path = name.Trim('/');
			foreach (GameObject g in Engine.FindLive(typeof(GameObject))) {
				var p = g.tr.GetPath();
				if (p == path || (!name.StartsWith("/") && p.EndsWith("/" + path)))
					return g;
			}
			return null;
		}
	}
}
