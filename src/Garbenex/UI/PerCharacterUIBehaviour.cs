using UnityEngine;

namespace Garbenex.UI
{
    /// <summary>
    /// A piece of UI that changes its look for the chosen character; NONE asks for the neutral
    /// look.
    /// </summary>
    public abstract class PerCharacterUIBehaviour : MonoBehaviour
    {
        public abstract void ApplyForCharacter(GarbenexCharacter character);
    }
}
