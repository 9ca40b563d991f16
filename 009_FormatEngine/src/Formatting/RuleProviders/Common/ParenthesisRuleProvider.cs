/*
 * Turns layout options into formatting rules for one pair of parentheses: line breaks, spaces on
 * each side and alignment of the opening and closing tokens. A ParenthesisRuleProvider holds the
 * settings, each taken from its constructor argument or else from LayoutOptions, while its static
 * factories preset them for CREATE/ALTER statements, function calls, unbroken pairs and pairs
 * inside lists. Each Align overload fills in the actual tokens, contents range, donor fragment and
 * item count through RuleProviderOptions.With and returns a FluentParenthesesAligner. Calling To
 * with a clause token then adds the opening-parenthesis rules first and the closing-parenthesis
 * rules second, all into the shared IRuleCollector.
 */
using System.Collections.Generic;
using System.Linq;
using Format.Engine.Formatting.RuleCollection.Fluent;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;

namespace Format.Engine.Formatting.RuleProviders.Common
{
    /// <summary>
    /// Fixes the spacing, breaking and alignment choices once, so the same provider can be reused
    /// for many parenthesis pairs through its Align overloads.
    /// </summary>
    class ParenthesisRuleProvider
    {
        /// <summary>
        /// Template options with no tokens or donor fragment yet; each Align call copies them with
        /// the concrete parentheses filled in.
        /// </summary>
        private readonly RuleProviderOptions m_Options;
        private readonly BreakType? m_OpeningParenthesisBreakType;

        /// <summary>
        /// Returns the stored break type, or the parenthesised-expression break type from the
        /// layout options when none is stored.
        /// </summary>
        public BreakType OpeningParenthesisBreakType => m_OpeningParenthesisBreakType ?? m_Options.Options.ParenthesisedExpressionBreakType; 

        public bool PlaceClosingParenthesisOnNewLine => m_Options.PlaceClosingParenthesisOnNewLine;

        public ClosingParenthesisAlignment ClosingParenthesisAlignment => m_Options.ClosingParenthesisAlignment;

        /// <summary>
        /// Each null argument falls back to the matching LayoutOptions value, so callers only pass
        /// the settings that differ from the global layout.
        /// </summary>
        public ParenthesisRuleProvider(IRuleCollector rules, LayoutOptions options,
            BeforeAndAfter spacesAroundOption = null,
            BeforeAndAfter spacesWithinOption = null,
            BreakType? openingParenthesisBreakType = null,
            ClauseAlignment? openingParenthesisAlignment = null,
            bool? placeClosingParenthesisOnNewLine = null,
            ClosingParenthesisAlignment? closingParenthesisAlignment = null,
            bool suppressLineBreaks = false,
            bool suppressOpeningParenthesisAlignment = false)
        {
            // The donor fragment is null here; it and the parenthesis tokens are set later by the
            // Align overloads.
            m_Options = new RuleProviderOptions(
                rules,
                options,
                spacesAroundOption ?? options.SpacesAroundParentheses,
                spacesWithinOption ?? options.SpacesAroundParenthesesContents,
                openingParenthesisAlignment ?? options.OpeningParenthesisAlignment,
                placeClosingParenthesisOnNewLine ?? options.PlaceClosingParenthesisOnNewLine,
                closingParenthesisAlignment ?? options.ClosingParenthesisAlignment,
                null,
                suppressLineBreaks: suppressLineBreaks,
                suppressOpeningParenthesesAlignment: suppressOpeningParenthesisAlignment
                );

            // Stored apart from m_Options so each Align call can hand it to the aligner, which
            // turns it into a breaker for that specific parenthesis range.
            m_OpeningParenthesisBreakType = openingParenthesisBreakType ?? options.OpeningParenthesisBreakType;
        }

