/*
 * Adds formatting rules for a parenthesised list of fragments, or for an empty pair of
 * parentheses, aligned to a clause token. The outer class pairs a list provider with a parenthesis
 * provider. These are either passed in or chosen by static factories for DDL statements, table
 * definitions, constraint columns, constraint options and nested lists. Align and AlignEmpty
 * return a fluent object whose To first adds the parenthesis rules. To then picks either the
 * opening parenthesis or the clause token as the point the items align to, and passes that point
 * to the list provider. Empty parentheses get only parenthesis rules, with line breaks suppressed.
 */
using System.Collections.Generic;
using System.Linq;

using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleCollection.Fluent;

using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders.Common
{
    internal class ParenthesisedListRuleProvider
    {
        private readonly RuleProviderOptions options;

        private readonly ListRuleProvider listRuleProvider;

        public ParenthesisRuleProvider ParenthesisRuleProvider
        {
            get { return parenthesisRuleProvider; }
        }

        private readonly ParenthesisRuleProvider parenthesisRuleProvider;

        /// <summary>
        /// The parenthesis provider is defaulted here, so the field is never null afterwards; a
        /// null list provider is left for the fluent constructors to default.
        /// </summary>
        public ParenthesisedListRuleProvider(IRuleCollector rules, LayoutOptions options, ListRuleProvider listRuleProvider = null, ParenthesisRuleProvider parenthesisRuleProvider = null)
        {
            this.listRuleProvider = listRuleProvider;
            this.parenthesisRuleProvider = parenthesisRuleProvider ?? new ParenthesisRuleProvider(rules, options);

            this.options = new RuleProviderOptions(rules, options);
        }

        public FluentParenthesisedListRuleProvider Align<TFragment>(IEnumerable<TFragment> fragments)
            where TFragment : TSqlFragment
        {
            // Converts the typed fragments into the TSqlFragment list that the fluent object
            // stores and counts.
            var nonGenericFragments = fragments.AsFragments();

            return new FluentParenthesisedListRuleProvider(options, nonGenericFragments, listRuleProvider, parenthesisRuleProvider);
        }

        /// <summary>
        /// Used for a fragment whose parentheses hold no list items; To then aligns only the first
        /// parentheses found in that fragment.
        /// </summary>
        public FluentParenthesisedListRuleProvider AlignEmpty(TSqlFragment fragment)
        {
            return new FluentParenthesisedListRuleProvider(options, fragment, listRuleProvider, parenthesisRuleProvider);
        }

        public static ParenthesisedListRuleProvider ForDdlStatement(IRuleCollector rules, LayoutOptions options)
        {
            var listRuleProvider = ListRuleProvider.ForCreateAlterStatement(rules, options);
            var parenthesisRuleProvider = Common.ParenthesisRuleProvider.ForCreateAlterStatement(rules, options);

            return new ParenthesisedListRuleProvider(rules, options, listRuleProvider, parenthesisRuleProvider);
        }

        public static ParenthesisedListRuleProvider ForCreateDefinitions(IRuleCollector rules, LayoutOptions options)
        {
            var listRuleProvider = ListRuleProvider.CreateTable(rules, options);
            var parenthesisRuleProvider = Common.ParenthesisRuleProvider.ForCreateAlterStatement(rules, options);

            return new ParenthesisedListRuleProvider(rules, options, listRuleProvider, parenthesisRuleProvider);
        }

        public static ParenthesisedListRuleProvider ForConstraintColumns(IRuleCollector rules, LayoutOptions options)
        {
            // The constraint-column break type drives both list break settings and the opening
            // parenthesis break.
            var listRuleProvider = new ListRuleProvider(rules, options, options.ConstraintColumnsBreakType, options.ConstraintColumnsBreakType, options.IndentParenthesisedExpression);
            var parenthesisRuleProvider = new ParenthesisRuleProvider(rules, options, openingParenthesisBreakType: options.ConstraintColumnsBreakType);

            return new ParenthesisedListRuleProvider(rules, options, listRuleProvider, parenthesisRuleProvider);
        }

        public static ParenthesisedListRuleProvider ForConstraintOptions(IRuleCollector rules, LayoutOptions options)
        {
            // Constraint option lists use the fixed break types Never and SimpleWrap rather than
            // layout options, together with the NoBreaking parenthesis provider.
            var listRuleProvider = new ListRuleProvider(rules, options, BreakType.Never, BreakType.SimpleWrap, options.IndentParenthesisedExpression);
            var parenthesisRuleProvider = Common.ParenthesisRuleProvider.NoBreaking(rules, options);

            return new ParenthesisedListRuleProvider(rules, options, listRuleProvider, parenthesisRuleProvider);
        }

        public static ParenthesisedListRuleProvider WithinList(IRuleCollector rules, LayoutOptions options)
        {
            var parenthesisRuleProvider = Common.ParenthesisRuleProvider.WithinList(rules, options);
            var listRuleProvider = ListRuleProvider.Parenthesised(rules, options);

            return new ParenthesisedListRuleProvider(rules, options, listRuleProvider, parenthesisRuleProvider);
        }

        internal class FluentParenthesisedListRuleProvider
        {
            private readonly RuleProviderOptions ruleProviderOptions;
            private readonly TSqlFragment parentFragment;
            private readonly IList<TSqlFragment> fragments;
            private readonly ParenthesisRuleProvider parenthesisRuleProvider;
            private readonly ListRuleProvider listRuleProvider;
            /// <summary>
            /// Set only by the empty-list constructor. In that case fragments is null and
            /// parentFragment supplies the parentheses, while the list constructor leaves
            /// parentFragment null.
            /// </summary>
            private readonly bool hasNoListElements;

            internal FluentParenthesisedListRuleProvider(RuleProviderOptions options, IList<TSqlFragment> fragments,
                ListRuleProvider listRuleProvider, ParenthesisRuleProvider parenthesisRuleProvider)
            {
                this.ruleProviderOptions = options;
                this.fragments = fragments;
                // The list constructor defaults to the Parenthesised list provider, whereas the
                // empty constructor below falls back to a plain ListRuleProvider.
                this.listRuleProvider = listRuleProvider ?? ListRuleProvider.Parenthesised(ruleProviderOptions.Rules, ruleProviderOptions.Options);
                this.parenthesisRuleProvider = parenthesisRuleProvider;
            }

            public FluentParenthesisedListRuleProvider(RuleProviderOptions options, TSqlFragment parentFragment, ListRuleProvider listRuleProvider, ParenthesisRuleProvider parenthesisRuleProvider)
            {
                ruleProviderOptions = options;
                this.parentFragment = parentFragment;
                hasNoListElements = true;

                this.listRuleProvider = listRuleProvider ?? new ListRuleProvider(options.Rules, options.Options);
                this.parenthesisRuleProvider = parenthesisRuleProvider;
            }

            /// <summary>
            /// Passing true for shouldAlignToClauseToken makes the items align to clauseToken even
            /// when ShouldAlignToClauseToken would pick the opening parenthesis.
            /// </summary>
            public void To(TSqlParserToken clauseToken, bool shouldAlignToClauseToken = false)
            {
                if (hasNoListElements)
                {
                    // Empty case: only the parent fragment's first parentheses get rules, with an
                    // empty item list and line breaks suppressed, and no list rules are added.
                    var parenthesisTokenRange = parentFragment.FirstParentheses();
                    parenthesisRuleProvider.Align(parenthesisTokenRange.Start, parenthesisTokenRange.End, new List<TSqlFragment>(), parentFragment)
                        .With(suppressLineBreaks: true)
                        .To(clauseToken);
                    return;
                }

                var tokensBefore = fragments.GetTokensBeforeFragment();

                // True when the first token, comments included, among the tokens before the items
                // is a left parenthesis; a comment found in that position makes it false.
                var firstItemTokenAligner = tokensBefore.FirstTokenOfAnyTypeIncludingComments.IsOfType(TSqlTokenType.LeftParenthesis);

                // A single item that fails the check above and whose first-item break type is
                // Never or ChopIfLongOrMultipleItems gets a looser opening parenthesis break.
                // Never becomes ChopIfLongOrMultipleItems, and ChopIfLongOrMultipleItems becomes
                // SimpleWrap.
                if (fragments.Count == 1 && !firstItemTokenAligner && (listRuleProvider.FirstListItemBreakType == BreakType.Never
                    || listRuleProvider.FirstListItemBreakType == BreakType.ChopIfLongOrMultipleItems))
                {
                    var breakType = listRuleProvider.FirstListItemBreakType == BreakType.Never
                                        ? BreakType.ChopIfLongOrMultipleItems
                                        : BreakType.SimpleWrap;

                    parenthesisRuleProvider.Align(fragments, openingParenthesisBreakType: breakType)
                        .With(false, fragments.Count)
                        .To(clauseToken);
                }
                else
                {
                    parenthesisRuleProvider.Align(fragments)
                        .With(false, fragments.Count)
                        .To(clauseToken);
                }
                // By default the items align to the opening parenthesis that surrounds them.
                var openingParenthesisToken = fragments.SurroundingParentheses().Start;
                var parenthesisAlignmentToken = openingParenthesisToken;

                if (shouldAlignToClauseToken || ShouldAlignToClauseToken())
                {
                    parenthesisAlignmentToken = clauseToken;
                }

                // True for any first-item break type other than Never.
                bool onlyFragmentIsBroken = listRuleProvider.FirstListItemBreakType != BreakType.Never;

                // The options built by the outer class leave AllowTabs true, so tabs stay allowed
                // when there are several items. With exactly one item, tabs are allowed only if
                // its first-item break is not Never or the left-parenthesis check held. Example:
                // one item, break type Never and a comment before it gives false.
                var allowTabs = ruleProviderOptions.AllowTabs;

                if (fragments.Count == 1)
                {
                    allowTabs = onlyFragmentIsBroken || firstItemTokenAligner;
                }

                // This offset alignment rule for the items is added before the list provider
                // aligns them to the chosen token.
                ruleProviderOptions.Rules.AddRuleFor(fragments)
                    .WhichAligns()
                    .WithOffsetIfBroken();

                listRuleProvider.Align(fragments)
                    .To(parenthesisAlignmentToken, allowTabs);
            }

            /// <summary>
            /// Returns true unless the closing parenthesis goes on its own line aligned to the
            /// opening bracket. Even then it returns true when list items are indented, the opening
            /// break is ChopAlways and the first-item break is Never. Example: ToOpeningBracket on
            /// a new line with a SimpleWrap opening break gives false, so the items follow the
            /// opening parenthesis.
            /// </summary>
            private bool ShouldAlignToClauseToken()
            {
                bool closingParenthesisWouldBeOnNewLine = parenthesisRuleProvider.ClosingParenthesisAlignment == ClosingParenthesisAlignment.ToOpeningBracket && parenthesisRuleProvider.PlaceClosingParenthesisOnNewLine;
                bool parenthesisOnNewLineAfterIndent = listRuleProvider.IndentListItems && parenthesisRuleProvider.OpeningParenthesisBreakType == BreakType.ChopAlways
                    && listRuleProvider.FirstListItemBreakType == BreakType.Never;

                if (closingParenthesisWouldBeOnNewLine && parenthesisOnNewLineAfterIndent)
                    return true;

                return !closingParenthesisWouldBeOnNewLine;
            }
        }

        /// <summary>
        /// Holds the rules, the layout options and the tab flag that are handed to every fluent
        /// object from this provider.
        /// </summary>
        internal class RuleProviderOptions
        {
            public IRuleCollector Rules { get; }
            public LayoutOptions Options { get; }
            public bool AllowTabs { get; }

            public RuleProviderOptions(IRuleCollector rules, LayoutOptions options, bool allowTabs = true)
            {
                Rules = rules;
                this.Options = options;
                AllowTabs = allowTabs;
            }
        }
    }
}
