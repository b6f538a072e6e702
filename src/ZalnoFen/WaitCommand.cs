/*
 * Keeps per-command waiting and terminated flags in two static sets and uses them in a coroutine
 * that holds the flowchart until other long-running commands finish and, optionally, until the
 * command is terminated by a click. WaitCommand clears its flags, signals itself started and runs
 * that coroutine; its Terminate marks it terminated, which ends the click wait. SayCommand uses
 * the same flags and coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Fungus;

namespace ZalnoFen
{
    public static class WaitCommandExtensions
    {
        /// <summary>
        /// Shared static sets keyed by command instance; entries persist until removed, which is
        /// why each command clears its flags on enter and on reset.
        /// </summary>
        private static HashSet<Command> extensionTerminators = new HashSet<Command>();
        private static HashSet<Command> extensionWaiters = new HashSet<Command>();

        public static bool IsTerminated(this Command c)
        {
            return extensionTerminators.Contains(c);
        }

        public static bool ClearTerminated(this Command c)
        {
            return extensionTerminators.Remove(c);
        }

        public static bool MarkTerminated(this Command c)
        {
            return extensionTerminators.Add(c);
        }

        public static bool IsWaiting(this Command c)
        {
            return extensionWaiters.Contains(c);
        }

        public static bool ClearWaiting(this Command c)
        {
            return extensionWaiters.Remove(c);
        }

        public static bool MarkWaiting(this Command c)
        {
            return extensionWaiters.Add(c);
        }

        // Wait for the wait command to complete before allowing progress by the user.
        public static IEnumerator WaitForComplete(this Command c,
                                                  bool waitForClick)
        {
            // Marked before blocking so the Waiting property reports true for the whole wait.
            c.MarkWaiting();

            // Wait until all other long-running processes are done.
            while (CommandExtensions.RunningCommandCount > 1) {
                yield return null;
            }

            // Now wait until a manual interrupt is fired
            c.ClearTerminated();
            // Any termination that arrived during the first loop was cleared just above, so only
            // one after that point ends this loop; with waitForClick false it is skipped.
            while (waitForClick && !c.IsTerminated()) {
                yield return null;
            }

            // Both flags are cleared before Continue so a later run of the same command starts
            // from a clean state.
            c.ClearWaiting();
            c.ClearTerminated();
            c.SignalCommandComplete(); // Likely superfluous, but catch any edge cases anyways.

            c.Continue();
        }
    }

    /// <summary>
    /// Wait ... does this mean even do anything?
    /// </summary>
    [CommandInfo("_ZalnoFen",
                 "Wait",
                 "Wait for other running commands to complete.")]
    [AddComponentMenu("")]
    [ExecuteInEditMode]
    public class WaitCommand : DiscreteCommand, IWaitCommand, ITerminatable
    {
        [Tooltip("Wait for player to click before continuing.")]
        public bool waitForClick = true;

        public bool Waiting => this.IsWaiting();
        public bool Terminated => this.IsTerminated();

        public override void OnEnter()
        {
            // We only wait if our execution state is good!
            this.ClearWaiting();
            this.ClearTerminated();

            base.OnEnter();
            this.SignalCommandStarted();
            StartCoroutine(WaitForComplete());
        }

        public override void OnReset()
        {
            this.ClearWaiting();
            this.ClearTerminated();
            
            base.OnReset();
        }

        /// <summary>
        /// Marking terminated is what ends the click loop in the shared coroutine.
        /// </summary>
        public override void Terminate()
        {
            this.MarkTerminated();
            base.Terminate();
        }

        public override string GetSummary()
        {
            return "> Wait for complete";
        }

        /// <summary>
        /// Hands this command's waitForClick setting to the shared extension coroutine.
        /// </summary>
        protected IEnumerator WaitForComplete()
        {
            return this.WaitForComplete(waitForClick);
        }

        /// <summary>
        /// Hides allowEarlyTerminate from the inspector for this command.
        /// </summary>
        public override bool IsPropertyVisible(string propertyName)
        {
            if (propertyName == "allowEarlyTerminate")
            {
                return false;
            }

            return base.IsPropertyVisible(propertyName);
        }

        /// <summary>
        /// Always allows termination, so a click can end the wait.
        /// </summary>
        public override bool MayTerminate => true;
    }
}
