/*
 * A prefab component that holds the layout and timing Fade reads. The three points define the show
 * path (StartPoint to CenterPoint) and the hide path (CenterPoint to EndPoint). It reports its
 * window layer through IHasLayerInfo. When the object is selected in the editor, it draws both
 * paths as gizmos.
 */
using DG.Tweening;
using Dorrovo.Windows.Core;
using Dorrovo.Windows.Core.WindowOrder;
using UnityEngine;

namespace Dorrovo.Windows.FadeEffect
{
    public class FadeBehaviour : MonoBehaviour, IHasLayerInfo
    {
        public WindowLayerStaticData WindowLayer;
        
        public Transform Content;
        
        public Transform StartPoint;
        public Transform CenterPoint;
        public Transform EndPoint;
        
        /// <summary>
        /// The DOTween duration is in seconds; the show and hide durations are set separately.
        /// </summary>
        public float ShowDuration = 0.5f;
        public Ease ShowEase = Ease.InOutSine;

        public float HideDuration = 0.5f;
        public Ease HideEase = Ease.InOutSine;

        public string GetLayerName()
        {
            return WindowLayer.LayerName;
        }

        private void OnDrawGizmosSelected()
        {
            DrawPoint(StartPoint, Color.green);
            DrawPoint(CenterPoint, Color.yellow);
            DrawPoint(EndPoint, Color.red);
            
            DrawLine(StartPoint, CenterPoint, Color.green);
            DrawLine(CenterPoint, EndPoint, Color.red);
        }
        
        private static void DrawPoint(Transform point, Color color)
        {
            // Unassigned points are skipped, so gizmo drawing does not throw while the prefab is
            // being edited.
            if (point == null)
                return;

            Gizmos.color = color;
            // The radius is 10 world units, sized for large UI coordinates.
            Gizmos.DrawSphere(point.position, 10f);
        }

        private static void DrawLine(Transform from, Transform to, Color color)
        {
            if (from == null || to == null)
                return;

            Gizmos.color = color;
            Gizmos.DrawLine(from.position, to.position);
        }
    }
}
