/*
 * Loading screen that loads its assets and hides, both asynchronously.
 */
using Cysharp.Threading.Tasks;

namespace Dorrovo.Windows.LoadingScreen
{
    public interface ILoadingScreen
    {
        UniTask LoadAssets();
        UniTask HideAsync();
    }
}
