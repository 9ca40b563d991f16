/*
 * Holds one node of the suffix tree behind SubstringIndex. Each node has a label on the edge from
 * its parent, a sorted list of keys, and children sorted by label so they can be binary-searched.
 * IndexSuffix walks a suffix down from the root and splits a child where the suffix leaves its
 * label part way. When the depth budget runs out, it puts the keys on a node marked for
 * brute-force checking. FindNodeForPrefix follows a query the same way, and GetAllIndexes gathers
 * the keys below a node.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZalriLio.SqlServer.SharedGUI.Utils.StringFilter
{
    sealed class SubstringIndexNode : IComparable<String>, IComparable<char[]>
    {
        /// <summary>
        /// Edge label from the parent; null only at the root, which is never compared, since
        /// searches compare children's labels.
        /// </summary>
        readonly String m_Prefix;

        /// <summary>
        /// Searched by binary search and kept ascending; null rather than empty when the node has
        /// no keys.
        /// </summary>
        List<int> m_Indexes;
        /// <summary>
        /// Sorted by label; a new suffix that shares a first character with a child splits that
        /// child instead of adding a sibling.
        /// </summary>
        List<SubstringIndexNode> m_ChildNodes;

        //Determines if the indexed string doesn't fit within the maximum
        //search depth and we should bruteforce search. If this is set, all
        //the searches will be performed with brute force on strings stored in
        //this node.
        bool m_NeedBruteSearch;

        internal SubstringIndexNode() {
            m_Prefix = null;
        }

        SubstringIndexNode(String prefix) {
            m_Prefix = prefix;
        }

        SubstringIndexNode(char[] prefix)
            : this(new String(prefix)) {
        }

        /// <summary>
        /// left + right &gt;&gt; 1 is (left + right) / 2, because + binds before &gt;&gt;. Returns
        /// the child's position when its whole label matches prefix from from onward, otherwise
        /// -(insertion point + 1), which is always negative; returns -1 when from is past the end
        /// or there are no children.
        /// </summary>
        public int IndexOfChildNodeForPrefix(char[] prefix, int from) {
            if (from >= prefix.Length)
                return -1;

            if (m_ChildNodes == null)
                return -1;

            if (m_ChildNodes.Count == 0)
                return -1;

            int left = 0;
            int right = m_ChildNodes.Count - 1;

            while (right >= left)
            {
                int index = left + right >> 1;
                int comparer = m_ChildNodes[index].CompareTo(prefix, from);

                if (comparer == 0)
                    return index;

                if (comparer < 0)
                    left = index + 1;

                if (comparer > 0)
                    right = index - 1;
            }

            return -(left + 1);
        }

        /// <summary>
        /// Returns this node when the query is used up, otherwise the deepest node that can hold a
        /// match, or null; a brute-force node is returned where the rest of the query can't be
        /// followed, because its keys still get checked by the caller.
        /// </summary>
        SubstringIndexNode FindNodeForPrefix(char[] prefix, int from) {
            if (from == prefix.Length)
                return this;

            if (m_ChildNodes == null && m_NeedBruteSearch)
                return this;

            if (m_ChildNodes == null)
                return null;

            int index = IndexOfChildNodeForPrefix(prefix, from);

            // A query that ends inside a child's label compares as smaller and misses. With a
            // child "table" and "tab" left to match, the search stops at that child's position,
            // and the loop below accepts the child because all three characters agree.
            if (index < 0)
            {
                index = -index - 1;

                if (index < m_ChildNodes.Count)
                {
                    SubstringIndexNode node = m_ChildNodes[index];

                    if (node.m_Prefix.Length >= (prefix.Length - from))
                    {
                        for (int i = from; i < prefix.Length; ++i)
                        {
                            if (node.m_Prefix[i - from] != prefix[i])
                            {
                                if (m_NeedBruteSearch)
                                    return this;
                                else
                                    return null;
                            }
                        }

                        return node;
                    }
                }

                if (m_NeedBruteSearch)
                    return this;
                else
                    return null;
            }

            SubstringIndexNode result = m_ChildNodes[index];

            // The whole label is consumed, so the search continues in the child from the next
            // character.
            return result.FindNodeForPrefix(prefix, from + result.m_Prefix.Length);
        }

        public SubstringIndexNode FindNodeForPrefix(String prefix) {
            return FindNodeForPrefix(prefix.ToCharArray(), 0);
        }

        /// <summary>
        /// Returns a new list, so a caller may sort it; a key stored at several nodes appears once
        /// for each of them.
        /// </summary>
        public List<int> GetAllIndexes() {
            List<int> result = m_Indexes == null ? new List<int>() : new List<int>(m_Indexes);

            if (m_ChildNodes != null)
            {
                foreach (SubstringIndexNode m_ChildNode in m_ChildNodes)
                {
                    result.AddRange(m_ChildNode.GetAllIndexes());
                }
            }

            return result;
        }

        public bool NeedsBruteForce {
            get { return m_NeedBruteSearch; }
        }

        /// <summary>
        /// Here left is the upper bound and right the lower, so right ends as the insertion point:
        /// merging 6 into {2, 5, 9} inserts at 2, giving {2, 5, 6, 9}. A key that is already
        /// present is skipped.
        /// </summary>
        void MergeWithIndexes(IEnumerable<int> indexes) {
            if (m_Indexes == null)
            {
                // this should always be called with a sorted list
                m_Indexes = new List<int>(indexes);
                return;
            }

            foreach (int indx in indexes)
            {
                int left = m_Indexes.Count - 1;
                int right = 0;
                bool alreadyFound = false;

                while (left >= right)
                {
                    int middle = left + right >> 1;
                    int middleIndex = m_Indexes[middle];

                    if (middleIndex > indx)
                        left = middle - 1;

                    if (middleIndex < indx)
                        right = middle + 1;

                    if (middleIndex == indx)
                    {
                        alreadyFound = true;
                        break;
                    }
                }

                if (!alreadyFound)
                    m_Indexes.Insert(right, indx);
            }
        }

        /// <summary>
        /// Removing the last key sets the list back to null, the state the rest of the class checks
        /// for.
        /// </summary>
        void RemoveIndex(int index) {
            if (m_Indexes == null)
                return;

            int left = m_Indexes.Count - 1;
            int right = 0;

            while (left >= right)
            {
                int middle = left + right >> 1;
                int middleIndex = m_Indexes[middle];

                if (middleIndex > index)
                    left = middle - 1;

                if (middleIndex < index)
                    right = middle + 1;

                if (middleIndex == index)
                {
                    if (m_Indexes.Count == 1)
                        m_Indexes = null;
                    else
                        m_Indexes.RemoveAt(middle);

                    return;
                }
            }
        }

        void RemoveIndexes(IEnumerable<int> indexes) {
            foreach (int index in indexes)
            {
                RemoveIndex(index);
            }
        }

        /// <summary>
        /// Each level of maxDepth consumes one whole label, not one character.
        /// </summary>
        public void IndexSuffix(char[] str, int from, int maxDepth, ICollection<int> indexes) {
            if (from < str.Length)
            {
                if ((maxDepth == 0 && m_ChildNodes == null) || m_NeedBruteSearch)
                {
                    //maximum depth, or previously reached maximum depth, append indexes and stop indexing
                    //by setting the sticky brute search flag
                    MergeWithIndexes(indexes);
                    m_NeedBruteSearch = true;
                    return;
                }
            }

            // The suffix ends exactly at this node, so the keys belong here.
            if (from >= str.Length)
            {
                MergeWithIndexes(indexes);
                return;
            }

            // Keys that are about to be stored deeper are dropped here; GetAllIndexes on this node
            // still reaches them through the child.
            RemoveIndexes(indexes);

            int index = IndexOfChildNodeForPrefix(str, from);
            SubstringIndexNode node;

            int newFrom;

            if (index < 0)
            {
                index = -index - 1;

                SubstringIndexNode nodeToSplit = null;

                if (m_ChildNodes != null)
                {
                    if (index < m_ChildNodes.Count)
                    {
                        if (m_ChildNodes[index].m_Prefix[0] == str[from])
                            nodeToSplit = m_ChildNodes[index];
                    }

                    // The child that shares the first character may sort on either side of the
                    // insertion point: next to a child "tab", "tax" sorts after it and "taa"
                    // before it.
                    if (nodeToSplit == null && index > 0)
                    {
                        if (m_ChildNodes[index - 1].m_Prefix[0] == str[from])
                        {
                            index--;
                            nodeToSplit = m_ChildNodes[index];
                        }
                    }
                }

                if (nodeToSplit != null)
                {
                    // Counts the characters the suffix shares with the child's label; for "tab"
                    // and "tax" the count is 2.
                    int splitPoint = 1;

                    while (splitPoint < nodeToSplit.m_Prefix.Length && (from + splitPoint) < str.Length)
                    {
                        if (nodeToSplit.m_Prefix[splitPoint] != str[from + splitPoint])
                            break;

                        splitPoint++;
                    }

                    if (splitPoint >= nodeToSplit.m_Prefix.Length)
                    {
                        // split not needed, this is happening because of different indexing 
                        // depth, append to the child

                        char[] nextNodePrefix = new char[str.Length - from];

                        Array.Copy(str, from, nextNodePrefix, 0, nextNodePrefix.Length);

                        node = new SubstringIndexNode(nextNodePrefix);
                        node.m_Indexes = nodeToSplit.m_Indexes;
                        node.MergeWithIndexes(indexes);
                        m_ChildNodes[index] = node;
                        return;
                    }

                    // With one level left and a leaf child, the child is replaced by one
                    // brute-force node labelled with the shared part only, holding both sets of
                    // keys.
                    if (maxDepth <= 1 && nodeToSplit.m_ChildNodes == null)
                    {
                        node = new SubstringIndexNode(nodeToSplit.m_Prefix.Substring(0, splitPoint));
                        node.m_Indexes = nodeToSplit.m_Indexes;
                        node.MergeWithIndexes(indexes);
                        node.m_NeedBruteSearch = true;

                        m_ChildNodes[index] = node;
                        return;
                    }

                    // Otherwise "tab" becomes "ta" over "b", where "b" keeps the old keys,
                    // children and flag, and the recursion below adds "x" beside "b".
                    node = new SubstringIndexNode(nodeToSplit.m_Prefix.Substring(0, splitPoint));
                    m_ChildNodes[index] = node;

                    SubstringIndexNode subNode = new SubstringIndexNode(nodeToSplit.m_Prefix.Substring(splitPoint));
                    subNode.m_Indexes = nodeToSplit.m_Indexes;
                    subNode.m_ChildNodes = nodeToSplit.m_ChildNodes;
                    subNode.m_NeedBruteSearch = nodeToSplit.m_NeedBruteSearch;

                    if (node.m_ChildNodes == null)
                        node.m_ChildNodes = new List<SubstringIndexNode>();

                    node.m_ChildNodes.Add(subNode);

                    newFrom = from + splitPoint;
                }
                else
                {
                    // No child shares the first character, so the remaining suffix becomes one
                    // leaf, inserted at the sorted position so the binary search stays valid.
                    if (m_ChildNodes == null)
                        m_ChildNodes = new List<SubstringIndexNode>();

                    char[] nextNodePrefix = new char[str.Length - from];
                    Array.Copy(str, from, nextNodePrefix, 0, nextNodePrefix.Length);
                    node = new SubstringIndexNode(nextNodePrefix);
                    node.MergeWithIndexes(indexes);
                    m_ChildNodes.Insert(index, node);
                    return;
                }
            }
            else
            {
                node = m_ChildNodes[index];
                newFrom = from + node.m_Prefix.Length;
            }

            // according to the previously conducted logic, we would normally stop when depth < 0,
            // however, indexSuffix gets called only on decision to continue indexing the element
            // hence this extra check

            node.IndexSuffix(str, newFrom, maxDepth - 1, indexes);
        }

        /// <summary>
        /// Trims every list to its count once indexing is done; indexing afterwards still works,
        /// because the lists grow again.
        /// </summary>
        public void Finish() {
            if (m_ChildNodes != null)
            {
                foreach (SubstringIndexNode m_ChildNode in m_ChildNodes)
                {
                    m_ChildNode.Finish();
                }
            }

            if (m_Indexes != null)
                m_Indexes.Capacity = m_Indexes.Count;

            if (m_ChildNodes != null)
                m_ChildNodes.Capacity = m_ChildNodes.Count;
        }

        public int CompareTo(String other) {
            return CompareTo(other.ToCharArray());
        }

        public int CompareTo(char[] other) {
            return CompareTo(other, 0);
        }

        /// <summary>
        /// Returns 0 when the whole label matches other from from onward, even if other goes on;
        /// returns 1 when other ends first or has a smaller character; returns -1 when other has a
        /// larger one.
        /// </summary>
        public int CompareTo(char[] other, int from) {
            int count = m_Prefix.Length;
            int otherCount = other.Length;

            for (int i = 0; i < count; i++)
            {
                if ((i + from) >= otherCount)
                    return 1;

                if (m_Prefix[i] > other[i + from])
                    return 1;

                if (m_Prefix[i] < other[i + from])
                    return -1;
            }

            return 0;
        }
    }
}
