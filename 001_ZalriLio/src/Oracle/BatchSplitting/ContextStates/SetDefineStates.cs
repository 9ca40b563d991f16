/*
 * Recognises the SQL*Plus command SET DEFINE; it is the only context in this document flagged as
 * SQL*Plus. SET must be followed by DEFINE to enter.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.Utils;
using static ZalriLio.Oracle.BatchSplitting.State;
using static ZalriLio.Oracle.Utils.SqlTokenType;

namespace ZalriLio.Oracle.BatchSplitting.ContextStates
{
	class SetDefineStates : IScriptContextStates
	{
		public string Name => "SetDefine";
		public bool IsSqlPlusStatement => true;

		static readonly State Set = new State("Set");
		static readonly State Define = new State("Define");

		static readonly IEnumerable<StateTransition> s_StateTransitions = new[]
		{
			new StateTransition(None, Set, KEYWORD_SET, KEYWORD_DEFINE),
			new StateTransition(Set, Define, KEYWORD_DEFINE),
			new StateTransition(Define, None, _ => true)
		};

		public IEnumerable<StateTransition> StateTransitions => s_StateTransitions;
		public IDictionary<State, IEnumerable<InnerTransition>> PossibleInnerTransitions => new Dictionary<State, IEnumerable<InnerTransition>>();
	}
}
