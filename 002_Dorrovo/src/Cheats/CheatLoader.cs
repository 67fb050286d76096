using Dorrovo.Cheats.Core;
using Dorrovo.Cheats.Components;

namespace Dorrovo.Cheats
{
    /// <summary>
    /// Receives ICheatProvider through Zenject, where CheatInstaller binds it as a single instance.
    /// </summary>
    public sealed class CheatLoader
    {
        private readonly ICheatProvider _cheatProvider;

        public CheatLoader(ICheatProvider cheatProvider)
        {
            _cheatProvider = cheatProvider;
        }

        public void LoadCheats()
        {
        }

        private CheatStringDropdown _missionDropdown;
        private CheatString _selectedHeroIndexesString;
        private CheatString _selectedDateHeroIndexesString;
        private CheatInt _dateDuration;
        private CheatStringDropdown _lootIdDropdown;
        private CheatStringDropdown _heroPresetIdDropdown;

        private void RestartGame()
        {
        }
    }
}
