/*
 * Starts the scene's game flow: after injection, Awake registers the game states and then switches
 * the state machine to the account loading state.
 */
using Dorrovo.GameFlow;
using UnityEngine;
using Zenject;
using Cysharp.Threading.Tasks;

namespace Dorrovo.Installers
{
    public sealed class SceneBootstrapper : MonoBehaviour
    {
        private GameStateMachine _gameStateMachine;
        private GameStateRegistrar _gameStateRegistrar;

        [Inject]
        public void Construct(GameStateMachine gameStateMachine,GameStateRegistrar gameStateRegistrar)
        {
            _gameStateMachine = gameStateMachine;
            _gameStateRegistrar = gameStateRegistrar;
        }

        private void Awake()
        {
            _gameStateRegistrar.RegisterStates();
            // The state change is started but not awaited, so Awake returns before the change
            // finishes.
            _gameStateMachine.ChangeState<AccountLoadingState>().Forget();
        }
    }
}
