/*
 * Shrinks the private MAX_LIMIT to 3 so six added pages fill two internal dictionaries, turns
 * persistence off, and checks the count and searches that cross both. The statics are shared by
 * every instance of the closed generic type, so they are changed through reflection and reset in
 * finally.
 */
using System.Reflection;
using Oyster.Math;
using PrinoVex.Recovery.Edb;
using Xunit;

namespace EdbConverter.Tests
{
    /// <summary>The advance scan's leaf pages of a table (first record key -> page number), kept in memory.</summary>
    [Collection("EDB engine")]
    public class LeafNodeDictionaryCollectionTests
    {
        [Fact]
        public void CountsItsPagesAndSearchesEveryInternalDictionary()
        {
            FieldInfo limit = typeof(LeafNodeDictionaryCollection<IntX, int>).GetField("MAX_LIMIT", BindingFlags.NonPublic | BindingFlags.Static);
            LeafNodeDictionaryCollection<IntX, int>.m_blPersist = false;
            LeafNodeDictionaryCollection<IntX, int>.IsPersistSet = true;
            // With a limit of 3 the fourth Add starts a second internal dictionary.
            limit.SetValue(null, 3);
            try
            {
                // pages 1-3 (keys 10-30) fill the first dictionary, pages 4-6 (keys 40-60) the second
                LeafNodeDictionaryCollection<IntX, int> leaves = new LeafNodeDictionaryCollection<IntX, int>();
                for (int page = 1; page <= 6; page++) Assert.True(leaves.Add(7, page * 10, page));
                leaves.SortAllArrayLists();
                Assert.Equal(6, leaves.Count);

                int first, second, third;
                // Key 25 lies between keys 20 and 30 and yields pages 3 and 2; key 45 in the
                // second dictionary yields 5 and 4.
                Assert.True(leaves.Search(25, out first, out second));
                Assert.Equal((3, 2), (first, second));
                Assert.True(leaves.Search(45, out first, out second));
                Assert.Equal((5, 4), (first, second));
                // SearchTest also returns the following page, 6.
                Assert.True(leaves.SearchTest(45, out first, out second, out third));
                Assert.Equal((5, 4, 6), (first, second, third));

                // With a single page, a key above its only key still finds page 1.
                LeafNodeDictionaryCollection<IntX, int> onePage = new LeafNodeDictionaryCollection<IntX, int>();
                onePage.Add(8, 10, 1);
                Assert.True(onePage.Search(15, out first, out second));
                Assert.Equal(1, first);
            }
            finally
            {
                // Puts back 20000000 and clears IsPersistSet; m_blPersist stays false.
                limit.SetValue(null, 20000000);
                LeafNodeDictionaryCollection<IntX, int>.IsPersistSet = false;
            }
        }
    }
}
