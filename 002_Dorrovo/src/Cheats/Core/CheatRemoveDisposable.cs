/*
 * Removes one cheat from a shared list when disposed and bumps the container version only if it
 * was still there, so disposing twice does nothing the second time.
 */
using System;
using System.Collections.Generic;

namespace Dorrovo.Cheats.Core
{
    public sealed class CheatRemoveDisposable : IDisposable
    {
        private readonly List<ICheatValue> _cheats;
        private readonly ICheatValue _cheatAction;

        public CheatRemoveDisposable(List<ICheatValue> cheats, ICheatValue cheatAction)
        {
            _cheats = cheats;
            _cheatAction = cheatAction;
        }

        public void Dispose()
        {
            if (_cheats.Contains(_cheatAction))
            {
                _cheats.Remove(_cheatAction);
                CheatContainer.IncreaseVersion();
            }
        }
    }
}
