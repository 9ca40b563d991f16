using System;
using System.Linq;
using ZalriLio.SqlPrompt.Cache.CandidateCollections;
using Xunit;

namespace Backend.Tests.SqlPrompt
{
    /// <summary>
    /// Candidate lookup by prefix through the cache's radix tree.
    /// </summary>
    public class CandidateTrieTests
    {
        private static PrefixRadixTreeDictionary<string> Names(bool caseSensitive, params string[] names)
        {
            var tree = new PrefixRadixTreeDictionary<string>(caseSensitive);
            foreach (var name in names)
            {
                tree.Add(name, name);
            }
            return tree;
        }

        [Fact]
        public void FindsNamesByPrefixInKeyOrder()
        {
            var tree = Names(false, "Orders", "OrderLines", "Customers", "Order");

            Assert.Equal(new[] { "Order", "OrderLines", "Orders" }, tree.PrefixFind("ORD").ToArray());
            Assert.Equal(new[] { "Customers", "Order", "OrderLines", "Orders" }, tree.Values.ToArray());
            Assert.Equal("OrderLines", tree.Find("orderlines"));
            Assert.Empty(tree.PrefixFind("Prod"));
            Assert.Null(tree.Find("Ord"));
            Assert.Equal(4, tree.Count);
        }

        [Fact]
        public void CaseInsensitiveSearchInACaseSensitiveTreeFollowsBothCases()
        {
            var tree = Names(true, "Orders", "orderDate", "Customers");

            Assert.Equal(new[] { "Orders" }, tree.PrefixFind("Ord").ToArray());
            Assert.Equal(new[] { "Orders", "orderDate" }, tree.PrefixFind("ord", false).OrderBy(n => n, StringComparer.Ordinal).ToArray());
        }

        [Fact]
        public void ACaselessLetterIsFollowedOnceInACaseInsensitiveSearch()
        {
            var tree = Names(true, "\u9867\u5BA2", "\u6CE8\u6587");

            Assert.Equal(new[] { "\u9867\u5BA2" }, tree.PrefixFind("\u9867", false).ToArray());
        }

        [Fact]
        public void AddingAKeyTwiceIsRefused()
        {
            var tree = Names(false, "Orders");

            Assert.ThrowsAny<Exception>(() => tree.Add("ORDERS", "again"));
            Assert.Equal("Orders", tree.Find("orders"));
        }
    }
}
