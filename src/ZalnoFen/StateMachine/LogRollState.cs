/*
 * An async state that publishes itself through the static Instance in Awake, so the last one to
 * wake wins. The log methods are empty virtual hooks for subclasses.
 */
using UnityEngine;

namespace ZalnoFen.StateMachine
{
	public class LogRollState : AsyncStateBehaviour, ILogRollState {


        public static ILogRollState Instance { get; set; }

        protected override void Awake()
        {
            Instance = this;
            base.Awake();
        }

        protected virtual void OnDestroy()
        {
            // Clears Instance only if a newer instance has not replaced it.
            if( object.ReferenceEquals (Instance, this))
            {
                Instance = null;
            }
        }

        public virtual void AppendToLog(string characterName, string content)
        {
             
        }

        public virtual void ReplaceLastLine(string characterName, string content)
        {
            
        }

        public virtual void Clear()
        {
            
        }
    }
}
