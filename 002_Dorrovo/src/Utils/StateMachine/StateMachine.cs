/*
 * Switches among the states registered with Add, choosing by type. ChangeState finds the state and
 * awaits Exit on the current one when it implements IStateWithExit. It then makes the new state
 * current and only after that awaits its Enter, with or without a payload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;

namespace Dorrovo.Utils.StateMachine
{
    /// <summary>
    /// Enters added states by type, awaiting the current state's exit first.
    /// </summary>
    public class StateMachine<TState> where TState : class
    {
        private readonly List<TState> _states = new List<TState>();
        private TState _currentState;

        public void Add(TState state) => _states.Add(state);

        public async UniTask ChangeState<T>() where T : class, TState, IState
        {
            T state = await SwitchTo<T>();
            await state.Enter();
        }

        public async UniTask ChangeState<T, TPayload>(TPayload payload) where T : class, TState, IStateWithPayload<TPayload>
        {
            T state = await SwitchTo<T>();
            await state.Enter(payload);
        }

        private async UniTask<T> SwitchTo<T>() where T : class, TState
        {
            // OfType also matches subclasses, so when one added state derives from another, the
            // one added first wins; a type never added throws before the current state is left.
            T state = _states.OfType<T>().FirstOrDefault()
                ?? throw new InvalidOperationException($"State {typeof(T).Name} was not added");

            if (_currentState is IStateWithExit exitState)
            {
                await exitState.Exit();
            }

            _currentState = state;
            return state;
        }
    }
}
