/*
 * Stores filter text for filtered indexes and statistics, keyed by the pair of parent object name
 * and index or statistics name. Statistics use their table's quoted name and new object name both
 * when adding and when looking up. An index is added under its IndexObject's quoted name but
 * looked up under a ViewTableSuperClass's FullyQualifiedName, so a lookup finds the text only when
 * those two strings are equal.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
    using Index = ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter.Index;
    using Statistics = ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter.Statistics;

    internal sealed class IndexFilter
    {
        private readonly Dictionary<IndexFilterKey, string> m_IndexFilterText = new Dictionary<IndexFilterKey, string>();

        internal void AddFilterText(Statistics stats, string filterText)
        {
            // Dictionary.Add throws ArgumentException when the same parent and name pair is added
            // twice.
            m_IndexFilterText.Add(GetFilterTextKey(stats), filterText);
        }

        internal void AddFilterText(Index index, string filterText)
        {
            m_IndexFilterText.Add(GetFilterTextKey(index, index.IndexObject.ToQuotedString()), filterText);
        }

        public void TryGetFilterText(Statistics stats, out string filterText)
        {
            // When no entry exists, TryGetValue sets filterText to null, so callers must test it.
            m_IndexFilterText.TryGetValue(GetFilterTextKey(stats), out filterText);
        }

        public void TryGetFilterText(Index index, ViewTableSuperClass vtsc, out string filterText)
        {
            m_IndexFilterText.TryGetValue(GetFilterTextKey(index, vtsc.FullyQualifiedName), out filterText);
        }

        private static IndexFilterKey GetFilterTextKey(Statistics stats)
        {
            return new IndexFilterKey(stats.Table.ToQuotedString(), stats.NewObjectNode.Object);
        }

        private static IndexFilterKey GetFilterTextKey(Index index, string parentQuotedName)
        {
            return new IndexFilterKey(parentQuotedName, index.NewIndexName);
        }

        /// <summary>
        /// Key with value equality on both strings, compared ordinally and case-sensitively, so
        /// names that differ only in case make different keys.
        /// </summary>
        private sealed class IndexFilterKey
        {
            private string Left { get; }
            private string Right { get; }

            public IndexFilterKey(string left, string right)
            {
                Left = left;
                Right = right;
            }

            private bool Equals(IndexFilterKey other)
            {
                return string.Equals(Left, other.Left) && string.Equals(Right, other.Right);
            }

            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    return false;
                }

                if (ReferenceEquals(this, obj))
                {
                    return true;
                }

                return obj is IndexFilterKey && Equals((IndexFilterKey) obj);
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    // Mixes the two hashes with the multiplier 397 inside unchecked, so overflow
                    // wraps instead of throwing, and a null part counts as 0.
                    return ((Left != null ? Left.GetHashCode() : 0) * 397) ^ (Right != null ? Right.GetHashCode() : 0);
                }
            }
        }
    }
}
