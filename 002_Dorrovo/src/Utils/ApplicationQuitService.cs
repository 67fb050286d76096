using UnityEngine;

namespace Dorrovo.Utils
{
    public static class ApplicationQuitService
    {
        /// <summary>
        /// False where a build cannot quit, such as WebGL.
        /// </summary>
        public static bool CanQuit() => Application.platform != RuntimePlatform.WebGLPlayer;

        public static void Quit() => Application.Quit();
    }
}
