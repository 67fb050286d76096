/*
 * Builds and tears down the raid. Enter covers the screen with the fade, shows the raid window,
 * and loads the map with its hero, interactables, teleport points and destructibles. It then
 * reveals the scene, optionally after an intro window. Loading registers the created objects with
 * their services and stores them together in RaidProvider. Exit reads them back to clear the
 * camera and destroy the map, then clears every service.
 */
using System.Collections.Generic;
using Dorrovo.Audio;
using Dorrovo.Cameras;
using Dorrovo.Dialog.Conditions;
using Dorrovo.Dialog.Service;
using Dorrovo.Raids;
using Dorrovo.Raids.Destructibles;
using Dorrovo.Raids.Hero;
using Dorrovo.Raids.Interactables;
using Dorrovo.Utils.StateMachine;
using Dorrovo.Windows.FadeEffect;
using Dorrovo.Windows.IntroWindow;
using Dorrovo.Windows.RaidWindow;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Dorrovo.GameFlow
{
    public sealed class RaidState : IGameState, IStateWithPayload<RaidStateArgs>, IStateWithExit
    {
        private readonly IntroWindowPresenter _introWindowPresenter;
        private readonly RaidWindowPresenter _raidWindowPresenter;
        private readonly RaidMapLoader _raidMapLoader;
        private readonly HeroFactory _heroFactory;
        private readonly RadioFactory _radioFactory;
        private readonly TeleportPointFactory _teleportPointFactory;
        private readonly AutoTeleportService _autoTeleportService;
        private readonly InteractionService _interactionService;
        private readonly DestructionService _destructionService;
        private readonly DestructibleObjectFactory _destructibleObjectFactory;
        private readonly RaidProvider _raidProvider;
        private readonly CameraProvider _cameraProvider;
        private readonly Fade _fade;
        private readonly AudioService _audioService;
        private readonly RaidSettings _raidSettings;

        public RaidState(
            IntroWindowPresenter introWindowPresenter,
            RaidWindowPresenter raidWindowPresenter,
            RaidMapLoader raidMapLoader,
            HeroFactory heroFactory,
            RadioFactory radioFactory,
            TeleportPointFactory teleportPointFactory,
            AutoTeleportService autoTeleportService,
            InteractionService interactionService,
            DestructionService destructionService,
            DestructibleObjectFactory destructibleObjectFactory,
            RaidProvider raidProvider,
            CameraProvider cameraProvider,
            Fade fade,
            AudioService audioService,
            RaidSettings raidSettings)
        {
            _introWindowPresenter = introWindowPresenter;
            _raidWindowPresenter = raidWindowPresenter;
            _raidMapLoader = raidMapLoader;
            _heroFactory = heroFactory;
            _radioFactory = radioFactory;
            _teleportPointFactory = teleportPointFactory;
            _autoTeleportService = autoTeleportService;
            _interactionService = interactionService;
            _destructionService = destructionService;
            _destructibleObjectFactory = destructibleObjectFactory;
            _raidProvider = raidProvider;
            _cameraProvider = cameraProvider;
            _fade = fade;
            _audioService = audioService;
            _raidSettings = raidSettings;
        }

        public async UniTask Enter(RaidStateArgs args)
        {
            // Everything after this runs behind the fade, so the map is built out of sight.
            await _fade.ShowAsync();
            _raidWindowPresenter.ShowWindowAsRoot();
            await LoadRaidAsync();

            // The intro path starts intro music and opens the intro window on top. It lifts the
            // fade, starts the intro only after the fade is gone, and returns only when that
            // window closes.
            if (args.NeedShowIntro)
            {
                _audioService.PlayMusic(MusicId.Intro);
                var introWindow = _introWindowPresenter.ShowWindowOnTop();
                await _fade.HideAsync();
                introWindow.StartIntro();
                await introWindow.GetWaitClosingTask();
            }
            else
            {
                await _fade.HideAsync();
            }
        }

        public UniTask Exit()
        {
            // Camera and map cleanup happen only when a raid was stored. The service clears below
            // run in every case.
            if (_raidProvider.TryGetRaid(out RaidData raidData))
            {
                // The follow target is cleared before the map root is destroyed. The hero was
                // created with that root passed to its factory.
                _cameraProvider.Follow.ClearTarget();

                // Unity's == null check is also true for an object that has already been
                // destroyed.
                if (raidData.MapRoot != null)
                    Object.Destroy(raidData.MapRoot.gameObject);
            }

            _interactionService.Clear();
            _autoTeleportService.Clear();
            _destructionService.Clear();
            _raidProvider.Clear();

            return UniTask.CompletedTask;
        }

        private async UniTask LoadRaidAsync()
        {
            RaidMapView map = await _raidMapLoader.LoadAsync(_raidSettings.MapReference);
            var heroSpawnPosition = map.HeroStartPoint.transform.position;
            // The hero starts at the map's start point, and the map root is passed to the factory
            // as well.
            Raids.Hero.Hero hero = await _heroFactory.CreateAsync(_raidSettings.HeroReference, heroSpawnPosition, map.MapRoot);
            var interactables = new List<IInteractable>();

            // Every radio on the map becomes an interactable.
            for (int i = 0; i < map.Radios.Length; i++)
                interactables.Add(_radioFactory.Create(map.Radios[i]));

            var autoTeleportPoints = new List<TeleportPointView>();

            // Inactive points are skipped. Automatic points go to the auto-teleport service, and
            // the rest become interactables tied to the hero. Example: one inactive, one automatic
            // and one manual point give one auto point and one added interactable.
            for (int i = 0; i < map.TeleportPoints.Length; i++)
            {
                TeleportPointView pointView = map.TeleportPoints[i];

                if (pointView.Active == false)
                    continue;

                if (pointView.IsAutomatic)
                {
                    autoTeleportPoints.Add(pointView);
                    continue;
                }

                interactables.Add(_teleportPointFactory.Create(pointView, hero));
            }

            _interactionService.SetInteractables(interactables);
            _autoTeleportService.SetTeleportPoints(autoTeleportPoints);

            var destructibles = new List<DestructibleObject>();

            for (int i = 0; i < map.Destructibles.Length; i++)
                destructibles.Add(_destructibleObjectFactory.Create(map.Destructibles[i]));

            _destructionService.SetDestructibles(destructibles);

            // The same lists handed to the services are stored here, along with the hero and map
            // root that Exit later reads.
            _raidProvider.SetRaid(new RaidData
            {
                Hero = hero,
                MapRoot = map.MapRoot,
                Interactables = interactables,
                Destructibles = destructibles
            });

            // The camera follows the hero only once the whole raid is registered.
            _cameraProvider.Follow.SetFollow(hero.HeroView.transform);
        }
    }

    /// <summary>
    /// Payload for RaidState: whether to play the intro window before gameplay.
    /// </summary>
    public sealed class RaidStateArgs
    {
        public bool NeedShowIntro { get; }

        public RaidStateArgs(bool needShowIntro)
        {
            NeedShowIntro = needShowIntro;
        }
    }
}
