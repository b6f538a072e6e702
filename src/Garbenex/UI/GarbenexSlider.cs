using UnityEngine.UI;

namespace Garbenex.UI
{
    /// <summary>
    /// The game's slider; the options screen keeps its volume sliders as this type.
    /// </summary>
    public class GarbenexSlider : Slider
    {
    }
}
