// Stand-in for UnityEngine.ISerializationCallbackReceiver (the Unity engine is not available here).
namespace UnityEngine {
	/// <summary>Called by the engine before it writes an object and after it reads one.</summary>
	public interface ISerializationCallbackReceiver {
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}
}
