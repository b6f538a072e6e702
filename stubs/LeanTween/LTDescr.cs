// Stand-in for LeanTween's LTDescr tween description (the LeanTween library is not available here).
using System;
using UnityEngine;

public class LTDescr {
	internal enum Kind { Float, Vector2, Vector3, Color, RotateLocal, RotateZ }

	internal readonly GameObject gameObject;
	internal readonly bool hasObject;
	internal readonly Kind kind;
	internal readonly float time;
	internal float[] from, to;
	internal float delay, passed;
	internal bool started, done;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal Action onComplete, onStart;
	internal Action<float> onUpdateFloat;
	internal Action<Vector2> onUpdateVector2;
	internal Action<Vector3> onUpdateVector3;
	internal Action<Color> onUpdateColor;

	internal LTDescr(int id, GameObject gameObject, Kind kind, float time) {
		this.id = id;
		this.gameObject = gameObject;
		hasObject = !ReferenceEquals(gameObject, null);
		this.kind = kind;
		this.time = time;
	}

	public int id { get; }

	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
	public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
	public LTDescr setDelay(float delay) { this.delay = delay; return this; }
	public LTDescr setOnStart(Action onStart) { this.onStart = onStart; return this; }
	public LTDescr setOnUpdate(Action<float> onUpdate) { onUpdateFloat = onUpdate; return this; }
	public LTDescr setOnUpdateVector3(Action<Vector3> onUpdate) { onUpdateVector3 = onUpdate; return this; }
	public LTDescr setOnUpdateColor(Action<Color> onUpdate) { onUpdateColor = onUpdate; return this; }

	/// <summary>
	/// Rotations tween the raw Euler values, so a start of 350 and a target of 10 turn back through
	/// 340 degrees; LeanTween first moves the target to the nearest equivalent angle and turns only
	/// 20.
	/// </summary>
	internal void Begin() {
		if (kind == Kind.RotateLocal || kind == Kind.RotateZ) {
			var e = gameObject.transform.localEulerAngles;
			from = kind == Kind.RotateZ ? new[] { e.z, 0f, 0f, 0f } : new[] { e.x, e.y, e.z, 0f };
		}
	}

	internal void Apply(float e, bool end) {
		var v = new float[4];
		for (int i = 0; i < 4; i++) {
			v[i] = end ? to[i] : from[i] + (to[i] - from[i]) * e;
		}
		switch (kind) {
			case Kind.Float:
				onUpdateFloat?.Invoke(v[0]);
				break;
			case Kind.Vector2:
				onUpdateVector2?.Invoke(new Vector2(v[0], v[1]));
				break;
			case Kind.Vector3:
				onUpdateVector3?.Invoke(new Vector3(v[0], v[1], v[2]));
				break;
			case Kind.Color:
				onUpdateColor?.Invoke(new Color(v[0], v[1], v[2], v[3]));
				break;
			case Kind.RotateLocal:
				gameObject.transform.localEulerAngles = new Vector3(v[0], v[1], v[2]);
				break;
			case Kind.RotateZ:
				var a = gameObject.transform.localEulerAngles;
				gameObject.transform.localEulerAngles = new Vector3(a.x, a.y, v[0]);
				break;
		}
	}
}
