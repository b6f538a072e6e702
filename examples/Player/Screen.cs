using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Garbenex.Player {
	// What is on screen: visible texts, buttons and sliders, and clicking them by name or label.
	public static class Screen {
		public static bool Visible(Component c) {
			if (!c || !c.gameObject.activeInHierarchy) return false;
			if (c is Behaviour b && !b.enabled) return false;
			for (var t = c.transform; t != null; t = t.parent) {
				var g = t.GetComponent<CanvasGroup>();
				if (g && g.alpha <= 0.01f) return false;
			}
			return true;
		}

		public static bool Clickable(Selectable s) {
			return Visible(s) && s.IsInteractable() && !Covered(s);
		}

		// A mission scene lies under the GlobalUI screens: its buttons take clicks only while the game screen is up.
		static bool Covered(Component c) {
			var game = ZalnoFen.GameScene.Instance;
			var sm = GarbenexStateMachine.Instance;
			return game && sm && c.gameObject.scene == game.gameObject.scene && sm.State != (object)sm.GameState;
		}

		public static IEnumerable<Text> Texts() {
			return UnityEngine.Object.FindObjectsOfType<Text>().Where(t => Visible(t) && !string.IsNullOrWhiteSpace(t.text));
		}

		// The visible texts in scene order; button labels are left out unless asked for.
		public static List<string> VisibleTexts(bool withLabels = true) {
			return Texts().Where(t => withLabels || !t.GetComponentInParent<Selectable>()).Select(t => OneLine(t.text)).ToList();
		}

		public static string Label(Selectable s) {
			var t = s.GetComponentInChildren<Text>();
			return t ? OneLine(t.text) : string.Empty;
		}

		public static List<Selectable> Buttons() {
			return UnityEngine.Object.FindObjectsOfType<Selectable>()
				.Where(s => (s is Button || s is Toggle) && Clickable(s)).ToList();
		}

		public static List<Slider> Sliders() {
			return UnityEngine.Object.FindObjectsOfType<Slider>().Where(s => Clickable(s)).ToList();
		}

		static bool Named(Component c, string name) {
			return string.Equals(c.gameObject.name, name, StringComparison.OrdinalIgnoreCase);
		}

		public static Selectable Find(string name) {
			var all = Buttons();
			return all.FirstOrDefault(b => Named(b, name))
				?? all.FirstOrDefault(b => string.Equals(Label(b), name, StringComparison.OrdinalIgnoreCase));
		}

		// Clicks a visible button (or flips a toggle); returns an error message, or null when clicked.
		public static string Click(string name) {
			var s = Find(name);
			if (!s) return $"no button '{name}' on screen";
			if (s is Button b) b.onClick.Invoke();
			else if (s is Toggle t) t.isOn = !t.isOn;
			return null;
		}

		public static string SetSlider(string name, float value) {
			var s = Sliders().FirstOrDefault(x => Named(x, name));
			if (!s) return $"no slider named '{name}' on screen";
			s.value = value;
			return null;
		}

		// One line without rich-text tags, the way the console shows (and matches) a text.
		public static string OneLine(string s) {
			s = Regex.Replace(s, "<[^<>]+>", string.Empty);
			return string.Join(" / ", s.Split('\n').Select(l => Regex.Replace(l.Trim(), @"\s+", " ")).Where(l => l.Length > 0));
		}
	}
}
