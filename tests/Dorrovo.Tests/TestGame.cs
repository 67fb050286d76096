/*
 * Builds the game's project and scene containers from its real installers and pumps the engine
 * loop one frame at a time so that async work can finish inside a test. Start must run before Get,
 * because Get resolves from the current scene context; Finish then runs frames until a task ends.
 */
using Cysharp.Threading.Tasks;
using Dorrovo.Cheats.Core;
using Dorrovo.Installers;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Zenject;

namespace Dorrovo.Tests
{
    /// <summary>The project and scene contexts built with the game's own installers, without the bootstrappers.</summary>
    internal static class TestGame
    {
        public static DiContainer Start()
        {
            // Both are reset before any context is built, so that each call to Start begins from
            // the same static state.
            EngineLoop.Reset();
            CheatContainer.Clear();

            var project = new GameObject("ProjectContext");
            // The object stays inactive so Unity defers the installer's Awake until its assets
            // have been filled in.
            project.SetActive(false);
            var projectInstaller = project.AddComponent<ProjectInstaller>();
            ContentFolder.FillAssets(projectInstaller);
            ProjectContext.Create(project, projectInstaller);

            var scene = new GameObject("SceneContext");
            scene.SetActive(false);
            var sceneInstaller = scene.AddComponent<SceneInstaller>();
            ContentFolder.FillAssets(sceneInstaller);
            return SceneContext.Create(scene, sceneInstaller).Container;
        }

        public static T Get<T>() => SceneContext.Current.Container.Resolve<T>();

        /// <summary>Runs frames until the task ends (at most ten seconds), then returns its result.</summary>
        public static T Finish<T>(UniTask<T> task)
        {
            UniTask<T>.Awaiter awaiter = task.GetAwaiter();
            // The loop is capped at 300 frames, so a task that never ends cannot hang the test
            // run.
            for (int i = 0; i < 300 && !awaiter.IsCompleted; i++)
                EngineLoop.RunFrame();
            return awaiter.GetResult();
        }

        /// <summary>
        /// The untyped task is wrapped in one that returns true, so it can reuse the generic frame
        /// loop.
        /// </summary>
        public static void Finish(UniTask task) => Finish(Wrap(task));

        private static async UniTask<bool> Wrap(UniTask task)
        {
            await task;
            return true;
        }
    }
}
