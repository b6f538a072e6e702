/*
 * Rotates an Actor by a relative euler offset in which each axis is optional and an unset axis
 * adds 0. OnEnter continues straight away when there is no actor or no axis is set; otherwise it
 * builds the offset and passes the result of actor.RotateAdd to Run. Preview applies the same
 * offset through RotateAdd, using the configured duration only when animate is true. Duration
 * drops to 0 whenever CommandExtensions.PreventAnimations is set.
 */
using UnityEngine;

namespace ZalnoFen
{
	[Fungus.CommandInfo("_ZalnoFen", "Actor: Rotate (Add)", "Rotates an Actor in screen space by the specified amount")]
	[AddComponentMenu("")]
	[ExecuteInEditMode]
	public class ActorRotateAdd : ActorCommand
	{
		[Tooltip("In seconds; if > 0, move over time")]
		public Fungus.FloatData _duration = new Fungus.FloatData(0f);
		
		[Tooltip("Target X euler angle that the GameObject will rotate in addition to")]
		public MaybeFloat _byX = new MaybeFloat();
		
		[Tooltip("Target Y euler angle that the GameObject will rotate in addition to")]
		public MaybeFloat _byY = new MaybeFloat();
		
		[Tooltip("Target Z euler angle that the GameObject will rotate in addition to")]
		public MaybeFloat _byZ = new MaybeFloat();

		[Tooltip("Ease to apply to a transition with a duration")]
		public LeanTweenType ease = LeanTweenType.linear;

		public override void OnEnter()
		{
			if (!actor)
			{
				Debug.LogError("ActorMove lacks actor; passing ...");
				Continue();
				return;
			}
			// With every axis unset the command does nothing and moves on, instead of running a
			// zero rotation.
			if (!HasValues)
			{
				Continue();
				return;
			}

			// An unset axis adds 0, so it keeps its current angle; for example, with only _byZ set
			// to 90 the offset is (0, 0, 90).
			var euler = new Vector3(!_byX.useValue ? 0f : _byX.value,
														 !_byY.useValue ? 0f : _byY.value,
			                       !_byZ.useValue ? 0f : _byZ.value);
			Run(actor.RotateAdd(euler, Duration, ease));
		}

		public override void Preview(bool animate)
		{
			if (!actor) return;
			var euler = new Vector3(!_byX.useValue ? 0f : _byX.value,
														 !_byY.useValue ? 0f : _byY.value,
			                       !_byZ.useValue ? 0f : _byZ.value);
			// When animate is false the duration is 0, so the preview shows the final angle at
			// once.
			actor.RotateAdd(euler, !animate ? 0f : Duration, ease);
		}

		public override string GetSummary()
		{
			if (actor == null)
			{
				return "Error: No Actor selected";
			}

			if (runInBackground && string.IsNullOrEmpty(tweenName))
			{
				return "Error: background action with no tween name!";
			}

			// The word " by" is added only when some axis is set; for example, a duration of 2
			// with only _byZ set to 45 gives "Rotate <name> over 2 seconds by z:45".
			var result = "Rotate " + actor.ActorName + " over " + Duration + " seconds" + (!HasValues ? string.Empty : " by");
			if (_byX.useValue) result += " x:" + _byX.value;
			if (_byY.useValue) result += " y:" + _byY.value;
			if (_byZ.useValue) result += " z:" + _byZ.value;

			if (runInBackground)
			{
				result += " (background; tween name: " + (!string.IsNullOrEmpty(tweenName) ? tweenName : "<MISSING!!!>") + ")";
			}
			return result;
		}

		protected float Duration
		{
			// When PreventAnimations is set this returns 0, so OnEnter, Preview and the summary
			// all report and use an instant rotation.
			get { return !CommandExtensions.PreventAnimations ? _duration.Value : 0f; }
		}
		
		private bool HasValues
		{
			get { return _byX.useValue || _byY.useValue || _byZ.useValue; }
		}

		/// <summary>
		/// Returns null when there is no TargetActor; it points at the same AsyncRotateBehaviour
		/// that ActorRotateTo uses.
		/// </summary>
		protected override AsyncBehaviour TargetAsyncBehaviour
		{
			get { return TargetActor ? TargetActor.AsyncRotateBehaviour : null; }
		}

	}
}
