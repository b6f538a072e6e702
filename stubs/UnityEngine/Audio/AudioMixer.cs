// Stand-in for UnityEngine.Audio.AudioMixer (the Unity engine is not available here): exposed float parameters in decibels.
using System.Collections.Generic;

namespace UnityEngine.Audio {
	public class AudioMixer : Object {
		readonly Dictionary<string, float> exposed = new Dictionary<string, float>();

		// Setting a parameter exposes it (the stand-in has no mixer asset listing them).
		public bool SetFloat(string name, float value) {
			exposed[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value) { return exposed.TryGetValue(name, out value); }
	}
}
