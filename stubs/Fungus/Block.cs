// Stand-in for Fungus's Block (a named list of commands run in order; Fungus is not available here).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Fungus {
	/// <summary>
	/// A component on the Flowchart's GameObject. Its commands are components on the same GameObject.
	/// StartExecution runs them in order as a coroutine on the flowchart: OnEnter of each, then on to the
	/// next once that command calls Continue (at once when Continue comes from inside OnEnter).
	/// </summary>
	public class Block : MonoBehaviour {
		[SerializeField] private string blockName = "New Block";
		[SerializeField] private List<Command> commandList = new List<Command>();

		private int executionCount;
		private int runId;
		private bool executing;

		public string BlockName { get { return blockName; } set { blockName = value; } }

		public List<Command> CommandList { get { return commandList; } }

		/// <summary>The command waiting for Continue, or null when the block is idle.</summary>
		public Command ActiveCommand { get; private set; }

		public Flowchart GetFlowchart() {
			return GetComponent<Flowchart>();
		}

		public int GetExecutionCount() {
			return executionCount;
		}

		public bool IsExecuting() {
			return executing;
		}

		/// <summary>Stand-in builder hook: adds a command component on the flowchart's GameObject and appends it.</summary>
		public T AddCommand<T>() where T : Command {
			var command = gameObject.AddComponent<T>();
			command.ParentBlock = this;
			command.CommandIndex = commandList.Count;
			commandList.Add(command);
			return command;
		}

		/// <summary>Stand-in builder hook: adds an event handler that starts this block.</summary>
		public T AddEventHandler<T>() where T : EventHandler {
			var handler = gameObject.AddComponent<T>();
			handler.ParentBlock = this;
			return handler;
		}

		/// <summary>Starts the block from its first command; a block already running is stopped and restarted.</summary>
		public bool StartExecution() {
			if (executing) {
				Stop();
			}
			var flowchart = GetFlowchart();
			MonoBehaviour host = flowchart != null ? (MonoBehaviour)flowchart : this;
			if (!host.gameObject.activeInHierarchy) {
				Debug.LogWarning("Block " + blockName + " cannot start: its flowchart is inactive");
				return false;
			}
			executionCount++;
			executing = true;
			int id = ++runId;
			host.StartCoroutine(Execute(id));
			return true;
		}

		private IEnumerator Execute(int id) {
			for (int i = 0; i < commandList.Count; i++) {
				var command = commandList[i];
				if (command == null || !command.enabled) {
					continue;
				}
				command.ParentBlock = this;
				command.CommandIndex = i;
				ActiveCommand = command;
				command.IsExecuting = true;
				command.OnEnter();
				while (runId == id && command != null && command.IsExecuting) {
					yield return null;
				}
				if (runId != id) {
					yield break;
				}
			}
			ActiveCommand = null;
			executing = false;
		}

		/// <summary>Stops the block; the running command no longer counts as executing and its late Continue is ignored.</summary>
		public void Stop() {
			runId++;
			if (ActiveCommand != null) {
				ActiveCommand.IsExecuting = false;
			}
			ActiveCommand = null;
			executing = false;
		}

		private void OnDisable() {
			// Coroutines end with the GameObject, so the run ends too.
			if (executing) {
				Stop();
			}
		}
	}
}
