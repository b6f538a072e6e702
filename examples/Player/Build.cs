/*
 * Builds Unity objects and components from code and fills their fields by reflection, so the scene
 * builders can assemble and wire a hierarchy the way a saved scene would. Obj gives every object a
 * RectTransform, and Child, Label, Img, Group and Btn build on it. Set, Get, Make and New all find
 * fields through Field, which searches the type and then each base type in turn. Wire binds a
 * button click to a method chosen by name, and the remaining helpers make clips, sprites, sounds
 * and text assets for the scenes to use.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using UnityEngine.UI;
using ZalnoFen.Serialization;

namespace Garbenex.Player {
	// Small helpers the scene builders use in place of a scene file and the inspector.
	public static class Build {
		/// <summary>
		/// DeclaredOnly limits each lookup to one class level, so Field walks the base types itself
		/// and still finds private fields declared in a base class.
		/// </summary>
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static GameObject Obj(string name, GameObject parent = null, bool active = true) {
			// Every object gets a RectTransform, so callers may cast any transform made here to
			// RectTransform.
			var go = new GameObject(name, typeof(RectTransform));
			// worldPositionStays is false, so the local layout is kept as is rather than adjusted
			// for the parent's position.
			if (parent) go.transform.SetParent(parent.transform, false);
			if (!active) go.SetActive(false);
			return go;
		}

		public static T Add<T>(GameObject go) where T : Component {
			// A component that is already present is reused, so adding the same type twice returns
			// the first instance.
			return go.GetComponent<T>() ?? go.AddComponent<T>();
		}

		public static T Child<T>(string name, GameObject parent) where T : Component {
			return Add<T>(Obj(name, parent));
		}

		static FieldInfo Field(Type type, string field) {
			for (var t = type; t != null; t = t.BaseType) {
				var f = t.GetField(field, Any);
				if (f != null) return f;
			}
			// A misspelt field name fails while the scene is being built, and the message names
			// both the target type and the field.
			throw new MissingFieldException(type.Name, field);
		}

		// Sets a serialized field, private or inherited, as the inspector would.
		public static void Set(object target, string field, object value) {
			Field(target.GetType(), field).SetValue(target, value);
		}

		public static T Get<T>(object target, string field) {
			return (T)Field(target.GetType(), field).GetValue(target);
		}

		// Creates the serialized object a field holds (a nested [Serializable] class) and sets it.
		public static void Make(object target, string field, params (string name, object value)[] values) {
			var f = Field(target.GetType(), field);
			// The true argument allows a non-public parameterless constructor; New does the same.
			var o = Activator.CreateInstance(f.FieldType, true);
			foreach (var (name, value) in values) Set(o, name, value);
			f.SetValue(target, o);
		}

		public static T New<T>(params (string name, object value)[] values) {
			var o = (T)Activator.CreateInstance(typeof(T), true);
			foreach (var (name, value) in values) Set(o, name, value);
			return o;
		}

		public static Text Label(string name, GameObject parent, string text = "") {
			var t = Child<Text>(name, parent);
			t.text = text;
			return t;
		}

		public static Image Img(string name, GameObject parent) {
			return Child<Image>(name, parent);
		}

		public static CanvasGroup Group(string name, GameObject parent) {
			return Child<CanvasGroup>(name, parent);
		}

		public static Button Btn(string name, GameObject parent, string label, object target = null, string method = null, params object[] args) {
			var go = Obj(name, parent);
			Add<Image>(go);
			var b = Add<Button>(go);
			Label("Text", go, label);
			if (method != null) Wire(b, target, method, args);
			return b;
		}

		// Wires a click to a public handler by name, as the inspector's persistent listeners do.
		public static void Wire(Button b, object target, string method, params object[] args) {
			// Only the name and the parameter count are matched. Btn with no args needs a public
			// parameterless handler, and a one-argument call needs a one-parameter overload.
			// Argument types are checked only when Invoke runs.
			var m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
				.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
			if (m == null) throw new MissingMethodException(target.GetType().Name, method);
			b.onClick.AddListener(() => {
				try {
					m.Invoke(target, args);
				} catch (TargetInvocationException e) {
					// Rethrows the handler's own exception with its stack trace kept, instead of
					// the reflection wrapper.
					ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
			});
		}

		public static AnimationClip Clip(string name, float length, params (float time, string function, int arg)[] events) {
			var clip = new AnimationClip { name = name, length = length };
			foreach (var (time, function, arg) in events) {
				clip.AddEvent(new AnimationEvent { time = time, functionName = function, intParameter = arg });
			}
			return clip;
		}

		public static Animation Anim(GameObject go, params AnimationClip[] clips) {
			var a = Add<Animation>(go);
			// Clips play only when a command or handler asks for them; the first clip becomes the
			// default.
			a.playAutomatically = false;
			foreach (var c in clips) a.AddClip(c, c.name);
			if (clips.Length > 0) a.clip = clips[0];
			return a;
		}

		// A fixed guid per saved object, as a scene file keeps it.
		public static PFUniqueId Id(Component c, string guid, bool saved = true) {
			var id = Add<PFUniqueId>(c.gameObject);
			Set(id, "guid", guid);
			// With saved false the id keeps its guid but lists no components to serialize.
			Set(id, "serializeThese", saved ? new Component[] { c } : new Component[0]);
			return id;
		}

		public static Sprite Blank(string name) {
			// A 4 by 4 texture with its pivot at the centre and 100 pixels per unit.
			var s = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f), 100f);
			s.name = name;
			return s;
		}

		public static AudioClip Sound(string name, float seconds = 1f) {
			// Stereo at 44100 Hz: 0.25 seconds gives 11025 sample frames, and one second gives
			// 44100.
			return AudioClip.Create(name, (int)(44100 * seconds), 2, 44100, false);
		}

		// The text assets ship in src/Garbenex/Text, copied next to the player.
		public static readonly string TextRoot = Path.Combine(AppContext.BaseDirectory, "Text");

		public static TextAsset Asset(string name, string file) {
			// The whole file is read when the scene is built, so a missing file throws at build
			// time rather than when the text is first used.
			return new TextAsset(File.ReadAllText(Path.Combine(TextRoot, file))) { name = name };
		}
	}
}
