using System.Collections;
using UnityEngine;
using Fungus;

namespace ZalnoFen
{
    /// <summary>
    /// This rather wonky abstract class enables the _Obfuscated_ yield and finish command calls that are possible in
    /// Unity; compare the infix notation of command return value in the following:
    ///
    /// WaitForSeconds waiter = new WaitForSeconds(10.0);
    /// yield return waiter;
    ///
    /// vs.
    ///
    /// yield return WaitForSeconds(10.0);
    ///
    /// Specifically, this class enables running the *finish* condition of a command, without necessarily waiting for
    /// it to end before moving onto the next command. Hence the strange if statement:
    ///
    /// if (!WaitUntilFinished && UnityEngine.Application.isPlaying) { ... },
    ///
    /// (maybe to wait until finished; this works better if you're uh, waiting.)
    ///
    /// In addition, we also fold in the ability to run Animations, which typically expose only a fade-in + fade-out
    /// callback, and combine the two.
    ///
    /// This is without a doubt a terrible architecture that will need to be drastically fixed down the road, but it
    /// solves the following problems:
    /// - Working with pieces that don't fit into a strict say -> transition -> say -> transition model
    /// - Weird architectural needs from a post-hoc command set that's super duper brittle
    /// - Unity is silly and the library ecosystem requires a lot of dodging.
    /// </summary>
    public abstract class TerminableYieldCommand : DiscreteCommand, IPreviewable
    {
        [Tooltip("If true, will not be blocked by sentinels (like Say commands)")]
        [SerializeField] public bool runInBackground;

        [Tooltip("Wait until the yield instruction has finished before executing the next command")]
        public bool waitUntilFinished = false;

        [Tooltip("If running in the background, what handles will terminate this tween? THIS MUST HAVE A VALUE.")]
        [SerializeField] public string tweenName;

        /// <summary>
        /// Underlying tween.
        /// </summary>
        private TerminableYieldInstruction yielder;

        protected TerminableYieldCommand()
        {
        }

        public override void Terminate()
        {
            // Only a live instruction that allows it is stopped. The reference is then dropped, so
            // a second Terminate does nothing.
            if (MayTerminate)
            {
                yielder.Terminate();
                yielder = null;
            }
        }

        /// <summary>
        /// Customize button color in editor
        /// </summary>
        public override Color GetButtonColor()
        {
            return new Color32(242, 209, 176, 255);
        }

        protected void Run(TerminableYieldInstruction yielder)
        {
            // An instruction that is already finished registers no handle. It continues at once,
            // and only in play mode.
            if (!yielder.keepWaiting) {
                if (UnityEngine.Application.isPlaying) {
                    Continue();
                }
                return;
            }

            // Registered under LongRunHandle (null when not in the background), so it counts as
            // running until Waiter signals completion.
            this.SignalCommandStarted(LongRunHandle);
            StartCoroutine(Waiter(yielder));

            // When not waiting, the next command starts while this one runs. Waiter then skips its
            // own Continue, so Continue happens exactly once.
            if (!WaitUntilFinished && UnityEngine.Application.isPlaying)
            {
                Continue();
            }
        }

        private IEnumerator Waiter(TerminableYieldInstruction yielder)
        {
            this.yielder = yielder;

            yield return yielder;

            this.yielder = null;
            this.SignalCommandComplete(LongRunHandle);
            // Same condition as in Run, so only one of the two places ever calls Continue.
            if (WaitUntilFinished && UnityEngine.Application.isPlaying)
            {
                Continue();
            }
        }

        /// <summary>
        /// Stoppable only while running and only if the instruction allows it. It also needs either
        /// a background handle or early termination allowed.
        /// </summary>
        public override bool MayTerminate =>
            yielder != null && yielder.MayTerminate && (!string.IsNullOrEmpty(this.LongRunHandle) || allowEarlyTerminate);

        // IPreviewable
        public virtual bool AnimatedPreviewRunning => false;

        public virtual bool CanPreview => false;

        public virtual void Preview(bool animate)
        {
            // Nope
        }

        /// <summary>
        /// A background command with a handle never holds up the block, even with waitUntilFinished
        /// set.
        /// </summary>
        protected virtual bool WaitUntilFinished => string.IsNullOrEmpty(this.LongRunHandle) && waitUntilFinished;

        /// <summary>
        /// The handle is tweenName only when runInBackground is set; otherwise it is null.
        /// </summary>
        protected virtual string LongRunHandle => !runInBackground ? null : tweenName;
    }
}
