/*
 * Tears down Fungus flowchart content: Clear destroys each event handler component on the
 * flowchart's GameObject, then passes each block that reports this flowchart as its owner to
 * Delete, which destroys the block's commands, then the block, then clears the flowchart's command
 * selection.
 */
using Fungus;
using System;
using System.Linq;
using System.Security;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
namespace ZalnoFen
{
	public static class FlowchartExtensions
	{
		/// <summary>
		/// Remove all Event Handlers, Blocks and Commands from a Flowchart.
		/// </summary>
		public static void Clear (this Flowchart flowchart)
		{
			var eventHandlers = flowchart.GetComponents<Fungus.EventHandler> ();
			for (int i = 0; i < eventHandlers.Length; ++i) {
				var eventHandler = eventHandlers [i];
				// Destroy is used in play mode and DestroyImmediate in edit mode, because Unity
				// rejects Destroy outside play mode.
				if (Application.isPlaying) {
					UnityEngine.Object.Destroy (eventHandler);
				} else {
					UnityEngine.Object.DestroyImmediate (eventHandler);
				}
			}

			var blocks = flowchart.GetComponents<Block> ();
			for (int i = 0; i < blocks.Length; ++i) {
				var block = blocks [i];
				if (block.GetFlowchart () != flowchart) {
					continue;
				}
				Delete (block);
			}
		}

		/// <summary>
		/// Destroys all commands of a block and then the block itself.
		/// </summary>
		public static void Delete (this Block block)
		{
			// Read before the block is destroyed, since the flowchart is still needed afterwards
			// to clear its selection.
			var flowchart = block.GetFlowchart ();
			for (int i = 0; i < block.CommandList.Count; ++i) {
				var command = block.CommandList [i];
				if (Application.isPlaying) {
					UnityEngine.Object.Destroy (command);
				} else {
					UnityEngine.Object.DestroyImmediate (command);
				}
			}
			if (Application.isPlaying) {
				UnityEngine.Object.Destroy (block);
			} else {
				UnityEngine.Object.DestroyImmediate (block);
			}
			flowchart.ClearSelectedCommands ();
		}
	}
}
