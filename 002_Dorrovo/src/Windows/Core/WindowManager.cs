/*
 * Each shown window is appended to a list whose end is the top, and the manager listens to its
 * OnStartClosing. A close request, or CloseAll, then starts a hide that destroys the window and
 * drops it from the list. Show and hide animations are not awaited, so focus and the list change
 * at once. The window just below is told when the one over it starts and finishes showing or
 * hiding.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Dorrovo.Windows.Core
{
    /// <summary>
    /// Keeps the open windows as a stack: the last shown is on top and has the focus. Windows under
    /// a window that is not transparent are out of view.
    /// </summary>
    public sealed class WindowManager
    {
        private readonly List<IWindowHandler> _windows = new List<IWindowHandler>();
        /// <summary>
        /// Guards against a second close request for a window whose HideAsync is still being
        /// awaited.
        /// </summary>
        private readonly HashSet<IWindowCore> _closing = new HashSet<IWindowCore>();

        public bool HasWindows => _windows.Count > 0;

        public void ShowWindowOnTop(IWindowHandler window)
        {
            IWindowHandler below = GetTopWindow();
            below?.UnFocusWindow();

            _windows.Add(window);
            window.WindowCore.OnStartClosing += OnStartClosing;
            window.WindowCore.SetAsLastSibling();
            window.FocusWindow();
            UpdateVisibility();

            ShowAsync(window, below).Forget();
        }

        public void CloseAll()
        {
            // Going from the top down keeps the indexes valid even when a hide finishes at once
            // and removes its window from the list.
            for (int i = _windows.Count - 1; i >= 0; i--)
            {
                OnStartClosing(_windows[i].WindowCore);
            }
        }

        private static async UniTask ShowAsync(IWindowHandler window, IWindowHandler below)
        {
            below?.OnTopWindowStartShowing();
            await window.WindowCore.ShowAsync();
            below?.OnTopWindowShowed();
        }

        private void OnStartClosing(IWindowCore windowCore)
        {
            IWindowHandler window = _windows.Find(w => w.WindowCore == windowCore);

            if (window == null || !_closing.Add(windowCore))
            {
                return;
            }

            CloseAsync(window).Forget();
        }

        private async UniTask CloseAsync(IWindowHandler window)
        {
            // Read before anything changes. Only closing the top window notifies the window below
            // and moves the focus; closing a window from the middle leaves the top as it is.
            bool wasOnTop = GetTopWindow() == window;
            int index = _windows.IndexOf(window);
            IWindowHandler below = index > 0 ? _windows[index - 1] : null;
            window.UnFocusWindow();

            if (wasOnTop)
            {
                below?.OnTopWindowStartHiding();
            }

            await window.WindowCore.HideAsync();
            window.WindowCore.OnStartClosing -= OnStartClosing;
            window.WindowCore.DestroyWindow();
            _windows.Remove(window);
            _closing.Remove(window.WindowCore);
            UpdateVisibility();

            if (wasOnTop)
            {
                below?.OnTopWindowHid();
                GetTopWindow()?.FocusWindow();
            }
        }

        private IWindowHandler GetTopWindow() => _windows.Count > 0 ? _windows[_windows.Count - 1] : null;

        private void UpdateVisibility()
        {
            bool inView = true;

            for (int i = _windows.Count - 1; i >= 0; i--)
            {
                IWindowCore windowCore = _windows[i].WindowCore;

                // The second check is Unity's null test, which skips a window whose object is
                // already destroyed.
                if (windowCore is Component component && component)
                {
                    component.gameObject.SetActive(inView);
                }

                // This runs after the window's own activation, so the top window is always active
                // and a lower one stays active only while every window above it is transparent.
                // With A, opaque B and transparent C on top, C and B stay active and A is switched
                // off.
                inView &= windowCore.WindowTransparencyType == WindowTransparencyType.Transparent;
            }
        }
    }
}
