// Stand-in for Steamworks.NET's SteamAPI and start-up checks (Steam is not available here; a local user plays).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Steamworks {
	public delegate void SteamAPIWarningMessageHook_t(int nSeverity, StringBuilder pchDebugText);

	public static class SteamAPI {
		// Only AppId_t.Invalid asks for no ownership check; a real app id cannot be confirmed here.
		public static bool RestartAppIfNecessary(AppId_t unOwnAppID) {
			return unOwnAppID.m_AppId != AppId_t.Invalid.m_AppId;
		}

		public static bool Init() {
			SteamStandIn.initialized = true;
			return true;
		}

		public static void Shutdown() {
			SteamStandIn.Shutdown();
		}

		// Delivers the callbacks queued so far; those queued by a handler wait for the next call.
		public static void RunCallbacks() {
			if (!SteamStandIn.initialized) {
				return;
			}
			var due = SteamStandIn.queue.ToArray();
			SteamStandIn.queue.Clear();
			foreach (var deliver in due) {
				deliver();
			}
		}
	}

	public static class Packsize {
		public static bool Test() { return true; }
	}

	public static class DllCheck {
		public static bool Test() { return true; }
	}

	public static class SteamClient {
		// The stand-in raises no warnings, so the hook is never called.
		public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t pFunction) {
		}
	}

	internal static class SteamStandIn {
		internal const uint LocalAppId = 480;
		internal const ulong LocalSteamId = 76561197960265729UL;
		internal const string LocalPersona = "Local Player";

		internal sealed class Achievement {
			public string name;
			public bool achieved, changed;
			public uint unlockTime;
		}

		internal static bool initialized;
		internal static readonly List<Action> queue = new List<Action>();
		internal static readonly List<Achievement> achievements = new List<Achievement>();
		internal static event Action CallbacksCleared;

		static SteamStandIn() {
			Engine.ResetRequested += () => {
				Shutdown();
				achievements.Clear();
			};
		}

		// The achievement table stands for the account's state on the server, so it outlives a session.
		internal static void Shutdown() {
			initialized = false;
			queue.Clear();
			CallbacksCleared?.Invoke();
			foreach (var a in achievements) {
				a.changed = false;
			}
		}

		internal static void Post<T>(T data) {
			queue.Add(() => Callback<T>.Dispatch(data));
		}

		internal static Achievement Find(string name) {
			return achievements.Find(a => a.name == name);
		}
	}
}
