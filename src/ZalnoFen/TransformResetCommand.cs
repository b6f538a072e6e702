/*
 * Fungus command that tweens a target object's local position to the origin and its local scale to
 * one, keeping the local Z unless _resetDepth is set. A LeanTween value runs from 0 to 1 over
 * Duration, and each update lerps from the position and scale captured at entry; the completion
 * delegate then snaps to the exact targets.
 */
using UnityEngine;
using Fungus;

namespace ZalnoFen
{
    /// <summary>
    /// Basic command to reset transform heirarchy to 0 position.
    ///
    /// Architectural note :: TERRIBLE :: copied straight from the source code (pre-editing!) of the existing MoveCommand
    /// command that ships with Fungus.
    /// </summary>
    [CommandInfo("_ZalnoFen/Advanced",
                 "Reset Transform",
                 "Resets a game object's transform, optionally preserving depth.")]
    [AddComponentMenu("")]
    [ExecuteInEditMode]
    public class TransformResetCommand : LeanTweenCommand
    {
        [Tooltip("Target game object to apply the Tween to")]
        public GameObjectData _targetObject;

        [Tooltip("Are we resetting the local Z position?")]
        public BooleanData _resetDepth = new BooleanData(false);

        public override void OnEnter()
        {
            if (_targetObject.Value == null)
            {
                Debug.LogWarning("No _targetObject provided to change position of; continuing ...");
                Continue();
                return;
            }

            // Position and scale are captured once here, so each update overwrites any change
            // other code makes to them during the tween.
            Transform targetTransform = _targetObject.Value.transform;
            Vector3 startingPosition = targetTransform.localPosition;
            Vector3 startingPositionDepth = targetTransform.localPosition;
            Vector3 startingScale = targetTransform.localScale;

            Vector3 targetPosition = Vector3.zero;
            // For a start position (3, -2, 5), the target is (0, 0, 5) when _resetDepth is false
            // and (0, 0, 0) when it is true.
            if (!_resetDepth.Value) {
                targetPosition.z = startingPositionDepth.z;
            }

            Run(LeanTween.value(_targetObject.Value, 0f, 1f, Duration)
                         .setOnUpdate((f) =>
                         {
                             targetTransform.localPosition = Vector3.Lerp(startingPosition, targetPosition, f);
                             targetTransform.localScale = Vector3.Lerp(startingScale, Vector3.one, f);
                         }),
                delegate
                {
                    // Setting the end values directly ensures the object finishes exactly at the
                    // targets rather than at the last interpolated frame.
                    targetTransform.localPosition = targetPosition;
                    targetTransform.localScale = Vector3.one;
                });
        }

        public override string GetSummary()
        {
            if (_targetObject.Value == null)
            {
                return "Error: No target object selected";
            }

            return $"{_targetObject.Value.name} over {Duration} seconds";
        }
    }
}
