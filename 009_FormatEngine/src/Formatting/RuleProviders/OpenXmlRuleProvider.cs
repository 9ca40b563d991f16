/*
 * Produces layout rules for OPENXML table references. The reference is aligned after its first
 * token and may collapse when short, as governed by the options. The call arguments are aligned to
 * the first opening parenthesis through a function-call style list provider. When the reference
 * has schema declaration items, the break falls at the first AS token and those items are aligned
 * to that token as a default parenthesised list. When it has only a table name, the break still
 * falls at AS but nothing is aligned. The constructor builds both list providers once on the
 * shared rule collector and options.
 */
using System.Linq;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Options;
namespace Format.Engine.Formatting.RuleProviders
{
    internal class OpenXmlRuleProvider : IRuleProvider<OpenXmlTableReference>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
        private readonly ParenthesisedListRuleProvider m_FunctionParenthesisedListRuleProvider;
        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;

        public OpenXmlRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;

            var functionParenthesisRuleProvider = ParenthesisRuleProvider.FunctionCall(m_Rules, m_Options);
            var functionListRuleProvider = ListRuleProvider.FunctionCall(m_Rules, m_Options);
            m_FunctionParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules,
                                                                                        m_Options,
                                                                                        functionListRuleProvider,
                                                                                        functionParenthesisRuleProvider);
            // Built with defaults, without function-call providers; it is used only for the schema
            // declaration items.
            m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options);
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
        }

        public void ProvideFor(OpenXmlTableReference fragment)
        {
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);

            // A clause breaker on the whole reference; the breaks added below all go through it.
            var clauseBreaker = m_Rules.AddRuleFor(fragment)
                .WithCollapseDdlIfShort(m_Options)
                .NewClauseBreaker();

            // The opening parenthesis precedes the variable argument; breaks and argument alignment are
            // anchored to it.
            var openset = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.LeftParenthesis);

            // The break before the opening parenthesis is added only when a WITH part follows, so a bare
            // OPENXML call stays unbroken.
            if (fragment.SchemaDeclarationItems.Any() || fragment.TableName != null)
            {
                clauseBreaker.BreakOn(openset);
            }

            // Function arguments
            var functionArguments = new[]
                    {
                        fragment.Variable,
                        fragment.RowPattern,
                        fragment.Flags,
                    }.Where(x => x != null)
                    .ToList();

            m_FunctionParenthesisedListRuleProvider.Align(functionArguments).To(openset, false);

            // Format the optional schema declaration items
            if (fragment.SchemaDeclarationItems.Any())
            {
                // Schema items are aligned to AS rather than to their own parenthesis, so the
                // whole declaration list indents from that keyword.
                var as_token = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.As);
                clauseBreaker.BreakOn(as_token);
                m_ParenthesisedListRuleProvider.Align(fragment.SchemaDeclarationItems).To(as_token, false);
            }
            else if (fragment.TableName != null)
            {
                // A table name alone needs only the break at AS; there is no list to align.
                clauseBreaker.BreakOn(fragment.GetTokens().FirstTokenOfType(TSqlTokenType.As));
            }
        }
    }
}
