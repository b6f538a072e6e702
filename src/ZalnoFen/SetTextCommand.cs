/*
 * Fungus command that writes a string straight into the UI Text component on a target object and
 * continues right away; no tween runs, so it completes within OnEnter.
 */
using UnityEngine;
using UnityEngine.UI;
using Fungus;

namespace ZalnoFen
{
    [CommandInfo("_ZalnoFen/Advanced",
                 "Set Text Raw",
                 "Sets the text parameter of something directly ...")] 
    public class SetTextCommand : DiscreteCommand
    {
        [Tooltip("Target game object to apply the Tween to")]
        public GameObjectData _targetObject;

        [Tooltip("Target X position that the GameObject will move to, if no To Transform is set")]
        public StringData _string = new StringData(string.Empty);

        public override void OnEnter()
        {
            // A missing target or a target without a Text component each log a warning and
            // continue rather than halt the flowchart.
            if (_targetObject.Value == null)
            {
                Debug.LogWarning("No _targetObject provided to change position of; continuing ...");
                Continue();
                return;
            }

            var text = this.Text;
            if (this.Text == null)
            {
                Debug.LogWarning("No Text attached to the targetObject! Continuing...");
                Continue();
                return;
            }

            text.text = _string.Value;
            this.Continue();
        }

        public override string GetSummary()
        {
            if (_targetObject.Value == null)
            {
                return "Error: No target object selected";
            }

            return $"({_targetObject.Value.name}): {_string.Value}";
        }

        /// <summary>
        /// Looked up with GetComponent on every access, so it reflects the object's components at
        /// call time and is null when it has no Text.
        /// </summary>
        private Text Text => _targetObject.Value.GetComponent<Text>();
    }
}
