/*
 * Gives its base behaviour the GARBENEX/Scenes/GlobalUI scene path, in edit mode too.
 */
using ZalnoFen;
using UnityEngine;

namespace Garbenex
{
  [ExecuteInEditMode]
  public class GarbenexEnsureUIBehaviour : EnsureUIBehaivour
  {
    protected override string UIScenePath { get { return "GARBENEX/Scenes/GlobalUI"; } }
  }
}
