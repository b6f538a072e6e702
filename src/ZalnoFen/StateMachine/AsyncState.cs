using System.Collections;
using UnityEngine;

namespace ZalnoFen.StateMachine
{
    /// <summary>
    /// Synchronous counterpart whose Enter and Exit do nothing; subclasses override only what they
    /// need.
    /// </summary>
    public class BaseState : IState
    {
        /// <summary>
        /// Occurs when the state is being switched to and the previous state has completed its Exit function.
        /// </summary>
        /// <param name="previousState">The completing state.</param>
        public virtual void Enter( IState previousState ) { }

        /// <summary>
        /// Occurs when the state is being switched from.
        /// </summary>
        /// <param name="newState">The state being re-assigned to the machine.</param>
        public virtual void Exit( IState newState ) { }
    }

    /// <summary>
    /// The default Enter and Exit yield nothing, so each ends on its first MoveNext. Interrupt does
    /// nothing unless overridden.
    /// </summary>
    public class BaseAsyncState : IAsyncState
    {
        /// <summary>
        /// Occurs when the state is being switched to, once the previous state's Exit has run its first step; the two then run side by side.
        /// </summary>
        /// <param name="previousState">The completing state.</param>
        /// <returns>A IEnumerator executed in a coroutine.</returns>
        public virtual IEnumerator Enter( IAsyncState previousState ) { yield break; }

        /// <summary>
        /// Occurs when the state is being switched from.
        /// </summary>
        /// <param name="newState">The state being re-assigned to the machine.</param>
        /// <returns>A coroutine to execute. The next state's Enter starts after its first MoveNext().</returns>
        public virtual IEnumerator Exit( IAsyncState newState ) { yield break; }

        public virtual void Interrupt()
        {
        }
    }
}
