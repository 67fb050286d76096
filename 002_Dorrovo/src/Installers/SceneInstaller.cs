/*
 * Wires up the scene-scoped services with Zenject. First, the settings and databases assigned in
 * the inspector are bound as instances. Then each feature installer adds its own bindings to the
 * same container: assets, windows, cheats, account, prefs, auth, worlds, raids, runner, save/load,
 * random, audio, game flow, cameras, items and dialog. Once bound, any of these assets can be
 * taken as a constructor parameter by the services the installers register.
 */
using Dorrovo.Account;
using Dorrovo.Assets;
using Dorrovo.Audio;
using Dorrovo.Auth;
using Dorrovo.Cameras;
using Dorrovo.Cheats;
using Dorrovo.Dialog;
using Dorrovo.Dialog.Characters;
using Dorrovo.Dialog.Settings;
using Dorrovo.Dialogue;
using Dorrovo.Items;
using Dorrovo.GameFlow;
using Dorrovo.SaveLoad;
using Dorrovo.Raids;
using Dorrovo.Runner;
using Dorrovo.Utils.Extensions;
using Dorrovo.Utils.PlayerPrefs;
using Dorrovo.Utils.Random;
using Dorrovo.Windows;
using Dorrovo.Worlds;
using UnityEngine;
using Zenject;

namespace Dorrovo.Installers
{
    public sealed class SceneInstaller : MonoInstaller
    {
        /// <summary>
        /// Assets dragged in through the inspector; each one is handed to the container below.
        /// </summary>
        public PrefsSettings PrefsSettings;
        public SoundDatabase SoundDatabase;
        public RaidSettings RaidSettings;
        public RunnerSettings RunnerSettings;
        public TypewriterSettings TypewriterSettings;
        public DialogCsvDatabase DialogCsvDatabase;
        public DialogCharacterDatabase DialogCharacterDatabase;
        public ItemStaticDataProvider ItemStaticDataProvider;
        
        public override void InstallBindings()
        {
            // Each asset goes through the BindCheckedInstance extension, one call per field,
            // before any feature installer runs.
            Container.BindCheckedInstance(PrefsSettings);
            Container.BindCheckedInstance(SoundDatabase);
            Container.BindCheckedInstance(RaidSettings);
            Container.BindCheckedInstance(RunnerSettings);
            Container.BindCheckedInstance(TypewriterSettings);
            Container.BindCheckedInstance(DialogCsvDatabase);
            Container.BindCheckedInstance(DialogCharacterDatabase);
            Container.BindCheckedInstance(ItemStaticDataProvider);
            
            // Each static Install call adds one feature's bindings into this container.
            AssetsInstaller.Install(Container);
            WindowInstaller.Install(Container);
            CheatInstaller.Install(Container);
            AccountInstaller.Install(Container);
            PlayerPrefsInstaller.Install(Container);
            AuthInstaller.Install(Container);
            WorldInstaller.Install(Container);
            RaidInstaller.Install(Container);
            RunnerInstaller.Install(Container);
            SaveLoadInstaller.Install(Container);
            RandomInstaller.Install(Container);
            AudioInstaller.Install(Container);
            GameFlowInstaller.Install(Container);
            CameraInstaller.Install(Container);
            ItemsInstaller.Install(Container);
            DialogInstaller.Install(Container);
        }
    }
}
