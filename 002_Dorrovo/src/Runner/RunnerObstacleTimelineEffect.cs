/*
 * Starts a PlayableDirector when the obstacle is hit. In the editor an empty reference is filled
 * with the first director found under this object's root, inactive ones included.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace Dorrovo.Runner
{
    public sealed class RunnerObstacleTimelineEffect : MonoBehaviour, IRunnerObstacleEffect
    {
        [SerializeField] 
        private PlayableDirector _director;
        
        private void OnValidate()
        {
            if (_director == null)
            {
                _director = transform.root.GetComponentInChildren<PlayableDirector>(true);
            }
        }

        public void Apply(RunnerPlayerController player)
        {
            _director.Play();
        }
    }
}
