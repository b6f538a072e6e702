/*
 * Closes the generic AsyncStateMachine over IAsyncState so it can be named without a type
 * argument.
 */
using UnityEngine;
using ZalnoFen.StateMachine;

namespace ZalnoFen.StateMachine {
	public class AsyncStateMachine : AsyncStateMachine<IAsyncState> 
	{
	}
}
