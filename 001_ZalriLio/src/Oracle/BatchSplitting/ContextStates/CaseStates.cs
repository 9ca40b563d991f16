using System.Collections.Generic;
using ZalriLio.Oracle.Utils;
using static ZalriLio.Oracle.BatchSplitting.State;
using static ZalriLio.Oracle.Utils.SqlTokenType;

namespace ZalriLio.Oracle.BatchSplitting.ContextStates
{
	/// <summary>
	/// A CASE expression or statement from CASE to its own END (END CASE for a statement), so that
	/// END is not taken for the end of the block or routine around it.
	/// </summary>
	class CaseStates : IScriptContextStates
	{
		public string Name => "Case";
		public bool IsSqlPlusStatement => false;

		static readonly State Case = new State("Case");

		static readonly IEnumerable<StateTransition> s_StateTransitions = new[]
		{
			new StateTransition(None, Case, KEYWORD_CASE),
			new StateTransition(Case, None, MatchCaseEnd)
		};

		/// <summary>
		/// END IF and END LOOP inside a CASE statement close those structures; the CASE of END CASE
		/// is consumed so it does not open another CASE.
		/// </summary>
		static bool MatchCaseEnd(SimpleSqlLexer l)
		{
			if (l.Current.Type != KEYWORD_END || l.Peek().Type is (KEYWORD_IF or KEYWORD_LOOP))
				return false;
			if (l.Peek().Type == KEYWORD_CASE)
				l.MoveNext();
			return true;
		}

		public IEnumerable<StateTransition> StateTransitions => s_StateTransitions;

		/// <summary>
		/// A CASE may hold nested CASEs, and a CASE statement's branches nested blocks.
		/// </summary>
		public IDictionary<State, IEnumerable<InnerTransition>> PossibleInnerTransitions => new Dictionary<State, IEnumerable<InnerTransition>>
		{
			{Case, new[]{ new InnerTransition(new CaseStates()), new InnerTransition(new DeclareBeginEndBlockStates(true))}}
		};
	}
}
