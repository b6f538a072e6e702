/*
 * Holds serializable tween settings: the base class stores duration, delay, LeanTween easing and a
 * finalize flag, and each subclass adds end values, and in most cases start values, for one value
 * type, passing its timing arguments to the base constructor. Clone copies whichever subclass it
 * is called on.
 */
using System;
using UnityEngine;

namespace ZalnoFen
{
	[Serializable]
	public class LeanTweenDescription : ICloneable
	{
		/// <summary>
		/// MemberwiseClone keeps the runtime type, so cloning a LeanTweenColorDescription through a
		/// base reference returns a LeanTweenColorDescription with its from and to colours copied;
		/// callers cast the returned object.
		/// </summary>
		public object Clone ()
		{
			// Shallow copy; every field is a value type, so the copy shares nothing with the source.
			return this.MemberwiseClone ();
		}

		/// <summary>
		/// Static, so one value is shared by every description and is not stored by Unity
		/// serialization; it starts at 1.
		/// </summary>
		public static float Scale
		{ get { return scale; } set { scale = value; } }
		static float scale = 1;

		/// <summary>
		/// All parameters are optional; for example new LeanTweenFloatDescription(0, 1, 0.5f) gives
		/// duration 0.5, no delay, linear easing and finalize true. Field initializers run first,
		/// so these arguments override them.
		/// </summary>
		public LeanTweenDescription (
			float duration = 0.0f,
			float delay = 0.0f,
			LeanTweenType ease = LeanTweenType.linear,
			bool finalize = true)
		{
			this.duration = duration;
			this.delay = delay;
			this.ease = ease;
			this.finalize = finalize;
		}

		public float duration;
		public float delay;
		public LeanTweenType ease = LeanTweenType.linear;
		public bool finalize = true;
	}

	[Serializable]
	public class LeanTweenFloatDescription : LeanTweenDescription
	{
		public LeanTweenFloatDescription (
			float from,
			float to,
			float duration = 0.0f,
			float delay = 0.0f,
			LeanTweenType ease = LeanTweenType.linear,
			bool finalize = true)
			: base (duration, delay, ease, finalize)
		{
			this.from = from;
			this.to = to;
		}

		public float from;
		public float to;
	}

	[Serializable]
	public class LeanTweenColorDescription : LeanTweenDescription
	{
		public LeanTweenColorDescription (
			Color from,
			Color to,
			float duration = 0.0f,
			float delay = 0.0f,
			LeanTweenType ease = LeanTweenType.linear,
			bool finalize = true)
			: base (duration, delay, ease, finalize)
		{
			this.from = from;
			this.to = to;
		}

		public Color from;
		public Color to;
	}

	[Serializable]
	public class LeanTweenVector2Description : LeanTweenDescription
	{
		public LeanTweenVector2Description (
			Vector2 from,
			Vector2 to,
			float duration = 0.0f,
			float delay = 0.0f,
			LeanTweenType ease = LeanTweenType.linear,
			bool finalize = true)
			: base (duration, delay, ease, finalize)
		{
			this.from = from;
			this.to = to;
		}

		public Vector2 from;
		public Vector2 to;
	}

	[Serializable]
	public class LeanTweenVector3Description : LeanTweenDescription
	{
		public LeanTweenVector3Description (
			Vector3 from,
			Vector3 to,
			float duration = 0.0f,
			float delay = 0.0f,
			LeanTweenType ease = LeanTweenType.linear,
			bool finalize = true)
			: base (duration, delay, ease, finalize)
		{
			this.from = from;
			this.to = to;
		}

		public Vector3 from;
		public Vector3 to;
	}

	[Serializable]
	public class LeanTweenMaybeVector3Description : LeanTweenDescription
	{
		/// <summary>
		/// Unlike its siblings, takes only an end value; no start value is stored.
		/// </summary>
		public LeanTweenMaybeVector3Description (
			MaybeVector3 to,
			float duration = 0.0f,
			float delay = 0.0f,
			LeanTweenType ease = LeanTweenType.linear,
			bool finalize = true)
			: base (duration, delay, ease, finalize)
		{
			this.to = to;
		}

		public MaybeVector3 to;
	}

}
