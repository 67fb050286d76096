/*
 * Creates view pools that share the injected view factory, one per address and root, so callers
 * need not hold the factory.
 */
using UnityEngine;

namespace Dorrovo.Windows.Core.ViewFactory
{
    public sealed class ViewPoolFactory
    {
        private readonly IViewFactory _viewFactory;

        public ViewPoolFactory(IViewFactory viewFactory)
        {
            _viewFactory = viewFactory;
        }

        public ViewPool<T> Create<T>(string address, Transform root) where T : MonoBehaviour
            => new ViewPool<T>(_viewFactory, address, root);
    }
}
