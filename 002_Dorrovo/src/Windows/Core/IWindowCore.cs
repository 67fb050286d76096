/*
 * Core window contract: layer name, transparency and current state, hierarchy placement and
 * naming, async show and hide, lifecycle events for showing, hiding and closing, and a task for
 * awaiting closure.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Dorrovo.Windows.Core
{
    public interface IWindowCore
    {
        string WindowLayerName { get; }
        WindowTransparencyType WindowTransparencyType { get; }
        WindowStateType WindowStateType { get; }
        void SetParent(Transform parent, bool worldPositionStays);
        void SetName(string prefabName);
        void SetAsLastSibling();
        void DestroyWindow();
        UniTask ShowAsync();
        UniTask HideAsync();
        event Action<IWindowCore> OnShowingEnded;
        event Action<IWindowCore> OnHidingEnded;
        event Action<IWindowCore> OnStartClosing;
        UniTask GetWaitClosingTask();
        event Action<IWindowCore> OnShowingStarted;
    }
}
