using System.Collections.Generic;
using UnityEngine;

namespace ZalnoFen.Audio {
	/// <summary>
	/// Makes an AudioSource reachable by its GameObject's name, so plugs elsewhere can play it. The
	/// latest port to wake under a name wins.
	/// </summary>
	[ExecuteInEditMode]
	public class AudioSourceProxyPort : MonoBehaviour {
		private static readonly Dictionary<string, AudioSourceProxyPort> ports = new Dictionary<string, AudioSourceProxyPort>();

		[SerializeField]
		protected AudioSource audioSource;

		private string registeredName;

		/// <summary>
		/// Null when no live port has that name.
		/// </summary>
		public static AudioSourceProxyPort GetByName(string name) {
			AudioSourceProxyPort port;
			if (ports.TryGetValue(name, out port) && port) {
				return port;
			}
			return null;
		}

		protected virtual void Awake() {
			registeredName = name;
			ports[registeredName] = this;
		}

		protected virtual void OnDestroy() {
			AudioSourceProxyPort port;
			if (registeredName != null && ports.TryGetValue(registeredName, out port) && port == this) {
				ports.Remove(registeredName);
			}
		}

		public AudioSource AudioSource {
			get { return audioSource ? audioSource : audioSource = GetComponent<AudioSource>(); }
		}

		public void Play() {
			if (AudioSource) {
				AudioSource.Play();
			}
		}

		public void Stop() {
			if (AudioSource) {
				AudioSource.Stop();
			}
		}

		public float Volume {
			get { return AudioSource.volume; }
			set { AudioSource.volume = value; }
		}

		public int TimeSamples {
			get { return AudioSource.timeSamples; }
			set { AudioSource.timeSamples = value; }
		}

		public float Time {
			get { return AudioSource.time; }
			set { AudioSource.time = value; }
		}
	}
}
