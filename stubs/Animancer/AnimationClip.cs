// Stand-in for the Unity engine's AnimationClip, kept with the Animancer stand-in: nothing is animated, a clip only has a name and a length.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        /// <summary>Seconds; 1 unless set.</summary>
        public float length { get; set; } = 1f;
        public bool isLooping { get; set; }
    }
}