        /// <summary>
        /// Finds the parentheses around a single fragment and uses the fragment both as the
        /// contents and as the donor whose tokens are searched for neighbours.
        /// </summary>
        public FluentParenthesesAligner Align(TSqlFragment fragment)
        {
            // Start is taken as the opening and End as the closing parenthesis token.
            var range = fragment.SurroundingParentheses();
            return new FluentParenthesesAligner(m_Options
                                                .With(openingParenthesis: range.Start,
                                                      closingParenthesis: range.End,
                                                      contentsRange: fragment.AsTokenRange(),
                                                      donorFragment: fragment), 
                                                m_OpeningParenthesisBreakType);
        }

        /// <summary>
        /// The item count is passed on so the opening-parenthesis breaker can depend on how many
        /// items the list holds. The list must not be empty, because First throws on an empty
        /// sequence. A non-null break type given here takes precedence over the provider's own one.
        /// </summary>
        public FluentParenthesesAligner Align<TFragment>(IList<TFragment> fragments, BreakType? openingParenthesisBreakType = null) where TFragment : TSqlFragment
        {
            var range = fragments.SurroundingParentheses();
            return new FluentParenthesesAligner(
                m_Options.With(openingParenthesis: range.Start,
                               closingParenthesis: range.End,
                               contentsRange: fragments.AsTokenRange(),
                               donorFragment: fragments.First(),
                               count: fragments.Count),
                openingParenthesisBreakType ?? m_OpeningParenthesisBreakType 
            );
        }

        /// <summary>
        /// For callers that already hold the parenthesis tokens; the parent fragment is the donor,
        /// so neighbouring tokens are looked up in its token stream rather than in a list item's.
        /// </summary>
        public FluentParenthesesAligner Align<TFragment>(TSqlParserToken opening, TSqlParserToken closing, IList<TFragment> fragments, TSqlFragment parent) where TFragment : TSqlFragment
        {
            return new FluentParenthesesAligner(
                m_Options.With(openingParenthesis: opening, closingParenthesis: closing, contentsRange: fragments.AsTokenRange(), donorFragment: parent, count: fragments.Count),
                m_OpeningParenthesisBreakType
            );
        }

        /// <summary>
        /// Like the list overload, but for one fragment, with no item count.
        /// </summary>
        public FluentParenthesesAligner Align(TSqlParserToken opening, TSqlParserToken closing, TSqlFragment fragment)
        {
            return new FluentParenthesesAligner(
                m_Options.With(openingParenthesis: opening, closingParenthesis: closing, contentsRange: fragment.AsTokenRange(), donorFragment: fragment),
                m_OpeningParenthesisBreakType
            );
        }

        /// <summary>
        /// Uses the CREATE/ALTER-specific break type, opening and closing alignment and
        /// closing-line settings only when the override option is on; otherwise it returns a
        /// provider with the ordinary defaults.
        /// </summary>
        public static ParenthesisRuleProvider ForCreateAlterStatement(IRuleCollector rules, LayoutOptions options)
        {
            if (options.OverrideParenthesesOptionsForCreateAlterStatements)
            {
                return new ParenthesisRuleProvider(rules, options,
                    options.SpacesAroundParentheses,
                    options.SpacesAroundParenthesesContents,
                    options.CreateAlterOpeningParenthesisBreakType,
                    options.CreateAlterOpeningParenthesisAlignment,
                    options.CreateAlterPlaceClosingParenthesisOnNewLine,
                    options.CreateAlterClosingParenthesisAlignment);
            }
            return new ParenthesisRuleProvider(rules, options);
        }

        /// <summary>
        /// Uses the function-call spacing settings and never adds line-break rules, so argument
        /// lists stay on the call's line.
        /// </summary>
        public static ParenthesisRuleProvider FunctionCall(IRuleCollector rules, LayoutOptions options)
        {
            return new ParenthesisRuleProvider(rules, options,
                options.SpacesAroundFunctionCalls,
                options.SpacesAroundFunctionCallArguments,
                suppressLineBreaks: true);
        }

