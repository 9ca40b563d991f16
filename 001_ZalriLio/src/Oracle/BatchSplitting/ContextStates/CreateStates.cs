using System.Collections.Generic;
using ZalriLio.Oracle.Utils;
using static ZalriLio.Oracle.BatchSplitting.State;
using static ZalriLio.Oracle.Utils.SqlTokenType;

namespace ZalriLio.Oracle.BatchSplitting.ContextStates
{
	/// <summary>
	/// A CREATE statement. Right after CREATE and its modifiers (OR REPLACE, EDITIONABLE, FORCE...)
	/// the object kind decides whether a PL/SQL or view definition context takes over; any other
	/// CREATE ends at its terminator like a plain statement.
	/// </summary>
	class CreateStates : IScriptContextStates
	{
		public string Name => "Create";

		public bool IsSqlPlusStatement => false;

		static readonly State Create = new State("Create");
		static readonly State Other = new State("Other");
		// After a unit whose closing END still waits for its semicolon (trigger, type body).
		static readonly State PlsqlEnd = new State("PlsqlEnd");

		static readonly SqlTokenType[] s_Modifiers =
		{
			KEYWORD_OR, KEYWORD_REPLACE, KEYWORD_EDITIONABLE, KEYWORD_NONEDITIONABLE, KEYWORD_EDITIONING,
			KEYWORD_FORCE, KEYWORD_NOFORCE, KEYWORD_MATERIALIZED, KEYWORD_PUBLIC
		};

		static readonly IEnumerable<StateTransition> s_StateTransitions = BuildTransitions();

		static IEnumerable<StateTransition> BuildTransitions()
		{
			var transitions = new List<StateTransition> { new StateTransition(None, Create, KEYWORD_CREATE) };
			foreach (var modifier in s_Modifiers)
				transitions.Add(new StateTransition(Create, Create, modifier));
			transitions.Add(StateTransition.EndOfStatement(Create, false));
			transitions.Add(new StateTransition(Create, Other, _ => true));
			transitions.Add(StateTransition.EndOfStatement(Other, false));
			transitions.Add(new StateTransition(PlsqlEnd, None, SEMICOLON));
			transitions.Add(StateTransition.EndOfStatement(PlsqlEnd, false));
			return transitions;
		}

		public IEnumerable<StateTransition> StateTransitions => s_StateTransitions;

		public IDictionary<State, IEnumerable<InnerTransition>> PossibleInnerTransitions => new Dictionary<State, IEnumerable<InnerTransition>>
		{
			{
				Create, new[]
				{
					new InnerTransition(new PackageBodyDefinitionStates(), Other),
					new InnerTransition(new PackageDefinitionStates(), Other),
					new InnerTransition(new TypeBodyDefinitionStates(), PlsqlEnd),
					new InnerTransition(new ObjectDefinitionStates(KEYWORD_TYPE, true), Other),
					new InnerTransition(new RoutineDefinitionStates(true), Other),
					new InnerTransition(new TriggerDefinitionStates(), PlsqlEnd),
					new InnerTransition(new ViewDefinitionStates(), Other),
				}
			}
		};
	}
}
