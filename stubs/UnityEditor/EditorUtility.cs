// Stand-in for the Unity editor API (UnityEditor), only what the game's `#if UNITY_EDITOR` code names; it exists only when UNITY_EDITOR is defined.
#if UNITY_EDITOR
using System.Collections.Generic;

namespace UnityEditor
{
    public static class EditorUtility
    {
        /// <summary>Stand-in only: the objects marked dirty, in order.</summary>
        public static readonly List<UnityEngine.Object> Dirty = new List<UnityEngine.Object>();

        static EditorUtility()
        {
            UnityEngine.EngineLoop.Resetting += Dirty.Clear;
        }

        public static void SetDirty(UnityEngine.Object target) => Dirty.Add(target);
    }

    public static class AssetDatabase
    {
        /// <summary>Stand-in only: how many times the assets were saved.</summary>
        public static int SaveCount { get; private set; }

        static AssetDatabase()
        {
            UnityEngine.EngineLoop.Resetting += () => SaveCount = 0;
        }

        public static void SaveAssets() => SaveCount++;
    }
}
#endif
