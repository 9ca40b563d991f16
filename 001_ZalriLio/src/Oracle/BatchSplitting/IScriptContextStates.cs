/*
 * Declarative description of a context: its name, SQL*Plus flag, transitions, and the nested
 * contexts each state may enter.
 */
using System.Collections.Generic;

namespace ZalriLio.Oracle.BatchSplitting
{
	interface IScriptContextStates
	{
		string Name { get; }

		bool IsSqlPlusStatement { get; }

		IEnumerable<StateTransition> StateTransitions { get; }

		IDictionary<State, IEnumerable<InnerTransition>> PossibleInnerTransitions { get; }
	}
}
