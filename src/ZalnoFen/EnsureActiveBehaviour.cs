/*
 * On Awake, switches on every listed GameObject whose own active flag is off, skipping null or
 * destroyed entries.
 */
using UnityEngine;

namespace ZalnoFen
{
    public class EnsureActiveBehaviour : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] ensureThese;

        protected virtual void Awake()
        {
            foreach (var item in ensureThese)
            {
                if (item && !item.activeSelf)
                {
                    item.SetActive(true);
                }
            }
        }
    }
}
