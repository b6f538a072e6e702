/*
 * An empty component with no state or behaviour, allowed at most once per GameObject.
 */
using UnityEngine;

namespace ZalnoFen.Platform
{
    [DisallowMultipleComponent]
    internal class StandaloneManager : MonoBehaviour
    {
    }
}
