/*
 * Forwards playback calls to an AudioSourceProxyPort found by name, using the serialized
 * nameOverride or else the GameObject name. The lookup repeats in Awake, Start and every Update,
 * in edit mode as well, until a port is found, so a port created later still connects.
 */
using UnityEngine;

namespace ZalnoFen.Audio {
	[ExecuteInEditMode]
	public class AudioSourceProxyPlug : MonoBehaviour {
		[SerializeField]
		protected string nameOverride;
		private AudioSourceProxyPort port;

		protected virtual void Awake() {
			Collect();
		}
		protected virtual void Start() {
			Collect();
		}
		protected virtual void Update() {
			Collect();
		}

		private void Collect() {
			if ( !port) {
				port = AudioSourceProxyPort.GetByName( this.PortName );
			}
		}
		/// <summary>
		/// Play and Stop do nothing until a port has been found.
		/// </summary>
		public virtual void Play() {
			if ( port ) {
				port.Play();
			}
		}
		public virtual void Stop() {
			if ( port ) {
				port.Stop();
			}
		}
		public AudioSource AudioSource {
			get { Collect(); return port == null ? null : port.AudioSource; }
		}

		public virtual float Volume {
			get { return port.Volume; }
			set { port.Volume = value; }
		}
		public virtual int TimeSamples {
			get { return port.TimeSamples; }
			set { port.TimeSamples = value; }
		}
		public virtual float Time {
			get { return port.Time; }
			set { port.Time = value; }
		}
		protected AudioSourceProxyPort Port {
			get { return port; }
		}
		public virtual string PortName {
			get { return !string.IsNullOrEmpty( nameOverride ) ? nameOverride : name; }
		}
	}
}
