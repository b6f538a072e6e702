/*
 * Shows a "Day N" card between days, then routes the game by calendar day. Enter fades to black if
 * needed, and Update fades back out, speeds up while input is held, and calls WaitIsOver after
 * timeToWait. Exit covers the change of state with a fade to black and a fade back.
 */
using System.Collections;
using ZalnoFen.StateMachine;
using UnityEngine;
using UnityEngine.UI;

namespace Garbenex
{
    public class GarbenexDayChangeState : AsyncStateBehaviour
    {
        [SerializeField]
        CanvasGroup rootGroup;

        [SerializeField]
        Graphic border;

        [SerializeField]
        Text textLabel;

        [SerializeField]
        float timeToWait = 3f;

        public override IEnumerator Enter(IAsyncState lastState)
        {
            // CalendarDay counts from 0, so day 2 is shown as "Day 3".
            textLabel.text = "Day " + (GarbenexLuaStore.Instance.CalendarDay + 1);

            if (!GarbenexStateMachine.Instance.FadeToBlackTransition.IsIn)
            {
                yield return GarbenexStateMachine.Instance.FadeToBlackTransition.RunIn(0.75f).GetEnumerator();
            }

            yield return base.Enter(lastState);
        }

        public override IEnumerator Exit(IAsyncState nextState)
        {
            Time.timeScale = 1;
            // Fades to black, lets the base exit run behind it, then fades back out.
            yield return GarbenexStateMachine.Instance.FadeToBlackTransition.RunIn(0.35f).GetEnumerator();
            yield return base.Exit(nextState);
            yield return GarbenexStateMachine.Instance.FadeToBlackTransition.RunOut(0.75f).GetEnumerator();
        }

	    public override void Update()
	    {
		    if (GarbenexStateMachine.Instance.IsTransitioning ||
		        GarbenexStateMachine.Instance.State != this)
		    {
			    return;
		    }

		    
		    // Starts the fade out once, while the screen is black and no fade out is running.
		    if (GarbenexStateMachine.Instance.FadeToBlackTransition.IsIn &&
		        !GarbenexStateMachine.Instance.FadeToBlackTransition.RunningOutTransition)
		    {
			    GarbenexStateMachine.Instance.FadeToBlackTransition.RunOut(0.35f);
		    }

		    if (GarbenexStateMachine.Instance.TimeInState > timeToWait)
            {
                Time.timeScale = 1f;
                WaitIsOver();
            }
            else
            {
                // Holding input doubles game speed while the card waits.
                Time.timeScale = InputHeld ? 2f : 1f;
            }
	    }

	    void WaitIsOver()
	    {
		    // Day 0 goes to mission select. Day 8 or later goes to the SPECIAL scene on a faction
		    // tie, or else to the winning boot sequence. Even days such as 2 go to the boot
		    // sequence, and odd days such as 3 go to the alignment results through the loading
		    // state.
		    if (GarbenexLuaStore.Instance.CalendarDay == 0)
		    {
			    GarbenexStateMachine.Instance.TransitionToState(GarbenexStateMachine.Instance.MissionSelectState);
		    }
		    else if (GarbenexLuaStore.Instance.CalendarDay >= 8)
		    {
                if (GarbenexLuaStore.Instance.FactionTie)
			    {
				    GarbenexStateMachine.Instance.LoadingState.TransitionToGameScene("SPECIAL");
			    }
			    else
			    {
				    GarbenexStateMachine.Instance.PickWinningBootSequence();
			    }
		    }
		    else if (GarbenexLuaStore.Instance.CalendarDay % 2 == 0)
		    {
			    GarbenexStateMachine.Instance.HeadToBootSequence();
		    }
		    else
		    {
			    GarbenexStateMachine.Instance.AlignmentState.PrepForResultsState();
			    GarbenexStateMachine.Instance.LoadingState.TransitionThroughAndUnload(GarbenexStateMachine.Instance.AlignmentState);
            }
	    }
    }
}
