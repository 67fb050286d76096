/*
 * Checks the static cheat registry. A second lookup with the same key and type returns the first
 * cheat and keeps its first default. The same key under another type makes a separate entry.
 * Disposing the handle from AddAction removes that action. Tests in this assembly run one at a
 * time because this registry and other static state carry over between them.
 */
using Dorrovo.Cheats.Components;
using Dorrovo.Cheats.Core;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dorrovo.Tests
{
    public sealed class CheatTests
    {
        [Fact]
        public void ValuesKeepTheirFirstDefaultAndTypesKeepKeysApart()
        {
            // Clear comes first because the container is static and earlier tests leave cheats in
            // it.
            CheatContainer.Clear();
            CheatBool first = CheatContainer.GetBool("Key", true);
            CheatBool again = CheatContainer.GetBool("Key", false);
            CheatString other = CheatContainer.GetString("Key", "text");

            Assert.Same(first, again);
            Assert.True(again.Value);
            Assert.Equal("text", other.Value);
            // There are two entries: the bool under "Key" and the string under the same key.
            Assert.Equal(2, CheatContainer.GetCheats().Count);
        }

        [Fact]
        public void RemovingAnActionHandleDropsItFromTheList()
        {
            CheatContainer.Clear();
            int runs = 0;
            var handle = CheatContainer.AddAction("Run", () => runs++);
            ((CheatAction)CheatContainer.GetCheats()[0]).Action();
            handle.Dispose();

            Assert.Equal(1, runs);
            Assert.Empty(CheatContainer.GetCheats());
        }
    }
}
