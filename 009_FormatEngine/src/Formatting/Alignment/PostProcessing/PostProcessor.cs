/*
 * Runs the layout passes that follow the first column calculation, across every alignment scope.
 * It builds a lookup from each anchor token to the tokens relatively aligned to it, then visits
 * scopes in TokenRange order. In order, the passes apply every break rule, retry the scopes
 * holding multi-line break rules once later chops may have added lines, and finally apply vertical
 * alignments. All changes are written into the calculated-alignments map passed to the
 * constructor, which the PostProcessChopper created here also holds.
 */
using System.Collections.Generic;
using System.Linq;
using Format.Engine.Formatting.Alignment.Trie;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Helpers.Comparers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection.Rules;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.Alignment.PostProcessing
{
    internal class PostProcessor
    {
        private readonly LayoutOptions m_Options;
        private readonly IList<TSqlParserToken> m_Tokens;
        private readonly Dictionary<TSqlParserToken, CalculatedAlignment> m_CalculatedAlignmentsMap;
        /// <summary>
        /// Enumerated as scopes, each with a token range and the break and vertical rules that
        /// belong to it.
        /// </summary>
        private readonly AlignmentTrie m_AlignmentScopes;
        private readonly PostProcessChopper m_PostProcessChopper;
        private readonly TabBehaviourHelper m_TabBehaviourHelper;
        
        public PostProcessor(Dictionary<TSqlParserToken, CalculatedAlignment> calculatedAlignmentsMap, AlignmentTrie alignmentScopes, LayoutOptions options, IList<TSqlParserToken> tokens)
        {
            m_Options                   = options;
            m_Tokens                    = tokens;
            m_CalculatedAlignmentsMap   = calculatedAlignmentsMap;
            m_AlignmentScopes           = alignmentScopes;
            m_PostProcessChopper        = new PostProcessChopper(m_CalculatedAlignmentsMap, m_Options, tokens);
            m_TabBehaviourHelper        = new TabBehaviourHelper(m_Options);
        }

        public void PostProcess()
        {
            var calculatedAlignemnts    = m_CalculatedAlignmentsMap.Values.ToList();
            // Maps each anchor token to the tokens whose RelativelyAlignedToToken points at it. It
            // is built once, since the passes below change columns and line counts but not
            // anchors.
            var dependancyLookup        = calculatedAlignemnts.Where(item => item.RelativelyAlignedToToken != null).ToLookup(item => item.RelativelyAlignedToToken, item => item.Token);
            
            var tokenOffsetter = new PostProcessTokenOffsetter(calculatedAlignemnts, m_Tokens);

            var verticalsGroupsToProcess        = new LinkedList<IRangeWithAlignments>();
            var breaksOnlyGroupsNeedingToApply  = new LinkedList<IRangeWithAlignments>();

            // Scopes are handled in TokenRange order, so each chop sees the columns left by the
            // chops of scopes that came before it.
            foreach(var alignmentGroup in m_AlignmentScopes.OrderBy(scope => scope.TokenRange, new TokenRangeComparer()))
            {
                // apply all the ChopIfLong and ChopIfMultipleLines so we can use the new linecount
                DoBreakHandling(alignmentGroup, dependancyLookup);

                // A multi-line rule that found no line breaks on this pass is not Performed yet.
                // Its scope is queued so that the rule is checked again after later scopes have
                // chopped.
                if(alignmentGroup.Alignments.Breaks.Any(rule => rule.BreakType == BreakType.ChopIfLongOrMultipleLines || rule.BreakType == BreakType.ChopIfMultipleLines))
                {
                    breaksOnlyGroupsNeedingToApply.AddLast(alignmentGroup);
                }

                // Vertical alignment waits until all breaks are done, because it depends on final
                // line breaks and columns.
                if(alignmentGroup.Alignments.Verticals.Any())
                {
                    verticalsGroupsToProcess.AddLast(alignmentGroup);
                }
            }

            // apply the other breaks (VerticallyLinkedTokensRules rely on the linecount)
            foreach(var rangeWithAlignment in breaksOnlyGroupsNeedingToApply)
            {
                // Every rule in the queued scope that is not yet Performed is rechecked here,
                // including ChopIfLong rules.
                DoBreakHandling(rangeWithAlignment, dependancyLookup);
            }

            //apply VerticallyLinkedTokensRules
            foreach(var alignmentGroup in verticalsGroupsToProcess)
            {
                DoVerticalHandling(alignmentGroup, tokenOffsetter, dependancyLookup);
            }
        }

        /// <summary>
        /// For each vertical rule with tokens, a target column comes from MaxColumn and may then be
        /// adjusted for tabs. Each token below that column moves right to it, carrying its
        /// dependants and the rest of its line.
        /// </summary>
        private void DoVerticalHandling(IRangeWithAlignments alignmentGroup, PostProcessTokenOffsetter tokenOffsetter, ILookup<TSqlParserToken, TSqlParserToken> dependancyLookup)
        {
            foreach(var verticalToApply in alignmentGroup.Alignments.Verticals.Where(vertical => vertical.Tokens.Any()))
            {
                var maxColumn = verticalToApply.MaxColumn(m_Tokens, m_CalculatedAlignmentsMap, m_Options);

                // An AsTabStop rule with AlignToTab is adjusted by NextTabColumn. Otherwise, when
                // only tabs are used, PreviousTabColumn adjusts it.
                if (verticalToApply.AsTabStop && m_Options.AlignToTab)
                {
                    maxColumn = m_TabBehaviourHelper.NextTabColumn(maxColumn);
                }
                else if (m_Options.SpacesOrTabs == TabBehaviour.OnlyTabs)
                {
                    maxColumn = m_TabBehaviourHelper.PreviousTabColumn(maxColumn);
                }
                
                foreach(var token in verticalToApply.Tokens)
                {
                    var alignment       = m_CalculatedAlignmentsMap[token];
                    var columnOffset    = maxColumn - alignment.ActualColumn;

                    // Tokens already past the target are never pulled left. For
                    // AsFragmentWrapPoint rules, a token that starts its own line keeps its
                    // column.
                    if(columnOffset < 0 || (verticalToApply.AsFragmentWrapPoint && alignment.LinesBefore > 0))
                    {
                        continue;
                    }

                    if(verticalToApply.AsTabStop)
                        alignment.TabStop = true;

                    alignment.ActualColumn = maxColumn;
                    alignment.AddAppliedAlignment(verticalToApply.Id);

                    // Only zero or positive offsets reach this point. A zero offset stops here,
                    // after the token has been tagged.
                    if(columnOffset <= 0)
                        continue;

                    // Dependants on later lines are re-placed first, then the rest of this token's
                    // line is shifted by the same offset.
                    tokenOffsetter.OffsetDependantsForVertical(verticalToApply, token, alignment, m_CalculatedAlignmentsMap, dependancyLookup);
                    tokenOffsetter.OffsetToEndOfLine(verticalToApply, alignment, columnOffset, m_CalculatedAlignmentsMap, dependancyLookup);
                }
            }
        }

        /// <summary>
        /// Sends each rule that is not yet Performed and has break points to the chopper by its
        /// BreakType. Break types not named in the switch are ignored.
        /// </summary>
        private void DoBreakHandling(IRangeWithAlignments alignmentGroup, ILookup<TSqlParserToken, TSqlParserToken> dependancyLookup)
        {
            foreach(var breakRule in alignmentGroup.Alignments.Breaks)
            {
                if(breakRule.Performed || !breakRule.BreakPoints.Any())
                    continue;

                switch(breakRule.BreakType)
                {
                    case BreakType.ChopIfLong:
                    case BreakType.ChopIfLongOrMultipleItems:
                        m_PostProcessChopper.ChopIfLong(breakRule, alignmentGroup.TokenRange, dependancyLookup);
                        break;

                    case BreakType.ChopIfMultipleLines:
                    case BreakType.ChopIfLongOrMultipleLines:
                        m_PostProcessChopper.ChopIfMultipleLines(breakRule, alignmentGroup.TokenRange, dependancyLookup);
                        break;
                }
            }
        }
    }
}
