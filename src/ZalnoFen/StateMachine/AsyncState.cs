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
        /// Occurs when the state is being switched to and the previous state has completed its Exit function.
        /// </summary>
        /// <param name="previousState">The completing state.</param>
        /// <returns>A IEnumerator execute in a coroutine. The next state will Enter after the first MoveNext() completes.</returns>
        public virtual IEnumerator Enter( IAsyncState previousState ) { yield break; }

        /// <summary>
        /// Occurs when the state is being switched from.
        /// </summary>
        /// <param name="newState">The state being re-assigned to the machine.</param>
        /// <returns>A coroutine to execute. The next state Enter once it's MoveNext() returns false.</returns>
        public virtual IEnumerator Exit( IAsyncState newState ) { yield break; }

        public virtual void Interrupt()
        {
        }
    }
}
