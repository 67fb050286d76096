/*
 * A distinct machine type over IGameState states, so it can be bound and injected.
 */
using Dorrovo.Utils.StateMachine;

namespace Dorrovo.GameFlow
{
    public sealed class GameStateMachine : StateMachine<IGameState>
    {
    }
}
