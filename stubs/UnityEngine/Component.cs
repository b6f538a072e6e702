// Stand-in for UnityEngine.Component and UnityEngine.Behaviour (the Unity engine is not available here).
using System;

namespace UnityEngine {
	public class Component : Object {
		[NonSerialized] internal GameObject go;
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool enableSent;
		[NonSerialized] internal bool startSent;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go != null ? go.transform : null; } }

		internal override string GetName() { return go != null ? go.name : null; }
		internal override void SetName(string value) { if (go != null) go.name = value; }

		// True when this component takes part in messages now (enabled Behaviour or any other component).
		internal virtual bool IsEnabledForMessages { get { return true; } }
		// Per-frame work of the engine's own components (animation, audio), after coroutines and before LateUpdate.
		internal virtual void EngineTick() { }
		internal virtual void EngineEnabled() { }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return go.GetComponentsInParent<T>(includeInactive); }
	}

	public class Behaviour : Component {
		[SerializeField] bool m_Enabled = true;

		public bool enabled {
			get { return m_Enabled; }
			set {
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				Engine.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled { get { return m_Enabled && enableSent; } }

		internal override bool IsEnabledForMessages { get { return m_Enabled; } }
	}
}
