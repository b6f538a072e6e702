/*
 * Runs the game from a line-based script on the console. Each input line is a command that clicks,
 * presses or holds keys, sets a slider or waits. After each command ConsolePlayer steps frames
 * until the state machine settles, then prints what changed. Console output written during frames
 * is captured and later flushed with repeated lines collapsed. Each newly entered state object is
 * noted once, and texts that appeared or changed between reports are listed in the order they
 * first changed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Garbenex.Player {
	public static class Program {
		public static int Main(string[] args) {
			// Run always returns 0, so the exit code does not show whether any command failed.
			return new ConsolePlayer(System.Console.In, System.Console.Out).Run();
		}
	}

	// The console stands in for Unity's player: it loads GlobalUI, runs frames, feeds input and shows the screen.
	public class ConsolePlayer {
		/// <summary>
		/// Settle needs this many consecutive calm frames, and MaxSettleSeconds caps its wait in
		/// simulated time.
		/// </summary>
		const int CalmFrames = 15;
		const float MaxSettleSeconds = 60f;

		readonly TextReader input;
		readonly TextWriter output;
		/// <summary>
		/// Collects the console output written during frames until Flush prints it.
		/// </summary>
		readonly StringWriter captured = new StringWriter();
		object lastState;
		Dictionary<Text, string> lastFrame = new Dictionary<Text, string>();
		/// <summary>
		/// appeared holds the latest value of each changed Text, and order holds the sequence in
		/// which they first changed; Report clears both.
		/// </summary>
		readonly Dictionary<Text, string> appeared = new Dictionary<Text, string>();
		readonly List<Text> order = new List<Text>();
		readonly List<string> entered = new List<string>();

		public ConsolePlayer(TextReader input, TextWriter output) {
			this.input = input;
			this.output = output;
		}

		public int Run() {
			Scenes.Register();
			Frames(() => SceneManager.LoadScene(Scenes.GlobalUI));
			// Startup is reported like any command, before the first input line is read.
			Settle();
			Report();
			string line;
			while (!Engine.QuitRequested && (line = input.ReadLine()) != null) {
				line = line.Trim();
				// Blank lines and lines starting with # are skipped and not echoed.
				if (line.Length == 0 || line.StartsWith("#")) continue;
				output.WriteLine("> " + line);
				if (line == "quit") break;
				try {
					Execute(line);
				} catch (Exception e) {
					Flush();
					output.WriteLine("  ! " + e.GetType().Name + ": " + e.Message);
					output.WriteLine(e.StackTrace);
				}
			}
			// Whether the script ends with quit or at the end of input, Application.Quit still
			// runs inside captured frames.
			if (!Engine.QuitRequested) Frames(Application.Quit);
			Flush();
			output.WriteLine("bye");
			return 0;
		}

		void Execute(string line) {
			// Splits into the command and the rest, so "set Music Volume 0.5" gives "set" and
			// "Music Volume 0.5".
			var parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			var arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
			string error = null;
			float seconds = 0f;
			switch (parts[0]) {
				case "show":
					Show();
					return;
				case "click":
					Frames(() => error = Screen.Click(arg));
					break;
				case "key":
					if (TryKey(arg, out var key)) Input.PressKey(key);
					else error = $"no key named '{arg}'";
					break;
				case "hold": {
					var a = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
					if (a.Length != 2 || !TryKey(a[0], out var held) || !TryFloat(a[1], out seconds)) {
						error = "usage: hold <KeyCode> <seconds>";
					} else {
						Input.HoldKey(held);
						Run(seconds);
						Input.ReleaseKey(held);
						// The held time has already run, so it is zeroed to keep Run(seconds)
						// below from running it again.
						seconds = 0f;
					}
					break;
				}
				case "set": {
					// The value is read after the last space, so slider names may contain spaces.
					var i = arg.LastIndexOf(' ');
					if (i < 0 || !TryFloat(arg.Substring(i + 1), out var v)) error = "usage: set <slider name> <value>";
					else Frames(() => error = Screen.SetSlider(arg.Substring(0, i).Trim(), v));
					break;
				}
				case "wait":
					if (!TryFloat(arg, out seconds)) error = "usage: wait <seconds>";
					break;
				default:
					error = $"unknown command '{parts[0]}' (click, key, hold, set, wait, show, quit)";
					break;
			}
			// An error prints a usage line and skips both the frames and the report; show also
			// returns before this point.
			if (error != null) {
				output.WriteLine("  ? " + error);
				return;
			}
			// Only wait adds time before settling; click, key, set and a finished hold go straight
			// to the settle.
			Run(seconds);
			Settle();
			Report();
		}

		static bool TryKey(string s, out KeyCode key) {
			// Names match without regard to case, so "space" gives Space. Numeric strings are
			// rejected because Enum.TryParse would accept any number.
			return Enum.TryParse(s, true, out key) && !int.TryParse(s, out _);
		}

		static bool TryFloat(string s, out float f) {
			// Invariant culture lets "0.5" parse in any locale; negative values fail.
			return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f) && f >= 0f;
		}

		// Runs an action with Debug output captured, as the frames do.
		void Frames(Action action) {
			var old = System.Console.Out;
			System.Console.SetOut(captured);
			try {
				action();
			} finally {
				// Restored in finally, so an exception inside a frame does not leave the output
				// captured.
				System.Console.SetOut(old);
			}
		}

		void Run(float seconds) {
			// The count is rounded up, so any positive time runs at least one frame and zero runs
			// none.
			int n = Mathf.CeilToInt(seconds / Engine.FrameStep);
			for (int i = 0; i < n && !Engine.QuitRequested; i++) Step();
		}

		void Step() {
			Frames(Engine.RunFrame);
			var sm = GarbenexStateMachine.Instance;
			var state = sm ? sm.State : null;
			// Compared by reference, so only a switch to a different state object is recorded.
			if (state != null && !ReferenceEquals(state, lastState)) {
				lastState = state;
				entered.Add(Name(state));
			}
			// Texts that appear or change are kept (the last value seen), so short-lived ones are reported too.
			var now = Screen.Texts().ToDictionary(t => t, t => Screen.OneLine(t.text));
			foreach (var (t, s) in now) {
				// A text unchanged since the previous frame is skipped. A new or changed text
				// keeps its first position in order, but its value is updated to the latest one.
				if (lastFrame.TryGetValue(t, out var old) && old == s) continue;
				if (!appeared.ContainsKey(t)) order.Add(t);
				appeared[t] = s;
			}
			lastFrame = now;
		}

		// Runs frames until the state machine is settled: no transition for CalmFrames frames.
		void Settle() {
			int calm = 0;
			float t = 0f;
			while (!Engine.QuitRequested && t < MaxSettleSeconds) {
				Step();
				t += Engine.FrameStep;
				var sm = GarbenexStateMachine.Instance;
				// A frame is calm when a machine exists, it is not transitioning and no Fungus
				// Writer is writing; any other frame resets the count to zero.
				calm = sm && !sm.IsTransitioning && !UnityEngine.Object.FindObjectsOfType<Fungus.Writer>().Any(w => w.IsWriting) ? calm + 1 : 0;
				if (calm >= CalmFrames) break;
			}
		}

		static string Name(object state) {
			// A state that is a component is named by its object, for example "MainMenu".
			return state is Component c ? c.gameObject.name : state.GetType().Name;
		}

		void Flush() {
			var text = captured.ToString();
			captured.GetStringBuilder().Clear();
			string last = null;
			int repeat = 0;
			foreach (var raw in text.Split('\n')) {
				var l = raw.TrimEnd('\r');
				if (l.Length == 0) continue;
				// Digits and dots are masked before comparing, so "tick 1", "tick 2" and "tick 3"
				// print the first line followed by "(x3)".
				var shape = Regex.Replace(l, @"[\d.]+", "#");
				if (shape == last) {
					repeat++;
					continue;
				}
				// Closes the previous run of repeats before a different line is printed.
				if (repeat > 0) output.WriteLine($"  | (x{repeat + 1})");
				repeat = 0;
				last = shape;
				output.WriteLine("  | " + l);
			}
			// Closes a run of repeats that reaches the end of the captured text.
			if (repeat > 0) output.WriteLine($"  | (x{repeat + 1})");
		}

		// Prints what changed since the last report: log lines, states entered, new texts.
		void Report() {
			Flush();
			foreach (var s in entered) output.WriteLine("  state: " + s);
			entered.Clear();
			foreach (var t in order) output.WriteLine("  + " + appeared[t]);
			order.Clear();
			appeared.Clear();
			if (Engine.QuitRequested) output.WriteLine("  (application quit)");
		}

		void Show() {
			var sm = GarbenexStateMachine.Instance;
			output.WriteLine("  state: " + (sm && sm.State != null ? Name(sm.State) : "(none)") + (sm && sm.IsTransitioning ? " (transitioning)" : ""));
			output.WriteLine("  texts:");
			foreach (var t in Screen.VisibleTexts(false)) output.WriteLine("    " + t);
			output.WriteLine("  buttons:");
			foreach (var b in Screen.Buttons()) {
				var label = Screen.Label(b);
				// A button's label is shown only when it is non-empty and differs from the
				// object's name.
				output.WriteLine("    " + b.gameObject.name + (label.Length > 0 && label != b.gameObject.name ? " [" + label + "]" : ""));
			}
			var sliders = Screen.Sliders();
			if (sliders.Count > 0) {
				output.WriteLine("  sliders:");
				// The "0.##" format prints 0.5 as 0.5 and 0.3333 as 0.33.
				foreach (var s in sliders) output.WriteLine("    " + s.gameObject.name + " = " + s.value.ToString("0.##", CultureInfo.InvariantCulture));
			}
		}
	}
}
