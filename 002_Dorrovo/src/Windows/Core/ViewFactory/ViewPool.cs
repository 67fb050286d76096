/*
 * Pools views of one type from one address. Get pops a freed view or asks the factory for a new
 * one under root, while CollectChildren and ReleaseAndClear deactivate views and push them back.
 * Callers track their views in use and hand that list to ReleaseAndClear, which also empties it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dorrovo.Windows.Core.ViewFactory
{
    /// <summary>
    /// Reuses released views under one root; new ones are made from the address.
    /// </summary>
    public sealed class ViewPool<T> where T : MonoBehaviour
    {
        private readonly IViewFactory _viewFactory;
        private readonly string _address;
        private readonly Transform _root;
        private readonly Stack<T> _free = new Stack<T>();

        public ViewPool(IViewFactory viewFactory, string address, Transform root)
        {
            _viewFactory = viewFactory;
            _address = address;
            _root = root;
        }

        /// <summary>
        /// Adopts the views already under root as free ones.
        /// </summary>
        public void CollectChildren(Transform root)
        {
            // Children are pushed from last to first, so with children A, B and C the first Get
            // returns A, then B.
            for (int i = root.childCount - 1; i >= 0; i--)
            {
                if (root.GetChild(i).TryGetComponent(out T view))
                {
                    Release(view);
                }
            }
        }

        public T Get()
        {
            T view = _free.Count > 0 ? _free.Pop() : _viewFactory.Create<T>(_address, _root);

            // The view is null only when the factory had no prefab, and it goes back to the caller
            // as is.
            if (view != null)
            {
                view.transform.SetAsLastSibling();
                view.gameObject.SetActive(true);
            }

            return view;
        }

        public void ReleaseAndClear(List<T> views)
        {
            foreach (T view in views)
            {
                Release(view);
            }

            views.Clear();
        }

        private void Release(T view)
        {
            view.gameObject.SetActive(false);
            _free.Push(view);
        }
    }
}
