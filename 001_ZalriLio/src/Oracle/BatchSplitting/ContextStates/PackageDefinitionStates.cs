/*
 * Recognises a package specification: PACKAGE enters Declaration, AS or IS moves to Body, END
 * moves to End, and the statement closes with its semicolon.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.Utils;
using static ZalriLio.Oracle.BatchSplitting.State;
using static ZalriLio.Oracle.Utils.SqlTokenType;

namespace ZalriLio.Oracle.BatchSplitting.ContextStates
{
	class PackageDefinitionStates : IScriptContextStates
	{
		public string Name => "PackageDefinition";

		public bool IsSqlPlusStatement => false;

		static readonly State Declaration = new State("Declaration");
		static readonly State Body = new State("Body");
		static readonly State End = new State("End");

		static readonly IEnumerable<StateTransition> s_StateTransitions = new[]
		{
			new StateTransition(None, Declaration, KEYWORD_PACKAGE),
			new StateTransition(Declaration, Body, KEYWORD_AS),
			new StateTransition(Declaration, Body, KEYWORD_IS),
			new StateTransition(Body, End, KEYWORD_END),
			StateTransition.EndOfStatement(End, true)
		};

		public IEnumerable<StateTransition> StateTransitions => s_StateTransitions;
		/// <summary>
		/// There are no inner contexts, so the first END token seen in Body moves to End and closes
		/// the package, whatever it follows.
		/// </summary>
		public IDictionary<State, IEnumerable<InnerTransition>> PossibleInnerTransitions => new Dictionary<State, IEnumerable<InnerTransition>>();
	}
}
