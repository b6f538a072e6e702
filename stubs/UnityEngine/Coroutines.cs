// Stand-in for UnityEngine's coroutine machinery and yield instructions (the Unity engine is not available here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class Coroutine {
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal Coroutines.Wait wait;
		internal int readyFrame;
		internal float until;
		internal AsyncOperation op;
		internal Coroutine waitOn;
		internal List<Coroutine> waiters = new List<Coroutine>();
		internal Coroutine() { }
	}

	public sealed class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame { }

	public abstract class CustomYieldInstruction : IEnumerator {
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction {
		float waitUntil;
		public WaitForSecondsRealtime(float time) { waitUntil = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup + 1e-5f < waitUntil; } }
	}

	public class AsyncOperation {
		internal float progressValue;
		internal bool done;
		bool allow = true;
		public bool isDone { get { return done; } }
		public float progress { get { return progressValue; } }
		public bool allowSceneActivation { get { return allow; } set { allow = value; } }
	}

	internal static class Coroutines {
		internal enum Wait { None, Frame, Seconds, EndOfFrame, Operation, Coroutine }
		internal static List<Coroutine> running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine) {
			var co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			running.Add(co);
			owner.coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void Stop(Coroutine co) { Finish(co, false); }

		static void Finish(Coroutine co, bool natural) {
			if (co.done)
				return;
			co.done = true;
			co.stack.Clear();
			running.Remove(co);
			co.owner?.coroutines.Remove(co);
			if (co.waitOn != null)
				co.waitOn.waiters.Remove(co);
			var waiters = co.waiters.ToArray();
			co.waiters.Clear();
			foreach (var w in waiters) {
				if (w.done || w.waitOn != co)
					continue;
				w.waitOn = null;
				if (natural) {
					w.wait = Wait.None;
					Step(w);
				} else
					WaitFrame(w);
			}
		}

		static int NextFrame() { return Engine.inFrame ? Time.frameCount + 1 : Time.frameCount; }

		static void WaitFrame(Coroutine co) {
			co.wait = Wait.Frame;
			co.readyFrame = NextFrame();
		}

		static void Step(Coroutine co) {
			while (!co.done) {
				var top = co.stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e, co.owner);
					Finish(co, true);
					return;
				}
				if (co.done)
					return;
				if (!more) {
					co.stack.Pop();
					if (co.stack.Count == 0) {
						Finish(co, true);
						return;
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) {
					co.stack.Push(nested);
					continue;
				}
				if (y is Coroutine c) {
					if (c.done || c == co)
						WaitFrame(co);
					else {
						co.wait = Wait.Coroutine;
						co.waitOn = c;
						c.waiters.Add(co);
					}
				} else if (y is WaitForSeconds w) {
					co.wait = Wait.Seconds;
					co.until = Time.time + w.seconds;
					co.readyFrame = NextFrame();
				} else if (y is WaitForEndOfFrame) {
					co.wait = Wait.EndOfFrame;
					co.readyFrame = Engine.inFrame && Engine.phase >= Engine.Phase.EndOfFrame ? Time.frameCount + 1 : Time.frameCount;
				} else if (y is AsyncOperation op) {
					co.wait = Wait.Operation;
					co.op = op;
					co.readyFrame = NextFrame();
				} else
					WaitFrame(co);
				return;
			}
		}

		static bool Ready(Coroutine co) {
			if (co.done || Time.frameCount < co.readyFrame)
				return false;
			switch (co.wait) {
				case Wait.Frame: return true;
				case Wait.Seconds: return Time.time + 1e-5f >= co.until;
				case Wait.Operation: return co.op.isDone;
				default: return false;
			}
		}

		// Resumes the coroutines waiting for a frame, for time or for an operation (after Update).
		internal static void ResumeAfterUpdate() {
			foreach (var co in running.ToArray())
				if (Ready(co)) {
					co.wait = Wait.None;
					co.op = null;
					Step(co);
				}
		}

		internal static void ResumeEndOfFrame() {
			foreach (var co in running.ToArray())
				if (!co.done && co.wait == Wait.EndOfFrame && Time.frameCount >= co.readyFrame) {
					co.wait = Wait.None;
					Step(co);
				}
		}

		internal static void Clear() {
			foreach (var co in running.ToArray()) {
				co.done = true;
				co.owner?.coroutines.Clear();
			}
			running.Clear();
		}
	}
}
