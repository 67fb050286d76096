using System.Collections.Generic;
using UnityEngine;

namespace Dorrovo.Windows.Core.WindowOrder
{
    /// <summary>
    /// The window layers from the bottom to the top.
    /// </summary>
    [CreateAssetMenu(menuName = "Windows/Canvas Order Settings")]
    public sealed class CanvasOrderSettings : ScriptableObject
    {
        public List<WindowLayerStaticData> Layers = new List<WindowLayerStaticData>();
    }
}
