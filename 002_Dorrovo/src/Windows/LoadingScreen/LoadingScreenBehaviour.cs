/*
 * Drives a loading bar that creeps toward 90 percent while work is pending and then runs to full
 * on request, moving a marker along the bar to match. Update fills the bar only between
 * StartProgress and CompleteProgressAsync, and CompleteProgressAsync clears the flag first so the
 * frame loop stops writing while the finishing animation runs.
 */
using Cysharp.Threading.Tasks;
using Dorrovo.Windows.Core;
using MoreMountains.Feedbacks;
using Dorrovo.Windows.Core.WindowOrder;
using UnityEngine;
using UnityEngine.UI;

namespace Dorrovo.Windows.LoadingScreen
{
    public sealed class LoadingScreenBehaviour : MonoBehaviour, IHasLayerInfo
    {
        public WindowLayerStaticData WindowLayer;
        public Image ProgressBar;
        public MMF_Player ShowFeedback;
        public MMF_Player HideFeedback;
        public Transform FromPoint;
        public Transform ToPoint;
        public Transform MovingObject;
        
        public float CompleteProgressDuration = 0.5f;
        
        private const float PROGRESS_LIMIT = 0.9f;
        /// <summary>
        /// With k = ln(2.25)/10 the curve in Update fills half the bar at 10 s: e^(-k·10) = 1/2.25
        /// ≈ 0.444, so fill = 0.9 × 0.556 = 0.5. At 20 s the fill is about 0.72, and it approaches
        /// 0.9 without passing it.
        /// </summary>
        private static readonly float ProgressK = Mathf.Log(2.25f) / 10f;
        
        private float _elapsedTime;
        private bool _isProgressing;
        
        public string GetLayerName() => WindowLayer.LayerName;
        
        public void StartProgress()
        {
            _elapsedTime = 0f;
            _isProgressing = true;
        }

        public async UniTask CompleteProgressAsync()
        {
            _isProgressing = false;

            var startValue = ProgressBar.fillAmount;
            var elapsed = 0f;

            // The lerp starts wherever the creeping bar stopped. For example, from 0.6 with the
            // default 0.5 s, the fill is 0.8 after 0.25 s. A zero or negative duration skips the
            // loop.
            while (elapsed < CompleteProgressDuration)
            {
                elapsed += Time.deltaTime;
                ProgressBar.fillAmount = Mathf.Lerp(startValue, 1f, Mathf.Clamp01(elapsed / CompleteProgressDuration));
                UpdateMovingObjectPosition(ProgressBar.fillAmount);
                await UniTask.Yield();
            }

            // Sets the bar to full even when the loop never ran.
            ProgressBar.fillAmount = 1f;
            UpdateMovingObjectPosition(1f);
        }

        private void Update()
        {
            if (!_isProgressing)
            {
                return;
            }

            _elapsedTime += Time.deltaTime;
            ProgressBar.fillAmount = PROGRESS_LIMIT * (1f - Mathf.Exp(-ProgressK * _elapsedTime));
            UpdateMovingObjectPosition(ProgressBar.fillAmount);
        }

        private void UpdateMovingObjectPosition(float progress)
        {
            MovingObject.position = Vector3.Lerp(FromPoint.position, ToPoint.position, progress);
        }
    }
}
