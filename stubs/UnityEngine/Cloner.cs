// Stand-in for Unity's Instantiate (the Unity engine is not available here): deep clone of a hierarchy with references remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	internal static class Cloner {
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, bool> plainStruct = new Dictionary<Type, bool>();

		// The original is a GameObject or one of its components; its whole hierarchy is cloned.
		internal static Object Instantiate(Object original, Transform parent) {
			if ((object)original == null || original.destroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject srcRoot = original as GameObject ?? ((Component)original).gameObject;
			var pairs = new List<KeyValuePair<Component, Component>>();
			var root = CloneTree(srcRoot, map, pairs);
			foreach (var p in pairs)
				CopyFields(p.Key, p.Value, map);
			root.name = srcRoot.name + "(Clone)";
			SceneData scene;
			if (parent != null) {
				root.tr.parentT = parent;
				parent.children.Add(root.tr);
				scene = parent.go.sceneData;
			} else {
				scene = SceneManager.TargetScene();
				scene?.roots.Add(root);
			}
			root.tr.SetScene(scene);
			if (root.IsLive && root.activeInHierarchy)
				Engine.Activate(root);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs) {
			var dst = new GameObject(src.name, (SceneData)null, src.tr.GetType());
			dst.activeSelfField = src.activeSelfField;
			map[src] = dst;
			map[src.tr] = dst.tr;
			pairs.Add(new KeyValuePair<Component, Component>(src.tr, dst.tr));
			foreach (var c in src.comps) {
				if (c is Transform)
					continue;
				var nc = (Component)New(c.GetType());
				nc.go = dst;
				dst.comps.Add(nc);
				map[c] = nc;
				pairs.Add(new KeyValuePair<Component, Component>(c, nc));
			}
			foreach (var child in src.tr.children) {
				var cc = CloneTree(child.go, map, pairs);
				cc.tr.parentT = dst.tr;
				dst.tr.children.Add(cc.tr);
			}
			return dst;
		}

		static object New(Type t) {
			try {
				return Activator.CreateInstance(t, true);
			} catch (MissingMethodException) {
				return RuntimeHelpers.GetUninitializedObject(t);
			}
		}

		static FieldInfo[] Fields(Type type) {
			if (fieldCache.TryGetValue(type, out var fields))
				return fields;
			var list = new List<FieldInfo>();
			// Every instance field not marked [NonSerialized] is copied, private ones included;
			// Unity copies only serialized fields (public or [SerializeField]) and leaves the rest
			// at their initial values.
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsNotSerialized)
						list.Add(f);
			return fieldCache[type] = list.ToArray();
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map) {
			foreach (var f in Fields(src.GetType()))
				f.SetValue(dst, CloneValue(f.GetValue(src), map));
		}

		static bool IsPlain(Type t) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
				return true;
			if (!t.IsValueType)
				return false;
			if (plainStruct.TryGetValue(t, out var plain))
				return plain;
			plainStruct[t] = true;
			foreach (var f in Fields(t))
				if (!IsPlain(f.FieldType))
					plain = plainStruct[t] = false;
			return plainStruct[t];
		}

		static object CloneValue(object v, Dictionary<object, object> map) {
			if (v == null)
				return null;
			var t = v.GetType();
			if (IsPlain(t))
				return v;
			if (v is Object o)
				return map.TryGetValue(o, out var mapped) ? mapped : o;
			if (t.IsValueType) {
				foreach (var f in Fields(t))
					f.SetValue(v, CloneValue(f.GetValue(v), map));
				return v;
			}
			if (map.TryGetValue(v, out var done))
				return done;
			// Delegates are carried over with their targets remapped; Unity's serializer skips
			// delegate fields.
			if (v is Delegate d)
				return CloneDelegate(d, map);
			if (v is Array arr) {
				if (arr.Rank != 1)
					return arr;
				var et = t.GetElementType();
				var na = (Array)arr.Clone();
				map[v] = na;
				if (!IsPlain(et))
					for (int i = 0; i < na.Length; i++)
						na.SetValue(CloneValue(arr.GetValue(i), map), i);
				return na;
			}
			// Dictionaries are deep-copied here too; Unity does not serialize them, so its copies
			// do not carry their contents.
			if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Dictionary<,>))) {
				var nl = (IEnumerable)Activator.CreateInstance(t);
				map[v] = nl;
				if (nl is IList list) {
					foreach (var item in (IList)v)
						list.Add(CloneValue(item, map));
				} else {
					var dict = (IDictionary)nl;
					foreach (DictionaryEntry e in (IDictionary)v)
						dict[CloneValue(e.Key, map)] = CloneValue(e.Value, map);
				}
				return nl;
			}
			if (!t.IsSerializable || t.Assembly == typeof(object).Assembly || t.IsDefined(typeof(CompilerGeneratedAttribute), false))
				return v;
			var copy = New(t);
			map[v] = copy;
			CopyFields(v, copy, map);
			return copy;
		}

		static Delegate CloneDelegate(Delegate d, Dictionary<object, object> map) {
			var parts = d.GetInvocationList();
			if (parts.Length > 1) {
				Delegate result = null;
				foreach (var p in parts)
					result = Delegate.Combine(result, CloneDelegate(p, map));
				return result;
			}
			if (d.Target is Object o && map.TryGetValue(o, out var target))
				return Delegate.CreateDelegate(d.GetType(), target, d.Method);
			return d;
		}
	}
}
