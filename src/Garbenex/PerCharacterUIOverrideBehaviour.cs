using Garbenex.UI;
using UnityEngine;

namespace Garbenex {
    /// <summary>
    /// Gives every PerCharacterUIBehaviour below it the look of the chosen character, or the
    /// neutral look while overrides are suppressed. It applies whenever the setting is set.
    /// </summary>
    public class PerCharacterUIOverrideBehaviour : MonoBehaviour {
        private bool suppressPerCharacterOverrides;

        public bool SuppressPerCharacterOverrides {
            get {
                return suppressPerCharacterOverrides;
            }
            set {
                suppressPerCharacterOverrides = value;
                Apply();
            }
        }

        private GarbenexCharacter TargetCharacter {
            get {
                if (suppressPerCharacterOverrides || !GarbenexLuaStore.Instance) {
                    return GarbenexCharacter.NONE;
                }
                return GarbenexLuaStore.Instance.Character;
            }
        }

        private void Apply() {
            var character = TargetCharacter;
            foreach (var behaviour in GetComponentsInChildren<PerCharacterUIBehaviour>(true)) {
                behaviour.ApplyForCharacter(character);
            }
        }
    }
}
