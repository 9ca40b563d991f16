/*
 * Spreads a column change from one repositioned token to the tokens that depend on it.
 * OffsetToEndOfLine shifts the alignments that follow a moved one in list order until the line
 * ends. OffsetDependants and OffsetDependantsForVertical re-place tokens that are relatively
 * aligned to a moved token, using a lookup from each anchor token to its dependants. The three
 * methods call each other recursively, so one move can cascade across later lines. Every alignment
 * moved this way is tagged with the id of the rule that caused the move.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Helpers.Comparers;
using Format.Engine.Formatting.RuleCollection.Rules;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.Alignment.PostProcessing
{
    internal class PostProcessTokenOffsetter
    {
        /// <summary>
        /// List order stands for position in the output: entries after an alignment's index are the
        /// tokens that follow it.
        /// </summary>
        private readonly List<CalculatedAlignment> m_CalculatedAlignments;
        private readonly IList<TSqlParserToken> m_Tokens;

        public PostProcessTokenOffsetter(List<CalculatedAlignment> calculatedAlignments, IList<TSqlParserToken> tokens)
        {
            m_CalculatedAlignments = calculatedAlignments;
            m_Tokens = tokens;
        }
        
        /// <summary>
        /// Adds columnOffset, which may be negative, to each following alignment on the same line.
        /// It recurses into the dependants of each one it moves.
        /// </summary>
        public void OffsetToEndOfLine(IAlignmentWithId alignmentWithId, CalculatedAlignment alignment, int columnOffset, Dictionary<TSqlParserToken, CalculatedAlignment> calculatedAlignmentsMap, ILookup<TSqlParserToken, TSqlParserToken> dependancyLookup)
        {
            // The walk starts with the entry just after the moved alignment.
            var alignmentIndex = m_CalculatedAlignments.BinaryIndexOf(alignment, CalculatedAlignmentComparer.Instance) + 1;
            
            var currentAlignment = alignment;

            // since we are repositioning a token, offset those tokens further
            // along the line until we hit a token that has just been offset to a new line
            for(var i = alignmentIndex; i < m_CalculatedAlignments.Count; i++)
            {
                var nextAlignment = m_CalculatedAlignments[i];

                // The walk stops at a token that begins a new line. It also stops when the token
                // just handled contains line breaks itself, since the tokens after it then sit on
                // a different line.
                if(nextAlignment.LinesBefore > 0 || currentAlignment.Token.HasNewLines())
                    return;

                if(nextAlignment.RelativelyAlignedToToken != null)
                {
                    // A token anchored to the one just moved shifts by the same offset and needs
                    // no adjustment.
                    var willAlignToToken = nextAlignment.RelativelyAlignedToToken == currentAlignment.Token;

                    if(!willAlignToToken)
                    {
                        var aligningAlignment       = calculatedAlignmentsMap[nextAlignment.RelativelyAlignedToToken];
                        // Anchored elsewhere, the token must also keep its place relative to its
                        // own anchor, and the larger of the two shifts wins. The larger value then
                        // carries on to every later token on the line. For example, with an offset
                        // of 2, an anchor at 20, this token at 10 and a RelativeAlignmentOffset of
                        // 4, the shift becomes 14.
                        var relativeColumnOffset    = aligningAlignment.ActualColumn - nextAlignment.ActualColumn;

                        // The relative offset is added unless the anchor has an OffsetIfBroken
                        // whose ShouldOffset is false. In that case the token lines up with the
                        // anchor's column exactly.
                        if(aligningAlignment.OffsetIfBroken == null || aligningAlignment.OffsetIfBroken.ShouldOffset)
                        {
                            relativeColumnOffset += nextAlignment.RelativeAlignmentOffset;
                        }

                        columnOffset = Math.Max(columnOffset, relativeColumnOffset);
                    }
                }

                nextAlignment.ActualColumn += columnOffset;

                nextAlignment.AddAppliedAlignment(alignmentWithId.Id);

                // The dependants of each shifted token are re-placed as well. Without forceOffset,
                // only dependants that start a new line are touched, because dependants on the
                // same line are moved by this walk.
                OffsetDependants(alignmentWithId, nextAlignment.Token, nextAlignment, calculatedAlignmentsMap, dependancyLookup);

                currentAlignment = nextAlignment;

                if(currentAlignment.Token.HasNewLines() && (nextAlignment.ActualColumn - columnOffset) < currentAlignment.Token.ColumnOfEndOfToken())
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Re-places the tokens relatively aligned to token, shifts the rest of each such token's
        /// line, and then recurses into that token's own dependants. With positiveOffsetsOnly, a
        /// dependant that would move left stays where it is, and nothing after it on its line
        /// moves.
        /// </summary>
        public void OffsetDependants(IAlignmentWithId alignmentWithId, TSqlParserToken token, CalculatedAlignment alignment, Dictionary<TSqlParserToken, CalculatedAlignment> calculatedAlignmentsMap, ILookup<TSqlParserToken, TSqlParserToken> dependancyLookup, bool forceOffset = false, bool positiveOffsetsOnly = false)
        {
            if(!dependancyLookup.Contains(token))
                return;

            var dependants = dependancyLookup[token];

            foreach(var dependantToken in dependants)
            {
                var dependantAlignment = calculatedAlignmentsMap[dependantToken];

                if(forceOffset || dependantAlignment.LinesBefore > 0)
                {
                    int offset;
                    if(TryApplyAlignment(alignmentWithId, alignment, dependantAlignment, positiveOffsetsOnly, out offset))
                    {
                        // offset the rest of the line by the offset applied
                        OffsetToEndOfLine(alignmentWithId, dependantAlignment, offset, calculatedAlignmentsMap, dependancyLookup);

                        // offset any dependants of this token too
                        if(dependantToken != token)
                        {
                            OffsetDependants(alignmentWithId, dependantToken, dependantAlignment, calculatedAlignmentsMap, dependancyLookup);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Like OffsetDependants, but dependants are skipped until the first one with a line break
        /// between it and the anchor. From that one on, every dependant is processed whatever its
        /// LinesBefore. Moves are only ever to the right, and each dependant's own dependants are
        /// handled before the rest of its line.
        /// </summary>
        public void OffsetDependantsForVertical(IAlignmentWithId alignmentWithId, TSqlParserToken token, CalculatedAlignment alignment, Dictionary<TSqlParserToken, CalculatedAlignment> calculatedAlignmentsMap, ILookup<TSqlParserToken, TSqlParserToken> dependancyLookup)
        {
            if(!dependancyLookup.Contains(token))
                return;

            var newLineSeen = false;

            var dependants = dependancyLookup[token];
            foreach(var dependantToken in dependants)
            {
                var dependantAlignment = calculatedAlignmentsMap[dependantToken];

                if(!newLineSeen)
                {
                    if(!DependencyIsOnNewLine(token, dependantToken, calculatedAlignmentsMap))
                        continue;
                    
                    newLineSeen = true;
                }

                int offset;

                if(TryApplyAlignment(alignmentWithId, alignment, dependantAlignment, true, out offset))
                {
                    // offset any dependants of this token too
                    if(dependantToken != token)
                    {
                        OffsetDependantsForVertical(alignmentWithId, dependantToken, dependantAlignment, calculatedAlignmentsMap, dependancyLookup);
                    }

                    // offset the rest of the line by the offset applied
                    OffsetToEndOfLine(alignmentWithId, dependantAlignment, offset, calculatedAlignmentsMap, dependancyLookup);
                }
            }
        }

        /// <summary>
        /// The target is the anchor's Column, or for a relatively aligned dependant, the anchor's
        /// ActualColumn plus RelativeAlignmentOffset. For example, an anchor at 12 with an offset
        /// of 4 gives 16, so a dependant at 10 gets an offset of 6. With positiveOffsetsOnly, a
        /// dependant at 20 (offset -4) is left untouched and false is returned.
        /// </summary>
        private static bool TryApplyAlignment(IAlignmentWithId alignmentWithId, CalculatedAlignment alignment, CalculatedAlignment dependantAlignment, bool positiveOffsetsOnly, out int offset)
        {
            var columnAligned       = alignment.Column;

            if(dependantAlignment.RelativelyAlignedToToken != null)
            {
                columnAligned = alignment.ActualColumn + dependantAlignment.RelativeAlignmentOffset;
            }

            offset = columnAligned - dependantAlignment.ActualColumn;

            if(positiveOffsetsOnly && offset < 0)
            {
                return false;
            }

            dependantAlignment.ActualColumn = columnAligned;
            dependantAlignment.AddAppliedAlignment(alignmentWithId.Id);

            return true;
        }

        /// <summary>
        /// True when any token TokensBetween returns from token to dependantToken starts a line.
        /// </summary>
        private bool DependencyIsOnNewLine(TSqlParserToken token, TSqlParserToken dependantToken, IDictionary<TSqlParserToken, CalculatedAlignment> calculatedAlignmentsMap)
        {
            var newLineSeen = m_Tokens.TokensBetween(token, dependantToken, false, true)
                    .Select(interimToken => calculatedAlignmentsMap[interimToken])
                    .Any(alignment => alignment.LinesBefore > 0);
            return newLineSeen;
        }
    }
}
