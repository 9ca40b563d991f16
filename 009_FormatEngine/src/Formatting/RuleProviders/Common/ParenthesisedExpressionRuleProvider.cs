/*
 * Adds formatting rules so that a parenthesised expression and its parentheses line up with a
 * clause token. Align registers a breaking rule for the fragment and returns a fluent object that
 * holds the fragment and both helper providers. To then aligns the parentheses to the clause
 * token. It next decides whether the inner expression lines up with the opening parenthesis or
 * with the clause token, and passes that choice to the expression alignment provider.
 * RuleProviderOptions bundles the rule collector, the layout options and an optional breaker, and
 * it is copied rather than changed.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleCollection.Fluent;

using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders.Common
{
    internal class ParenthesisedExpressionRuleProvider
    {
        private readonly ParenthesisRuleProvider parenthesisRuleProvider;
        private readonly ParenthesisedExpressionAlignmentRuleProvider parenthesisedExpressionAlignmentRuleProvider;
        private readonly RuleProviderOptions options;

        /// <summary>
        /// Either helper provider may be null here, because the fluent object builds a default for
        /// each one from the same rule collector and layout options.
        /// </summary>
        public ParenthesisedExpressionRuleProvider(IRuleCollector rules, LayoutOptions options, ParenthesisRuleProvider parenthesisRuleProvider = null, ParenthesisedExpressionAlignmentRuleProvider parenthesisedExpressionAlignmentRuleProvider = null)
        {
            this.parenthesisRuleProvider = parenthesisRuleProvider;
            this.parenthesisedExpressionAlignmentRuleProvider = parenthesisedExpressionAlignmentRuleProvider;
            this.options = new RuleProviderOptions(rules, options);
        }

        public FluentParenthesisedExpressionRuleProvider Align(TSqlFragment fragment)
        {
            // The break behaviour comes from the ParenthesisedExpressionBreakType layout option,
            // and the resulting breaker travels in the options given to the fluent object.
            var breaker = options.Rules.AddRuleFor(fragment).WhichBreaks().Using(options.Options.ParenthesisedExpressionBreakType);
            
            return new FluentParenthesisedExpressionRuleProvider(options.With(breaker), fragment, parenthesisRuleProvider, parenthesisedExpressionAlignmentRuleProvider);
        }

        internal class FluentParenthesisedExpressionRuleProvider
        {
            private readonly RuleProviderOptions ruleProviderOptions;
            private readonly TSqlFragment fragment;
            private readonly ParenthesisRuleProvider parenthesisRuleProvider;
            private readonly ParenthesisedExpressionAlignmentRuleProvider parenthesisedExpressionAlignmentRuleProvider;

            internal FluentParenthesisedExpressionRuleProvider(RuleProviderOptions options, TSqlFragment fragment,
                ParenthesisRuleProvider parenthesisRuleProvider, ParenthesisedExpressionAlignmentRuleProvider parenthesisedExpressionAlignmentRuleProvider)
            {
                this.ruleProviderOptions = options;
                this.fragment = fragment;
                this.parenthesisRuleProvider = parenthesisRuleProvider ?? new ParenthesisRuleProvider(ruleProviderOptions.Rules, ruleProviderOptions.Options);
                this.parenthesisedExpressionAlignmentRuleProvider = parenthesisedExpressionAlignmentRuleProvider ?? new ParenthesisedExpressionAlignmentRuleProvider(ruleProviderOptions.Rules, ruleProviderOptions.Options);
            }

            /// <summary>
            /// Returns a new fluent object instead of changing this one; a null breaker keeps the
            /// breaker already held.
            /// </summary>
            public FluentParenthesisedExpressionRuleProvider With(IFluentBreaker breaker)
            {
                return new FluentParenthesisedExpressionRuleProvider(ruleProviderOptions.With(breaker), fragment, parenthesisRuleProvider, parenthesisedExpressionAlignmentRuleProvider);
            }

            public void To(TSqlParserToken clauseToken)
            {
                // The parentheses themselves get their rules before the alignment token for the
                // inner expression is chosen.
                parenthesisRuleProvider.Align(fragment)
                    .To(clauseToken);

                var openingParenthesisToken = fragment.SurroundingParentheses().Start;
                // The inner expression follows the opening parenthesis unless the closing
                // parenthesis is placed on its own line under the clause, as decided by
                // ShouldAlignToOpeningParenthesis.
                var parenthesisAlignmentToken = ShouldAlignToOpeningParenthesis()
                    ? openingParenthesisToken
                    : clauseToken;

                ruleProviderOptions.Rules.AddRuleFor(fragment)
                    .WhichAligns()
                    .WithOffsetIfBroken();

                parenthesisedExpressionAlignmentRuleProvider.Align(fragment)
                    .To(parenthesisAlignmentToken);
            }

            /// <summary>
            /// True when the opening parenthesis break type is ChopAlways, or when the closing
            /// parenthesis is not both placed on a new line and aligned ToClause. Example: with the
            /// closing parenthesis on a new line aligned ToClause and a SimpleWrap opening break,
            /// the result is false, so the expression aligns to the clause token.
            /// </summary>
            private bool ShouldAlignToOpeningParenthesis()
            {
                bool parenthesisWouldBeOnNewLine = parenthesisRuleProvider.PlaceClosingParenthesisOnNewLine && parenthesisRuleProvider.ClosingParenthesisAlignment == ClosingParenthesisAlignment.ToClause;
                return parenthesisRuleProvider.OpeningParenthesisBreakType == BreakType.ChopAlways || !parenthesisWouldBeOnNewLine;
            }
        }

        /// <summary>
        /// Immutable bundle passed down the fluent chain; With returns a copy that has the breaker
        /// swapped.
        /// </summary>
        internal class RuleProviderOptions
        {
            public IRuleCollector Rules { get; }
            public LayoutOptions Options { get; }
            public IFluentBreaker Breaker { get; }

            public RuleProviderOptions(IRuleCollector rules, LayoutOptions options, IFluentBreaker breaker = null)
            {
                Rules = rules;
                this.Options = options;
                Breaker = breaker;
            }

            public RuleProviderOptions With(IFluentBreaker breaker)
            {
                return new RuleProviderOptions(Rules, this.Options, breaker ?? Breaker);
            }
        }
    }
}
