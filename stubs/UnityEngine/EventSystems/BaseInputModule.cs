// Stand-in for UnityEngine.EventSystems' BaseInputModule (the Unity engine is not available here).
namespace UnityEngine.EventSystems;

[RequireComponent(typeof(EventSystem))]
public abstract class BaseInputModule : UIBehaviour {
	// Called once a frame by the EventSystem for its current module.
	public virtual void Process() { }

	// Sends the event to every enabled handler on the object, as ExecuteEvents does.
	protected static bool Send<T>(GameObject target, System.Action<T> send) where T : IEventSystemHandler {
		if (target == null || !target.activeInHierarchy) return false;
		bool handled = false;
		foreach (var c in target.GetComponents<Component>()) {
			if (!(c is T handler)) continue;
			if (c is Behaviour b && !b.isActiveAndEnabled) continue;
			send(handler);
			handled = true;
		}
		return handled;
	}
}
