using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Garbenex.Tests {
	/// <summary>
	/// Gives each test a fresh engine and save folder, and runs frames until a condition holds.
	/// </summary>
	static class Harness {
		public static string Fresh() {
			Engine.Reset();
			// Steam can only start once per process in the game; each test starts it anew.
			typeof(SteamManager).GetField("s_EverInialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
			typeof(SteamManager).GetField("s_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			string dir = Path.Combine(Path.GetTempPath(), "garbenex-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
			return dir;
		}

		/// <summary>
		/// Loads a scene made by the given builder, as a scene file would be loaded.
		/// </summary>
		public static void LoadScene(string name, Action builder) {
			SceneManager.RegisterBuilder(name, builder);
			SceneManager.LoadScene(name);
			Engine.RunFrame();
		}

		public static void RunUntil(Func<bool> done, float seconds = 30f) {
			for (float t = 0; t < seconds; t += Engine.FrameStep) {
				if (done()) {
					return;
				}
				Engine.RunFrame();
			}
			Assert.True(done(), "condition not reached in " + seconds + " s");
		}

		public static void Set(object target, string field, object value) {
			for (Type t = target.GetType(); t != null; t = t.BaseType) {
				FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (f != null) {
					f.SetValue(target, value);
					return;
				}
			}
			throw new MissingFieldException(target.GetType().Name, field);
		}
	}
}
