/*
 * Saves the attached Text's starting font, font size and line spacing in Awake. RequireComponent
 * guarantees that GetComponent finds a Text, and only one copy may sit on an object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ZalnoFen
{

  [RequireComponent(typeof(Text))]
  [DisallowMultipleComponent]
  public class ChangeFontInMapInHighContrast : MonoBehaviour
  {
    /// <summary>
    /// Snapshot taken once in Awake, before any later change to the Text.
    /// </summary>
    private Font initialFont;
    private int initialSize;
    private float initialLineHeight;

    private Text text;

    protected virtual void Awake()
    {
      text = GetComponent<Text>();
      initialFont = text.font;
      initialSize = text.fontSize;
      initialLineHeight = text.lineSpacing;
    }

    protected virtual void Update()
    {
    }
  }
}
