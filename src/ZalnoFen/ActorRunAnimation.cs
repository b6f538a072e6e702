/*
 * Plays an animation clip on the Actor by passing clipName and snapOnTerminate to
 * actor.PlayAnimation and handing the result to Run. When there is no actor it logs an error and
 * continues.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ZalnoFen
{
	[Fungus.CommandInfo("_ZalnoFen", "Actor: Run Animation", "Run an animation on an actor")]
	[AddComponentMenu("")]
	[ExecuteInEditMode]
	public class ActorRunAnimation : ActorCommand
	{
		[SerializeField] protected string clipName;
		[SerializeField] protected bool snapOnTerminate = true;

		public override void OnEnter()
		{
			if (!actor)
			{
				Debug.LogError("ActorRunAnimation lacks actor; passing ...");
				Continue();
				return;
			}
			Run(actor.PlayAnimation(clipName, snapOnTerminate));
		}

		public override string GetSummary()
		{
			if (!actor)
			{
				return "Error: No actor selected";
			}
			// An empty clipName is shown as <<DEFAULT>> here, but it is still passed to
			// PlayAnimation unchanged.
			var animName = !string.IsNullOrEmpty(clipName) ? clipName : "<<DEFAULT>>";
			return "Run animation " + animName + " on actor " + actor.ActorName;
		}

		public override bool CanStash { get { return false; } }
		public override bool CanPreview { get { return false; } }
	}
}
