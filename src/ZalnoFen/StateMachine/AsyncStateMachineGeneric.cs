using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZalnoFen.StateMachine {
	/// <summary>
	/// Runs transitions between async states. A transition starts the old state's Exit and then the
	/// new state's Enter, and the two run together as a crossfade. State names the target as soon
	/// as a transition is asked for; IsTransitioning stays true until both coroutines are done.
	/// A transition asked for while another runs waits its turn.
	/// </summary>
	public class AsyncStateMachine<T> : MonoBehaviour where T : class, IAsyncState {
		private class Transition {
			public T from;
			public T to;
			public bool exitDone;
			public bool enterDone;
			public bool abandoned;
			public Action listeners;
		}

		private readonly List<Transition> pending = new List<Transition>();
		private Transition running;
		private T settledState;
		private float timeInState;

		// The transition whose Enter or Exit is being stepped right now, and whether a new
		// transition was asked for during that step.
		private Transition stepping;
		private bool requestedWhileStepping;

		/// <summary>
		/// The current state, or the target of the latest transition asked for.
		/// </summary>
		public T State { get; private set; }

		public bool IsTransitioning {
			get { return running != null || pending.Count > 0; }
		}

		/// <summary>
		/// Scaled seconds since the last transition completed. It keeps counting while a transition
		/// runs and restarts only when that transition is done.
		/// </summary>
		public float TimeInState {
			get { return timeInState; }
		}

		protected virtual void Update() {
			timeInState += Time.deltaTime;
		}

		/// <summary>
		/// Asking for the state that is already current (or already the target) starts nothing;
		/// the listener then runs once that state has fully entered. With force, the same state is
		/// entered again, and a running transition is interrupted first.
		/// </summary>
		public void TransitionToState(T state, bool force = false, Action completeListener = null) {
			if (state == null) {
				Debug.LogWarning("AsyncStateMachine: refusing to transition to a null state.");
				return;
			}
			if (stepping != null) {
				requestedWhileStepping = true;
			}

			Transition last = LastRequested;
			if (!force && ReferenceEquals(state, State)) {
				if (last != null) {
					last.listeners += completeListener;
				} else if (completeListener != null) {
					completeListener();
				}
				return;
			}

			if (force && running != null) {
				InterruptRunning();
			}

			State = state;
			pending.Add(new Transition { to = state, listeners = completeListener });
			StartNext();
		}

		public void TransitionToState<TState>(TState state, bool force = false, Action completeListener = null) where TState : T {
			TransitionToState((T)state, force, completeListener);
		}

		/// <summary>
		/// Yields until the Exit of the current transition is done. Called from a state's Enter or
		/// Exit, it waits on that state's own transition.
		/// </summary>
		public IEnumerator WaitForLastStateExit() {
			return WaitFor(CurrentForWait, true);
		}

		/// <summary>
		/// Yields until the Enter of the current transition is done.
		/// </summary>
		public IEnumerator WaitForNewStateEnter() {
			return WaitFor(CurrentForWait, false);
		}

		private Transition LastRequested {
			get { return pending.Count > 0 ? pending[pending.Count - 1] : running; }
		}

		private Transition CurrentForWait {
			get { return stepping != null && !requestedWhileStepping ? stepping : LastRequested; }
		}

		private static IEnumerator WaitFor(Transition t, bool exit) {
			while (t != null && !t.abandoned && !(exit ? t.exitDone : t.enterDone)) {
				yield return null;
			}
		}

		private void StartNext() {
			if (running != null || pending.Count == 0) {
				return;
			}
			Transition t = pending[0];
			pending.RemoveAt(0);
			t.from = settledState;
			running = t;

			// The Exit's first step runs before the Enter starts.
			if (t.from != null) {
				StartCoroutine(Step(t, t.from.Exit(t.to), true));
			} else {
				t.exitDone = true;
			}
			if (running == t) {
				StartCoroutine(Step(t, t.to.Enter(t.from), false));
			}
		}

		private IEnumerator Step(Transition t, IEnumerator routine, bool exit) {
			while (routine != null && !t.abandoned) {
				bool more = false;
				Transition outer = stepping;
				bool outerRequested = requestedWhileStepping;
				stepping = t;
				requestedWhileStepping = false;
				try {
					more = routine.MoveNext();
				} catch (Exception e) {
					// A failing Enter or Exit counts as finished, so the machine does not hang.
					Debug.LogException(e);
					more = false;
				} finally {
					stepping = outer;
					requestedWhileStepping = outerRequested;
				}
				if (!more) {
					break;
				}
				yield return routine.Current;
			}
			if (!t.abandoned) {
				PartDone(t, exit);
			}
		}

		private void PartDone(Transition t, bool exit) {
			if (exit) {
				t.exitDone = true;
			} else {
				t.enterDone = true;
			}
			if (t != running || !t.exitDone || !t.enterDone) {
				return;
			}

			running = null;
			settledState = t.to;
			timeInState = 0f;
			if (t.listeners != null) {
				try {
					t.listeners();
				} catch (Exception e) {
					Debug.LogException(e);
				}
			}
			StartNext();
		}

		private void InterruptRunning() {
			Transition t = running;
			running = null;
			t.abandoned = true;
			if (t.from != null && !t.exitDone) {
				t.from.Interrupt();
			}
			if (!t.enterDone) {
				t.to.Interrupt();
			}
			settledState = t.to;
		}
	}
}
