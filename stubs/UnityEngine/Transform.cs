// Stand-in for UnityEngine.Transform and UnityEngine.RectTransform (the Unity engine is not available here): the hierarchy and local values.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		[NonSerialized] internal Transform parentT;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		[SerializeField] Vector3 m_LocalPosition;
		[SerializeField] Vector3 m_LocalEulerAngles;
		[SerializeField] Vector3 m_LocalScale = Vector3.one;

		public Transform parent { get { return parentT; } }

		public Transform root {
			get {
				var t = this;
				while (t.parentT != null)
					t = t.parentT;
				return t;
			}
		}

		public int childCount { get { return children.Count; } }

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 localEulerAngles { get { return m_LocalEulerAngles; } set { m_LocalEulerAngles = value; } }

		internal void CopyLocalFrom(Transform other) {
			m_LocalPosition = other.m_LocalPosition;
			m_LocalEulerAngles = other.m_LocalEulerAngles;
			m_LocalScale = other.m_LocalScale;
		}

		public Transform GetChild(int index) { return children[index]; }

		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

		/// <summary>
		/// Unlike Unity, worldPositionStays is ignored: the local position, angles and scale never
		/// change on reparenting, so a true argument does not keep the world pose.
		/// </summary>
		public void SetParent(Transform p, bool worldPositionStays) {
			if ((object)p == this || p == parentT)
				return;
			for (var t = p; t != null; t = t.parentT)
				if (t == this) {
					Debug.LogError("Cannot make a GameObject a child of itself or of its own children.");
					return;
				}
			var g = go;
			bool wasLive = g.IsLive && g.activeInHierarchy;
			if (parentT != null)
				parentT.children.Remove(this);
			else
				g.sceneData?.roots.Remove(g);
			parentT = p;
			var scene = p != null ? p.go.sceneData : (g.sceneData ?? SceneManagement.SceneManager.TargetScene());
			if (p != null)
				p.children.Add(this);
			else
				scene?.roots.Add(g);
			SetScene(scene);
			bool isLive = g.IsLive && g.activeInHierarchy;
			if (wasLive && !isLive)
				Engine.Deactivate(g);
			else if (!wasLive && isLive)
				Engine.Activate(g);
		}

		internal void SetScene(SceneManagement.SceneData scene) {
			go.sceneData = scene;
			foreach (var c in children)
				c.SetScene(scene);
		}

		public void SetAsLastSibling() {
			if (parentT != null)
				MoveLast(parentT.children, this);
			else if (go.sceneData != null)
				MoveLast(go.sceneData.roots, go);
		}

		public int GetSiblingIndex() {
			if (parentT != null)
				return parentT.children.IndexOf(this);
			return go.sceneData != null ? go.sceneData.roots.IndexOf(go) : 0;
		}

		static void MoveLast<T>(List<T> list, T item) {
			list.Remove(item);
			list.Add(item);
		}

		// Finds a child by name.
		public Transform Find(string n) { return children.Find(c => c.go.name == n); }
	}

	public sealed class RectTransform : Transform {
		[SerializeField] Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		[SerializeField] Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		[SerializeField] Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
		[SerializeField] Vector2 m_SizeDelta = new Vector2(100f, 100f);

		public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
		public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
		public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }
		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

		// The stand-in has no layout pass: the anchored position is the local position's x and y.
		public Vector2 anchoredPosition {
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}
}
