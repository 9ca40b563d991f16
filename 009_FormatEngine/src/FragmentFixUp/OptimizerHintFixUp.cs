/*
 * Corrects the token ranges of query hints and of OPTIMIZE FOR hints. The statement-level FixUp
 * walks the hints in order and keeps a search position in previousFragmentsEnd. That position is
 * passed by reference so a keyword lookup can carry on from where the one before it ended, instead
 * of restarting at the statement's first token. Most cases pin a hint to its leading keyword, and
 * hints written as two words have their end stretched one token further. The
 * OptimizeForOptimizerHint FixUp then moves the end of an OPTIMIZE FOR hint to its last token.
 */
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Helpers;

namespace Format.Engine.FragmentFixUp
{
    internal class OptimizerHintFixUp : 
        IFragmentFixUp<StatementWithCtesAndXmlNamespaces>,
        IFragmentFixUp<OptimizeForOptimizerHint>

    {
        public void FixUp(StatementWithCtesAndXmlNamespaces fragment)
        {
            // The search position starts at the statement's first token.
            var previousFragmentsEnd = fragment.GetTokens().FirstTokenOfAnyType;

            foreach (var optimizerHint in fragment.OptimizerHints)
            {
                // Hint kinds not listed here keep the range the parser gave them.
                switch(optimizerHint.HintKind)
                {
                    case OptimizerHintKind.HashGroup:
                    case OptimizerHintKind.HashJoin:
                    case OptimizerHintKind.HashUnion:
                        optimizerHint.PopulateTokenInformationFromToken(fragment, ref previousFragmentsEnd, "HASH");
                        // Extending the end by one token pulls in the second word, so for HASH
                        // JOIN the range covers both HASH and JOIN; the other two-word cases below
                        // follow the same pattern.
                        optimizerHint.ShiftFragmentEndForwardBy(1);
                        break;
                    case OptimizerHintKind.OrderGroup:
                        optimizerHint.PopulateTokenInformationFromToken(fragment, ref previousFragmentsEnd, TSqlTokenType.Order);
                        optimizerHint.ShiftFragmentEndForwardBy(1);
                        break;
                    case OptimizerHintKind.ConcatUnion:
                        optimizerHint.PopulateTokenInformationFromToken(fragment, ref previousFragmentsEnd, "CONCAT");
                        optimizerHint.ShiftFragmentEndForwardBy(1);
                        break;
                    case OptimizerHintKind.MergeJoin:
                    case OptimizerHintKind.MergeUnion:
                        optimizerHint.PopulateTokenInformationFromToken(fragment, ref previousFragmentsEnd, TSqlTokenType.Merge);
                        optimizerHint.ShiftFragmentEndForwardBy(1);
                        break;
                    case OptimizerHintKind.LoopJoin:
                        optimizerHint.PopulateTokenInformationFromToken(fragment, ref previousFragmentsEnd, "LOOP");
                        optimizerHint.ShiftFragmentEndForwardBy(1);
                        break;
                    case OptimizerHintKind.ExpandViews:
                        optimizerHint.PopulateTokenInformationFromToken(fragment, ref previousFragmentsEnd, "EXPAND");
                        optimizerHint.ShiftFragmentEndForwardBy(1);
                        break;
                    case OptimizerHintKind.Fast:
                        optimizerHint.PopulateTokenInformationFromToken(fragment, ref previousFragmentsEnd, "FAST");
                        optimizerHint.ShiftFragmentEndForwardBy(1);
                        break;
                    case OptimizerHintKind.ForceOrder:
                        optimizerHint.PopulateTokenInformationFromToken(fragment, ref previousFragmentsEnd, "FORCE");
                        optimizerHint.ShiftFragmentEndForwardBy(1);
                        break;
                    case OptimizerHintKind.BypassOptimizerQueue:
                        optimizerHint.PopulateTokenInformationFromToken(fragment, ref previousFragmentsEnd, "BYPASS");
                        optimizerHint.ShiftFragmentEndForwardBy(1);
                        break;
                    case OptimizerHintKind.IgnoreNonClusteredColumnStoreIndex:
                        // This hint is a single token, so no end shift follows.
                        optimizerHint.PopulateTokenInformationFromToken(fragment, ref previousFragmentsEnd, "IGNORE_NONCLUSTERED_COLUMNSTORE_INDEX");
                        break;
                    case OptimizerHintKind.KeepUnion:
                    case OptimizerHintKind.KeepPlan:
                        optimizerHint.PopulateTokenInformationFromToken(fragment, ref previousFragmentsEnd, "KEEP");
                        optimizerHint.ShiftFragmentEndForwardBy(1);
                        break;
                    case OptimizerHintKind.KeepFixedPlan:
                        optimizerHint.PopulateTokenInformationFromToken(fragment, ref previousFragmentsEnd, "KEEPFIXED");
                        optimizerHint.ShiftFragmentEndForwardBy(1);
                        break;
                    case OptimizerHintKind.MaxGrantPercent:
                    case OptimizerHintKind.MinGrantPercent:
                        // The grant-percent hints are not found by keyword search, so
                        // previousFragmentsEnd stays where the previous hint left it.
                        FragmentHelpers.FixUpOptionFragmentStart(optimizerHint);
                        break;
                    case OptimizerHintKind.MaxRecursion:
                    case OptimizerHintKind.MaxDop:
                        // These hints likewise leave the search position untouched and only gain
                        // one token at their start.
                        optimizerHint.ShiftFragmentStartBackByOne();
                        break;
                    case OptimizerHintKind.NoPerformanceSpool:
                        optimizerHint.PopulateTokenInformationFromToken(fragment, ref previousFragmentsEnd, "NO_PERFORMANCE_SPOOL");
                        break;
                    case OptimizerHintKind.OptimizeFor:
                        optimizerHint.PopulateTokenInformationFromToken(fragment, ref previousFragmentsEnd, "OPTIMIZE");
                        optimizerHint.ShiftFragmentEndForwardBy(1);
                        break;
                    case OptimizerHintKind.ParameterizationSimple:
                    case OptimizerHintKind.ParameterizationForced:
                        // Both parameterization kinds share one lookup on the PARAMETERIZATION
                        // keyword.
                        optimizerHint.PopulateTokenInformationFromToken(fragment, ref previousFragmentsEnd, "PARAMETERIZATION");
                        break;
                    case OptimizerHintKind.Recompile:
                        optimizerHint.PopulateTokenInformationFromToken(fragment, ref previousFragmentsEnd, "RECOMPILE");
                        break;
                    case OptimizerHintKind.RobustPlan:
                        optimizerHint.PopulateTokenInformationFromToken(fragment, ref previousFragmentsEnd, "ROBUST");
                        break;
                    case OptimizerHintKind.Unspecified:
                        // A USE HINT list reports kind Unspecified; any other Unspecified hint
                        // fails the cast and is left alone.
                        var useHintList = optimizerHint as UseHintList;
                        if(useHintList != null)
                        {
                            useHintList.PopulateTokenInformationFromToken(fragment, ref previousFragmentsEnd, TSqlTokenType.Use);

                            // The list ends at the closing parenthesis around its hint strings.
                            // The search position is moved there so the next hint is looked for
                            // after the whole list.
                            var surroundingParentheses = useHintList.Hints.SurroundingParentheses();
                            useHintList.ShiftFragmentEndToToken(surroundingParentheses.End);
                            previousFragmentsEnd = surroundingParentheses.End;
                        }
                        break;
                    case OptimizerHintKind.UsePlan:
                        // USE PLAN is also pinned at the USE keyword.
                        optimizerHint.PopulateTokenInformationFromToken(fragment, ref previousFragmentsEnd, TSqlTokenType.Use);
                        break;
                }
            }
        }

        public void FixUp(OptimizeForOptimizerHint fragment)
        {
            // With FOR UNKNOWN the hint ends at the UNKNOWN token; otherwise it ends at the
            // closing parenthesis around its variable pairs, as in OPTIMIZE FOR (@p = 1).
            if(fragment.IsForUnknown)
            {
                fragment.ShiftFragmentEndToToken(new [] {"UNKNOWN"});
            }
            else
            {
                // Fix up the hint pairs
                var surroundingParentheses = fragment.Pairs.SurroundingParentheses();
                fragment.ShiftFragmentEndToToken(surroundingParentheses.End);
            }
        }
    }
}
