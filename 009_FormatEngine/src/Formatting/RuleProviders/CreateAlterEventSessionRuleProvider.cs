/*
 * Adds layout rules for CREATE and ALTER EVENT SESSION statements and their parts. The handler for
 * the shared statement node adds a statement rule with a clause breaker. It breaks before ON, the
 * first ADD EVENT, the first ADD TARGET and WITH, and aligns those lists to the CREATE or ALTER
 * keyword. The handlers for the ALTER statement, event declarations and target declarations look
 * up a breaker named "Clause" on the enclosing EventSessionStatement's rules and add their own
 * break points to it, so those rules must exist before they run. Session options and SET
 * parameters get equals-style rules.
 */
using System.Linq;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class CreateAlterEventSessionRuleProvider : IRuleProvider<EventSessionStatement>,
                                                         IRuleProvider<AlterEventSessionStatement>,
                                                         IRuleProvider<SessionOption>,
                                                         IRuleProvider<EventDeclaration>,
                                                         IRuleProvider<TargetDeclaration>,
                                                         IRuleProvider<EventDeclarationSetParameter>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ParenthesisRuleProvider m_ParenthesisRuleProvider;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
        private readonly ListRuleProvider m_ListRuleProvider;
        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;

        public CreateAlterEventSessionRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            // All helper providers write into the same collector with the same options, so their
            // rules combine with the ones this class adds directly.
            m_ParenthesisRuleProvider = new ParenthesisRuleProvider(m_Rules, m_Options);
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
            m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options);
            m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options);
        }

        public void ProvideFor(EventSessionStatement fragment)
        {
            // One handler serves both CREATE and ALTER forms, so either keyword can be the anchor
            // for the ADD lists.
            var firstTokenOfStatement = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Create, TSqlTokenType.Alter);

            // The returned rule set is the breaker that receives the ON, ADD and WITH break points
            // below. WithCollapseDdlIfShort lets the options decide whether a short statement
            // stays on one line.
            var rules = m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options).NewClauseBreaker();

            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);

            var onClauseFirstToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.On);
            rules.BreakOn(onClauseFirstToken);

            // Each list is handled only when it has items. Otherwise there is no ADD token to
            // break on and nothing to align.
            if (fragment.EventDeclarations.Any())
            {
                // Only the first ADD of the event list gets a clause break here. Later items are
                // placed by the list alignment to the statement keyword.
                var eventDeclarations = fragment.EventDeclarations.GetTokens().FirstTokenOfType(TSqlTokenType.Add);
                rules.BreakOn(eventDeclarations);

                m_ListRuleProvider.Align(fragment.EventDeclarations).To(firstTokenOfStatement);
            }

            if (fragment.TargetDeclarations.Any())
            {
                var targetDeclarations = fragment.TargetDeclarations.GetTokens().FirstTokenOfType(TSqlTokenType.Add);
                rules.BreakOn(targetDeclarations);

                m_ListRuleProvider.Align(fragment.TargetDeclarations).To(firstTokenOfStatement);
            }

            // Session Options
            if (fragment.SessionOptions.Any())
            {
                // WITH comes before the first option rather than inside the options' own tokens,
                // so it is searched for in the tokens ahead of the list. The parenthesised options
                // then align to it.
                var sessionOptionsKeyword = fragment.SessionOptions.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.With);
                rules.BreakOn(sessionOptionsKeyword);
                m_ParenthesisedListRuleProvider.Align(fragment.SessionOptions).To(sessionOptionsKeyword);
            }
        }

        public void ProvideFor(AlterEventSessionStatement fragment)
        {
            // START and STOP only change the session state. They get one equals-style rule and
            // return early, skipping the DROP handling.
            if (fragment.StatementType == AlterEventSessionStatementType.AlterStateIsStart ||
                fragment.StatementType == AlterEventSessionStatementType.AlterStateIsStop)
            {
                //This seems a reasonable trade off. Realistically, people never spread out
                // the syntax across multiple lines, and when they do they do it in a silly way anyway
                m_Rules.AddRuleForEquals(fragment, m_Options);
                return;
            }

            var alterFirstToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Alter);

            // DROP breaks go into the parent statement's clause breaker, so they break in step
            // with ON, ADD and WITH.
            var eventSessionNameBreaker = m_Rules.GetRulesForParent<EventSessionStatement>().GetBreakerWithName("Clause");

            if (fragment.DropEventDeclarations.Any())
            {
                // Each DROP EVENT item is widened into a fake fragment starting at its DROP
                // keyword. This makes the keyword part of each list item, so every item aligns
                // from DROP to ALTER.
                var fakeFragments = new System.Collections.Generic.List<TSqlFragment>();
                foreach (var statement in fragment.DropEventDeclarations)
                    fakeFragments.Add(statement.AsFakeFragmentWithStart(TSqlTokenType.Drop));
                var firstDropFragment = fakeFragments.GetTokens().FirstTokenOfType(TSqlTokenType.Drop);
                
                eventSessionNameBreaker.BreakOn(firstDropFragment);

                m_ListRuleProvider.Align(fakeFragments).To(alterFirstToken);
            }

            // Same handling as the dropped events, applied to DROP TARGET items.
            if (fragment.DropTargetDeclarations.Any())
            {
                var fakeFragments = new System.Collections.Generic.List<TSqlFragment>();
                foreach (var statement in fragment.DropTargetDeclarations)
                    fakeFragments.Add(statement.AsFakeFragmentWithStart(TSqlTokenType.Drop));
                var firstDropFragment = fakeFragments.GetTokens().FirstTokenOfType(TSqlTokenType.Drop);

                eventSessionNameBreaker.BreakOn(firstDropFragment);

                m_ListRuleProvider.Align(fakeFragments).To(alterFirstToken);
            }
        }

        public void ProvideFor(SessionOption fragment)
        {
            // A session option is a name = value pair, so it only needs the equals rule.
            m_Rules.AddRuleForEquals(fragment, m_Options);
        }

        public void ProvideFor(EventDeclaration fragment)
        {
            var eventSessionNameBreaker = m_Rules.GetRulesForParent<EventSessionStatement>().GetBreakerWithName("Clause");
            var eventNameFirstToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Add);
            // The parenthesised body after the event name is laid out only when it holds a SET,
            // ACTION or WHERE part. A bare ADD EVENT name gets no rules here.
            if (fragment.EventDeclarationSetParameters.Any() ||
                fragment.EventDeclarationActionParameters.Any() ||
                fragment.EventDeclarationPredicateParameter != null)
            {
                var parenthesesRange = fragment.ContainingParentheses();
                var openBracketToken = parenthesesRange.Start;
                var whereTokens = parenthesesRange.ContractRange(fragment);

                // Breaking before the open bracket lets the bracketed body start on its own line
                // when the statement's clauses break.
                eventSessionNameBreaker.BreakOn(openBracketToken);

                // The contracted range (whereTokens) is left-aligned to the end of the open
                // bracket, so wrapped clauses line up inside it.
                m_Rules.AddRuleFor(whereTokens).WhichAligns().To(openBracketToken, AlignmentType.LeftAlignedToEnd);

                m_ParenthesisRuleProvider.Align(whereTokens.AsFakeFragment(fragment.ScriptTokenStream)).To(eventNameFirstToken);

                // Records whether an earlier part already sits inside the brackets. A later part
                // gets a break only if something precedes it: with ACTION alone there is no break
                // before ACTION, while with SET then WHERE there is a break before WHERE.
                var hasAlignedParameters = false;

                if (fragment.EventDeclarationSetParameters.Any())
                {
                    var alignTo = fragment.EventDeclarationSetParameters.GetTokensBeforeFragment().FirstTokenOfAnyType
                                          .IfOfType(TSqlTokenType.Set);
                    
                    m_ListRuleProvider.Align(fragment.EventDeclarationSetParameters).To(alignTo);

                    hasAlignedParameters = true;
                }

                if (fragment.EventDeclarationActionParameters.Any())
                {
                    // ACTION is matched as an identifier by its text, not by a token type.
                    var actionClauseFirstToken = fragment.EventDeclarationActionParameters.GetTokensBeforeFragment().FirstIdentifierToken("ACTION");

                    if (hasAlignedParameters)
                        eventSessionNameBreaker.BreakOn(actionClauseFirstToken);

                    m_ParenthesisedListRuleProvider.Align(fragment.EventDeclarationActionParameters).To(actionClauseFirstToken);
                    
                    hasAlignedParameters = true;
                }

                if (fragment.EventDeclarationPredicateParameter != null)
                {
                    // A WHERE that is the only part gets no break of its own, because it directly
                    // follows the open bracket.
                    if (hasAlignedParameters)
                    {
                        var predicateClauseFirstToken = fragment.EventDeclarationPredicateParameter.GetTokensBeforeFragment()
                                                      .FirstTokenOfAnyType.IfOfType(TSqlTokenType.Where);
                        eventSessionNameBreaker.BreakOn(predicateClauseFirstToken);
                    }
                }
            }
        }

        public void ProvideFor(TargetDeclaration fragment)
        {
            var eventSessionNameBreaker = m_Rules.GetRulesForParent<EventSessionStatement>().GetBreakerWithName("Clause");
            // The ADD keyword before the target is the anchor for the target's parameter
            // parentheses.
            var targetParameterOpenToken = fragment.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.Add);

            //         target_declaration  ::=
            //          { 
            //          ADD TARGET module_name.object_name
            //          [
            //            {
            //             SET { name = value } [ ,...n ]
            //            }
            //          ]

            if (fragment.TargetDeclarationParameters.Any())
            {
                // The break before the open bracket is added only when the target has parameters,
                // so a bare ADD TARGET name stays as one clause.
                var parenthesesRange = fragment.ContainingParentheses();
                var openBracketToken = parenthesesRange.Start;

                eventSessionNameBreaker.BreakOn(openBracketToken);

                m_ParenthesisRuleProvider.Align(fragment.TargetDeclarationParameters).To(targetParameterOpenToken);
            }
        }

        public void ProvideFor(EventDeclarationSetParameter fragment)
        {
            // A SET parameter is a name = value pair, handled like a session option.
            m_Rules.AddRuleForEquals(fragment, m_Options);
        }
    }
}
