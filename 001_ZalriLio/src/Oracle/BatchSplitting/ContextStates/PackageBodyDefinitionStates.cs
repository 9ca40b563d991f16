/*
 * Recognises a package body: PACKAGE followed by BODY enters Declaration, AS or IS moves to Body,
 * END moves to End, and the statement then closes together with its semicolon. Routines in the
 * body are entered as inner RoutineDefinitionStates contexts that keep their own semicolons.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.Utils;
using static ZalriLio.Oracle.BatchSplitting.State;
using static ZalriLio.Oracle.Utils.SqlTokenType;

namespace ZalriLio.Oracle.BatchSplitting.ContextStates
{
	class PackageBodyDefinitionStates : IScriptContextStates
	{
		public string Name => "PackageBodyDefinition";

		public bool IsSqlPlusStatement => false;

		static readonly State Declaration = new State("Declaration");
		static readonly State Body = new State("Body");
		static readonly State End = new State("End");

		static readonly IEnumerable<StateTransition> s_StateTransitions = new[]
		{
			new StateTransition(None, Declaration, KEYWORD_PACKAGE, KEYWORD_BODY),
			new StateTransition(Declaration, Body, KEYWORD_AS),
			new StateTransition(Declaration, Body, KEYWORD_IS),
			new StateTransition(Body, End, KEYWORD_END),
			StateTransition.EndOfStatement(End, true)
		};

		public IEnumerable<StateTransition> StateTransitions => s_StateTransitions;
		/// <summary>
		/// Only Body allows nested contexts; each routine found there is entered with
		/// includeSemicolon true, so its END and semicolon are handled inside that routine.
		/// </summary>
		public IDictionary<State, IEnumerable<InnerTransition>> PossibleInnerTransitions => new Dictionary<State, IEnumerable<InnerTransition>>
		{{Body, new[]{new InnerTransition(new RoutineDefinitionStates(true))}}
		};
	}
}
