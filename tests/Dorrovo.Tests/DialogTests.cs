/*
 * Drives the dialog system end to end through the test host. Dialogs are loaded from the
 * repository or parsed from CSV text, then run by DialogRunner against the shared inventory with a
 * view that shows nothing. Their effects are read back from item counts, playing audio and the
 * lines written to Debug.Lines. Other tests cover seen-state saving and invalidation, cancelling a
 * line in the real window presenter, item placeholder substitution, preloading, option conditions
 * and the typewriter's timing.
 */
using System.Linq;
using Cysharp.Threading.Tasks;
using System.Threading;
using Dorrovo.Audio;
using Dorrovo.Dialog;
using Dorrovo.Dialog.Cheats;
using Dorrovo.Dialog.Csv;
using Dorrovo.Dialog.Model;
using Dorrovo.Dialog.Save;
using Dorrovo.Dialog.Service;
using Dorrovo.Dialog.Text;
using Dorrovo.Dialogue;
using Dorrovo.Items;
using Dorrovo.Windows.DialogWindow;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Xunit;

namespace Dorrovo.Tests
{
    public sealed class DialogTests
    {
        /// <summary>
        /// Finishes the repository's asynchronous load at once; for an id with no CSV entry the
        /// result is null, as the preload test shows.
        /// </summary>
        private static DialogData Load(string id) => TestGame.Finish(TestGame.Get<DialogRepository>().GetAsync(id));

        /// <summary>
        /// Runs a dialog to its end with no window, so item commands change the inventory resolved
        /// from the test host.
        /// </summary>
        private static void Run(DialogData dialog)
            => TestGame.Finish(TestGame.Get<DialogRunner>().RunAsync(dialog,
                new CheatWorldContext(TestGame.Get<Inventory>()), new NullDialogView(), CancellationToken.None));

        /// <summary>
        /// Boots a fresh test host, initializes its audio service and returns the inventory the
        /// dialogs will change.
        /// </summary>
        private static Inventory Start()
        {
            TestGame.Start();
            TestGame.Get<AudioService>().Initialize();
            return TestGame.Get<Inventory>();
        }

        [Fact]
        public void AStrangerWithoutAKeyIsOfferedNoTrade()
        {
            Inventory inventory = Start();
            Run(Load("merchant"));

            // Without the key the merchant gives no coin, and nothing is logged as an error.
            Assert.Equal(0, inventory.GetCount("coin"));
            Assert.DoesNotContain(Debug.Lines, l => l.Contains("[Error]"));
        }

        [Fact]
        public void AFriendOfTheGuardGetsAGiftAndTradesTheKey()
        {
            Inventory inventory = Start();
            DialogData guard = Load("guard");
            Run(guard);
            // The guard dialog is marked seen before the merchant runs. The key it gave is checked
            // first, so the later count of zero shows the trade took it.
            TestGame.Get<DialogSeenService>().MarkSeen(guard);
            Assert.Equal(1, inventory.GetCount("key"));
            Run(Load("merchant"));
            // A little over a second of frames passes before the Market music is looked for among
            // the playing sources.
            EngineLoop.RunSeconds(1.1f);

            Assert.Equal(0, inventory.GetCount("key"));
            // Four coins: three from the trade, which uses GiveItem:coin:3 as the seen-state test
            // shows, plus one from the gift in the test's name.
            Assert.Equal(4, inventory.GetCount("coin"));
            Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.clip.name == "Market");
        }

        [Fact]
        public void SeenStateSurvivesASaveUntilTheTextChanges()
        {
            Start();
            var seen = TestGame.Get<DialogSeenService>();
            DialogData merchant = Load("merchant");
            seen.MarkSeen(merchant);
            var save = new DialogSaveData();
            // Writing to a save and then loading an empty one clears the seen flag; loading the
            // written save brings it back.
            seen.WriteTo(save);
            seen.LoadFrom(new DialogSaveData());
            Assert.False(seen.IsSeen("merchant"));
            seen.LoadFrom(save);

            string csv = Addressables.LoadAssetAsync<TextAsset>("Dialogs/merchant.csv").Result.text;
            // Changing only a command argument leaves the dialog seen, while changing a spoken
            // line clears it. So the change check follows the dialog's text, not its command
            // parameters.
            seen.InvalidateIfChanged(DialogCsvParser.Parse(csv.Replace("GiveItem:coin:3", "GiveItem:coin:5"), "merchant"));
            Assert.True(seen.IsSeen("merchant"));
            seen.InvalidateIfChanged(DialogCsvParser.Parse(csv.Replace("Safe travels.", "Farewell."), "merchant"));
            Assert.False(seen.IsSeen("merchant"));
        }

