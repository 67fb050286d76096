/*
 * Tests the window stack, window factory, fade, loading screen, view pool and game state machine.
 * Each container test boots the game with Play.Boot, advances time with Play.Run and finds live
 * views with Play.Window. The state machine test builds its machine by hand with stub states and
 * needs no container.
 */
using Cysharp.Threading.Tasks;
using Dorrovo.GameFlow;
using Dorrovo.Utils.StateMachine;
using Dorrovo.Windows.Core;
using Dorrovo.Windows.Core.ViewFactory;
using Dorrovo.Windows.FadeEffect;
using Dorrovo.Windows.LoadingScreen;
using Dorrovo.Windows.MainMenuWindow;
using Dorrovo.Windows.SettingsWindow;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Zenject;

namespace Dorrovo.Tests
{
    public sealed class WindowTests
    {
        [Fact]
        public void TheTopWindowHasTheFocusAndClosingFocusesTheNext()
        {
            DiContainer container = Play.Boot();
            MainMenuWindow menu = Play.Window<MainMenuWindow>();

            // Opening settings on top takes focus from the menu: the menu is deactivated and its
            // CanvasGroup becomes non-interactable.
            container.Resolve<SettingsWindowPresenter>().ShowWindowOnTop();
            Play.Run(0.5f);
            SettingsWindow settings = Play.Window<SettingsWindow>();
            Assert.True(settings.GetComponent<CanvasGroup>().interactable);
            Assert.False(menu.GetComponent<CanvasGroup>().interactable);
            Assert.False(menu.gameObject.activeSelf);

            settings.StartClosing();
            Play.Run(0.5f);
            // The test compares with == instead of Assert.Null, because Unity's overloaded ==
            // reports a destroyed object as null while the C# reference still exists.
            Assert.True(settings == null);
            Assert.True(menu.gameObject.activeSelf);
            Assert.True(menu.GetComponent<CanvasGroup>().interactable);
        }

        [Fact]
        public void CloseAllEmptiesTheStack()
        {
            DiContainer container = Play.Boot();
            container.Resolve<SettingsWindowPresenter>().ShowWindowOnTop();
            var manager = container.Resolve<WindowManager>();

            // Both the menu and settings are open here, so CloseAll has to remove more than one
            // window before HasWindows turns false.
            manager.CloseAll();
            Play.Run(0.5f);

            Assert.False(manager.HasWindows);
            Assert.Null(Play.Window<WindowCore>());
        }

        [Fact]
        public void AMissingPrefabIsLoggedAndNotCreated()
        {
            DiContainer container = Play.Boot();

            // No prefab is named "Nowhere", so creation fails: the call returns false, the out
            // value is null and the message is logged.
            bool created = container.Resolve<WindowFactory>().TryCreateWindow("Nowhere", out MainMenuWindow window);

            Assert.False(created);
            Assert.Null(window);
            Assert.Contains(Debug.Lines, line => line.Contains("Prefab for 'Nowhere' not found"));
        }

        [Fact]
        public void TheFadeShowsAndHidesOverItsDurations()
        {
            DiContainer container = Play.Boot();
            var fade = container.Resolve<Fade>();

            // The view starts at StartPoint. After 0.5 × ShowDuration the show is still running;
            // after a total of 1.1 × ShowDuration it has ended at CenterPoint, which leaves a
            // margin of 0.1 × ShowDuration.
            UniTask show = fade.ShowAsync();
            FadeBehaviour view = Play.Window<FadeBehaviour>();
            Assert.Equal(view.StartPoint.position, view.Content.position);
            Play.Run(view.ShowDuration * 0.5f);
            Assert.False(show.GetAwaiter().IsCompleted);
            Play.Run(view.ShowDuration * 0.6f);
            Assert.True(show.GetAwaiter().IsCompleted);
            Assert.Equal(view.CenterPoint.position, view.Content.position);

            UniTask hide = fade.HideAsync();
            // The hide gets 0.1 s beyond its duration. It must end at EndPoint and leave the view
            // inactive.
            Play.Run(view.HideDuration + 0.1f);
            Assert.True(hide.GetAwaiter().IsCompleted);
            Assert.Equal(view.EndPoint.position, view.Content.position);
            Assert.False(view.gameObject.activeSelf);
        }

