/*
 * Base MonoBehaviour for windows: subclasses supply a name and override the showing and hiding
 * hooks, while this class tracks the state, raises lifecycle events and owns the closing task.
 * ShowAsync creates a completion source whose task GetWaitClosingTask hands to callers, and
 * HideAsync completes it as soon as hiding begins. StartClosing only raises OnStartClosing, and
 * hiding is left to whatever handles that event. Input stays off until the window is focused
 * through IWindowHandler.
 */
using Cysharp.Threading.Tasks;
using System;
using Dorrovo.Windows.Core.WindowOrder;
using UnityEngine;

namespace Dorrovo.Windows.Core
{
    [RequireComponent(typeof(CanvasGroup))]
    public abstract class WindowCore
        : MonoBehaviour, IWindowCore, IWindowHandler
    {
        public abstract string WindowName { get; }
        public string WindowLayerName => WindowLayer.LayerName;

        public WindowLayerStaticData WindowLayer;
        public WindowTransparencyType WindowTransparencyType;
        public WindowStateType WindowStateType { get; private set; }
        
        WindowTransparencyType IWindowCore.WindowTransparencyType => WindowTransparencyType;

        IWindowCore IWindowHandler.WindowCore => this;

        public event Action<IWindowCore> OnStartClosing;
        public event Action<IWindowCore> OnShowingStarted;
        public event Action<IWindowCore> OnShowingEnded;
        public event Action<IWindowCore> OnHidingEnded;

        private CanvasGroup _canvasGroup;
        private UniTaskCompletionSource _closingTaskCompletionSource;

        /// <summary>
        /// The CanvasGroup starts non-interactive and lets raycasts through, so a new window takes
        /// no input until FocusWindow turns both on.
        /// </summary>
        private void Awake()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
            _canvasGroup.interactable = false;
            _canvasGroup.blocksRaycasts = false;
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            transform.SetParent(parent, worldPositionStays);
        }

        public void SetName(string prefabName)
        {
            name = prefabName;
        }

        public void DestroyWindow()
        {
            Destroy(gameObject);
        }

        public async UniTask ShowAsync()
        {
            WindowStateType = WindowStateType.Showing;
            // A closing task from an earlier show that was never completed is cancelled, so anyone
            // still awaiting it sees cancellation instead of waiting on a source that has been
            // replaced.
            _closingTaskCompletionSource?.TrySetCanceled();
            _closingTaskCompletionSource = new UniTaskCompletionSource();
            OnShowingStarted?.Invoke(this);

            await OnShowingAsync();

            WindowStateType = WindowStateType.Showed;
            OnShowingEnded?.Invoke(this);
        }

        public async UniTask HideAsync()
        {
            WindowStateType = WindowStateType.Hiding;
            // Waiters resume here, before OnHidingAsync runs, so a caller of GetWaitClosingTask
            // continues while the subclass's hiding is still in progress.
            _closingTaskCompletionSource?.TrySetResult();
            _closingTaskCompletionSource = null;

            await OnHidingAsync();

            WindowStateType = WindowStateType.Hidden;
            OnHidingEnded?.Invoke(this);
        }
        
        public void StartClosing()
        {
            OnStartClosing?.Invoke(this);
        }

        public void SetAsLastSibling()
        {
            transform.SetAsLastSibling();
        }

        /// <summary>
        /// Returns an already completed task when no show is pending, that is before the first
        /// ShowAsync or after HideAsync has started.
        /// </summary>
        public UniTask GetWaitClosingTask()
            => _closingTaskCompletionSource?.Task ?? UniTask.CompletedTask;
        
        /// <summary>
        /// The interface members are implemented explicitly and forward to protected virtuals, so
        /// the CanvasGroup toggling always happens and subclasses only add to it.
        /// </summary>
        void IWindowHandler.FocusWindow()
        {
            _canvasGroup.interactable = true;
            _canvasGroup.blocksRaycasts = true;
            OnFocusWindow();
        }

        void IWindowHandler.UnFocusWindow()
        {
            _canvasGroup.interactable = false;
            _canvasGroup.blocksRaycasts = false;
            OnUnFocusWindow();
        }

        void IWindowHandler.OnTopWindowStartShowing() => OnTopWindowStartShowing();
        void IWindowHandler.OnTopWindowShowed() => OnTopWindowShowed();
        void IWindowHandler.OnTopWindowStartHiding() => OnTopWindowStartHiding();
        void IWindowHandler.OnTopWindowHid() => OnTopWindowHid();

        protected virtual UniTask OnShowingAsync() => UniTask.CompletedTask;
        protected virtual UniTask OnHidingAsync() => UniTask.CompletedTask;

        protected virtual void OnFocusWindow()
        {
        }

        protected virtual void OnUnFocusWindow()
        {
        }

        protected virtual void OnTopWindowStartShowing()
        {
        }

        protected virtual void OnTopWindowShowed()
        {
        }

        protected virtual void OnTopWindowStartHiding()
        {
        }

        protected virtual void OnTopWindowHid()
        {
        }

        /// <summary>
        /// Clearing the events drops the references to subscribers once the object is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            OnStartClosing = null;
            OnShowingStarted = null;
            OnShowingEnded = null;
            OnHidingEnded = null;
        }
    }
}
