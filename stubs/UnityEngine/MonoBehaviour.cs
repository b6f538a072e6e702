// Stand-in for UnityEngine.MonoBehaviour (the Unity engine is not available here): script base with coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
		[NonSerialized] internal List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) {
			if (routine == null) {
				Debug.LogError("StartCoroutine: routine is null");
				return null;
			}
			if (destroyed || go == null || !go.IsLive || !go.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (go != null ? go.name : "null") + "' is inactive!");
				return null;
			}
			return Coroutines.Start(this, routine);
		}

		/// <summary>
		/// Only the Coroutine overload exists; Unity can also stop a routine by IEnumerator or by
		/// method name.
		/// </summary>
		public void StopCoroutine(Coroutine routine) {
			if (routine != null && routine.owner == this)
				Coroutines.Stop(routine);
		}

		public void StopAllCoroutines() {
			foreach (var co in coroutines.ToArray())
				Coroutines.Stop(co);
		}
	}
}
