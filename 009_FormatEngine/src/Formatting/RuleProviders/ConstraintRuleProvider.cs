/*
 * Produces layout rules for T-SQL constraint clauses parsed by ScriptDom. The rules say where
 * lines break, before CONSTRAINT, DEFAULT, FOREIGN/REFERENCES, PRIMARY/UNIQUE and WITH, and which
 * token each keyword aligns or indents against. The ConstraintDefinition overload adds a clause
 * breaker for every constraint. The foreign key and unique overloads look up a breaker named
 * "Clause" from the rules gathered for the ConstraintDefinition and add break points to it, so
 * they depend on those rules already being in place. Each choice depends on the fragment stack:
 * whether the constraint is column-level, inside ALTER TABLE ADD, or named. Column lists, index
 * option lists and check conditions are handed to parenthesis rule providers.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleCollection;

namespace Format.Engine.Formatting.RuleProviders
{
	internal class ConstraintRuleProvider : IRuleProvider<ConstraintDefinition>,
		IRuleProvider<ForeignKeyConstraintDefinition>, IRuleProvider<DefaultConstraintDefinition>,
		IRuleProvider<UniqueConstraintDefinition>, IRuleProvider<CheckConstraintDefinition>,
		IRuleProvider<DropClusteredConstraintStateOption>
	{
		private readonly IRuleCollector m_Rules;
		private readonly LayoutOptions m_Options;
		private readonly FragmentRuleProvider m_FragmentRuleProvider;
		private readonly ParenthesisRuleProvider m_ParenthesisRuleProvider;
		private readonly ParenthesisedListRuleProvider m_ParenthesisedColumnListRuleProvider;
		private readonly ParenthesisedListRuleProvider m_ParenthesisedOptionListRuleProvider;
		private readonly BreakType m_ConstraintsBreakType;

		public ConstraintRuleProvider(IRuleCollector rules, LayoutOptions options)
		{
			m_Rules = rules;
			m_Options = options;
			m_FragmentRuleProvider = new FragmentRuleProvider(m_Rules, m_Options);
			// With BreakOnConstraints set, constraint clauses also break when the source already
			// spans several lines; otherwise they break only when too long.
			m_ConstraintsBreakType = m_Options.BreakOnConstraints ? BreakType.ChopIfLongOrMultipleLines : BreakType.ChopIfLong;
			m_ParenthesisedColumnListRuleProvider = ParenthesisedListRuleProvider.ForConstraintColumns(m_Rules, m_Options);
			m_ParenthesisedOptionListRuleProvider = ParenthesisedListRuleProvider.ForConstraintOptions(m_Rules, m_Options);
			m_ParenthesisRuleProvider = ParenthesisRuleProvider.NoBreaking(m_Rules, m_Options);
		}

		public void ProvideFor(ConstraintDefinition fragment)
		{
			m_FragmentRuleProvider.ProvideFor(fragment);

			// Only a named constraint that belongs directly to a column definition, outside ALTER
			// TABLE ADD, gets a break before CONSTRAINT and aligns its body to that keyword.
			if (fragment.ConstraintIdentifier != null && !IsPartOfAlterTable() && m_Rules.FragmentStack.Parent is ColumnDefinition)
			{
				m_Rules.AddRuleFor(fragment).WhichBreaks().Using(m_ConstraintsBreakType)
					.BreakOn(fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Constraint));
				// This is the first token after the name. In "CONSTRAINT DF_x DEFAULT 0" it is
				// DEFAULT, which then lines up under CONSTRAINT.
				var identifierToken = fragment.ConstraintIdentifier.GetTokensAfterFragment().FirstTokenOfAnyType;
				m_Rules.AddRuleFor(identifierToken).WhichAligns().To(fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Constraint), AlignmentType.LeftAligned);
			}

			// This breaker is registered for every constraint, named or not.
			m_Rules.AddRuleFor(fragment).NewClauseBreaker(m_ConstraintsBreakType);
		}

		public void ProvideFor(ForeignKeyConstraintDefinition fragment)
		{
			var clauseBreaker = m_Rules.GetRulesForParent<ConstraintDefinition>().GetBreakerWithName("Clause");
			var foreignKeyToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Foreign);
			var keyToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.References);
			// A column-level foreign key such as "col int REFERENCES t(id)" has no FOREIGN token.
			// In that case the lookup is null and REFERENCES is used, despite the variable names.
			var referencesToken = foreignKeyToken ?? keyToken;
			clauseBreaker.BreakOn(referencesToken);

			bool isColumnConstraint = m_Rules.FragmentStack.Parent is ColumnDefinition;
			// A named table-level foreign key also breaks before REFERENCES and aligns both
			// FOREIGN and REFERENCES under CONSTRAINT. They are indented one tab only outside
			// ALTER TABLE ADD.
			if (!isColumnConstraint && fragment.ConstraintIdentifier != null)
			{
				// constraint identifier - but only named constraints 
				clauseBreaker.BreakOn(keyToken);

				var constraintIdentifierToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Constraint);
				var foreignKeyAligner = m_Rules.AddRuleFor(foreignKeyToken).WhichAligns().To(constraintIdentifierToken, AlignmentType.LeftAligned);
				var keyAligner = m_Rules.AddRuleFor(keyToken).WhichAligns().To(constraintIdentifierToken, AlignmentType.LeftAligned);

				if (!IsPartOfAlterTable())
				{
					foreignKeyAligner.IndentByTab();
					keyAligner.IndentByTab();
				}
			}

			DoCommonIndentation(fragment);

			// Both the local and the referenced column lists align to the token the clause starts
			// on.
			if (fragment.Columns.Any())
			{
				m_ParenthesisedColumnListRuleProvider.Align(fragment.Columns).To(referencesToken);
			}
			if (fragment.ReferencedTableColumns.Any())
			{
				m_ParenthesisedColumnListRuleProvider.Align(fragment.ReferencedTableColumns).To(referencesToken);
				// Only the referenced list gets the extra break before its first column.
				BreakFirstColumnIfThereAreLineBreaks(fragment.ReferencedTableColumns.AsFragments());
			}
		}

		public void ProvideFor(DefaultConstraintDefinition fragment)
		{
			var defaultToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Default);
			
			m_Rules.AddRuleFor(fragment).WhichBreaks().Using(m_ConstraintsBreakType)
				.BreakOn(defaultToken);

			DoCommonIndentation(fragment);
			// WITH VALUES is kept on the DEFAULT line, separated by a single space.
			if (fragment.WithValues)
			{
				var initialValuesToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.With);
				m_Rules.AddRuleFor(initialValuesToken).WhichAligns().With(lineBreaksBefore:0, spaceBefore:true);
			}

			// ROWGUIDCOL directly after the default is kept on the same line. IfOfType yields null
			// for any other token, so no rule is added then.
			var followingToken = fragment.GetTokensAfterFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.RowGuidColumn);
			if (followingToken != null)
			{
				m_Rules.AddRuleFor(followingToken).WhichAligns().With(lineBreaksBefore: 0, spaceBefore: true);
			}
		}

		private bool IsPartOfAlterTable()
		{
			return m_Rules.FragmentStack.HasParentOfType<AlterTableAddTableElementStatement>();
		}

		public void ProvideFor(UniqueConstraintDefinition fragment)
		{
			var clauseBreaker = m_Rules.GetRulesForParent<ConstraintDefinition>().GetBreakerWithName("Clause");
			var alterTableAddConstraint = m_Rules.FragmentStack.FirstOfType<AlterTableAddTableElementStatement>();
			bool isColumnConstraint = m_Rules.FragmentStack.Parent is ColumnDefinition;
			bool hasParentFragment = alterTableAddConstraint != null;
			bool isNamedConstraint = fragment.ConstraintIdentifier != null;

			DoCommonIndentation(fragment);

			var uniqueToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Primary, TSqlTokenType.Unique);
			var uniqueAligner = m_Rules.AddRuleFor(uniqueToken).WhichAligns();
			// A bare PRIMARY KEY with no column list, as in "id int PRIMARY KEY", is never broken
			// onto its own line. UNIQUE, or any key with columns, is broken and indented.
			if (!fragment.IsPrimaryKey || fragment.Columns.Any()) // make sure not to break "primary key constraint;"
			{
				clauseBreaker.BreakOn(uniqueToken);
				uniqueAligner.IndentByTab();
			}

            // Set only when the token just before the name is CONSTRAINT. Otherwise it is null,
            // and so is the target in the named-constraint branch below.
            var constraintToken = (isNamedConstraint) ? fragment.ConstraintIdentifier.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.Constraint) : null;
			// Alignment target by priority: the column's first token for column constraints, then
			// the ALTER keyword, then CONSTRAINT for named table constraints.
			if (isColumnConstraint)
			{
				var columnToken = m_Rules.FragmentStack.Parent.GetTokens().FirstTokenOfAnyType;
				uniqueAligner.To(columnToken, AlignmentType.LeftAligned);
				if (!fragment.Columns.Any())
				{
					uniqueAligner.IndentByTab();
				}
			}
			else if (hasParentFragment)
			{
				var alterToken = alterTableAddConstraint.GetTokens().FirstTokenOfAnyType;
				m_Rules.AddRuleFor(uniqueToken).WhichAligns().To(alterToken, AlignmentType.LeftAligned);
			}
			else if (isNamedConstraint)
			{
				m_Rules.AddRuleFor(uniqueToken).WhichAligns().To(constraintToken, AlignmentType.LeftAligned).IndentByTab();
			}
			
			if (fragment.Columns.Any())
			{
				// Example: a named constraint with BreakOnConstraints off aligns its column list
				// to CONSTRAINT. If the constraint is unnamed or the option is on, the list aligns
				// to PRIMARY/UNIQUE.
				var tokenToAlignWith = !isNamedConstraint || m_Options.BreakOnConstraints ? uniqueToken : constraintToken;

				m_ParenthesisedColumnListRuleProvider.Align(fragment.Columns).To(tokenToAlignWith);
				BreakFirstColumnIfThereAreLineBreaks(fragment.Columns.AsFragments());
			}

			if (fragment.IndexOptions.Any())
			{
				var withToken = fragment.IndexOptions.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.With);

				clauseBreaker.BreakOn(withToken);

				// The range runs from WITH to the last option token, comments included. This moves
				// the whole option block together under PRIMARY/UNIQUE.
				var optionTokenRange = new TokenRange(withToken, fragment.IndexOptions.GetTokensReversed().FirstTokenOfAnyTypeIncludingComments);
				m_Rules.AddRuleFor(optionTokenRange).WhichAligns().To(uniqueToken, AlignmentType.LeftAligned);

				m_ParenthesisedOptionListRuleProvider.Align(fragment.IndexOptions).To(uniqueToken);
			}
		}

		/// <summary>
		/// Always uses ChopIfLongOrMultipleLines, whatever BreakOnConstraints is. A list that is
		/// long, or already spread over lines, starts on a new line at its first token, including a
		/// leading comment.
		/// </summary>
		private void BreakFirstColumnIfThereAreLineBreaks(IList<TSqlFragment> columns)
		{
			m_Rules.AddRuleFor(columns).WhichBreaks().Using(BreakType.ChopIfLongOrMultipleLines)
			.BreakOn(columns.GetTokens().FirstTokenOfAnyTypeIncludingComments);
		}

		/// <summary>
		/// Shared by the default, foreign key and unique overloads. A named column constraint
		/// outside ALTER TABLE ADD is indented one tab past its column definition.
		/// </summary>
		private void DoCommonIndentation(ConstraintDefinition fragment)
		{
			bool isNamedConstraint = fragment.ConstraintIdentifier != null;
			bool isColumnConstraint = m_Rules.FragmentStack.Parent is ColumnDefinition;
			bool isOutsideAlterTable = !m_Rules.FragmentStack.HasParentOfType<AlterTableAddTableElementStatement>();
			
			if (isNamedConstraint && isColumnConstraint && isOutsideAlterTable)
			{
				m_Rules.AddRuleFor(fragment).WhichAligns().To(m_Rules.FragmentStack.Parent, AlignmentType.LeftAligned).IndentByTab();
			}
		}

		public void ProvideFor(CheckConstraintDefinition fragment)
		{
			var tokenToAlignTo = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Constraint, TSqlTokenType.Check);

			// When the condition is itself a parenthesised expression, the provider is given its
			// surrounding parentheses explicitly. Otherwise it receives only the condition. Either
			// way the parentheses never break and align to CONSTRAINT, or to CHECK for unnamed
			// constraints.
			if (fragment.CheckCondition is BooleanParenthesisExpression)
			{
				var openingParenthesis = fragment.CheckCondition.SurroundingParentheses().Start;
				var closingParenthesis = fragment.CheckCondition.SurroundingParentheses().End;

				m_ParenthesisRuleProvider.Align(openingParenthesis, closingParenthesis, fragment.CheckCondition).To(tokenToAlignTo);
			}
			else
			{
				m_ParenthesisRuleProvider.Align(fragment.CheckCondition).To(tokenToAlignTo);
			}
		}

		public void ProvideFor(DropClusteredConstraintStateOption fragment)
		{
			m_Rules.AddRuleForEquals(fragment, m_Options);
		}
	}
}
