/*
 * Reads save slots from player prefs and rebuilds the game world from a save or from scratch.
 * TryGetSaveData looks up the key, reads the stored string and hands it to SaveDeserializer, which
 * parses it and migrates older formats. LoadGame and CreateNewGame follow the same order: clear
 * the current world, reset the dialog-seen state, build a fresh world from the factory, then
 * publish it through WorldProvider. In LoadGame the saved data is applied to the world before
 * SetWorld, so the world is already filled when the provider receives it.
 */
using Dorrovo.Dialog.Save;
using Dorrovo.Dialog.Service;
using Dorrovo.LoggerModule;
using Dorrovo.Utils.PlayerPrefs;
using Dorrovo.Worlds;

namespace Dorrovo.SaveLoad.Core
{
    public sealed class GameLoader
    {
        private readonly IPlayerPrefsService _playerPrefsService;
        private readonly ICategoryLog _log;
        private readonly SaveDeserializer _saveDeserializer;
        private readonly WorldFactory _worldFactory;
        private readonly WorldProvider _worldProvider;
        private readonly DialogSeenService _dialogSeenService;

        public GameLoader(IPlayerPrefsService playerPrefsService,
            ILogProvider logProvider,
            SaveDeserializer saveDeserializer, WorldFactory worldFactory, WorldProvider worldProvider,
            DialogSeenService dialogSeenService)
        {
            _saveDeserializer = saveDeserializer;
            _worldFactory = worldFactory;
            _worldProvider = worldProvider;
            _log = logProvider.GetLogger();

            _playerPrefsService = playerPrefsService;
            _dialogSeenService = dialogSeenService;
        }

        /// <summary>
        /// A missing key returns false with null data and logs nothing, so empty slots stay silent.
        /// A key that is present but fails to parse logs an error and also returns false; data is
        /// null then as well.
        /// </summary>
        public bool TryGetSaveData(string saveKey, out Data.RootSaveDataV1 data)
        {
            if (!_playerPrefsService.HasKey(saveKey))
            {
                data = null;
                return false;
            }

            var rawData = _playerPrefsService.GetString(saveKey);
            if (_saveDeserializer.TryDeserializeData(rawData, out data))
            {
                return true;
            }

            _log.LogError("Failed to deserialize save data");
            return false;
        }

        public void CreateNewGame()
        {
            ClearAll();
            
            // A new game starts from an empty DialogSaveData, so no dialog counts as seen.
            _dialogSeenService.LoadFrom(new DialogSaveData());
            
            World world = _worldFactory.CreateWorld();
            _worldProvider.SetWorld(world);
        }

        /// <summary>
        /// data must not be null, because data.Dialog is read straight away.
        /// </summary>
        public void LoadGame(Data.RootSaveDataV1 data)
        {
            ClearAll();
            
            _dialogSeenService.LoadFrom(data.Dialog);
            
            // The world comes fresh from the factory and is not reused, because ClearAll has
            // already dropped the previous one from the provider.
            World world = _worldFactory.CreateWorld();
            WorldLoader.LoadSaveData(world, data);

            _worldProvider.SetWorld(world);
        }

        private void ClearAll()
        {
            _worldProvider.Clear();
        }
    }
}
