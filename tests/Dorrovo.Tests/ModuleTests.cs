/*
 * Covers three standalone services from the test host: the inventory's counting, the category
 * logger with long logs built from several appends, and the random source's ranges, dice and
 * weighted picks. Each test starts a fresh host. Tests that count log output clear Debug.Lines
 * first, so only their own lines are checked.
 */
using System.Collections.Generic;
using System.Linq;
using Dorrovo.Items;
using Dorrovo.LoggerModule;
using Dorrovo.Utils.Random;
using UnityEngine;
using Xunit;

namespace Dorrovo.Tests
{
    public sealed class ModuleTests
    {
        /// <summary>
        /// This path is passed to GetLogger. The prefixes asserted below show the category is taken
        /// from the folder and file name under Scripts, without the extension.
        /// </summary>
        private const string HeroFile = "D:\\Game\\Assets\\Scripts\\Raids\\Hero.cs";

        /// <summary>
        /// A minimal weighted entry for TryGetRandomByWeight, holding a value and its weight.
        /// </summary>
        private sealed class Weighted : IRandomWeightData<string>
        {
            public Weighted(string value, float weight) => (RandomValue, RandomWeight) = (value, weight);
            public string RandomValue { get; }
            public float RandomWeight { get; }
        }

        [Fact]
        public void InventoryCountsAndDropsEmptiedItems()
        {
            TestGame.Start();
            var inventory = TestGame.Get<Inventory>();
            inventory.Add("key", 2);
            inventory.Add("key", 1);
            // Removing an item that was never held leaves its count at zero.
            inventory.Remove("coin", 1);
            Assert.Equal(3, inventory.GetCount("key"));
            Assert.Equal(0, inventory.GetCount("coin"));

            // Removing more than is held empties the item. The later add then starts from zero and
            // gives 1.
            inventory.Remove("key", 5);
            inventory.Add("key", 1);
            Assert.Equal(1, inventory.GetCount("key"));
        }

        [Fact]
        public void CategoryLogPrefixesItsCategoryAndBuildsLongLogs()
        {
            TestGame.Start();
            ICategoryLog log = TestGame.Get<ILogProvider>().GetLogger(HeroFile);
            Debug.Lines.Clear();
            log.Log("hit");
            log.AppendLog("report", "body");
            // AppendFirstLog puts its text in front of what was appended before, so the completed
            // long log reads "head body".
            log.AppendFirstLog("report", "head ");
            log.CompleteLog("report");

            // Each logged entry is the category prefix and the message, followed by a blank line.
            Assert.StartsWith("[Raids\\Hero] hit\n\n", Debug.Lines[0]);
            Assert.StartsWith("[Raids\\Hero] head body\n\n", Debug.Lines[1]);
            // GetLogger returns the same logger for the same path.
            Assert.Same(log, TestGame.Get<ILogProvider>().GetLogger(HeroFile));
        }

        [Fact]
        public void CompletedLongLogsStartAgainEmptyAndDeactivationSilencesOnlyLog()
        {
            TestGame.Start();
            ICategoryLog log = TestGame.Get<ILogProvider>().GetLogger(HeroFile);
            Debug.Lines.Clear();
            log.AppendLog("a", "first");
            // Completing a long log removes it: "b" starts fresh, and completing "a" a second time
            // logs a not-started error.
            log.CompleteLog("a");
            log.AppendLog("b", "second");
            log.CompleteLog("b");
            log.CompleteLog("a");
            // After Deactivate, Log writes nothing while LogError still writes, with [Error] in
            // front of the category.
            log.Deactivate();
            log.Log("quiet");
            log.LogError("loud");

            // Only the first line of each entry is compared, which drops the blank line after the
            // message.
            Assert.Equal(new[]
            {
                "[Raids\\Hero] first", "[Raids\\Hero] second",
                "[Error] [Raids\\Hero] Long log 'a' not started.", "[Error] [Raids\\Hero] loud",
            }, Debug.Lines.Select(l => l.Split('\n')[0]));
        }

        [Fact]
        public void RandomRangesStayWithinTheirBounds()
        {
            TestGame.Start();
            IRandom random = TestGame.Get<IRandom>();
            // Range's upper bound is exclusive: 300 rolls of Range(1, 7) are expected to cover
            // exactly 1 to 6.
            int[] rolls = Enumerable.Range(0, 300).Select(_ => random.Range(1, 7)).ToArray();
            // Dice(3, 6) totals are expected to stay within 3 to 18, the span of three rolls of 1
            // to 6.
            int[] dice = Enumerable.Range(0, 300).Select(_ => random.Dice(3, 6)).ToArray();

            Assert.Equal(Enumerable.Range(1, 6), rolls.Distinct().OrderBy(v => v));
            Assert.InRange(dice.Min(), 3, 18);
            Assert.InRange(dice.Max(), 3, 18);
            // Reversed bounds are swapped, so Range(5, 2) gives 2 to 4, with the upper end still
            // excluded.
            Assert.All(Enumerable.Range(0, 100), _ => Assert.InRange(random.Range(5, 2), 2, 4));
        }

        [Fact]
        public void RandomRejectsEmptyAndNonPositiveInputs()
        {
            TestGame.Start();
            IRandom random = TestGame.Get<IRandom>();
            Debug.Lines.Clear();
            var weights = new List<IRandomWeightData<string>> { new Weighted("never", 0f), new Weighted("always", 2f) };

            // A zero weight is never picked: all fifty draws return the entry with weight 2.
            Assert.All(Enumerable.Range(0, 50), _ => Assert.True(random.TryGetRandomByWeight(weights, out string v) && v == "always"));
            // An empty list yields false and a null value.
            Assert.False(random.TryGetRandomByWeight(new List<IRandomWeightData<string>>(), out string none));
            Assert.Null(none);
            Assert.Equal(0, random.Next(0));
            Assert.Equal(0, random.Dice(0, 6));
            // Next(0) and Dice(0, 6) both return 0, and exactly two error lines are logged across
            // these calls.
            Assert.Equal(2, Debug.Lines.Count(l => l.StartsWith("[Error]")));
        }
    }
}
