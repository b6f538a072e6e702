// Stand-in for UnityEngine.Animator (the Unity engine is not available here): parameters and a current state, one second long, whose time advances.
using System.Collections.Generic;

namespace UnityEngine {
	public struct AnimatorStateInfo {
		internal float m_NormalizedTime;
		public float normalizedTime { get { return m_NormalizedTime; } }
	}

	public sealed class Animator : Behaviour {
		[System.NonSerialized] readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();
		[System.NonSerialized] string state;
		[System.NonSerialized] float stateTime;

		public void Play(string stateName) {
			state = stateName;
			stateTime = 0f;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { m_NormalizedTime = stateTime }; }

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out var b) && b; }

		internal override void EngineTick() {
			if (state != null)
				stateTime += Time.deltaTime;
		}
	}
}
