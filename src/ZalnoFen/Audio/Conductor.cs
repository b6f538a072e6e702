using System.Collections.Generic;
using UnityEngine;

namespace ZalnoFen.Audio {
	/// <summary>
	/// A named music channel. It plays its named clips through its audio ports, cross-fading from
	/// the clip that plays to the next one on a free port, and can fade everything out.
	/// </summary>
	public class Conductor : MonoBehaviour {
		private static readonly List<Conductor> conductors = new List<Conductor>();

		[SerializeField]
		protected AudioSourceProxyPort[] ports = new AudioSourceProxyPort[0];
		[SerializeField]
		protected AudioClip[] clips = new AudioClip[0];

		private AudioSourceProxyPort current;
		private readonly Dictionary<AudioSourceProxyPort, int> fades = new Dictionary<AudioSourceProxyPort, int>();

		public string CurrentClipName {
			get { return current && current.AudioSource && current.AudioSource.clip ? current.AudioSource.clip.name : null; }
		}

		/// <summary>
		/// The first live conductor with this name, or null.
		/// </summary>
		public static Conductor GetByName(string name) {
			conductors.RemoveAll(c => !c);
			return conductors.Find(c => c.name == name);
		}

		protected virtual void OnEnable() {
			if (!conductors.Contains(this)) {
				conductors.Add(this);
			}
		}

		protected virtual void OnDestroy() {
			conductors.Remove(this);
		}

		/// <summary>
		/// Fades the clip that plays out and the named clip in over duration. A clip that already plays
		/// keeps playing; an unknown name only fades out.
		/// </summary>
		public void TransitionTo(string clipName, float duration) {
			var clip = System.Array.Find(clips, c => c && c.name == clipName);
			if (!clip) {
				Debug.LogWarning("Conductor " + name + " has no clip named " + clipName);
			}

			if (clip && current && current.AudioSource && current.AudioSource.clip == clip) {
				FadeTo(current, 1f, duration, LeanTweenType.linear);
				return;
			}

			foreach (var port in ports) {
				if (port && port != current) {
					FadeTo(port, 0f, 0f, LeanTweenType.linear);
				}
			}
			if (current) {
				FadeTo(current, 0f, duration, LeanTweenType.linear);
			}

			current = null;
			if (!clip) {
				return;
			}

			var next = System.Array.Find(ports, p => p && !IsFading(p) && !IsPlaying(p))
				?? System.Array.Find(ports, p => p);
			if (!next) {
				Debug.LogWarning("Conductor " + name + " has no audio port");
				return;
			}
			CancelFade(next);
			next.AudioSource.clip = clip;
			next.Volume = duration > 0f ? 0f : 1f;
			next.Play();
			current = next;
			FadeTo(next, 1f, duration, LeanTweenType.linear);
		}

		/// <summary>
		/// Fades every port out over duration, then stops it.
		/// </summary>
		public void StopAll(float duration, LeanTweenType ease = LeanTweenType.linear) {
			foreach (var port in ports) {
				if (port) {
					FadeTo(port, 0f, duration, ease);
				}
			}
			current = null;
		}

		private bool IsPlaying(AudioSourceProxyPort port) {
			return port.AudioSource && port.AudioSource.isPlaying;
		}

		private bool IsFading(AudioSourceProxyPort port) {
			return fades.ContainsKey(port);
		}

		private void CancelFade(AudioSourceProxyPort port) {
			int fadeId;
			if (fades.TryGetValue(port, out fadeId)) {
				fades.Remove(port);
				LeanTween.cancel(fadeId, false);
			}
		}

		/// <summary>
		/// A fade to 0 stops the port at its end; a duration of 0 sets the volume at once.
		/// </summary>
		private void FadeTo(AudioSourceProxyPort port, float target, float duration, LeanTweenType ease) {
			CancelFade(port);
			if (duration <= 0f || !gameObject.activeInHierarchy) {
				port.Volume = target;
				if (target <= 0f) {
					port.Stop();
				}
				return;
			}

			var fadeId = 0;
			fadeId = LeanTween.value(gameObject, v => port.Volume = v, port.Volume, target, duration)
				.setEase(ease)
				.setOnComplete(() => {
					int live;
					if (fades.TryGetValue(port, out live) && live == fadeId) {
						fades.Remove(port);
					}
					if (target <= 0f) {
						port.Stop();
					}
				}).id;
			fades[port] = fadeId;
		}
	}
}
