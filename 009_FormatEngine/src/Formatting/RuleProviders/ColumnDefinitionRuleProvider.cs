/*
 * Gathers everything that follows a column's name and type into one list of fragments and
 * registers layout rules for them with the shared rule collector. That covers constraints,
 * FILESTREAM, SPARSE or COLUMN_SET, encryption, a computed expression, a default, NOT FOR
 * REPLICATION and a MASKED clause. Parts that exist only as keywords have no syntax node of their
 * own, so they are wrapped as fake fragments spanning their tokens. When the list is non-empty,
 * the column definition gets a simple-wrap breaking rule. Every part is aligned left to the column
 * and indented by a tab, and all parts except nullable, unique and foreign-key constraints get a
 * break point.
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
    internal class ColumnDefinitionRuleProvider : IRuleProvider<ColumnDefinition>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;

        /// <summary>
        /// Created through NoBreaking and used only to align the masking function's parentheses to
        /// the MASKED keyword.
        /// </summary>
        private readonly ParenthesisRuleProvider m_ParenthesisRuleProvider;

        public ColumnDefinitionRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;

            m_ParenthesisRuleProvider = ParenthesisRuleProvider.NoBreaking(m_Rules, m_Options);
        }

        public void ProvideFor(ColumnDefinition fragment)
        {
            // The order of the additions below sets the order in which the loop visits the parts:
            // constraints, storage keywords, encryption, computed expression, default,
            // replication, then masking.
            var fragments = new List<TSqlFragment>();

            if (fragment.Constraints.Any())
            {
                fragments.AddRange(fragment.Constraints);
            }

            if (fragment.StorageOptions != null)
            {
                if (fragment.StorageOptions.IsFileStream)
                {
                    // FILESTREAM is only a flag on StorageOptions, so its keyword is found by text
                    // and wrapped as a one-token fake fragment that the rules below can target.
                    var fileStreamToken = fragment.GetTokens()
                                                  .FirstIdentifierToken("FILESTREAM");

                    fragments.Add(FragmentHelpers.AsFakeFragment(
                            new TokenRange(fileStreamToken, fileStreamToken), fragment.ScriptTokenStream)
                    );
                }

                // Any other SparseOption value adds nothing to the list.
                switch (fragment.StorageOptions.SparseOption)
                {
                    case SparseColumnOption.Sparse:
                        var sparseToken = fragment.GetTokens()
                                                 .FirstIdentifierToken("SPARSE");

                        fragments.Add(FragmentHelpers.AsFakeFragment(
                                new TokenRange(sparseToken, sparseToken), fragment.ScriptTokenStream)
                        );
                        break;

                    case SparseColumnOption.ColumnSetForAllSparseColumns:
                        var columnSetToken = fragment.GetTokens()
                                                     .FirstIdentifierToken("COLUMN_SET");

                        fragments.Add(FragmentHelpers.AsFakeFragment(
                                new TokenRange(columnSetToken, columnSetToken), fragment.ScriptTokenStream)
                        );

                        break;
                }
            }

            if (fragment.Encryption != null)
            {
                fragments.Add(fragment.Encryption);
            }

            if (fragment.ComputedColumnExpression != null)
            {
                fragments.Add(fragment.ComputedColumnExpression);
            }

            if (fragment.DefaultConstraint != null)
            {
                fragments.Add(fragment.DefaultConstraint);
            }

            // Only the NOT FOR REPLICATION part becomes a fragment; the IDENTITY keyword and its
            // seed stay outside the range.
            if (fragment.IdentityOptions != null && fragment.IdentityOptions.IsIdentityNotForReplication)
            {
                var identityToken = fragment.GetTokens()
                                            .FirstTokenOfType(TSqlTokenType.Identity);

                // NOT is searched only after IDENTITY, so in int NOT NULL IDENTITY(1,1) NOT FOR
                // REPLICATION the NOT of NOT NULL is not taken as the start of the range.
                var notToken = fragment.GetTokensAfterToken(identityToken, true)
                                       .FirstTokenOfType(TSqlTokenType.Not);

                // REPLICATION is searched from the start of the column's tokens, taking the first
                // one found.
                var replicationToken = fragment.GetTokens()
                                               .FirstTokenOfType(TSqlTokenType.Replication);

                fragments.Add(FragmentHelpers.AsFakeFragment(
                        new TokenRange(notToken, replicationToken), fragment.ScriptTokenStream));
            }

            if (fragment.IsMasked)
            {
                var maskedToken = fragment.GetTokens()
                                          .FirstIdentifierToken("MASKED");

                // The range ends at the first right parenthesis after MASKED, so for MASKED WITH
                // (FUNCTION = ...) the fake fragment spans the whole clause.
                var rightParenthesisToken = fragment.GetTokensAfterToken(maskedToken, true)
                                                    .FirstTokenOfType(TSqlTokenType.RightParenthesis);


                var maskedFragment = FragmentHelpers.AsFakeFragment(
                        new TokenRange(maskedToken, rightParenthesisToken), fragment.ScriptTokenStream);

                fragments.Add(maskedFragment);

                m_ParenthesisRuleProvider.Align(fragment.MaskingFunction).To(maskedToken);

                // The masked span contains the FUNCTION = assignment, so the equals-sign rule is
                // applied to it.
                m_Rules.AddRuleForEquals(maskedFragment, m_Options);
            }

            // A column with only a name and a type collects nothing and receives no rules from
            // this provider.
            if (fragments.Any())
            {
                var builder = m_Rules.AddRuleFor(fragment)
                                     .WhichBreaks()
                                     .Using(BreakType.SimpleWrap);

                foreach (var columnDefiniton in fragments)
                {
                    // The break point goes on the first token of the part, so a wrap happens
                    // before the part rather than inside it.
                    if (ShouldBreakOnConstraint(columnDefiniton))
                    {
                        builder.BreakOn(columnDefiniton.GetTokens().FirstTokenOfAnyType);
                    }

                    // Both alignment rules are added for every part, including those that get no
                    // break point.
                    m_Rules.AddRuleFor(columnDefiniton)
                           .WhichAligns()
                           .To(fragment, AlignmentType.LeftAligned)
                           .IndentByTab();

                    m_Rules.AddRuleFor(columnDefiniton)
                           .WhichAligns()
                           .With(0, true, false, false);
                }
            }
        }

        /// <summary>
        /// Receives every collected part, not only constraints. Fake keyword fragments, encryption,
        /// computed expressions and defaults all fall through to true; only nullable, unique and
        /// foreign-key constraints return false.
        /// </summary>
        private static bool ShouldBreakOnConstraint(TSqlFragment constraint)
        {
            if (constraint is NullableConstraintDefinition)
            {
                return false;
            }

            var isUnqueOrFk = constraint is UniqueConstraintDefinition || constraint is ForeignKeyConstraintDefinition;

            if (isUnqueOrFk)
            {
                return false;
            }

            return true;
        }
    }
}