        [Fact]
        public void TheLoadingScreenFillsAndGoesAway()
        {
            DiContainer container = Play.Boot();
            var loadingScreen = container.Resolve<ILoadingScreen>();
            Assert.Null(Play.Window<LoadingScreenBehaviour>());

            // The loading task is never awaited. After 5 s the bar must show partial progress,
            // strictly between 0.1 and 0.9.
            loadingScreen.LoadAssets().Forget();
            Play.Run(5f);
            LoadingScreenBehaviour view = Play.Window<LoadingScreenBehaviour>();
            Assert.InRange(view.ProgressBar.fillAmount, 0.1f, 0.9f);

            // Hiding fills the bar to 1 over CompleteProgressDuration and then destroys the view,
            // so that view == null holds.
            UniTask hide = loadingScreen.HideAsync();
            Play.Run(view.CompleteProgressDuration + 0.5f);
            Assert.True(hide.GetAwaiter().IsCompleted);
            Assert.Equal(1f, view.ProgressBar.fillAmount);
            Assert.True(view == null);
        }

        [Fact]
        public void AViewPoolReusesReleasedViews()
        {
            DiContainer container = Play.Boot();
            var root = new GameObject("Root").transform;
            new GameObject("A", typeof(SettingsButtonView)).transform.SetParent(root);
            new GameObject("B", typeof(SettingsButtonView)).transform.SetParent(root);
            // The pool is keyed to "Nowhere", which has no prefab, so it can only hand out the two
            // children collected below; the third Get returns null.
            ViewPool<SettingsButtonView> pool = container.Resolve<ViewPoolFactory>().Create<SettingsButtonView>("Nowhere", root);

            pool.CollectChildren(root);
            var views = new List<SettingsButtonView> { pool.Get(), pool.Get() };
            Assert.All(views, view => Assert.True(view.gameObject.activeSelf));
            Assert.Null(pool.Get());

            SettingsButtonView first = views[0];
            // Releasing deactivates the views and empties the list. The next Get returns one of
            // the released views.
            pool.ReleaseAndClear(views);
            Assert.Empty(views);
            Assert.False(first.gameObject.activeSelf);
            Assert.Contains(pool.Get(), new[] { first, root.GetChild(1).GetComponent<SettingsButtonView>() });
        }

        [Fact]
        public void TheStateMachineExitsBeforeEnteringAndPassesPayloads()
        {
            var machine = new GameStateMachine();
            var log = new List<string>();
            machine.Add(new First(log));
            machine.Add(new Second(log));

            // Every stub state returns an already completed task, so each ChangeState finishes at
            // once and the log can be checked without running frames.
            machine.ChangeState<First>().Forget();
            machine.ChangeState<Second, int>(7).Forget();

            Assert.Equal(new[] { "enter first", "exit first", "enter second 7" }, log);
            // Third was never added to the machine, so changing to it must throw.
            Assert.ThrowsAny<System.Exception>(() => machine.ChangeState<Third>().GetAwaiter().GetResult());
        }

        /// <summary>
        /// First implements IStateWithExit, so the machine calls its Exit before it enters the next
        /// state.
        /// </summary>
        private sealed class First : IGameState, IState, IStateWithExit
        {
            private readonly List<string> _log;
            public First(List<string> log) => _log = log;
            public UniTask Enter() { _log.Add("enter first"); return UniTask.CompletedTask; }
            public UniTask Exit() { _log.Add("exit first"); return UniTask.CompletedTask; }
        }

        /// <summary>
        /// Second takes an int payload and has no Exit, so leaving it adds nothing to the log.
        /// </summary>
        private sealed class Second : IGameState, IStateWithPayload<int>
        {
            private readonly List<string> _log;
            public Second(List<string> log) => _log = log;
            public UniTask Enter(int args) { _log.Add($"enter second {args}"); return UniTask.CompletedTask; }
        }

        private sealed class Third : IGameState, IState
        {
            public UniTask Enter() => UniTask.CompletedTask;
        }
    }
}
