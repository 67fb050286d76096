/*
 * Controls one fade overlay that slides across the screen. LoadAssets loads the "Fade" prefab once
 * and instantiates it under the root of the window layer the prefab names. Show moves Content from
 * StartPoint to CenterPoint, and hide moves it from CenterPoint to EndPoint. The async versions
 * tween with DOTween, and the instant versions snap. _state keeps repeated calls from restarting a
 * transition. Each new transition kills the running tween and cancels its completion source, so an
 * awaiter of the interrupted transition gets OperationCanceledException. LoadAssets must finish
 * before any show or hide, because those use _behaviour.
 */
using System;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Dorrovo.Assets;
using Dorrovo.Windows.Core.WindowOrder;
using UnityEngine;

namespace Dorrovo.Windows.FadeEffect
{
    public sealed class Fade
    {
        private readonly WindowRootProvider _windowRootProvider;
        private readonly AssetProvider _assetProvider;

        private const string ADDRESS = "Fade";

        private FadeBehaviour _behaviour;
        private Tween _tween;
        private UniTaskCompletionSource _completionSource;

        /// <summary>
        /// Set before the await, so a second LoadAssets call during loading returns at once without
        /// waiting for the first.
        /// </summary>
        private bool _isInitialized;
        private FadeState _state;

        public Fade(AssetProvider assetProvider, WindowRootProvider windowRootProvider)
        {
            _assetProvider = assetProvider;
            _windowRootProvider = windowRootProvider;
        }

        public async UniTask LoadAssets()
        {
            if(_isInitialized)
                return;
            
            _isInitialized = true;
            
            IAsyncAsset<FadeBehaviour> fadeAssetReference = await _assetProvider.LoadAsyncAsset<FadeBehaviour>(ADDRESS);
            
            // The exception message names the address that failed to resolve.
            if(!fadeAssetReference.TryGet(out FadeBehaviour fadeEffectPrefab))
                throw new Exception($"Can't find asset '{ADDRESS}'");
            
            string layerName = fadeEffectPrefab.WindowLayer.LayerName;
            // The parent comes from the prefab's own layer data, so the overlay sits under that
            // layer's root.
            Transform layerRoot = _windowRootProvider.GetLayerRoot(layerName);

            _behaviour = UnityEngine.Object.Instantiate(fadeEffectPrefab, layerRoot);
            _behaviour.name = ADDRESS;
        }

        public void ShowInstant()
        {
            // Only Showed returns early. A call during Showing snaps the overlay to center and
            // cancels the running ShowAsync.
            if(_state == FadeState.Showed)
                return;

            // DOTween's Kill does not complete the tween by default, so the old OnComplete never
            // runs and cannot overwrite _state.
            _tween?.Kill();
            _completionSource?.TrySetCanceled();
            
            _behaviour.gameObject.SetActive(true);
            // CenterPoint is where ShowAsync ends, so this is the fully shown pose.
            _behaviour.Content.position = _behaviour.CenterPoint.position;

            _state = FadeState.Showed;
        }

        public void HideInstant()
        {
            if(_state == FadeState.Hidden)
                return;
            
            _tween?.Kill();
            _completionSource?.TrySetCanceled();

            _behaviour.Content.position = _behaviour.EndPoint.position;

            _state = FadeState.Hidden;
            // The overlay is moved to EndPoint before deactivation, matching where HideAsync
            // leaves it.
            _behaviour.gameObject.SetActive(false);
        }

        public async UniTask ShowAsync()
        {
            // A second caller during Showing returns immediately and does not wait for the running
            // show.
            if(_state == FadeState.Showed || _state == FadeState.Showing)
                return;

            // The state is set before the old tween is killed, so the early-return check above
            // blocks re-entry straight away.
            _state = FadeState.Showing;

            _tween?.Kill();
            _completionSource?.TrySetCanceled();

            _behaviour.gameObject.SetActive(true);
            // The show always restarts from StartPoint. Example: interrupting a half-done hide
            // makes Content jump back to StartPoint, then slide to CenterPoint.
            _behaviour.Content.position = _behaviour.StartPoint.position;

            _completionSource = new UniTaskCompletionSource();
            
            _tween = _behaviour.Content
                .DOMove(_behaviour.CenterPoint.position, _behaviour.ShowDuration)
                .SetEase(_behaviour.ShowEase)
                .OnComplete(() =>
                {
                    // The state is set before the result, so code resuming after ShowAsync already
                    // sees Showed.
                    _state = FadeState.Showed;
                    _completionSource.TrySetResult();
                });

            await _completionSource.Task;
        }

        public async UniTask HideAsync()
        {
            if(_state == FadeState.Hidden || _state == FadeState.Hiding)
                return;

            _state = FadeState.Hiding;

            _tween?.Kill();
            _completionSource?.TrySetCanceled();

            _behaviour.gameObject.SetActive(true);
            // The hide always starts from CenterPoint, even if a show was interrupted halfway.
            _behaviour.Content.position = _behaviour.CenterPoint.position;

            _completionSource = new UniTaskCompletionSource();
            
            _tween = _behaviour.Content
                .DOMove(_behaviour.EndPoint.position, _behaviour.HideDuration)
                .SetEase(_behaviour.HideEase)
                .OnComplete(() =>
                {
                    _state = FadeState.Hidden;
                    // The object stays active during the tween and is deactivated only when it
                    // finishes.
                    _behaviour.gameObject.SetActive(false);
                    _completionSource.TrySetResult();
                });

            await _completionSource.Task;
        }
    }
}
