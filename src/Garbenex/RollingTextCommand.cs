/*
 * Base command holding an inspector-assigned RollingText, exposed read-only.
 */
using Fungus;
using UnityEngine;

namespace Garbenex
{

  public class RollingTextCommand : Command
  {
		[SerializeField]
		protected RollingText rollingText;

    public RollingText RollingText
    {
      get { return rollingText; }
    }
  }
}
