/*
 * Builds a row of heart icons from a view pool, one per point of the model's maximum health, then
 * refreshes their filled state from current health. Construct must run before Setup so the pool
 * exists. Setup fills the row, and UpdateView only changes the sprites of views already in the
 * list.
 */
using System.Collections.Generic;
using Dorrovo.Windows.Core.ViewFactory;
using UnityEngine;
using Zenject;

namespace Dorrovo.Windows.RunnerWindow
{
    public sealed class RunnerHealthRootView : MonoBehaviour
    {
        public Transform Root;

        private RunnerWindowModel _model;
        private ViewPool<RunnerHealthView> _viewPool;
        private readonly List<RunnerHealthView> _views = new();

        [Inject]
        public void Construct(ViewPoolFactory viewPoolFactory)
        {
            _viewPool = viewPoolFactory.Create<RunnerHealthView>("RunnerHealth", Root);
            _viewPool.CollectChildren(Root);
        }

        public void Setup(RunnerWindowModel model)
        {
            _model = model;
            CreateViews(_model.MaxHealth);
        }

        private void CreateViews(int maxHealth)
        {
            for (var i = 0; i < maxHealth; i++)
            {
                RunnerHealthView view = _viewPool.Get();
                view.Setup(_model);
                _views.Add(view);
            }
        }

        public void UpdateView()
        {
            for (var index = 0; index < _views.Count; index++)
            {
                RunnerHealthView view = _views[index];
                // Icons below current health show full hearts: with CurrentHealth 2 and three
                // icons, indexes 0 and 1 are full and index 2 is empty.
                view.UpdateView(index < _model.CurrentHealth);
            }
        }
    }
}
