/*
 * Fungus command that passes longRunHandle to TerminateCommands to stop the long-running commands
 * started under that handle, then continues immediately without waiting for them to wind down.
 */
using UnityEngine;
using Fungus;

namespace ZalnoFen
{
    [CommandInfo("_ZalnoFen",
                 "Stop Tween",
                 "Stops long-run commands with a given handle.")]
    [AddComponentMenu("")]
    [ExecuteInEditMode]
    public class StopCommand : ZalnoFenCommand
    {
        [Tooltip("What tween handle are we stopping? THIS MUST HAVE A VALUE.")]
        [SerializeField] public string longRunHandle;

        public override void OnEnter()
        {
            this.TerminateCommands(longRunHandle);
            Continue();
        }

        public override string GetSummary()
        {
            // An empty handle is flagged only in the editor summary.
            if (string.IsNullOrEmpty(longRunHandle)) {
                return "ERROR: Needs stop tween name";
            }

            return $"Stop tweens named {longRunHandle}";
        }
    }
}
