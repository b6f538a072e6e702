// Stand-in for UnityEngine.Animator (the Unity engine is not available here): parameters and a current state whose time advances.
using System.Collections.Generic;

namespace UnityEngine {
	public struct AnimatorStateInfo {
		internal string stateName;
		internal float m_NormalizedTime, m_Length;
		public float normalizedTime { get { return m_NormalizedTime; } }
		public float length { get { return m_Length; } }
		public bool IsName(string name) { return stateName == name; }
	}

	public sealed class Animator : Behaviour {
		[SerializeField] Dictionary<string, float> m_StateLengths = new Dictionary<string, float>();
		[System.NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		[System.NonSerialized] string state;
		[System.NonSerialized] float stateTime;

		public float speed { get; set; } = 1f;

		// Stand-in hook: the length in seconds of a state (states are 1 second long unless set).
		public void SetStateLength(string stateName, float seconds) { m_StateLengths[stateName] = seconds; }

		float LengthOf(string s) { return s != null && m_StateLengths.TryGetValue(s, out var l) ? l : 1f; }

		public void Play(string stateName) { Play(stateName, 0, 0f); }

		public void Play(string stateName, int layer, float normalizedTime) {
			state = stateName;
			stateTime = normalizedTime * LengthOf(stateName);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
			float len = LengthOf(state);
			return new AnimatorStateInfo { stateName = state, m_Length = len, m_NormalizedTime = len > 0f ? stateTime / len : 0f };
		}

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && v is bool b && b; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { return parameters.TryGetValue(name, out var v) && v is float f ? f : 0f; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public int GetInteger(string name) { return parameters.TryGetValue(name, out var v) && v is int i ? i : 0; }
		public void SetTrigger(string name) { parameters[name] = true; }
		public void ResetTrigger(string name) { parameters.Remove(name); }

		internal override void EngineTick() {
			if (state != null)
				stateTime += Time.deltaTime * speed;
		}
	}
}
