/*
 * Builds a lower-cased suffix tree over names so that any substring, and not only a prefix, leads
 * to the integer keys of the names that contain it. IndexString pushes each suffix into
 * SubstringIndexNode.IndexSuffix with a depth budget, and FinishIndexing trims storage afterwards.
 * IndexesForString walks to the node for the query, gathers its keys, removes duplicates and,
 * where depth was capped, checks each key with the caller's delegate.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.SqlServer.SharedGUI.Utils.StringFilter {
    sealed class SubstringIndex {
        readonly SubstringIndexNode m_RootNode = new SubstringIndexNode();
        readonly int m_MaxDepth;

        /// <summary>
        /// The query is compared character by character against the lower-cased text that
        /// IndexString stored; an empty query reaches the root and so returns every key.
        /// </summary>
        public IList<int> IndexesForString(String str, MatchesSubstring keyRetriever) {
            SubstringIndexNode node = m_RootNode.FindNodeForPrefix(str);

            if (node == null)
                return new int[0];

            var indexes = node.GetAllIndexes();

            if (indexes == null || indexes.Count == 0)
                return indexes;

            // One key turns up under several suffixes, so sorting and then dropping adjacent
            // repeats leaves each key once: {5, 2, 5, 9} becomes {2, 5, 9}.
            indexes.Sort();
            List<int> newIndexes = new List<int>(indexes.Count);
            newIndexes.Add(indexes[0]);

            for (int i = 1; i < indexes.Count; ++i)
            {
                if (newIndexes[newIndexes.Count - 1] != indexes[i])
                    newIndexes.Add(indexes[i]);
            }

            indexes = newIndexes;

            // A brute-force node holds keys for names whose text went past the depth limit, so
            // those names may not contain the query; keyRetriever is called with each key and the
            // query, and only the keys for which it returns true are kept.
            if (node.NeedsBruteForce)
            {
                newIndexes = new List<int>(indexes.Count);

                for (int i = 0; i < indexes.Count; ++i)
                {
                    if (keyRetriever(indexes[i], str))
                        newIndexes.Add(indexes[i]);
                }

                indexes = newIndexes;
            }

            return indexes;
        }

        public SubstringIndex()
            : this(4) {
        }

        public SubstringIndex(int maxDepth) {
            m_MaxDepth = maxDepth;
        }

        public void IndexString(String str, ICollection<int> indexes, Boolean substrings) {
            if (String.IsNullOrEmpty(str))
                return;

            if (indexes == null || indexes.Count == 0)
                return;

            str = str.ToLower();

            // Sorted here because a node's first MergeWithIndexes copies the collection as its
            // sorted list.
            if (indexes.Count > 1)
            {
                Int32[] newIndexes = new Int32[indexes.Count];
                indexes.CopyTo(newIndexes, 0);
                Array.Sort(newIndexes);
                indexes = newIndexes;
            }

            char[] chars = str.ToCharArray();

            IndexString(chars, 0, indexes);

            // Indexing every suffix lets a prefix lookup match at any position in the name.
            if (substrings)
            {
                for (int i = 1; i < str.Length; ++i)
                    IndexString(chars, i, indexes);
            }
        }

        private static Boolean IsPrefix(char[] str, int from, String prefix) {
            if ((str.Length - from) < prefix.Length)
                return false;

            for (int i = 0; i < prefix.Length; ++i)
            {
                if (str[i + from] != prefix[i])
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Chooses the depth for one suffix. With the default depth of 4 and the name
        /// "dbo.getuser", the suffix at position 3 starts with '.', giving 6, and because 3 is
        /// under 4 it gains 1 more, giving 7; the suffix at position 0 gets 4 + 4 = 8.
        /// </summary>
        void IndexString(char[] str, int from, ICollection<int> indexes) {
            int myMaxDepth = m_MaxDepth;

            //add extra depth for pre-words of stored procs
            if (from > 0 && str[from] == '.')
                myMaxDepth = myMaxDepth + 2;
            else if (from > 0 && (from + 1 < str.Length) && str[from + 1] == '.')
                myMaxDepth = myMaxDepth + 1;
            else if (from > 0 && (from + 2 < str.Length) && str[from + 2] == '.')
                myMaxDepth = myMaxDepth + 1;

            if (IsPrefix(str, from, "proc") || IsPrefix(str, from, "roce") || IsPrefix(str, from, "stor")
                || IsPrefix(str, from, "tore"))
            {
                myMaxDepth = myMaxDepth + 2;
            }
            else if (from < 4)
            {
                // Increase the max depth for the first three characters, because otherwise these objects 
                // would all get hung off of one or two keys as their leading indexes from the root node 
                // would have grown too large.
                myMaxDepth = myMaxDepth + (4 - from);
            }

            m_RootNode.IndexSuffix(str, from, myMaxDepth, indexes);
        }

        public void FinishIndexing() {
            m_RootNode.Finish();
        }
    }
}
