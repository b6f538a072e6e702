// Stand-in for LeanTween's static tween engine (the LeanTween library is not available here).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LeanTween {
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static int lastId;

	/// <summary>
	/// Tweens advance on Engine.FrameTick and are dropped on Engine.ResetRequested; LeanTween
	/// itself drives them from the Update of a component on a GameObject it creates.
	/// </summary>
	static LeanTween() {
		Engine.FrameTick += Tick;
		Engine.ResetRequested += () => tweens.Clear();
	}

	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time) {
		var d = Add(gameObject, LTDescr.Kind.Float, time, from, 0, 0, 0, to, 0, 0, 0);
		d.onUpdateFloat = callOnUpdate;
		return d;
	}

	public static LTDescr value(GameObject gameObject, Action<Vector2> callOnUpdate, Vector2 from, Vector2 to, float time) {
		var d = Add(gameObject, LTDescr.Kind.Vector2, time, from.x, from.y, 0, 0, to.x, to.y, 0, 0);
		d.onUpdateVector2 = callOnUpdate;
		return d;
	}

	public static LTDescr value(GameObject gameObject, Action<Vector3> callOnUpdate, Vector3 from, Vector3 to, float time) {
		var d = Add(gameObject, LTDescr.Kind.Vector3, time, from.x, from.y, from.z, 0, to.x, to.y, to.z, 0);
		d.onUpdateVector3 = callOnUpdate;
		return d;
	}

	public static LTDescr value(GameObject gameObject, Action<Color> callOnUpdate, Color from, Color to, float time) {
		var d = Add(gameObject, LTDescr.Kind.Color, time, from.r, from.g, from.b, from.a, to.r, to.g, to.b, to.a);
		d.onUpdateColor = callOnUpdate;
		return d;
	}

	public static LTDescr value(GameObject gameObject, float from, float to, float time) {
		return Add(gameObject, LTDescr.Kind.Float, time, from, 0, 0, 0, to, 0, 0, 0);
	}

	public static LTDescr value(GameObject gameObject, Vector3 from, Vector3 to, float time) {
		return Add(gameObject, LTDescr.Kind.Vector3, time, from.x, from.y, from.z, 0, to.x, to.y, to.z, 0);
	}

	public static LTDescr value(GameObject gameObject, Color from, Color to, float time) {
		return Add(gameObject, LTDescr.Kind.Color, time, from.r, from.g, from.b, from.a, to.r, to.g, to.b, to.a);
	}

	// The start angles are read from the transform when the tween starts (after its delay).
	public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time) {
		return Add(gameObject, LTDescr.Kind.RotateLocal, time, 0, 0, 0, 0, to.x, to.y, to.z, 0);
	}

	public static LTDescr rotateZ(GameObject gameObject, float to, float time) {
		return Add(gameObject, LTDescr.Kind.RotateZ, time, 0, 0, 0, 0, to, 0, 0, 0);
	}

	public static void cancel(int uniqueId, bool callOnComplete) {
		var d = tweens.Find(t => t.id == uniqueId);
		if (d == null) {
			return;
		}
		tweens.Remove(d);
		d.done = true;
		if (callOnComplete && d.onComplete != null) {
			d.onComplete();
		}
	}

	public static void cancel(GameObject gameObject) {
		if (ReferenceEquals(gameObject, null)) {
			return;
		}
		foreach (var d in tweens.FindAll(t => ReferenceEquals(t.gameObject, gameObject))) {
			d.done = true;
			tweens.Remove(d);
		}
	}

	public static bool isTweening(int uniqueId) {
		return tweens.Exists(t => t.id == uniqueId);
	}

	public static float easeInOutQuad(float start, float end, float val) {
		float delta = end - start;
		val *= 2f;
		if (val < 1f) {
			return start + delta * 0.5f * val * val;
		}
		val -= 1f;
		return start - delta * 0.5f * (val * (val - 2f) - 1f);
	}

	internal static float Ease(LeanTweenType type, float t) {
		switch (type) {
			case LeanTweenType.easeInQuad: return t * t;
			case LeanTweenType.easeOutQuad: return t * (2f - t);
			case LeanTweenType.easeInOutQuad: return easeInOutQuad(0f, 1f, t);
			default: return t;
		}
	}

	static LTDescr Add(GameObject go, LTDescr.Kind kind, float time, float f0, float f1, float f2, float f3, float t0, float t1, float t2, float t3) {
		var d = new LTDescr(++lastId, go, kind, time);
		d.from = new[] { f0, f1, f2, f3 };
		d.to = new[] { t0, t1, t2, t3 };
		tweens.Add(d);
		return d;
	}

	static void Tick() {
		float dt = Time.deltaTime;
		foreach (var d in tweens.ToArray()) {
			if (d.done) {
				continue;
			}
			if (d.hasObject && d.gameObject == null) {
				d.done = true;
				tweens.Remove(d);
				continue;
			}
			try {
				Advance(d, dt);
			} catch (Exception e) {
				Debug.LogException(e);
			}
		}
	}

	static void Advance(LTDescr d, float dt) {
		if (d.delay > 0f) {
			d.delay -= dt;
			if (d.delay > 0f) {
				return;
			}
			dt = -d.delay;
			d.delay = 0f;
		}
		if (!d.started) {
			d.started = true;
			d.Begin();
			if (d.onStart != null) {
				d.onStart();
			}
			if (d.done) {
				return;
			}
		}
		d.passed += dt;
		if (d.passed >= d.time) {
			d.done = true;
			tweens.Remove(d);
			d.Apply(1f, true);
			if (d.onComplete != null) {
				d.onComplete();
			}
		} else {
			d.Apply(Ease(d.ease, d.passed / d.time), false);
		}
	}
}
