using UnityEngine;

namespace ZalnoFen {
	/// <summary>
	/// Gives the states their input actions. There is one; asking for Instance when none exists
	/// creates it.
	/// </summary>
	public class InControlInputBridge : MonoBehaviour {
		private static InControlInputBridge instance;

		private readonly InputBridgeActions actions = new InputBridgeActions();

		public static InControlInputBridge Instance {
			get {
				if (!instance) {
					instance = FindObjectOfType<InControlInputBridge>();
				}
				if (!instance) {
					GameObject go = new GameObject("InControlInputBridge");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<InControlInputBridge>();
				}
				return instance;
			}
		}

		public InputBridgeActions Actions {
			get { return actions; }
		}

		protected virtual void Awake() {
			if (!instance) {
				instance = this;
			}
		}

		protected virtual void OnDestroy() {
			if (instance == this) {
				instance = null;
			}
		}
	}
}
