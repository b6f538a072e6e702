// Stand-in for Fungus's Flowchart (holds blocks, event handlers and variables; Fungus is not available here).
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Fungus {
	/// <summary>
	/// Its blocks, commands, event handlers and variables are components on its own GameObject.
	/// Build one in code: AddBlock(name), then block.AddCommand&lt;T&gt;() and block.AddEventHandler&lt;MessageReceived&gt;().
	/// </summary>
	public class Flowchart : MonoBehaviour {
		private static readonly List<Flowchart> cachedFlowcharts = new List<Flowchart>();
		private static readonly Regex variablePattern = new Regex(@"\{\$([^{}]+)\}");

		[SerializeField] private string localizationId = "";

		static Flowchart() {
			Engine.ResetRequested += () => cachedFlowcharts.Clear();
		}

		/// <summary>Flowcharts that are enabled right now.</summary>
		public static List<Flowchart> CachedFlowcharts { get { return cachedFlowcharts; } }

		/// <summary>The id used in localization keys; the GameObject's name when none is set.</summary>
		public string LocalizationId { get { return string.IsNullOrEmpty(localizationId) ? gameObject.name : localizationId; } }

		private void OnEnable() {
			if (!cachedFlowcharts.Contains(this)) {
				cachedFlowcharts.Add(this);
			}
		}

		private void OnDisable() {
			cachedFlowcharts.Remove(this);
		}

		/// <summary>Stand-in builder hook: adds a block component with this name.</summary>
		public Block AddBlock(string blockName) {
			var block = gameObject.AddComponent<Block>();
			block.BlockName = blockName;
			return block;
		}

		public Block FindBlock(string blockName) {
			foreach (var block in GetComponents<Block>()) {
				if (block.BlockName == blockName) {
					return block;
				}
			}
			return null;
		}

		/// <summary>Starts the named block; false when it is missing or already running.</summary>
		public bool ExecuteBlock(string blockName) {
			var block = FindBlock(blockName);
			if (block == null) {
				Debug.LogError("Block " + blockName + " not found in flowchart " + name);
				return false;
			}
			return ExecuteBlock(block);
		}

		public bool ExecuteBlock(Block block) {
			if (block == null) {
				return false;
			}
			if (block.IsExecuting()) {
				Debug.LogWarning("Block " + block.BlockName + " is already executing");
				return false;
			}
			return block.StartExecution();
		}

		/// <summary>Starts every block of this flowchart whose MessageReceived handler listens for the message.</summary>
		public void SendFungusMessage(string messageName) {
			foreach (var handler in GetComponents<MessageReceived>()) {
				handler.OnSendFungusMessage(messageName);
			}
		}

		public Variable GetVariable(string key) {
			foreach (var variable in GetComponents<Variable>()) {
				if (variable.Key == key) {
					return variable;
				}
			}
			return null;
		}

		/// <summary>Replaces each {$Key} with the value of this flowchart's variable; unknown keys stay as written.</summary>
		public string SubstituteVariables(string input) {
			if (string.IsNullOrEmpty(input) || input.IndexOf("{$") < 0) {
				return input;
			}
			return variablePattern.Replace(input, match => {
				var variable = GetVariable(match.Groups[1].Value);
				return variable != null ? variable.GetValueString() : match.Value;
			});
		}

		/// <summary>Editor selection; there is none in play.</summary>
		public void ClearSelectedCommands() {
		}
	}
}
