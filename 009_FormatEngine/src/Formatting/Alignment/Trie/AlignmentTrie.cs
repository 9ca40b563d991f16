/*
 * Builds a tree of token ranges, each carrying an AlignmentSet of formatting rules, while the
 * formatter walks the syntax tree. It listens to FragmentStack push and pop events to keep its own
 * stack of currently open fragment ranges. When a rule set is first requested for a range, the
 * indexer creates a node, places it under the innermost open fragment node containing the range's
 * start, descends through children matched by NodeComparer, and moves children matched by
 * NodeChildComparer under the new node. ValuesForToken later gathers the stored ranges found for a
 * token's offset, and enumeration yields every stored node from a flat lookup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Helpers.Comparers;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleCollection.Rules;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.Alignment.Trie
{
    /// <summary>
    /// Rule slots for one token range; single rules are replaced by assignment, while Breaks and
    /// Verticals accumulate in lists created here.
    /// </summary>
    internal class AlignmentSet
    {
        public AlignmentSet()
        {
            Breaks     = new List<BreakRule>();
            Verticals  = new List<VerticallyLinkedTokensRule>();
        }

        public RelativeAlignmentRule Relative { get; set; }
        public WhitespaceRule Whitespace { get; set; }
        public OffsetRule Offset { get; set; }
        public CollapseIfShortRule CollapseIfShort { get; set; }
        public TSqlParserToken SwappedWith { get; set; }
        public OffsetIfBrokenRule OffsetIfBroken { get; set; }
        public IList<BreakRule> Breaks { get; }
        public IList<VerticallyLinkedTokensRule> Verticals { get; }

        public override string ToString()
        {
            // Lists only Offset, Relative, Whitespace, Verticals and Breaks; CollapseIfShort,
            // SwappedWith and OffsetIfBroken are left out of the text.
            var substrings = new List<string>();
            if (Offset != null)           substrings.Add($"Offset [{Offset}]");
            if (Relative != null)         substrings.Add($"RelativeRule [{Relative}]");
            if (Whitespace != null)       substrings.Add($"Whitespace [{Whitespace}]");
            if (Verticals.Any())          substrings.Add($"Verticals [{string.Join(", ", Verticals)}]");
            if (Breaks.Any())             substrings.Add($"Breaks [{string.Join(", ", Breaks)}]");

            return string.Join(", ", substrings);
        }
    }

    /// <summary>
    /// Children are kept sorted by TokenRange so BinarySearcher can search them; the root has a
    /// null range and a null rule set.
    /// </summary>
    internal class Node: IRangeWithAlignments
    {
        public TokenRange TokenRange { get; }
        public AlignmentSet Alignments { get; }
        public SortedList<TokenRange, Node> Children { get; }
        public Node(TokenRange tokenRange, AlignmentSet alignments)
        {
            TokenRange = tokenRange;
            Alignments = alignments;
            Children = new SortedList<TokenRange, Node>();
        }

        public override string ToString()
        {
            return $"TokenRange [{TokenRange}] with AlignmentSet [{Alignments}]";
        }
    }

    internal class AlignmentTrie : IEnumerable<IRangeWithAlignments>
    {
        /// <summary>
        /// The root is never put in the lookup and never returned by ValuesForToken.
        /// </summary>
        private readonly Node                            m_Root;
        /// <summary>
        /// Open fragment ranges, innermost on top; an entry's Node stays null until a rule set for
        /// that exact range is created, except the bottom entry, which points to the root.
        /// </summary>
        private readonly Stack<TokenRangeWithNode>       m_FragmentStack;
        /// <summary>
        /// Holds one node per range and backs enumeration, which therefore follows dictionary order
        /// rather than tree order.
        /// </summary>
        private readonly Dictionary<TokenRange, Node>    m_ValueLookup;

        public AlignmentTrie(FragmentStack fragmentStack)
        {
            m_Root          = new Node(null, null);
            m_FragmentStack = new Stack<TokenRangeWithNode>();
            m_ValueLookup   = new Dictionary<TokenRange, Node>();
            
            // The trie learns which fragments are open only through these events, so it must exist
            // before the walk that raises them.
            fragmentStack.FragmentPushed += FragmentStackOnFragmentPushed;
            fragmentStack.FragmentPopped += FragmentStackOnFragmentPopped;
        }

        public IEnumerator<IRangeWithAlignments> GetEnumerator()
        {
            return m_ValueLookup.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// A single-token lookup uses the range from the token to itself.
        /// </summary>
        public AlignmentSet this[TSqlParserToken token] => this[token, token];

        public AlignmentSet this[TokenRange tokenRange] => this[tokenRange.Start, tokenRange.End];

        /// <summary>
        /// Get-or-create: reading a range that is not stored adds an empty AlignmentSet for it, so
        /// lookups change the trie.
        /// </summary>
        public AlignmentSet this[TSqlParserToken start, TSqlParserToken end]
        {
            get
            {
                var range = new TokenRange(start, end);

                // Compared by Offset, so equal offsets are allowed, as in single-token ranges.
                if (end.Offset < start.Offset)
                {
                    throw new ArgumentException($"End cannot be before Start line {start.Line}");
                }

                Node result;
                if (!m_ValueLookup.TryGetValue(range, out result))
                {
                    Add(range);
                    return m_ValueLookup[range].Alignments;
                }

                return result.Alignments;
            }
        }

        private void FragmentStackOnFragmentPushed(TSqlFragment sqlFragment)
        {
            var tokenRange = GetTokenRangeForFragment(sqlFragment);

            // Nested fragments covering the same token range share one stack entry; fragments
            // without token information all map to TokenRange.Empty.
            if (m_FragmentStack.Count == 0 || !Equals(m_FragmentStack.Peek().TokenRange, tokenRange))
            {
                var entry = new TokenRangeWithNode(tokenRange);
                if (m_FragmentStack.Count == 0)
                {
                    // The first fragment pushed is bound to the root, so any range can fall back
                    // to being placed under it.
                    entry.Node = m_Root;
                }
                m_FragmentStack.Push(entry);
            }
        }

        private void FragmentStackOnFragmentPopped(TSqlFragment sqlFragment)
        {
            var tokenRange = GetTokenRangeForFragment(sqlFragment);

            // Pops only when the top matches, mirroring the push side, where a same-range push
            // adds no entry.
            if (Equals(m_FragmentStack.Peek().TokenRange, tokenRange))
            {
                m_FragmentStack.Pop();
            }
        }

        private static TokenRange GetTokenRangeForFragment(TSqlFragment fragment)
        {
            return fragment.HasTokenInformation() ? fragment.AsTokenRange() : TokenRange.Empty;
        }

        private void Add(TokenRange tokenRange)
        {
            var set = new AlignmentSet();
            var node = new Node(tokenRange, set);

            // Peek needs at least one open fragment; on an empty stack it throws
            // InvalidOperationException.
            var current = m_FragmentStack.Peek();
            // A range equal to the innermost open fragment is bound to that entry, so ranges
            // created later inside that fragment are placed under this node.
            if (Equals(current.TokenRange, tokenRange))
            {
                current.Node = node;
            }

            var offset = tokenRange.Start.Offset;
            // Stack enumeration runs from top to bottom, so the first fragment with a node whose
            // range contains the new start offset is the innermost one; when the range equals the
            // top fragment's range this loop places nothing and placement starts from the root.
            foreach (var fragment in m_FragmentStack)
            {
                if (!Equals(current.TokenRange, tokenRange) && fragment.TokenRange.Contains(offset) && fragment.Node != null)
                {
                    Place(node, fragment.Node);
                    return;
                }
            }
            Place(node, m_Root);
        }

        private void Place(Node node, Node nodeToPlaceIn)
        {
            var tokenRange = node.TokenRange;
            while (true)
            {
                // Values is a live view of the SortedList, so the RemoveAt below is seen by the
                // next search.
                var children = nodeToPlaceIn.Children.Values;
                var index = BinarySearcher.BinaryIndexOf(children, new NodeComparer(tokenRange.Start.Offset, tokenRange.End.Offset));
                // A child matched by NodeComparer for the new range's offsets becomes the new
                // parent, and the search repeats one level down.
                if (index != -1)
                {
                    nodeToPlaceIn = children[index];
                    continue;
                }

                if (nodeToPlaceIn.Children.Count > 0)
                {
                    // Each child matched by NodeChildComparer is moved from the parent into the
                    // new node, one at a time, searching again after each removal until none
                    // match.
                    index = BinarySearcher.BinaryIndexOf(children, new NodeChildComparer(tokenRange.Start.Offset, tokenRange.End.Offset));
                    while (index != -1)
                    {
                        var nodeToSplice = children[index];
                        nodeToPlaceIn.Children.RemoveAt(index);
                        node.Children.Add(nodeToSplice.TokenRange, nodeToSplice);
                        index = BinarySearcher.BinaryIndexOf(children, new NodeChildComparer(tokenRange.Start.Offset, tokenRange.End.Offset));
                    }
                }
                break;
            }
            // Both Adds throw ArgumentException on a duplicate range; the indexer calls Add only
            // when the lookup has no node for it.
            nodeToPlaceIn.Children.Add(tokenRange, node);
            m_ValueLookup.Add(tokenRange, node);
        }

        /// <summary>
        /// Returns the nodes found for the token's offset, each descendant before its ancestors, so
        /// the innermost ranges come first; the root is never included.
        /// </summary>
        public IList<IRangeWithAlignments> ValuesForToken(TSqlParserToken token)
        {
            var result = new List<IRangeWithAlignments>();
            ValuesForToken(token.Offset, m_Root, result);
            return result;
        }

        private void ValuesForToken(int tokenOffset, Node nodeToCheck, ICollection<IRangeWithAlignments> values)
        {
            var children = nodeToCheck.Children.Values;
            // Besides the matched child, its immediate neighbours are checked with Contains, since
            // the binary search yields one match; siblings further than one position away are not
            // visited.
            var index = BinarySearcher.BinaryIndexOf(children, new NodeComparer(tokenOffset, tokenOffset));
            if (index != -1)
            {
                var child = children[index];
                var adjacentNodeBefore = CheckForAdjacentMatchBefore(children, index, tokenOffset);
                if (adjacentNodeBefore != null)
                {
                    ValuesForToken(tokenOffset, adjacentNodeBefore, values);
                }
                ValuesForToken(tokenOffset, child, values);
                var adjacentNodeAfter = CheckForAdjacentMatchAfter(children, index, tokenOffset);
                if (adjacentNodeAfter != null)
                {
                    ValuesForToken(tokenOffset, adjacentNodeAfter, values);
                }
            }
            // Added after recursing, so descendants precede ancestors in the result.
            if (!ReferenceEquals(nodeToCheck, m_Root))
            {
                values.Add(nodeToCheck);
            }
        }

        private static Node CheckForAdjacentMatchBefore(IList<Node> children, int index, int tokenOffset)
        {
            // There is no sibling before the first child.
            if (index == 0)
            {
                return null;
            }
            var adjacentNodeBefore = children[index - 1];
            return adjacentNodeBefore.TokenRange.Contains(tokenOffset) ? adjacentNodeBefore : null;
        }

        private static Node CheckForAdjacentMatchAfter(IList<Node> children, int index, int tokenOffset)
        {
            // There is no sibling after the last child.
            if (index >= children.Count - 1)
            {
                return null;
            }
            var adjacentNodeAfter = children[index + 1];
            return adjacentNodeAfter.TokenRange.Contains(tokenOffset) ? adjacentNodeAfter : null;
        }

        /// <summary>
        /// Stack entry pairing an open fragment's range with its node once one exists.
        /// </summary>
        private class TokenRangeWithNode
        {
            public TokenRange TokenRange { get; }
            public Node Node { get; set; }

            public TokenRangeWithNode(TokenRange tokenRange)
            {
                TokenRange = tokenRange;
            }

            public override string ToString()
            {
                return $"TokenRange: {TokenRange}, Node: {Node}";
            }
        }

        /// <summary>
        /// Debug dump of the root, the open fragment stack from top to bottom, then each lookup
        /// entry; an existing file at filename is overwritten.
        /// </summary>
        public void WriteToFile(string filename)
        {
            using(var writer = new StreamWriter(filename))
            {
                writer.WriteLine("Root node");
                writer.WriteLine(m_Root);
                writer.WriteLine();
                writer.WriteLine("Fragment stack");
                foreach (var item in m_FragmentStack)
                {
                    writer.WriteLine(item);
                }
                writer.WriteLine();
                writer.WriteLine("Value lookup");
                foreach (var item in m_ValueLookup)
                {
                    writer.WriteLine(item);
                }
            }
        }
    }
}
