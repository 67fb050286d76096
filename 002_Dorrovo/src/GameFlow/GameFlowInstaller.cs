/*
 * Binds each game state, the state machine and the registrar as single instances, so every
 * resolver shares the same objects.
 */
using Dorrovo.Utils.StateMachine;
using Zenject;

namespace Dorrovo.GameFlow
{
    public sealed class GameFlowInstaller : Installer<GameFlowInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<AccountLoadingState>().AsSingle();
            Container.Bind<MainMenuState>().AsSingle();
            Container.Bind<SaveLoadingState>().AsSingle();
            Container.Bind<NewGameCreatingState>().AsSingle();
            Container.Bind<RaidState>().AsSingle();
            Container.Bind<RunnerState>().AsSingle();

            Container.Bind<GameStateMachine>().AsSingle();
            Container.Bind<GameStateRegistrar>().AsSingle();
        }
    }
}
