/*
 * In the Editor only, this sets runInBackground on Start so play continues while the window is
 * unfocused.
 */
using UnityEngine;

namespace ZalnoFen
{
    public class DebugRunInBackground : MonoBehaviour
    {
        private void Start()
        {
            if (Application.isEditor)
            {
                Application.runInBackground = true;
            }
        }
    }
}