        /// <summary>
        /// Sets the break type to Never and suppresses line breaks.
        /// </summary>
        public static ParenthesisRuleProvider NoBreaking(IRuleCollector rules, LayoutOptions options)
        {
            return new ParenthesisRuleProvider(rules, options,
                openingParenthesisBreakType: BreakType.Never,
                suppressLineBreaks: true);
        }

        /// <summary>
        /// Both opening-parenthesis breaks and opening-parenthesis alignment are suppressed, since
        /// the enclosing list is expected to position the item.
        /// </summary>
        public static ParenthesisRuleProvider WithinList(IRuleCollector rules, LayoutOptions options)
        {
            return new ParenthesisRuleProvider(rules, options, suppressLineBreaks: true, suppressOpeningParenthesisAlignment: true);
        }

        /// <summary>
        /// Tokens before an opening parenthesis that cancel its leading space and, when commas lead
        /// list items, its line break. Example: in "(a, (b))" the inner "(" follows a comma.
        /// </summary>
        private static readonly TSqlTokenType[] s_InterestingPreceedingTokenTypes = new []{TSqlTokenType.Comma, TSqlTokenType.LeftParenthesis};

        /// <summary>
        /// Tokens after a closing parenthesis that cancel its trailing space, so ")," ");" "))" and
        /// ")." stay tight.
        /// </summary>
        private static readonly TSqlTokenType[] s_IntestingTrailingTokenTypes = new[] { TSqlTokenType.Comma, TSqlTokenType.Semicolon, TSqlTokenType.RightParenthesis, TSqlTokenType.Dot};

        /// <summary>
        /// Adds rules for one concrete parenthesis pair. It is built by the Align overloads and
        /// used by calling To.
        /// </summary>
        public class FluentParenthesesAligner
        {
            private readonly RuleProviderOptions m_Options;

            private readonly Common.AlignmentOption.ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;

            /// <summary>
            /// Passing a break type registers a break rule over the whole parenthesis range right
            /// away, as a side effect of construction, and keeps that breaker in the options.
            /// </summary>
            internal FluentParenthesesAligner(RuleProviderOptions options, BreakType? breakType = null)
            {
                m_Options = options;
                if (breakType.HasValue)
                {
                    m_Options = m_Options.With(openingParenthesisBreaker: GetBreaker(breakType.Value));
                }
                // Uses the opening alignment already chosen in the options, so one aligner always
                // aligns the opening token the same way.
                m_ClauseAlignmentRuleProvider = new ClauseAlignmentRuleProvider(m_Options.Rules, m_Options.Options, m_Options.OpeningParenthesisAlignment);
            }

            /// <summary>
            /// Returns a new aligner without a break type, but the copied options keep any breaker
            /// already stored. Because With ORs the flags, passing false never clears a suppression
            /// that was set earlier.
            /// </summary>
            public FluentParenthesesAligner With(bool suppressLineBreaks = false, int? itemCount = null)
            {
                return new FluentParenthesesAligner(m_Options.With(suppressLineBreaks: suppressLineBreaks, count: itemCount));
            }

            /// <summary>
            /// The opening side is handled first, then the closing side, both against the same
            /// clause token.
            /// </summary>
            public void To(TSqlParserToken clauseToken)
            {
                AlignOpeningParenthesis(clauseToken);
                AlignClosingParenthesis(clauseToken);
            }

