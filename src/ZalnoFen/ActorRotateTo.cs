/*
 * Rotates an Actor to absolute euler angles in which each axis is optional. Any axis left unset
 * keeps the value from actor.TargetRotation, so only the chosen axes change. OnEnter continues
 * straight away when there is no actor or no axis is set; otherwise it passes the result of
 * actor.RotateTo to Run. Preview builds the same target and uses the duration only when animate is
 * true. Duration drops to 0 under CommandExtensions.PreventAnimations.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ZalnoFen
{
	[Fungus.CommandInfo("_ZalnoFen", "Actor: Rotate To", "Rotates an Actor in screen space to the specified target")]
	[AddComponentMenu("")]
	[ExecuteInEditMode]
	public class ActorRotateTo : ActorCommand
	{
		[Tooltip("In seconds; if > 0, move over time")]
		public Fungus.FloatData _duration = new Fungus.FloatData(0f);
		
		[Tooltip("Target X euler angle that the GameObject will rotate to")]
		public MaybeFloat _toX = new MaybeFloat();
		
		[Tooltip("Target Y euler angle that the GameObject will rotate to")]
		public MaybeFloat _toY = new MaybeFloat();
		
		[Tooltip("Target Z euler angle that the GameObject will rotate to")]
		public MaybeFloat _toZ = new MaybeFloat();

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
			// With no axis set the target would equal TargetRotation, so the command just
			// continues.
			if (!HasValues)
			{
				Continue();
				return;
			}

			// Unset axes come from TargetRotation; for example, if TargetRotation is (0, 30, 0)
			// and only _toZ is set to 90, the target becomes (0, 30, 90).
			var currentEuler = actor.TargetRotation;
			var euler = new Vector3(!_toX.useValue ? currentEuler.x : _toX.value,
														 !_toY.useValue ? currentEuler.y : _toY.value,
			                       !_toZ.useValue ? currentEuler.z : _toZ.value);
			Run(actor.RotateTo(euler, Duration, ease));
		}

		public override void Preview(bool animate)
		{
			if (!actor) return;
			var currentEuler = actor.TargetRotation;
			var euler = new Vector3(!_toX.useValue ? currentEuler.x : _toX.value,
														 !_toY.useValue ? currentEuler.y : _toY.value,
			                       !_toZ.useValue ? currentEuler.z : _toZ.value);
			// When animate is false the duration is 0, so the preview jumps to the target.
			actor.RotateTo(euler, !animate ? 0f : Duration, ease);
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

			// The word " to" is added only when some axis is set; for example, a duration of 1
			// with only _toX set to 45 gives "Rotate <name> over 1 seconds to x:45".
			var result = "Rotate " + actor.ActorName + " over " + Duration + " seconds" + (!HasValues ? string.Empty : " to");
			if (_toX.useValue) result += " x:" + _toX.value;
			if (_toY.useValue) result += " y:" + _toY.value;
			if (_toZ.useValue) result += " z:" + _toZ.value;

			if (runInBackground)
			{
				result += " (background; tween name: " + (!string.IsNullOrEmpty(tweenName) ? tweenName : "<MISSING!!!>") + ")";
			}
			return result;
		}

		protected float Duration
		{
			// Returns 0 under PreventAnimations, which the summary reflects too.
			get { return !CommandExtensions.PreventAnimations ? _duration.Value : 0f; }
		}
		
		private bool HasValues
		{
			get { return _toX.useValue || _toY.useValue || _toZ.useValue; }
		}

		protected override AsyncBehaviour TargetAsyncBehaviour
		{
			// Returns null when there is no TargetActor.
			get { return TargetActor ? TargetActor.AsyncRotateBehaviour : null; }
		}

	}
}
