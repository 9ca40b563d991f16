/*
 * Recognises a view: VIEW enters Declaration, AS moves to Body, and the statement ends without
 * taking the semicolon. Routine definitions may be entered as inner contexts from Body.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.Utils;
using static ZalriLio.Oracle.BatchSplitting.State;
using static ZalriLio.Oracle.Utils.SqlTokenType;

namespace ZalriLio.Oracle.BatchSplitting.ContextStates
{
	class ViewDefinitionStates : IScriptContextStates
	{
		public string Name => "ViewDefinition";

		public bool IsSqlPlusStatement => false;
		static readonly State Declaration = new State("Declaration");
		static readonly State Body = new State("Body");

		static readonly IEnumerable<StateTransition> s_StateTransitions = new[]
		{
			new StateTransition(None, Declaration, KEYWORD_VIEW),
			new StateTransition(Declaration, Body, KEYWORD_AS),
			StateTransition.EndOfStatement(Body, false)
		};

		public IEnumerable<StateTransition> StateTransitions => s_StateTransitions;
		public IDictionary<State, IEnumerable<InnerTransition>> PossibleInnerTransitions => new Dictionary<State, IEnumerable<InnerTransition>>
		{
			{Body, new[]{ new InnerTransition(new RoutineDefinitionStates(true))}}
		};
	}
}
