/*
 * Boot, Run and Do hand work to the game host, its engine loop and its text command runner, while
 * Window and LastUiSound read the resulting scene state.
 */
using System.IO;
using System.Linq;
using Dorrovo.Host;
using UnityEngine;
using Zenject;

namespace Dorrovo.Tests
{
    /// <summary>
    /// Plays the game as the host does: boots it, runs frames and clicks.
    /// </summary>
    internal static class Play
    {
        public static DiContainer Boot(string prefsFile = null)
        {
            // Three seconds of frames after boot let startup finish before the scene's container
            // is returned for resolving services.
            GameHost.Boot(prefsFile);
            EngineLoop.RunSeconds(3f);
            return SceneContext.Current.Container;
        }

        public static void Run(float seconds) => EngineLoop.RunSeconds(seconds);

        /// <summary>
        /// Command output is discarded into TextWriter.Null.
        /// </summary>
        public static void Do(string command) => HostCommands.Execute(command, TextWriter.Null);

        /// <summary>
        /// Returns null when no object of that type exists.
        /// </summary>
        public static T Window<T>() where T : Component => Object.FindObjectsOfType<T>().LastOrDefault();

        public static string LastUiSound()
            => GameObject.Find("UiSource").GetComponent<AudioSource>().OneShots.LastOrDefault().clip?.name;
    }
}
