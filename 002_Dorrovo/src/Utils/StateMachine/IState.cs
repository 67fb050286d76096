/*
 * A state machine state entered asynchronously, taking no arguments.
 */
using Cysharp.Threading.Tasks;

namespace Dorrovo.Utils.StateMachine
{
    public interface IState
    {
        UniTask Enter();
    }
}
