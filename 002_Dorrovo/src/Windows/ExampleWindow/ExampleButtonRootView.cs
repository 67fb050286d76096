/*
 * Manages the pooled button views of the example window. Zenject calls Construct on injection,
 * which creates a pool for ExampleButtonView under Root and collects any children already there
 * into it. Setup stores the model and rebuilds the views, currently one. UpdateView passes a
 * refresh to each view. Construct must run before Setup, because CreateViews uses the pool.
 */
using System.Collections.Generic;
using Dorrovo.Windows.Core.ViewFactory;
using UnityEngine;
using Zenject;

namespace Dorrovo.Windows.ExampleWindow
{
    public sealed class ExampleButtonRootView : MonoBehaviour
    {
        public Transform Root;
        
        private readonly List<ExampleButtonView> _views = new();
        private ViewPool<ExampleButtonView> _viewPool;
        private ExampleWindowModel _model;

        [Inject]
        public void Construct(ViewPoolFactory viewPoolFactory)
        {
            _viewPool = viewPoolFactory.Create<ExampleButtonView>("WindowsRoot", Root);
            // Children placed under Root in the prefab are collected so the pool can reuse them
            // instead of leaving them orphaned.
            _viewPool.CollectChildren(Root);
        }

        public void Setup(ExampleWindowModel model)
        {
            _model = model;
            CreateViews();
        }

        private void CreateViews()
        {
            // Returning earlier views to the pool first lets Setup be called again without views
            // piling up.
            _viewPool.ReleaseAndClear(_views);
            
            ExampleButtonView exampleButtonView = _viewPool.Get();
            exampleButtonView.Setup(_model);
            _views.Add(exampleButtonView);
        }

        public void UpdateView()
        {
            foreach (ExampleButtonView view in _views)
            {
                view.UpdateView();
            }
        }
    }
}
