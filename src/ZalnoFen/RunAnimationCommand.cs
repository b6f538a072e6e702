/*
 * Fungus command that plays one clip of a chosen Animation through the TerminableYieldCommand run
 * path, so blocking, background running and early termination follow that base class.
 */
using UnityEngine;
using Fungus;

namespace ZalnoFen
{
    [CommandInfo("_ZalnoFen/Advanced",
                 "Run Animation",
                 "Run an animation directly!")]
    [AddComponentMenu("")]
    [ExecuteInEditMode]
    public class RunAnimationCommand : TerminableYieldCommand
    {
        [SerializeField] public Animation animation;
        [SerializeField] public string clipName;

        public override void OnEnter()
        {
            // Without an animation the command logs an error and continues, so the flowchart does
            // not stall.
            if (!animation)
            {
                Debug.LogError("RunAnimationCommand lacks animation; passing ...");
                Continue();
                return;
            }

            Run(new AnimationTerminableInstruction(animation, clipName, true));
        }

        public override string GetSummary()
        {
            if (!animation)
            {
                return "Error: No animation selected";
            }

            // An empty clip name is shown as a placeholder in the editor summary.
            var finalClipName = string.IsNullOrEmpty(clipName) ? "<<DEFAULT>>" : clipName;
            return $"Run animation {finalClipName} on animation {animation.name}";
        }

        public override bool CanPreview => false; // Otherwise, unworkable.
    }
}
