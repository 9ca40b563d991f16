/*
 * Recognises GRANT or REVOKE: either keyword moves from None into one Body state, which ends
 * through StateTransition.EndOfStatement with its semicolon flag false. The statement has no inner
 * contexts.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.Utils;
using static ZalriLio.Oracle.BatchSplitting.State;
using static ZalriLio.Oracle.Utils.SqlTokenType;

namespace ZalriLio.Oracle.BatchSplitting.ContextStates
{
	class GrantRevokeStates : IScriptContextStates
	{
		public string Name => "GrantOrRevoke";

		public bool IsSqlPlusStatement => false;

		static readonly State Body = new("Body");

		static readonly IEnumerable<StateTransition> s_StateTransitions = new[]
		{
			new StateTransition(None, Body, KEYWORD_GRANT),
			new StateTransition(None, Body, KEYWORD_REVOKE),
			StateTransition.EndOfStatement(Body, false)
		};

		public IEnumerable<StateTransition> StateTransitions => s_StateTransitions;
		public IDictionary<State, IEnumerable<InnerTransition>> PossibleInnerTransitions => new Dictionary<State, IEnumerable<InnerTransition>>();
	}
}
