using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Coroutine helpers for tweens. In the global namespace so every state can use them without a
/// using line.
/// </summary>
public static class TweenExtensions {
	/// <summary>
	/// Tweens a float from one value to another on the object, after an optional delay.
	/// </summary>
	public static LTDescr StartTween(this GameObject go, float from, float to, float time, Action<float> onUpdate, float delay = 0f) {
		LTDescr tween = LeanTween.value(go, onUpdate, from, to, time);
		if (delay > 0f) {
			tween.setDelay(delay);
		}
		return tween;
	}

	/// <summary>
	/// Starts every routine at once on the behaviour; the result finishes when all of them have.
	/// </summary>
	public static IEnumerator StartCoroutines(this MonoBehaviour mb, params IEnumerator[] routines) {
		Coroutine[] started = new Coroutine[routines.Length];
		for (int i = 0; i < routines.Length; i++) {
			started[i] = mb.StartCoroutine(routines[i]);
		}
		return WaitForAll(started);
	}

	private static IEnumerator WaitForAll(Coroutine[] coroutines) {
		foreach (Coroutine coroutine in coroutines) {
			if (coroutine != null) {
				yield return coroutine;
			}
		}
	}

	/// <summary>
	/// Yields while the tween runs (its delay included). The tween's id is taken now, because
	/// LeanTween reuses descriptors for later tweens.
	/// </summary>
	public static IEnumerator GetEnumerator(this LTDescr tween) {
		return WaitWhileTweening(tween.id);
	}

	private static IEnumerator WaitWhileTweening(int id) {
		while (LeanTween.isTweening(id)) {
			yield return null;
		}
	}
}
