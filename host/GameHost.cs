// The start: does Unity's part of the launch (the project and scene contexts, the main camera), and no game logic.
using Dorrovo.Cameras;
using Dorrovo.Cheats.Core;
using Dorrovo.Installers;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Zenject;

namespace Dorrovo.Host
{
    public static class GameHost
    {
        public const string MainScene = "MainScene";

        /// <summary>Starts the game as Unity does at launch, from a fresh engine, prefs and cheat registry.</summary>
        public static void Boot(string prefsFile = null)
        {
            EngineLoop.Reset();
            CheatContainer.Clear();
            if (prefsFile != null)
            {
                PlayerPrefs.UseFile(prefsFile);
            }

            Addressables.RegisterScene(MainScene, BuildMainScene);

            var project = new GameObject("ProjectContext");
            project.SetActive(false);
            var installer = project.AddComponent<ProjectInstaller>();
            ContentFolder.FillAssets(installer);
            project.AddComponent<ProjectBootstrapper>();
            ProjectContext.Create(project, installer);
        }

        private static void BuildMainScene()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            camera.AddComponent<CameraFollow>();
            camera.transform.position = new Vector3(0f, 0f, -10f);

            var scene = new GameObject("SceneContext");
            scene.SetActive(false);
            var installer = scene.AddComponent<SceneInstaller>();
            ContentFolder.FillAssets(installer);
            scene.AddComponent<SceneBootstrapper>();
            SceneContext.Create(scene, installer);
        }
    }
}
