// Stand-in for UnityEngine.Application (the Unity engine is not available here).
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine {
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, LinuxPlayer = 13 }

	public static class Application {
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static string productName { get { return "Garbenex"; } }
		public static bool runInBackground { get; set; }
		// Stand-in record of the last URL given to OpenURL.
		public static string LastOpenedURL { get; private set; }

		public static RuntimePlatform platform {
			get {
				if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
					return RuntimePlatform.OSXPlayer;
				if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
					return RuntimePlatform.WindowsPlayer;
				return RuntimePlatform.LinuxPlayer;
			}
		}

		public static string persistentDataPath {
			get {
				var env = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				var path = !string.IsNullOrEmpty(env) ? env
					: Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "Garbenex");
				try {
					Directory.CreateDirectory(path);
				} catch (Exception) { }
				return path;
			}
		}

		public static void Quit() {
			if (Engine.QuitRequested)
				return;
			Engine.SendQuit();
			Engine.QuitRequested = true;
		}

		/// <summary>
		/// Nothing is opened here: the URL is only recorded and logged, unlike Unity, which hands
		/// it to the system's default handler.
		/// </summary>
		public static void OpenURL(string url) {
			LastOpenedURL = url;
			Debug.Log("OpenURL: " + url);
		}

		internal static void ResetApplication() {
			LastOpenedURL = null;
			runInBackground = false;
		}
	}
}
