// Stand-in for UnityEngine.Mathf (the Unity engine is not available here).
using System;

namespace UnityEngine {
	/// <summary>
	/// Only these few functions exist; Unity's Mathf also has Min, Round, Sin and many others.
	/// </summary>
	public struct Mathf {
		public static readonly float Epsilon = float.Epsilon;

		public static bool Approximately(float a, float b) {
			return Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), Epsilon * 8f);
		}

		public static float Max(float a, float b) { return a > b ? a : b; }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp01(float value) { return value < 0f ? 0f : value > 1f ? 1f : value; }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static float MoveTowards(float current, float target, float maxDelta) {
			return Abs(target - current) <= maxDelta ? target : current + (target >= current ? maxDelta : -maxDelta);
		}
	}
}
