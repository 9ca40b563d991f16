/*
 * Tracks a PROCEDURE or FUNCTION definition through IS or AS and BEGIN to its END. Nested blocks
 * and CASEs in the body are handled as inner contexts. The constructor flag picks between two
 * static transition lists that differ only in whether the closing semicolon belongs to the
 * routine.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.Utils;
using static ZalriLio.Oracle.BatchSplitting.State;
using static ZalriLio.Oracle.Utils.SqlTokenType;

namespace ZalriLio.Oracle.BatchSplitting.ContextStates
{
	class RoutineDefinitionStates : IScriptContextStates
	{
		static readonly State RoutineDeclaration = new State("RoutineDeclaration");
		static readonly State Declaration = new State("Declaration");
		static readonly State Body = new State("Body");
		static readonly State End = new State("End");

		static readonly IEnumerable<StateTransition> s_CommonStateTransitions = new[]
			{
				new StateTransition(None, RoutineDeclaration, KEYWORD_PROCEDURE),
				new StateTransition(None, RoutineDeclaration, KEYWORD_FUNCTION),
				new StateTransition(RoutineDeclaration, Declaration, KEYWORD_AS),
				new StateTransition(RoutineDeclaration, Declaration, KEYWORD_IS),
				new StateTransition(Declaration, Body, KEYWORD_BEGIN),
				new StateTransition(Body, None, KEYWORD_END, SLASH)
			};

		/// <summary>
		/// Include trace: PROCEDURE p IS BEGIN NULL; END p; goes None, RoutineDeclaration,
		/// Declaration, Body, then to End on END p, and closes through EndOfStatement with the
		/// semicolon. END; also reaches End.
		/// </summary>
		static readonly IEnumerable<StateTransition> s_IncludeSemicolonStateTransitions =
			s_CommonStateTransitions.Concat(
				new[]
				{
					new StateTransition(Body, End, KEYWORD_END, SEMICOLON),
					new StateTransition(Body, End, KEYWORD_END, IDENTIFIER),
					StateTransition.EndOfStatement(End, true),
				});

		/// <summary>
		/// Here END; returns to None directly and leaves the semicolon outside. END p; still passes
		/// through End, whose EndOfStatement takes no semicolon.
		/// </summary>
		static readonly IEnumerable<StateTransition> s_ExcludeSemicolonStateTransitions =
			s_CommonStateTransitions.Concat(
				new[]
				{
					new StateTransition(Body, None, KEYWORD_END, SEMICOLON),
					new StateTransition(Body, End, KEYWORD_END, IDENTIFIER),
					StateTransition.EndOfStatement(End, false),
				});

		readonly bool m_IncludeSemicolon;

		public RoutineDefinitionStates(bool includeSemicolon)
		{
			m_IncludeSemicolon = includeSemicolon;
		}

		public string Name => "RoutineDefinition";
		public bool IsSqlPlusStatement => false;

		public IEnumerable<StateTransition> StateTransitions => m_IncludeSemicolon ? s_IncludeSemicolonStateTransitions : s_ExcludeSemicolonStateTransitions;

		/// <summary>
		/// A BEGIN body may hold nested anonymous blocks and CASEs with their own END.
		/// </summary>
		public IDictionary<State, IEnumerable<InnerTransition>> PossibleInnerTransitions => new Dictionary<State, IEnumerable<InnerTransition>>
		{
			{Body, new[]{ new InnerTransition(new DeclareBeginEndBlockStates(true)), new InnerTransition(new CaseStates())}}
		};
	}
}
