/*
 * A state entered asynchronously with a payload; in TPayload lets it accept derived payload types.
 */
using Cysharp.Threading.Tasks;

namespace Dorrovo.Utils.StateMachine
{
    public interface IStateWithPayload<in TPayload>
    {
        UniTask Enter(TPayload args);
    }
}
