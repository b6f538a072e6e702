/*
 * Plays UI sound effects by index through the AudioSource the component requires. Callers reach it
 * through a static Instance that each Awake sets and the destroyed instance clears.
 */
using UnityEngine;

namespace ZalnoFen.UI {
	/// <summary>
	/// The UI sound effects, played by their index in the list.
	/// </summary>
	[RequireComponent(typeof(AudioSource))]
	public class UIAudioController : MonoBehaviour {
		private static UIAudioController instance;

		public static UIAudioController Instance {
			// A destroyed instance tests false, so the getter falls back to searching the scene
			// and caches what it finds.
			get { return instance ? instance : (instance = FindObjectOfType<UIAudioController>()); }
		}

		[SerializeField]
		private AudioClip[] clips = new AudioClip[0];

		private AudioSource source;

		protected virtual void Awake() {
			instance = this;
			source = GetComponent<AudioSource>();
		}

		protected virtual void OnDestroy() {
			if (instance == this) {
				instance = null;
			}
		}

		public void Play(int index) {
			// An index outside the array or an empty slot logs a warning and plays nothing; with
			// three clips, index 3 is refused.
			if (index < 0 || index >= clips.Length || !clips[index]) {
				Debug.LogWarning("UIAudioController has no sound at index " + index);
				return;
			}
			source.PlayOneShot(clips[index]);
		}
	}
}
