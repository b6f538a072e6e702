using UnityEngine;
using Fungus;

namespace ZalnoFen
{
    [CommandInfo("_ZalnoFen",
                 "Menu", 
                 "Menu command, but with that zalnofen flair.")]
    [AddComponentMenu("")]
    [ExecuteInEditMode]
    public class MenuCommand : Menu, ILocalizable
    {
        [Tooltip("Was this menu command associated with a different i18n key?")]
        public string overrideLocalizationKey;

        #region ILocalizable implementation

        /// <summary>
        /// Gets the standard localization Id for this command. Only works if this Command is in a block in a Flowchart.
        /// </summary>
        public override string GetStringId()
        {
            // A non-empty override replaces the generated key, so this menu can reuse an existing
            // localization entry.
            if (!string.IsNullOrEmpty(overrideLocalizationKey)) {
                return overrideLocalizationKey;
            }

            // Default key has the form MENU.<flowchart id>.<item id>, e.g. MENU.<flowchart id>.12
            // for item 12.
            return "MENU." + GetFlowchartLocalizationId() + "." + this.itemId;
        }

        #endregion
    }
}
