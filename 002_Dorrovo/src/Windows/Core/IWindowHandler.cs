/*
 * Declares what a created window exposes: its name, its core, and focus and top-window
 * notifications. The default bodies do nothing, so implementers override only the ones they need.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Dorrovo.Windows.Core
{
    public interface IWindowHandler
    {
        string WindowName { get; }
        IWindowCore WindowCore { get; }

        public void FocusWindow()
        {
        }

        public void UnFocusWindow()
        {
        }

        public void OnTopWindowStartShowing()
        {
        }

        public void OnTopWindowShowed()
        {
        }

        public void OnTopWindowStartHiding()
        {
        }

        public void OnTopWindowHid()
        {
        }
    }
}
