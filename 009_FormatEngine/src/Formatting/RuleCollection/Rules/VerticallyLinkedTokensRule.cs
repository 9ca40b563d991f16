/*
 * Holds tokens that should line up in one column, plus line-end tokens whose ends can push that
 * column further right. MaxColumn walks every token from the earliest to the latest of these
 * points and looks each one up in the calculated alignments. It returns the largest column among
 * the first qualifying point on each line, snapped to tab stops when only tabs are used. The set
 * of line-end points counts only when its offset range overlaps that of the aligned tokens.
 */
using System.Collections.Generic;
using System.Linq;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleCollection.Rules
{
    internal class VerticallyLinkedTokensRule : IAlignmentWithId
    {
        private readonly HashSet<TSqlParserToken> m_Tokens = new HashSet<TSqlParserToken>();
        private readonly HashSet<TSqlParserToken> m_UnalignedLineEndPoints = new HashSet<TSqlParserToken>();
        
        public VerticallyLinkedTokensRule()
        {
            Id = IdProvider.Next();
        }

        public IEnumerable<TSqlParserToken> Tokens
        {
            get { return m_Tokens; }
        }

        public int Id { get; private set; }

        public string Name { get; set; }
        
        public bool AsTabStop { get; set; }
        
        public bool AsFragmentWrapPoint { get; set; }

        public void AddAlignmentPoint(TSqlParserToken token)
        {
            m_Tokens.Add(token);
        }

        public void AddUnalignedLineEndPoint(TSqlParserToken token)
        {
            m_UnalignedLineEndPoints.Add(token);
        }

        public int MaxColumn(IList<TSqlParserToken> tokens, Dictionary<TSqlParserToken, CalculatedAlignment> calculatedAlignmentsMap, LayoutOptions options)
        {
            // First and Last throw when both sets are empty, so at least one point must have been
            // added.
            var allPoints = Tokens.Union(m_UnalignedLineEndPoints).OrderBy(token => token.Offset).ToList();
            var tokenList = tokens.TokensBetween(allPoints.First(), allPoints.Last(), true, true).ToList();
            
            // Stays int.MinValue if no point in the range contributes.
            var maxColumn = int.MinValue;
            
            // Only the first point on each line counts: the flag is set again when a token starts
            // a new line and cleared once a point has been used.
            bool respectTracked = true;
            var respectUnaligned = ShouldRespectUnalignedLineEndPoints();
            
            CalculatedAlignment previous = null;
            
            foreach (var token in tokenList)
            {
                // Every token in the range, points or not, must have an entry in the map, or the
                // indexer throws.
                var item = calculatedAlignmentsMap[token];

                if (item.LinesBefore > 0)
                {
                    respectTracked = true;
                }

                if (m_Tokens.Contains(token))
                {
                    if (respectTracked)
                    {
                        var column = item.ActualColumn;
                        if (options.SpacesOrTabs == TabBehaviour.OnlyTabs)
                        {
                            column = FixColumnForOnlyTabs(column, options, previous, item, allPoints);
                        }

                        maxColumn = System.Math.Max(maxColumn, column);
                        
                        respectTracked = false;
                    }
                }
                else if (respectUnaligned && m_UnalignedLineEndPoints.Contains(token))
                {
                    if (respectTracked)
                    {
                        // Example: a line-end token at column 10 with text "abc" contributes 13.
                        var unalignedLineEnd = item.ActualColumn + item.Token.Text.Length;
                        
                        if (options.SpacesOrTabs == TabBehaviour.OnlyTabs)
                        {
                            unalignedLineEnd = FixColumnForOnlyTabs(unalignedLineEnd, options, previous, item, allPoints);
                        }
                        
                        maxColumn = System.Math.Max(maxColumn, unalignedLineEnd);
                        respectTracked = false;
                    }
                }

                // previous is updated for every token, so the tab fix sees the token right before
                // the point.
                previous = item;
            }
            return maxColumn;
        }

        private static int FixColumnForOnlyTabs(
            int column,
            LayoutOptions options,
            CalculatedAlignment previousAlignment,
            CalculatedAlignment alignment,
            ICollection<TSqlParserToken> allPoints)
        {
            var helper = new TabBehaviourHelper(options);
            // The column starts at PreviousTabColumn and moves to NextTabColumn only under three
            // conditions: it lies more than one column past that value, a space is needed on
            // either side, and the rule has at least two points.
            var previousTabColumn = helper.PreviousTabColumn(column);
            var spaceBeforeRequired = (previousAlignment != null && previousAlignment.SpaceAfter) || alignment.SpaceBefore;
            var spacePastTab = (column - previousTabColumn) > 1;
            
            if (spacePastTab && spaceBeforeRequired && allPoints.Count > 1)
            {
                previousTabColumn = helper.NextTabColumn(column);
            }

            return previousTabColumn;
        }

        /// <summary>
        /// End points count only when the two sets overlap in range. Both sets are unordered hash
        /// sets, so the lowest and highest offsets are taken from each set.
        /// </summary>
        private bool ShouldRespectUnalignedLineEndPoints()
        {
            if (!Tokens.Any())
            {
                return false;     
            }
            
            if (!m_UnalignedLineEndPoints.Any())
            {
                return false;
            }

            // Example: end points at offsets 5 to 8 and aligned tokens from 10 to 20 do not
            // overlap, so the end points are ignored.
            if (m_UnalignedLineEndPoints.Max(token => token.Offset) < Tokens.Min(token => token.Offset))
            {
                return false;
            }

            if (Tokens.Max(token => token.Offset) < m_UnalignedLineEndPoints.Min(token => token.Offset))
            {
                return false;
            }

            return true;
        }

        public bool Contains(TSqlParserToken token)
        {
            // Only aligned tokens are checked, not line-end points.
            return m_Tokens.Contains(token);
        }

        public override string ToString()
        {
            return string.Format("Vertically Linked. Count: {0}", m_Tokens.Count);
        }
    }
}