            private void AlignOpeningParenthesis(TSqlParserToken clauseToken)
            {
                // Looks outside the parenthesis, in the donor fragment's tokens, so the donor must
                // contain the opening parenthesis.
                var leadingTokens = m_Options.DonorFragment.GetTokensBeforeToken(m_Options.OpeningParenthesis, false);
                var interestingLeadingToken = leadingTokens.FirstTokenOfAnyType.IfOfType(s_InterestingPreceedingTokenTypes);

                // Break rules are skipped entirely for function calls, NoBreaking and WithinList
                // providers, but spacing and alignment below still apply.
                if (!m_Options.SuppressLineBreaks)
                {
                    BreakOpeningParenthesis(interestingLeadingToken);
                }

                // Check whether this opening parens is part of an empty parentheses pair
                var spaceAfter = m_Options.SpacesWithinOption.Before;
                // With empty contents the global empty-parentheses setting replaces the
                // spaces-within setting, so "()" or "( )" looks the same everywhere.
                if (m_Options.ContentsRange == TokenRange.Empty)
                {
                    if (!m_Options.Options.SpaceInsideEmptyParentheses)
                    {
                        spaceAfter = false;
                    }
                    else
                    {
                        spaceAfter = true;
                    }
                }

                // No space between this opening parens and a directly following opening parens
                var trailingTokenRange = m_Options.DonorFragment.GetTokensAfterToken(m_Options.OpeningParenthesis, false);
                var interestingTrailingToken = trailingTokenRange.FirstTokenOfAnyType.IfOfType(TSqlTokenType.LeftParenthesis);

                // This check runs after the empty-contents one, so "((" never gets a space even
                // when spaces inside parentheses are on.
                if (interestingTrailingToken != null)
                {
                    spaceAfter = false;
                }
                // The opening parenthesis never gets line breaks of its own here; any break comes
                // from the breaker rule. Its leading space is dropped after a comma or "(", which
                // keeps "(a,(b))" tight whatever SpacesAroundOption says.
                m_Options.Rules.AddRuleFor(m_Options.OpeningParenthesis)
                               .WhichAligns().With(lineBreaksBefore: 0, spaceBefore: 
                                    m_Options.SpacesAroundOption.Before && interestingLeadingToken == null, 
                                    spaceAfter: spaceAfter,
                                    tabStop: false);
                // When not suppressed, the opening token is also aligned to the clause token using
                // the clause alignment chosen for this provider.
                if (!m_Options.SuppressOpeningParenthesesAlignment)
                {
                    // We pass in null as the fragment here because we don't want to pass down the list item count, otherwise we'll indent our opening parenthesis unnecessarily
                    m_ClauseAlignmentRuleProvider.Align(m_Options.OpeningParenthesis).To(clauseToken);
                }
            }

            /// <summary>
            /// Adds no break when the parenthesis follows a comma or "(" and commas are placed
            /// before list items. Example: with commas first, ", (" keeps its parenthesis on the
            /// comma's line.
            /// </summary>
            private void BreakOpeningParenthesis(TSqlParserToken interestingLeadingToken)
            {
                if (interestingLeadingToken == null ||
                    !m_Options.Options.PlaceCommasBeforeListItems)
                {
                    // The breaker from the chosen break type is used first; only when there is
                    // none is a new one made from the global opening-parenthesis break type. The
                    // item count lets the break depend on the list length.
                    var breaker = (m_Options.OpeningParenthesisBreaker ?? GetBreaker(m_Options.Options.OpeningParenthesisBreakType))
                        .ItemCount(m_Options.Count).Named("ParenthesesFormatter_OpeningParenthesis");
                    breaker.BreakOn(m_Options.OpeningParenthesis);
                }
            }

            /// <summary>
            /// Each call adds a new break rule spanning from the opening to the closing
            /// parenthesis, so it needs both tokens set.
            /// </summary>
            private IFluentBreaker GetBreaker(BreakType breakType)
            {
                var breaker = m_Options.Rules.AddRuleFor(new TokenRange(m_Options.OpeningParenthesis, m_Options.ClosingParenthesis)).WhichBreaks().Using(breakType);
                return breaker;
            }

