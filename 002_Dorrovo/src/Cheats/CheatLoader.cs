/*
 * Puts a game-restart entry into the cheat provider. The entry calls back into this instance,
 * which passes the request to the game restarter. Nothing is registered until LoadCheats is
 * called.
 */
using Dorrovo.Cheats.Core;
using Dorrovo.Cheats.Components;
using Dorrovo.SaveLoad.Core;

namespace Dorrovo.Cheats
{
    /// <summary>
    /// Receives ICheatProvider through Zenject, where CheatInstaller binds it as a single instance, and the
    /// GameRestarter that SaveLoadInstaller binds.
    /// </summary>
    public sealed class CheatLoader
    {
        private readonly ICheatProvider _cheatProvider;
        private readonly GameRestarter _gameRestarter;

        public CheatLoader(ICheatProvider cheatProvider, GameRestarter gameRestarter)
        {
            _cheatProvider = cheatProvider;
            _gameRestarter = gameRestarter;
        }

        /// <summary>
        /// Registers one action in the Common category. The provider holds RestartGame as a
        /// delegate, so this object stays reachable while the entry exists.
        /// </summary>
        public void LoadCheats()
        {
            _cheatProvider.AddAction("Restart Game", RestartGame, CheatCategory.Common);
        }

        private CheatStringDropdown _missionDropdown;
        private CheatString _selectedHeroIndexesString;
        private CheatString _selectedDateHeroIndexesString;
        private CheatInt _dateDuration;
        private CheatStringDropdown _lootIdDropdown;
        private CheatStringDropdown _heroPresetIdDropdown;

        /// <summary>
        /// Runs when the Restart Game entry is triggered and passes the request straight to the
        /// restarter.
        /// </summary>
        private void RestartGame()
        {
            _gameRestarter.RestartGame();
        }
    }
}
