/*
 * Fungus command that tweens a target object's local scale toward per-axis target values with
 * LeanTween, passing the tween and a completion delegate to the LeanTweenCommand run path. Each
 * axis has a MaybeFloat; axes whose useValue is off keep their current scale, so one command can
 * rescale only X, only Y, or any mix.
 */
using UnityEngine;
using Fungus;

namespace ZalnoFen
{
    [CommandInfo("_ZalnoFen/Advanced",
                 "Scale",
                 "Scale command, but with that zalnofen flair.")]
    [AddComponentMenu("")]
    [ExecuteInEditMode]
    public class ScaleCommand : LeanTweenCommand
    {
        [Tooltip("Target game object to apply the Tween to")]
        public GameObjectData _targetObject;
        [Tooltip("Target X scale that the GameObject will scale to, if no To Transform is set")]
        public MaybeFloat _toX;
        [Tooltip("Target Y scale that the GameObject will scale to, if no To Transform is set")]
        public MaybeFloat _toY;
        [Tooltip("Target Z scale that the GameObject will scale to, if no To Transform is set")]
        public MaybeFloat _toZ;

        public override void OnEnter()
        {
            // A missing target logs a warning and continues instead of halting the flowchart.
            if (_targetObject.Value == null)
            {
                Debug.LogWarning("No _targetObject provided to change scale of; continuing ...");
                Continue();
                return;
            }

            // Start and end scales are read once when the tween is built; the completion delegate
            // recomputes TargetScale from the scale at that moment and snaps to it, so unset axes
            // stay as they are and set axes land exactly on their values.
            Run(LeanTween.value(_targetObject.Value, StartingScale, TargetScale, Duration)
                         .setOnUpdateVector3((v) => { _targetObject.Value.transform.localScale = v; }),
                delegate { _targetObject.Value.transform.localScale = TargetScale; });
        }

        public override string GetSummary()
        {
            if (_targetObject.Value == null)
            {
                return "Error: No target object selected";
            }

            return $"{_targetObject.Value.name} over {Duration} seconds";
        }

        // Convenience methods for computing target scale vectors
        private Vector3 StartingScale => _targetObject.Value.transform.localScale;

        /// <summary>
        /// Starts from the current local scale and overrides only the axes that are set; for
        /// example, scale (1, 2, 1) with only _toY set to 3 gives (1, 3, 1).
        /// </summary>
        private Vector3 TargetScale
        {
            get
            {
                var result = _targetObject.Value.transform.localScale;

                if (_toX.useValue)
                {
                    result.x = _toX.value;
                }

                if (_toY.useValue)
                {
                    result.y = _toY.value;
                }

                if (_toZ.useValue)
                {
                    result.z = _toZ.value;
                }

                return result;
            }
        }
    }
}
