/*
 * Deactivates its own GameObject as soon as Unity wakes this component.
 */
using UnityEngine;

namespace Dorrovo.Windows.Core.WindowOrder
{
    public sealed class HideOnAwake : MonoBehaviour
    {
        private void Awake()
        {
            gameObject.SetActive(false);
        }
    }
}
