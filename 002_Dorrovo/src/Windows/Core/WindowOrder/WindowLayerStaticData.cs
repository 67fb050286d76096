using UnityEngine;

namespace Dorrovo.Windows.Core.WindowOrder
{
    /// <summary>
    /// Names the layer a window is placed in.
    /// </summary>
    [CreateAssetMenu(menuName = "Windows/Window Layer")]
    public sealed class WindowLayerStaticData : ScriptableObject
    {
        public string LayerName;
    }
}
