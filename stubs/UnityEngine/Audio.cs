// Stand-in for UnityEngine.AudioSource and AudioClip (the Unity engine is not available here): nothing is heard, playback time advances.
namespace UnityEngine {
	public sealed class AudioClip : Object {
		public int samples { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

		/// <summary>
		/// Channels and stream are ignored here, while Unity's clip keeps its channel count.
		/// </summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
		}
	}

	public sealed class AudioSource : Behaviour {
		[SerializeField] AudioClip m_Clip;
		[SerializeField] float m_Volume = 1f;
		[System.NonSerialized] bool playing;
		[System.NonSerialized] float m_Time;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public bool isPlaying { get { return playing; } }

		public float time {
			get { return m_Time; }
			set { m_Time = m_Clip != null ? Mathf.Clamp(value, 0f, m_Clip.length) : 0f; }
		}

		public int timeSamples {
			get { return m_Clip != null ? (int)(m_Time * m_Clip.frequency) : 0; }
			set { time = m_Clip != null && m_Clip.frequency > 0 ? (float)value / m_Clip.frequency : 0f; }
		}

		public void Play() {
			if (m_Clip == null || !gameObject.activeInHierarchy || !enabled)
				return;
			m_Time = 0f;
			playing = true;
		}

		/// <summary>
		/// An empty body: nothing is played, while in Unity this plays the clip once beside the
		/// source's own clip.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }

		public void Stop() {
			playing = false;
			m_Time = 0f;
		}

		internal override void EngineEnabled() {
			if (m_Clip != null && !playing)
				Play();
		}

		internal override void EngineTick() {
			if (!playing || m_Clip == null)
				return;
			m_Time += Time.unscaledDeltaTime;
			if (m_Time >= m_Clip.length)
				Stop();
		}
	}
}
