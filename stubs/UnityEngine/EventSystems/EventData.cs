// Stand-in for UnityEngine.EventSystems' event data, move direction and handler interfaces (the Unity engine is not available here).
namespace UnityEngine.EventSystems;

public enum MoveDirection { Left, Up, Right, Down, None }

public interface IEventSystemHandler { }

public interface IMoveHandler : IEventSystemHandler {
	void OnMove(AxisEventData eventData);
}

public interface ISubmitHandler : IEventSystemHandler {
	void OnSubmit(BaseEventData eventData);
}

/// <summary>
/// Only selectedObject is kept; Unity's BaseEventData also has members such as used and
/// currentInputModule.
/// </summary>
public class BaseEventData {
	readonly EventSystem eventSystem;

	public BaseEventData(EventSystem eventSystem) {
		this.eventSystem = eventSystem;
	}

	public GameObject selectedObject {
		get { return eventSystem ? eventSystem.currentSelectedGameObject : null; }
		set { if (eventSystem) eventSystem.SetSelectedGameObject(value); }
	}
}

public class AxisEventData : BaseEventData {
	public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }

	public Vector2 moveVector { get; set; }
	public MoveDirection moveDir { get; set; }
}
