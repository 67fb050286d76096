/*
 * Creates a MonoBehaviour view of type T from an address, optionally under a parent transform.
 */
using UnityEngine;

namespace Dorrovo.Windows.Core.ViewFactory
{
    public interface IViewFactory
    {
        T Create<T>(string address, Transform parent = null) where T : MonoBehaviour;
    }
}
