/*
 * Registers layout rules for the argument lists of ordinary function calls, table-valued function
 * references, CONVERT and RAISERROR. Each entry point chooses its argument fragments and an anchor
 * token, then hands them to FormatParameters. That method adds a parenthesis alignment rule, a
 * chop-if-long break rule when there are several arguments, and list alignment through one list
 * provider built in the constructor. Calls with no arguments take the AlignEmpty path instead.
 */
using System.Collections.Generic;
using System.Linq;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class FunctionCallRuleProvider :
        IRuleProvider<FunctionCall>,
        IRuleProvider<SchemaObjectFunctionTableReference>,
        IRuleProvider<ConvertCall>,
        IRuleProvider<RaiseErrorStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;

        public FunctionCallRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            // The list and parenthesis sub-providers use their function-call variants, so every
            // argument list here shares one style.
            m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(
                m_Rules,
                m_Options,
                ListRuleProvider.FunctionCall(m_Rules, m_Options),
                ParenthesisRuleProvider.FunctionCall(m_Rules, m_Options)
            );
        }

        public void ProvideFor(FunctionCall fragment)
        {
            // Function call can be consists of several parts. E.g. X.Y.Z(1,2,3). Left alignment token is left boundary of first element.
            var leftAlignmentToken = fragment.FunctionName.GetTokens().FirstTokenOfAnyType;
            // A call target exists for forms such as X.Y.Z(...), where the function name is
            // preceded by something else.
            if (fragment.CallTarget != null)
            {
                // Token before the function name, if it is . or (
                var tokenStart = fragment.FunctionName.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.Dot, TSqlTokenType.LeftParenthesis);

                // Last token of the function call
                var tokenEnd = fragment.GetTokensReversed().FirstTokenOfAnyType;
                // Everything from the separator before the name through the call's last token is
                // aligned left against the call target.
                var range = new TokenRange(tokenStart, tokenEnd);
                m_Rules.AddRuleFor(range).WhichAligns().To(fragment.CallTarget, AlignmentType.LeftAligned);
                // For X.Y.Z(1,2,3) the anchor moves from Z to X, the first token of the whole
                // call.
                if (fragment.CallTarget is MultiPartIdentifierCallTarget)
                {
                    leftAlignmentToken = fragment.GetTokens().FirstTokenOfAnyType;
                }
            }

            FormatParameters(fragment, fragment.Parameters.AsFragments(), leftAlignmentToken);
        }

        public void ProvideFor(SchemaObjectFunctionTableReference fragment)
        {
            // For dbo.fn(1) the anchor is the first identifier, dbo.
            var leftAlignmentToken = fragment.GetTokens().FirstIdentifierToken();
            FormatParameters(fragment, fragment.Parameters.AsFragments(), leftAlignmentToken);

            if (fragment.Alias != null)
            {
                m_Rules.AddRuleFor(fragment.Alias).WhichAligns().With(0, spaceBefore: true);
            }
        }

        public void ProvideFor(ConvertCall fragment)
        {
            // The data type and expression are always present and Style is optional. They are
            // listed in syntax order so the list alignment sees source order.
            var sub = new List<TSqlFragment> { fragment.DataType, fragment.Parameter };
            if (fragment.Style != null)
            {
                sub.Add(fragment.Style);
            }

            var convertToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Convert);
            FormatParameters(fragment, sub, convertToken);
        }

        public void ProvideFor(RaiseErrorStatement fragment)
        {
            // The three required RAISERROR arguments come first, followed by any optional ones,
            // again in source order.
            var sub = new List<TSqlFragment> { fragment.FirstParameter, fragment.SecondParameter, fragment.ThirdParameter };
            if (fragment.OptionalParameters != null)
            {
                sub.AddRange(fragment.OptionalParameters);
            }

            var raiseErrorToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Raiserror);
            FormatParameters(fragment, sub, raiseErrorToken);
        }

        private void FormatParameters(TSqlFragment fragment, IList<TSqlFragment> parameters, TSqlParserToken functionNameToken)
        {
            if (parameters.Any())
            {
                // parameters may be split to subgroups with breaks between
                m_Rules.AddRuleFor(parameters.SurroundingParentheses()).WhichAligns().WithOffsetIfBroken();
                // A single argument, as in f(a), gets no chop rule; f(a, b) does.
                if (parameters.Count > 1)
                {
                    // The fake fragment spans from the name token to the last argument, so the
                    // "long" test includes the function name. The break is placed before the first
                    // argument token.
                    var fragmentWithStart = parameters.AsFakeFragmentWithStart(functionNameToken);
                    m_Rules
                        .AddRuleFor(fragmentWithStart)
                        .WhichBreaks().Using(BreakType.ChopIfLong)
                        .BreakOn(parameters.GetTokens().FirstTokenOfAnyType);
                }

                m_ParenthesisedListRuleProvider.Align(parameters).To(functionNameToken);
            }
            else
            {
                // For f(), there are no argument fragments, so the call fragment itself is
                // aligned.
                m_ParenthesisedListRuleProvider.AlignEmpty(fragment).To(functionNameToken);
            }
        }
    }
}
