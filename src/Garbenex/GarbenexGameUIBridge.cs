/*
 * UI button handlers that switch the state machine to the options or log-roll state; Start and
 * AbortPressed do nothing.
 */
using ZalnoFen;
using UnityEngine;
using UnityEngine.Video;

namespace Garbenex
{
  public class GarbenexGameUIBridge : GameUIBridgeBehaviour
  {
    protected virtual void Start ()
    {
    }
    
    public void AbortPressed()
    {
    }
    
    public void OnOptionsPressed()
    {
      GarbenexStateMachine.Instance.TransitionToState<GarbenexOptionsState>(
          GarbenexStateMachine.Instance.OptionsState);
    }

    public void OnLogClicked()
    {
      GarbenexStateMachine.Instance.TransitionToState<GarbenexLogRollState>(
          GarbenexStateMachine.Instance.LogRollState);
    }
  }
}
