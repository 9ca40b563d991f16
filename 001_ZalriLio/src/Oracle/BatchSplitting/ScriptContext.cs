using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.Oracle.BatchSplitting
{
	/// <summary>
	/// Runs one IScriptContextStates: holds its current state and moves it on each token.
	/// </summary>
	class ScriptContext : IScriptContext
	{
		readonly IScriptContextStates m_States;

		public ScriptContext(IScriptContextStates states, State returnState = null)
		{
			m_States = states;
			ReturnState = returnState;
			Current = State.None;
		}

		public string Name => m_States.Name;
		public bool IsSqlPlus => m_States.IsSqlPlusStatement;
		public State Current { get; set; }

		/// <summary>The state the outer context takes when this one closes (null: unchanged).</summary>
		public State ReturnState { get; }

		public ScriptContextUpdate HandleCurrentToken(SimpleSqlLexer lexer)
		{
			var inner = InnerFor(Current, lexer);
			if (inner != null)
				return new ScriptContextUpdate(StateChange.EnteredInnerContext, inner);

			var transition = m_States.StateTransitions.FirstOrDefault(t => t.From == Current && t.Matches(lexer));
			if (transition == null)
				return ScriptContextUpdate.NoChange;

			var wasNone = Current == State.None;
			Current = transition.To;
			var include = transition.IncludesToken(lexer.Current.Type);
			if (Current == State.None)
				return new ScriptContextUpdate(wasNone ? StateChange.InternalChange : StateChange.Exited, null, include);
			if (wasNone)
			{
				// The token that opened this context may also open one of its inner contexts.
				inner = InnerFor(Current, lexer);
				if (inner != null)
					return new ScriptContextUpdate(StateChange.EnteredInnerContext, inner, include);
				return new ScriptContextUpdate(StateChange.Entered, null, include);
			}
			return new ScriptContextUpdate(StateChange.InternalChange, null, include);
		}

		/// <summary>
		/// An inner context of state whose opening transition matches the current token, moved
		/// into its first state; null if none matches.
		/// </summary>
		IScriptContext InnerFor(State state, SimpleSqlLexer lexer)
		{
			IEnumerable<InnerTransition> inners;
			if (state == State.None || !m_States.PossibleInnerTransitions.TryGetValue(state, out inners))
				return null;
			foreach (var innerTransition in inners)
			{
				var opening = innerTransition.States.StateTransitions.FirstOrDefault(t => t.From == State.None && t.To != State.None && t.Matches(lexer));
				if (opening != null)
					return new ScriptContext(innerTransition.States, innerTransition.ReturnState) { Current = opening.To };
			}
			return null;
		}
	}
}