        [Fact]
        public void CancellingALineAfterItsWindowClosedEndsTheWait()
        {
            Play.Boot();
            var view = TestGame.Get<DialogWindowPresenter>();
            var cts = new CancellationTokenSource();
            view.OpenAsync(cts.Token);
            UniTask line = view.ShowLineAsync(new ReplicaLine("1", "hero", "Hello.", new CharacterAnimation[0]), cts.Token);

            // The window is closed before the token is cancelled, yet the pending line must still
            // complete with a cancellation rather than stay pending.
            view.CloseAsync();
            cts.Cancel();

            // GetResult on the completed awaiter rethrows the cancellation.
            UniTask.Awaiter wait = line.GetAwaiter();
            Assert.True(wait.IsCompleted);
            Assert.ThrowsAny<System.OperationCanceledException>(() => wait.GetResult());
        }

        [Fact]
        public void ItemPlaceholdersShowTheItemNames()
        {
            Start();
            Assert.True(Load("merchant").TryGetNode("offer", out DialogNodeBase node));
            var choice = (ChoiceNode)node;
            var text = TestGame.Get<TextSubstitutionService>();

            // The option's placeholders become the item display names.
            Assert.Equal("Trade your Rusty Key for 3 Silver Coin.", text.Substitute(choice.Options[0].Text));
            // A placeholder with an empty id stays as written, while {item:gem} becomes gem.
            Assert.Equal("A gem and {item:}", text.Substitute("A {item:gem} and {item:}"));
        }

        [Fact]
        public void PreloadingTheContentLogsNoErrorAndAnUnknownIdIsNull()
        {
            Start();
            var repository = TestGame.Get<DialogRepository>();
            // Preloading every dialog must log no error, which the Debug.Lines check right after
            // verifies.
            TestGame.Finish(repository.PreloadAllAsync());
            Assert.DoesNotContain(Debug.Lines, l => l.Contains("[Error]"));

            Assert.Null(Load("nobody"));
            // An unknown id yields null and a logged message naming that id.
            Assert.Contains(Debug.Lines, l => l.Contains("No CSV entry found for dialogId 'nobody'"));
        }

        [Fact]
        public void BadConditionsHideOptionsAndAChoiceWithNoneLeftEndsTheDialog()
        {
            Inventory inventory = Start();
            // The CSV starts with a header row; DIALOG names the start node and NODE rows give a
            // node and its kind. Option o1's condition has no comparison and o2 needs a key the
            // empty inventory lacks. Both options hide, the choice ends the dialog, and the gift
            // command never gives its coin.
            Run(DialogCsvParser.Parse(string.Join("\n",
                "Type,Id,A,B,C",
                "DIALOG,d,pick",
                "NODE,pick,CHOICE",
                "OPTION,o1,Broken,ItemCount:key,gift",
                "OPTION,o2,Hidden,ItemCount:key>0,gift",
                "NODE,gift,COMMAND,end",
                "CMD,c1,GiveItem:coin:1",
                "NODE,end,END"), "d"));

            Assert.Equal(0, inventory.GetCount("coin"));
            Assert.Contains(Debug.Lines, l => l.Contains("Condition error in option 'o1'"));
            Assert.Contains(Debug.Lines, l => l.Contains("No visible options in ChoiceNode 'pick'"));
        }

        [Fact]
        public void TypewriterRevealsCharactersByTheirDelaysThenBlinks()
        {
            Start();
            var settings = TestGame.Get<TypewriterSettings>();
            var typewriter = new DialogueTypewriter(TestGame.Get<AudioService>(), settings.TypeSound,
                settings.DefaultCharDelay, settings.CustomCharDelays, settings.CursorBlinkInterval, 0.5f);
            // Single throws unless exactly one source is named UiSource; the cursor one-shots are
            // counted on it.
            AudioSource ui = Object.FindObjectsOfType<AudioSource>().Single(s => s.name == "UiSource");
            typewriter.SetText("Hi, yo");

            // The ticks add up: at 0.06 s three characters show, at 0.16 s five, and at 0.26 s all
            // six of "Hi, yo", with typing complete.
            typewriter.Tick(0.06f);
            Assert.Equal(3, typewriter.GetVisibleCharacterCount());
            typewriter.Tick(0.1f);
            Assert.Equal(5, typewriter.GetVisibleCharacterCount());
            typewriter.Tick(0.1f);
            Assert.True(typewriter.IsTypingComplete);
            Assert.Equal(6, typewriter.GetVisibleCharacterCount());
            // Half a second after typing ends the count reads seven, one past the text, which is
            // how the test sees the blinking cursor appear.
            typewriter.Tick(0.5f);
            Assert.Equal(7, typewriter.GetVisibleCharacterCount());
            // By this point five Cursor one-shots at volume 0.6 have played on the UI source.
            Assert.Equal(5, ui.OneShots.Count(s => s.clip.name == "Cursor" && s.volume == 0.6f));
        }
    }
}
