/*
 * States implementing this expose an asynchronous Exit step.
 */
using Cysharp.Threading.Tasks;

namespace Dorrovo.Utils.StateMachine
{
    public interface IStateWithExit
    {
        UniTask Exit();
    }
}
