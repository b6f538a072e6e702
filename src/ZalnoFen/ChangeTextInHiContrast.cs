/*
 * Keeps a replacement font and optional size and line-height settings set in the inspector. In
 * Awake it records the attached Text's original font, size and line spacing, so the originals sit
 * beside the replacement settings.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ZalnoFen
{

  [RequireComponent(typeof(Text))]
  [DisallowMultipleComponent]
  public class ChangeTextInHiContrast : MonoBehaviour
  {

    [SerializeField]
    private Font replaceFont;

    [SerializeField]
    private MaybeInt changeSize;

    [SerializeField]
    private MaybeFloat changeLineHeight;

    private Font initialFont;
    private int initialSize;
    private float initialLineHeight;

    private Text text;

    /// <summary>
    /// Awake runs before Start, so the snapshot holds the Text's values as loaded from the scene or
    /// prefab.
    /// </summary>
    protected virtual void Awake()
    {
      text = GetComponent<Text>();
      initialFont = text.font;
      initialSize = text.fontSize;
      initialLineHeight = text.lineSpacing;
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }
  }
}
