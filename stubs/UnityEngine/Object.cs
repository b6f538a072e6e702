// Stand-in for UnityEngine.Object (the Unity engine is not available here): lifetime, fake null, Instantiate, Destroy, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		static int nextId;
		[NonSerialized] internal int instanceId = ++nextId;
		[NonSerialized] internal bool destroyed;
		[NonSerialized] internal bool destroyPending;
		string m_Name;

		public string name {
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value; }

		public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }

		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other) {
			if (other != null && !(other is Object))
				return false;
			return this == (Object)other;
		}

		public override int GetHashCode() { return instanceId; }

		public override string ToString() {
			if (destroyed)
				return "null";
			return name + " (" + GetType().FullName + ")";
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Instantiate(original, parent); }

		/// <summary>
		/// There is no overload with a delay; Unity's Destroy(obj, t) waits t seconds first.
		/// </summary>
		public static void Destroy(Object obj) {
			if ((object)obj == null || obj.destroyed || obj.destroyPending)
				return;
			if (obj is Transform) {
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			obj.destroyPending = true;
			Engine.pendingDestroy.Add(obj);
		}

		public static void DestroyImmediate(Object obj) {
			if ((object)obj == null || obj.destroyed)
				return;
			if (obj is Transform) {
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null)
				return;
			if (go.transform.parent != null) {
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			SceneManagement.SceneManager.MoveToDontDestroyOnLoad(go);
		}

		public static T FindObjectOfType<T>() where T : Object {
			var all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			var list = new List<T>();
			// Only components on active objects in loaded scenes are searched, so asking for
			// GameObject finds nothing, unlike Unity, which also returns GameObjects.
			foreach (var c in Engine.LiveComponents())
				if (!c.destroyed && c is T t)
					list.Add(t);
			return list.ToArray();
		}
	}
}