            /// <summary>
            /// Works like the opening side in mirror image: the inner space comes from the after
            /// part of the spaces-within setting and the outer space from the after part of the
            /// spaces-around setting.
            /// </summary>
            private void AlignClosingParenthesis(TSqlParserToken clauseToken)
            {
                var trailingTokenRange = m_Options.DonorFragment.GetTokensAfterToken(m_Options.ClosingParenthesis, false);
                var interestingTrailingToken = trailingTokenRange.FirstTokenOfAnyType.IfOfType(s_IntestingTrailingTokenTypes);
                var spaceBeforeClosingParen = m_Options.SpacesWithinOption.After;
                // Unlike the opening side, this only ever turns the space off; with empty
                // parentheses and the setting on, the spaces-within value is kept.
                if (m_Options.ContentsRange == TokenRange.Empty && !m_Options.Options.SpaceInsideEmptyParentheses)
                {
                    spaceBeforeClosingParen = false;
                }
                var leadingTokenRange = m_Options.DonorFragment.GetTokensBeforeToken(m_Options.ClosingParenthesis, false);
                var interestingLeadingToken = leadingTokenRange.FirstTokenOfAnyType.IfOfType(TSqlTokenType.RightParenthesis);
                // A closing parenthesis right after another one gets no space, so nesting closes
                // as "))".
                if (interestingLeadingToken != null)
                {
                    spaceBeforeClosingParen = false;
                }

                // The rule is kept so that the alignment chosen below can be attached to it.
                var lastCharacter = m_Options.Rules.AddRuleFor(m_Options.ClosingParenthesis).WhichAligns()
                    .With(lineBreaksBefore: 0,
                    spaceBefore: spaceBeforeClosingParen,
                    spaceAfter: m_Options.SpacesAroundOption.After && interestingTrailingToken == null,
                    tabStop: false);

                // When the closing parenthesis stays on the content's line, no alignment or break
                // is added and only the spacing rule applies.
                if (m_Options.PlaceClosingParenthesisOnNewLine)
                {
                    switch (m_Options.ClosingParenthesisAlignment)
                    {
                        // The parenthesis lines up with the clause keyword, for example under
                        // SELECT or CREATE.
                        case ClosingParenthesisAlignment.ToClause:
                            lastCharacter.To(clauseToken, AlignmentType.LeftAligned);
                            break;
                        // The parenthesis lines up in the same column as its opening partner.
                        case ClosingParenthesisAlignment.ToOpeningBracket:
                            lastCharacter.To(m_Options.OpeningParenthesis, AlignmentType.LeftAligned);
                            break;
                        // The parenthesis lines up with the clause and is then moved one tab
                        // further in.
                        case ClosingParenthesisAlignment.Tabbed:
                            lastCharacter.To(clauseToken, AlignmentType.LeftAligned).IndentByTab();
                            break;
                    }

                    // Alignment only has an effect once the parenthesis is on its own line, which
                    // this break rule provides.
                    BreakClosingParenthesis();
                }
            }

            private void BreakClosingParenthesis()
            {
                // "()" is never split over two lines, even when the closing parenthesis is meant
                // to go on a new line.
                var emptyParentheses = m_Options.ContentsRange == TokenRange.Empty;
                if (!emptyParentheses)
                {
                    // ChopIfMultipleLines over the whole pair puts the closing parenthesis on its
                    // own line only when the parenthesised content spans more than one line.
                    var lastCharacterBreaker =
                            m_Options.Rules
                                        .AddRuleFor(new TokenRange(m_Options.OpeningParenthesis,
                                                                        m_Options.ClosingParenthesis))
                                        .WhichBreaks()
                                        .Using(BreakType.ChopIfMultipleLines);

                    lastCharacterBreaker.BreakOn(m_Options.ClosingParenthesis);
                }
            }
        }

