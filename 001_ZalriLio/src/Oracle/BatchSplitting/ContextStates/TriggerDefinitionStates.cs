/*
 * Recognises a trigger: TRIGGER enters Body, and the statement ends at its end with the semicolon.
 * The PL/SQL block inside is entered with includeSemicolon false, so the block's END leaves the
 * semicolon for the trigger itself.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.Utils;
using static ZalriLio.Oracle.BatchSplitting.State;
using static ZalriLio.Oracle.Utils.SqlTokenType;

namespace ZalriLio.Oracle.BatchSplitting.ContextStates
{
	class TriggerDefinitionStates : IScriptContextStates
	{
		public string Name => "TriggerDefinition";
		public bool IsSqlPlusStatement => false;

		static readonly State Body = new State("Body");

		static readonly IEnumerable<StateTransition> s_StateTransitions = new[]
		{
			new StateTransition(None, Body, KEYWORD_TRIGGER),
			StateTransition.EndOfStatement(Body, true)
		};

		public IEnumerable<StateTransition> StateTransitions => s_StateTransitions;
		/// <summary>
		/// With false, the block returns to None on END and does not take the semicolon, which the
		/// trigger's EndOfStatement then takes.
		/// </summary>
		public IDictionary<State, IEnumerable<InnerTransition>> PossibleInnerTransitions => new Dictionary<State, IEnumerable<InnerTransition>>
		{
			{Body, new[]{ new InnerTransition(new DeclareBeginEndBlockStates(false), None)}}
		};
	}
}
