using System;
using System.Linq;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.BatchSplitting
{
	/// <summary>
	/// A move from one state to another when the current token matches. A token sequence matches
	/// on the current token and looks ahead for the rest without consuming them.
	/// </summary>
	class StateTransition
	{
		public State From { get; }
		public State To { get; }
		readonly Func<SimpleSqlLexer, bool> m_Matches;

		/// <summary>
		/// Set on an end-of-statement transition: whether a closing semicolon belongs to the
		/// statement. A closing slash never does.
		/// </summary>
		public bool? IncludeSemicolon { get; private set; }

		public StateTransition(State from, State to, params SqlTokenType[] tokens)
			: this(from, to, l => Matches(l, tokens))
		{
		}

		public StateTransition(State from, State to, Func<SimpleSqlLexer, bool> matches)
		{
			From = from;
			To = to;
			m_Matches = matches;
		}

		public bool IsEndOfStatement => IncludeSemicolon.HasValue;

		public bool Matches(SimpleSqlLexer lexer) => m_Matches(lexer);

		/// <summary>
		/// Whether the token that fired this transition is part of the statement text.
		/// </summary>
		public bool IncludesToken(SqlTokenType tokenType)
		{
			if (!IsEndOfStatement)
				return true;
			return tokenType == SqlTokenType.SEMICOLON && IncludeSemicolon.Value;
		}

		static bool Matches(SimpleSqlLexer lexer, SqlTokenType[] tokens)
		{
			if (lexer.Current.Type != tokens[0])
				return false;
			return tokens.Skip(1).Select((t, i) => lexer.Peek(i).Type == t).All(x => x);
		}

		/// <summary>
		/// Leaves the context on a semicolon or a slash; includeSemicolon says whether the
		/// semicolon is kept in the statement.
		/// </summary>
		public static StateTransition EndOfStatement(State from, bool includeSemicolon)
		{
			return new StateTransition(from, State.None, l => l.Current.Type == SqlTokenType.SEMICOLON || l.Current.Type == SqlTokenType.SLASH)
			{
				IncludeSemicolon = includeSemicolon
			};
		}
	}
}
