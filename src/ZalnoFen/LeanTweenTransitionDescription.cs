/*
 * Wraps up to two LeanTween tweens as a transition whose completion is polled; IsComplete is true
 * once neither tween is still running, with a null tween counting as finished.
 */
using UnityEngine;

namespace ZalnoFen
{
	internal class LeanTweenTransitionDescription : ITransitionDescription
	{
		public LTDescr	primaryTween;
		public LTDescr	secondaryTween;

		public LeanTweenTransitionDescription (LTDescr primaryTween, LTDescr secondaryTween)
		{
			this.primaryTween		= primaryTween;
			this.secondaryTween		= secondaryTween;
		}

		public LeanTweenTransitionDescription (LTDescr primaryTween)
			: this (primaryTween, null)
		{

		}

		private LeanTweenTransitionDescription ()
		{

		}

		public bool IsComplete
	    {
	    	get
	    	{
				bool	secondaryTweenComplete	= (secondaryTween == null || LeanTween.isTweening (secondaryTween.id) == false);
				bool	primaryTweenComplete	= (primaryTween == null || LeanTween.isTweening (primaryTween.id) == false);

				return secondaryTweenComplete && primaryTweenComplete;
	        }
	    }

		/// <summary>
		/// Shared instance with both tweens null, so IsComplete is always true.
		/// </summary>
		public static LeanTweenTransitionDescription	COMPLETE	=  new LeanTweenTransitionDescription ();
	}
}
