/*
 * Recognises a type body: TYPE followed by BODY enters Declaration, IS or AS moves to Body, and
 * END returns directly to None. Member routines are entered as inner RoutineDefinitionStates
 * contexts.
 */
using System.Collections.Generic;
using static ZalriLio.Oracle.Utils.SqlTokenType;

namespace ZalriLio.Oracle.BatchSplitting.ContextStates
{
    class TypeBodyDefinitionStates : IScriptContextStates
    {
        public string Name => "TypeBodyDefinition";

        public bool IsSqlPlusStatement => false;

        public static readonly State Declaration = new State("Declaration");
        public static readonly State Body = new State("Body");
        public static readonly State End = new State("End");
        /// <summary>
        /// Built fresh on each read. Body ends straight to None on END, and the End state is
        /// declared but unused in these transitions.
        /// </summary>
        public IEnumerable<StateTransition> StateTransitions => new[]
        {
            new StateTransition(State.None, Declaration, KEYWORD_TYPE, KEYWORD_BODY),
            new StateTransition(Declaration, Body, KEYWORD_IS),
            new StateTransition(Declaration, Body, KEYWORD_AS),
            new StateTransition(Body, State.None, KEYWORD_END)
        };

        public IDictionary<State, IEnumerable<InnerTransition>> PossibleInnerTransitions => new Dictionary<State, IEnumerable<InnerTransition>>
        {{Body, new[]{new InnerTransition(new RoutineDefinitionStates(true))}}
        };
    }
}
