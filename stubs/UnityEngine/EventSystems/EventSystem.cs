// Stand-in for UnityEngine.EventSystems' EventSystem (the Unity engine is not available here).
using System.Collections.Generic;

namespace UnityEngine.EventSystems;

public class EventSystem : UIBehaviour {
	static readonly List<EventSystem> systems = new List<EventSystem>();

	static EventSystem() {
		Engine.ResetRequested += () => systems.Clear();
	}

	// The first enabled EventSystem, as in Unity.
	public static EventSystem current => systems.Count > 0 ? systems[0] : null;

	GameObject selected;
	BaseInputModule module;

	public GameObject currentSelectedGameObject => selected;

	// The first enabled module on this GameObject.
	public BaseInputModule currentInputModule {
		get {
			if (module == null || !module.isActiveAndEnabled) {
				module = null;
				foreach (var m in GetComponents<BaseInputModule>()) {
					if (m.isActiveAndEnabled) {
						module = m;
						break;
					}
				}
			}
			return module;
		}
	}

	public void SetSelectedGameObject(GameObject selected) {
		this.selected = selected;
	}

	void OnEnable() {
		if (!systems.Contains(this)) systems.Add(this);
	}

	void OnDisable() {
		systems.Remove(this);
	}

	void Update() {
		if (current != this) return;
		var m = currentInputModule;
		if (m != null) m.Process();
	}
}
