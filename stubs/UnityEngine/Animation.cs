// Stand-in for UnityEngine's legacy Animation (the Unity engine is not available here): clips play over time and fire their events; curves are not modelled.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public sealed class AnimationEvent {
		public float time;
		public string functionName;
		public string stringParameter;
		public int intParameter;
		public float floatParameter;
	}

	public sealed class AnimationClip : Object {
		readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
		/// <summary>
		/// The length is settable here and starts at one second; in Unity it is read-only and comes
		/// from the clip's curves.
		/// </summary>
		public float length { get; set; } = 1f;

		public void AddEvent(AnimationEvent evt) {
			int i = m_Events.Count;
			while (i > 0 && m_Events[i - 1].time > evt.time)
				i--;
			m_Events.Insert(i, evt);
		}

		internal List<AnimationEvent> EventList { get { return m_Events; } }
	}

	public sealed class AnimationState {
		readonly AnimationClip m_Clip;
		internal bool playing, fresh;
		float m_Time;

		internal AnimationState(string name, AnimationClip clip) {
			this.name = name;
			m_Clip = clip;
		}

		public string name { get; }
		public AnimationClip clip { get { return m_Clip; } }
		public float speed { get; set; } = 1f;
		public float length { get { return m_Clip.length; } }

		public float time {
			get { return m_Time; }
			set {
				m_Time = value;
				fresh = true;
			}
		}

		public float normalizedTime {
			get { return length > 0f ? m_Time / length : 0f; }
			set { time = value * length; }
		}

		internal void SetTimeFromTick(float t) { m_Time = t; }
	}

	public sealed class Animation : Behaviour {
		[SerializeField] AnimationClip m_Clip;
		[SerializeField] List<AnimationClip> m_Clips = new List<AnimationClip>();
		[SerializeField] List<string> m_ClipNames = new List<string>();
		[NonSerialized] Dictionary<string, AnimationState> states;
		[NonSerialized] List<AnimationState> order;

		public bool playAutomatically { get; set; } = true;

		public AnimationClip clip {
			get { return m_Clip; }
			set {
				m_Clip = value;
				if (value != null && GetState(value.name) == null)
					AddClip(value, value.name);
			}
		}

		public bool isPlaying {
			get {
				foreach (var s in States())
					if (s.playing)
						return true;
				return false;
			}
		}

		public AnimationState this[string name] { get { return GetState(name); } }

		public void AddClip(AnimationClip clip, string newName) {
			if (clip == null)
				return;
			int i = m_ClipNames.IndexOf(newName);
			if (i >= 0) {
				m_Clips[i] = clip;
				if (states != null) {
					order.Remove(states[newName]);
					states.Remove(newName);
				}
			} else {
				m_Clips.Add(clip);
				m_ClipNames.Add(newName);
			}
			if (states != null)
				AddState(newName, clip);
		}

		public AnimationClip GetClip(string name) {
			int i = m_ClipNames.IndexOf(name);
			return i >= 0 ? m_Clips[i] : null;
		}

		public bool IsPlaying(string name) {
			var s = GetState(name);
			return s != null && s.playing;
		}

		public bool Play() { return m_Clip != null && Play(m_Clip.name); }

		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer) {
			var state = GetState(animation);
			if (state == null) {
				Debug.LogError("The animation state " + animation + " could not be played because it couldn't be found!\nPlease attach an animation clip with the name '" + animation + "' to this animation.");
				return false;
			}
			if (!gameObject.activeInHierarchy)
				return false;
			// The mode is never read: with no layers modelled, every other playing state is
			// stopped, as StopAll, or StopSameLayer with every state on Unity's default layer,
			// would do.
			foreach (var s in States())
				if (s != state && s.playing)
					StopState(s);
			if (!state.playing) {
				state.playing = true;
				if (state.speed < 0f && state.time <= 0f)
					state.time = state.length;
				state.fresh = true;
			}
			return true;
		}

		public void Stop() {
			foreach (var s in States())
				StopState(s);
		}

		static void StopState(AnimationState s) {
			s.playing = false;
			s.time = 0f;
		}

		List<AnimationState> States() {
			if (states == null) {
				states = new Dictionary<string, AnimationState>();
				order = new List<AnimationState>();
				for (int i = 0; i < m_Clips.Count; i++)
					if (m_Clips[i] != null)
						AddState(m_ClipNames[i], m_Clips[i]);
			}
			return order;
		}

		AnimationState GetState(string name) {
			States();
			return name != null && states.TryGetValue(name, out var s) ? s : null;
		}

		void AddState(string name, AnimationClip clip) {
			var s = new AnimationState(name, clip);
			states[name] = s;
			order.Add(s);
		}

		internal override void EngineEnabled() {
			if (playAutomatically && m_Clip != null && !isPlaying)
				Play();
		}

		internal override void EngineTick() {
			foreach (var s in States().ToArray())
				if (s.playing)
					Advance(s, Time.deltaTime);
		}

		void Advance(AnimationState s, float dt) {
			float len = s.length, from = s.time, to = from + dt * s.speed;
			bool inclusive = s.fresh;
			s.fresh = false;
			if (s.speed >= 0f)
				Fire(s, from, Math.Min(to, len), inclusive, true);
			else
				Fire(s, Math.Max(to, 0f), from, inclusive, false);
			s.SetTimeFromTick(to);
			if ((s.speed >= 0f ? to >= len : to <= 0f) && s.playing)
				StopState(s);
		}

		// Fires the clip's events inside [lo, hi] (the end the clip came from is included only on a fresh start).
		void Fire(AnimationState s, float lo, float hi, bool inclusiveStart, bool forward) {
			var evs = s.clip.EventList.ToArray();
			if (!forward)
				Array.Reverse(evs);
			foreach (var e in evs) {
				bool hit = forward ? (e.time > lo || (inclusiveStart && e.time >= lo)) && e.time <= hi
					: (e.time < hi || (inclusiveStart && e.time <= hi)) && e.time >= lo;
				if (hit && !destroyed)
					SendEvent(gameObject, s, e);
			}
		}

		static void SendEvent(GameObject target, AnimationState s, AnimationEvent e) {
			bool received = false;
			foreach (var c in target.GetComponents<MonoBehaviour>()) {
				var m = FindReceiver(c.GetType(), e.functionName);
				if (m == null)
					continue;
				received = true;
				var ps = m.GetParameters();
				object arg = null;
				if (ps.Length == 1) {
					var pt = ps[0].ParameterType;
					arg = pt == typeof(string) ? e.stringParameter : pt == typeof(int) ? e.intParameter : pt == typeof(float) ? e.floatParameter
						: pt == typeof(AnimationEvent) ? e : null;
				}
				try {
					m.Invoke(c, ps.Length == 1 ? new[] { arg } : null);
				} catch (TargetInvocationException ex) {
					Debug.LogException(ex.InnerException ?? ex, c);
				}
			}
			if (!received)
				Debug.LogError("AnimationEvent '" + e.functionName + "' on animation '" + s.name + "' at time " + e.time + " has no receiver! Are you missing a component?");
		}

		static MethodInfo FindReceiver(Type type, string name) {
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract)
						return m;
			return null;
		}
	}
}
