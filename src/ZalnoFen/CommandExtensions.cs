using System.Collections.Generic;
using UnityEngine;
using Fungus;

namespace ZalnoFen {
	/// <summary>
	/// Keeps track of the commands that are running, each under an optional long-run handle.
	/// Commands under a handle run in the background: they never count as running for the
	/// sentinels, and a stop command ends them by handle.
	/// </summary>
	public static class CommandExtensions {
		private struct Entry {
			public Command command;
			public string handle;
		}

		private static readonly List<Entry> running = new List<Entry>();

		/// <summary>
		/// When set, animated commands run with a duration of 0.
		/// </summary>
		public static bool PreventAnimations { get; set; }

		/// <summary>
		/// Running commands without a handle. Destroyed commands are dropped first.
		/// </summary>
		public static int RunningCommandCount {
			get {
				DropDestroyed();
				int count = 0;
				foreach (Entry entry in running) {
					if (string.IsNullOrEmpty(entry.handle)) {
						count++;
					}
				}
				return count;
			}
		}

		/// <summary>
		/// Signalling the same command under the same handle twice registers it once.
		/// </summary>
		public static void SignalCommandStarted(this Command c, string longRunHandle = null) {
			if (IndexOf(c, longRunHandle) < 0) {
				running.Add(new Entry { command = c, handle = longRunHandle });
			}
		}

		public static void SignalCommandComplete(this Command c, string longRunHandle = null) {
			int i = IndexOf(c, longRunHandle);
			if (i >= 0) {
				running.RemoveAt(i);
			}
		}

		/// <summary>
		/// Terminates every running command registered under the handle. The commands signal
		/// their own completion.
		/// </summary>
		public static void TerminateCommands(this Command c, string longRunHandle) {
			if (string.IsNullOrEmpty(longRunHandle)) {
				return;
			}
			foreach (Entry entry in running.ToArray()) {
				if (entry.handle == longRunHandle && entry.command != null) {
					Terminate(entry.command, false);
				}
			}
		}

		/// <summary>
		/// What a click does to the story: every running foreground command that may be ended
		/// early is terminated. A command that waits for the click is ended only once it waits.
		/// </summary>
		public static void TerminateRunningCommandsOnClick() {
			foreach (Entry entry in running.ToArray()) {
				if (string.IsNullOrEmpty(entry.handle) && entry.command != null) {
					Terminate(entry.command, true);
				}
			}
		}

		private static void Terminate(Command command, bool onlyWaiting) {
			IWaitCommand waiter = command as IWaitCommand;
			if (onlyWaiting && waiter != null && !waiter.Waiting) {
				return;
			}
			DiscreteCommand discrete = command as DiscreteCommand;
			if (discrete != null) {
				if (discrete.MayTerminate) {
					discrete.Terminate();
				}
				return;
			}
			ITerminatable terminatable = command as ITerminatable;
			if (terminatable != null && terminatable.MayTerminate) {
				terminatable.Terminate();
			}
		}

		private static int IndexOf(Command c, string handle) {
			for (int i = 0; i < running.Count; i++) {
				if (ReferenceEquals(running[i].command, c) && running[i].handle == handle) {
					return i;
				}
			}
			return -1;
		}

		private static void DropDestroyed() {
			running.RemoveAll(entry => entry.command == null);
		}
	}
}
