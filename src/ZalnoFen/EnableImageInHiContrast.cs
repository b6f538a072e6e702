/*
 * Attaches to an object that must carry an Image, at most once per object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ZalnoFen
{

  [RequireComponent(typeof(Image))]
  [DisallowMultipleComponent]
  public class EnableImageInHiContrast : MonoBehaviour
  {
    protected virtual void Update()
    {
    }
  }
}
