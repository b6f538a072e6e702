// Stand-in for UnityEngine.GameObject (the Unity engine is not available here): components, activation, scene membership.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	/// <summary>
	/// There is no tag, layer, CompareTag, Find or SendMessage here, unlike Unity's GameObject.
	/// </summary>
	public sealed class GameObject : Object {
		[NonSerialized] internal Transform tr;
		[NonSerialized] internal List<Component> comps = new List<Component>();
		[NonSerialized] internal bool activeSelfField = true;
		[NonSerialized] internal SceneData sceneData;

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
			// Only the first type of each RequireComponent is added; Unity's attribute can name up
			// to three types and adds all of them.
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type0) == null)
					AddComponent(req.m_Type0);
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

		// The game reads children of its hidden states, so the object searched and its
		// ancestors may be inactive; only an inactive child is skipped.
		static void Collect<T>(GameObject g, bool includeInactive, List<T> into, bool firstOnly, bool root = true) {
			if (!includeInactive && !root && !g.activeSelfField)
				return;
			foreach (var c in g.comps)
				if (c is T t) {
					into.Add(t);
					if (firstOnly)
						return;
				}
			foreach (var child in g.tr.children) {
				Collect(child.go, includeInactive, into, firstOnly, false);
				if (firstOnly && into.Count > 0)
					return;
			}
		}

		public T GetComponentInChildren<T>(bool includeInactive = false) {
			var list = new List<T>();
			Collect(this, includeInactive, list, true);
			return list.Count > 0 ? list[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			var list = new List<T>();
			Collect(this, includeInactive, list, false);
			return list.ToArray();
		}

		public T GetComponentInParent<T>() {
			for (var t = tr; t != null; t = t.parentT)
				if (t.go.activeInHierarchy)
					foreach (var c in t.go.comps)
						if (c is T x)
							return x;
			return default(T);
		}

		public T[] GetComponentsInParent<T>(bool includeInactive = false) {
			var list = new List<T>();
			for (var t = tr; t != null; t = t.parentT)
				if (includeInactive || t.go.activeInHierarchy)
					foreach (var c in t.go.comps)
						if (c is T x)
							list.Add(x);
			return list.ToArray();
		}
	}
}