        /// <summary>
        /// Immutable settings bag shared by the provider and its aligners; every change goes
        /// through With, which returns a copy.
        /// </summary>
        internal class RuleProviderOptions
        {
            public IRuleCollector Rules { get; }
            public LayoutOptions Options { get; }
            public TSqlParserToken OpeningParenthesis { get; }
            public TSqlParserToken ClosingParenthesis { get; }
            public TokenRange ContentsRange { get; }
            public BeforeAndAfter SpacesAroundOption { get; }
            public BeforeAndAfter SpacesWithinOption { get; }
            public ClauseAlignment OpeningParenthesisAlignment { get; }
            public bool PlaceClosingParenthesisOnNewLine { get; }
            public ClosingParenthesisAlignment ClosingParenthesisAlignment { get; }
            public TSqlFragment DonorFragment { get; }
            public bool SuppressLineBreaks { get; }
            public bool SuppressOpeningParenthesesAlignment { get; }
            /// <summary>
            /// Number of items inside the parentheses; null for single fragments, and passed to the
            /// opening breaker.
            /// </summary>
            public int? Count { get; }
            /// <summary>
            /// Breaker built from an explicit break type; when null, BreakOpeningParenthesis builds
            /// one from the global setting.
            /// </summary>
            public IFluentBreaker OpeningParenthesisBreaker { get; }

            public RuleProviderOptions(IRuleCollector rules, LayoutOptions options, BeforeAndAfter spacesAroundOption, BeforeAndAfter spacesWithinOption, ClauseAlignment openingParenthesisAlignment, bool placeClosingParenthesisOnNewLine, ClosingParenthesisAlignment closingParenthesisAlignment, TSqlFragment donorFragment, TSqlParserToken openingParenthesis = null, TSqlParserToken closingParenthesis = null, TokenRange contentsRange = null, int? count = null, IFluentBreaker openingParenthesisBreaker = null, bool suppressLineBreaks = false, bool suppressOpeningParenthesesAlignment = false)
            {
                Rules = rules;
                Options = options;
                SpacesAroundOption = spacesAroundOption;
                SpacesWithinOption = spacesWithinOption;
                OpeningParenthesisAlignment = openingParenthesisAlignment;
                PlaceClosingParenthesisOnNewLine = placeClosingParenthesisOnNewLine;
                ClosingParenthesisAlignment = closingParenthesisAlignment;
                DonorFragment = donorFragment;
                OpeningParenthesis = openingParenthesis;
                ClosingParenthesis = closingParenthesis;
                ContentsRange = contentsRange;
                Count = count;
                OpeningParenthesisBreaker = openingParenthesisBreaker;
                SuppressLineBreaks = suppressLineBreaks;
                SuppressOpeningParenthesesAlignment = suppressOpeningParenthesesAlignment;
            }

            /// <summary>
            /// Reference arguments and the count keep the current value when null, and the two
            /// booleans are ORed, so once set a suppression stays set in every later copy. Example:
            /// With(suppressLineBreaks: false) on options where it is true still yields true.
            /// </summary>
            public RuleProviderOptions With(TSqlParserToken openingParenthesis = null, TSqlParserToken closingParenthesis = null, TokenRange contentsRange = null, TSqlFragment donorFragment = null, int? count = null, IFluentBreaker openingParenthesisBreaker = null, bool suppressLineBreaks = false, bool suppressOpeningParenthesesAlignment = false)
            {
                return new RuleProviderOptions(Rules, 
                    Options, 
                    SpacesAroundOption,
                    SpacesWithinOption,
                    OpeningParenthesisAlignment,
                    PlaceClosingParenthesisOnNewLine,
                    ClosingParenthesisAlignment,
                    donorFragment ?? DonorFragment,
                    openingParenthesis ?? OpeningParenthesis,
                    closingParenthesis ?? ClosingParenthesis,
                    contentsRange ?? ContentsRange,
                    count ?? Count,
                    openingParenthesisBreaker ?? OpeningParenthesisBreaker, 
                    suppressLineBreaks || SuppressLineBreaks,
                    suppressOpeningParenthesesAlignment || SuppressOpeningParenthesesAlignment);
            }
        }
    }
}
