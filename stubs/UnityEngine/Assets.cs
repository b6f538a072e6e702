// Stand-in for UnityEngine's plain asset types: ScriptableObject, TextAsset, Font, Resources (the Unity engine is not available here).
using System;
using System.Reflection;

namespace UnityEngine {
	public class ScriptableObject : Object {
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		public static ScriptableObject CreateInstance(Type type) {
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			foreach (var n in new[] { "Awake", "OnEnable" })
				for (var t = type; t != null && t != typeof(ScriptableObject); t = t.BaseType) {
					var m = t.GetMethod(n, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
					if (m != null) {
						try {
							m.Invoke(so, null);
						} catch (TargetInvocationException e) {
							Debug.LogException(e.InnerException ?? e);
						}
						break;
					}
				}
			return so;
		}
	}

	public class TextAsset : Object {
		readonly string m_Text;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Text = text ?? ""; }
		public string text { get { return m_Text; } }
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(m_Text); } }
		public override string ToString() { return m_Text; }
	}

	public sealed class Font : Object {
		public Font() { }
		public Font(string name) { this.name = name; }
	}

	public static class Resources {
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true, progressValue = 1f }; }
	}
}
