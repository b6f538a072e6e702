using Garbenex.UI;
using UnityEngine;

namespace Garbenex {
    /// <summary>
    /// Gives every PerCharacterUIBehaviour below it the look of the chosen character, or the
    /// neutral look while overrides are suppressed. It applies when enabled, when the setting
    /// changes and whenever the chosen character changes.
    /// </summary>
    public class PerCharacterUIOverrideBehaviour : MonoBehaviour {
        private bool suppressPerCharacterOverrides;
        private GarbenexCharacter? appliedCharacter;

        public bool SuppressPerCharacterOverrides {
            get {
                return suppressPerCharacterOverrides;
            }
            set {
                suppressPerCharacterOverrides = value;
                Apply();
            }
        }

        protected virtual void OnEnable() {
            Apply();
        }

        protected virtual void Update() {
            if (appliedCharacter != TargetCharacter) {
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

        public void Apply() {
            var character = TargetCharacter;
            foreach (var behaviour in GetComponentsInChildren<PerCharacterUIBehaviour>(true)) {
                behaviour.ApplyForCharacter(character);
            }
            appliedCharacter = character;
        }
    }
}
