using System;
using System.IO;
using System.Linq;
using Garbenex.Player;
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

		/// <summary>
		/// Starts the game as the player does and waits for the main menu.
		/// </summary>
		public static GarbenexStateMachine StartGame() {
			Fresh();
			Scenes.Start();
			RunUntil(() => GarbenexStateMachine.Instance && GarbenexStateMachine.Instance.State == (object)GarbenexStateMachine.Instance.MainMenuState);
			Settle();
			return GarbenexStateMachine.Instance;
		}

		/// <summary>
		/// Runs frames until the state machine has not been transitioning and no line has been
		/// written for a quarter second, as the player does after each command.
		/// </summary>
		public static void Settle(float atLeast = 0f) {
			int calm = 0;
			for (float t = 0; t < 60f; t += Engine.FrameStep) {
				Engine.RunFrame();
				var sm = GarbenexStateMachine.Instance;
				calm = sm && !sm.IsTransitioning && !UnityEngine.Object.FindObjectsOfType<Fungus.Writer>().Any(w => w.IsWriting) ? calm + 1 : 0;
				if (calm >= 15 && t >= atLeast) {
					return;
				}
			}
		}

		/// <summary>
		/// Clicks a visible button by name or label, as the player's click command does.
		/// </summary>
		public static void Click(string name) {
			Assert.Null(Screen.Click(name));
			Settle();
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
			Build.Set(target, field, value);
		}
	}
}
