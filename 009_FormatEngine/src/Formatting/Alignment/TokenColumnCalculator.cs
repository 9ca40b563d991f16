/*
 * Computes each token's output column from the alignment of the token printed just before it,
 * which it keeps as state. Callers must pass each result to Update before computing the next
 * token, or columns are measured from a stale predecessor. Before the first Update the previous
 * alignment is an empty None token and the previous token is null.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.Printing;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.Alignment
{
	internal class TokenColumnCalculator
	{
		private readonly LayoutOptions m_Options;
		private readonly TokenWhitespaceSeparationRules m_WhitespaceSeparationRules;
		private readonly TabBehaviourHelper m_TabBehaviourHelper;
		
		private CalculatedAlignment m_PreviousAlignment;
		private TSqlParserToken m_PreviousToken;

		public TokenColumnCalculator(LayoutOptions options)
		{
			m_Options = options;
			m_WhitespaceSeparationRules = new TokenWhitespaceSeparationRules(m_Options);
			m_TabBehaviourHelper = new TabBehaviourHelper(m_Options);
			m_PreviousAlignment = new CalculatedAlignment(new TSqlParserToken(TSqlTokenType.None, string.Empty));
		}

		/// <summary>
		/// The column starts just past the previous token's text. A line break resets it to 0;
		/// otherwise a space adds 1. The result is then raised to at least alignment.Column and
		/// moved to a tab when required. For example, a plain four-character token at column 7
		/// followed by a space gives 12, and alignment.Column 15 lifts it to 15. This also sets
		/// alignment.SpaceBefore as a side effect.
		/// </summary>
		public int GetActualColumn(CalculatedAlignment alignment)
		{
			int column = GetColumn(alignment);
			int lineBreaks = alignment.LinesBefore;
			if (m_WhitespaceSeparationRules.ShouldHaveNewLineBetween(m_PreviousToken, alignment.Token))
			{
				lineBreaks = System.Math.Max(lineBreaks, 1);
			}

			bool adjacentSpace = m_WhitespaceSeparationRules.ShouldHaveSpaceBetween(m_PreviousToken, alignment.Token);
			if (adjacentSpace)
			{
				alignment.SpaceBefore = true;
			}

			bool supressPreviousSpaceAfter = alignment.SpaceBefore;

			if (lineBreaks > 0)
			{
				column = 0;
			}
			else if (m_PreviousAlignment.SpaceAfter || supressPreviousSpaceAfter)
			{
				column += 1;
			}

			column = System.Math.Max(column, alignment.Column);

			if (alignment.TabStop && m_Options.AlignToTab && !m_TabBehaviourHelper.IsColumnAtTab(column - 1))
			{
				column = m_TabBehaviourHelper.NextTabColumn(column);
			}

			// With tabs only, the start of a new line is rounded back to a tab column.
			if (m_Options.SpacesOrTabs == TabBehaviour.OnlyTabs && lineBreaks > 0)
			{
				column = m_TabBehaviourHelper.PreviousTabColumn(column);
			}

			return column;
		}

		public void Update(CalculatedAlignment alignment)
		{
			m_PreviousAlignment = alignment;
			m_PreviousToken = alignment.Token;
		}
		private int GetColumn(CalculatedAlignment alignment)
		{
			if (alignment.Token.TokenType == TSqlTokenType.EndOfFile)
			{
				return 0;
			}

			// For multi-line previous text, such as a block comment, the column is the width of
			// its last line measured from column 0.
			var indexOfLastLine = m_PreviousAlignment.Token.Text.IndexOfLastLine();
			if (indexOfLastLine >= 0)
			{
				return m_PreviousAlignment.Token.Text.TrueTextLength(0, m_Options, indexOfLastLine);
			}

			return m_PreviousAlignment.ActualColumn + m_PreviousAlignment.Token.Text.TrueTextLength(m_PreviousAlignment.ActualColumn, m_Options, 0);
		}

	}
}
