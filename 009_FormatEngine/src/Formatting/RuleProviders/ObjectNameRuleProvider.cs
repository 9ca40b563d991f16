/*
 * Adds wrap and alignment rules for a multi-part schema object name, but only when the fragment at
 * position 1 of the collector's fragment stack is an ad hoc table reference; in every other case
 * it adds nothing. In that case the name, starting from the dot before it, is left-aligned to the
 * table reference. Each part that has a dot directly before it also gets a simple-wrap break point
 * whose range runs from that dot to the last token of the name.
 */
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    /// <summary>
    /// Rule Provider for a schema object name.
    /// </summary>
    internal class ObjectNameRuleProvider : IRuleProvider<SchemaObjectName>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;

        public ObjectNameRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
        }

        public void ProvideFor(SchemaObjectName fragment)
        {
            // The "as" cast gives null for any other kind of parent, which is what skips names
            // used elsewhere.
            var parentFragment = m_Rules.FragmentStack.ParentAtPosition(1) as AdHocTableReference;
            if (parentFragment != null)
            {
                // Align to the ad hoc table reference
                AlignToTableReference(fragment, parentFragment);

                // There is no need to break on the first identifier token.
                TryBreakOnPreceedingDot(fragment, fragment.ServerIdentifier);
                // Example: a name whose schema and base parts each follow a dot gets two wrap
                // points, one before each of those parts, and a missing server part adds none.
                TryBreakOnPreceedingDot(fragment, fragment.DatabaseIdentifier);
                TryBreakOnPreceedingDot(fragment, fragment.SchemaIdentifier);
                TryBreakOnPreceedingDot(fragment, fragment.BaseIdentifier);
            }
        }

        private void TryBreakOnPreceedingDot(SchemaObjectName fragment, Identifier identifier)
        {
            // A missing identifier makes the null-conditional chain give null, and a token before
            // the identifier that is not a dot is dropped by IfOfType; both cases are then skipped
            // by the null test.
            var dotToken = identifier?.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.Dot);
            if (dotToken != null)
            {
                AddFragmentWrapPoint(fragment, dotToken);
            }
        }

        private void AddFragmentWrapPoint(TSqlFragment parentFragment, TSqlParserToken token)
        {
            // The end token is the last token of the whole name, read from the reversed token
            // sequence, so every wrap range ends where the name ends.
            var endToken = parentFragment.GetTokensReversed().FirstTokenOfAnyType;
            m_Rules.AddRuleFor(new TokenRange(token, endToken))
                .WhichBreaks()
                .Using(BreakType.SimpleWrap)
                .BreakOn(token);
        }

        private void AlignToTableReference(SchemaObjectName fragment, AdHocTableReference adHocTableReference)
        {
            // Align the object name, from its preceding dot, to the start of the table reference
            m_Rules.AddRuleFor(new TokenRange(
                fragment.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.Dot),
                fragment.GetTokensReversed().FirstTokenOfAnyType
                ))
                .WhichAligns()
                .To(adHocTableReference, AlignmentType.LeftAligned);
        }
    }
}
