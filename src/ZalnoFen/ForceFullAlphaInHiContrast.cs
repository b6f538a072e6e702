/*
 * Records the attached Image and its starting alpha in Awake. DisallowMultipleComponent limits
 * each object to one such snapshot.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalnoFen
{
  [RequireComponent(typeof(Image))]
  [DisallowMultipleComponent]
  public class ForceFullAlphaInHiContrast : MonoBehaviour
  {
    private float initialAlpha;
    private Image image;

    protected virtual void Awake()
    {
      image = GetComponent<Image>();
      initialAlpha = image.color.a;
    }

    protected virtual void Update()
    {
    }
  }
}
