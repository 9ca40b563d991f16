/*
 * Recognises a definition opened by a caller-chosen keyword. That keyword moves from None to
 * Declaration, and the definition ends at the end of the statement, taking the semicolon only if
 * the constructor says so.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.BatchSplitting.ContextStates
{
    internal class ObjectDefinitionStates : IScriptContextStates
    {
        /// <summary>
        /// Both fields feed StateTransitions, which is why that list is rebuilt on each read
        /// instead of being cached statically.
        /// </summary>
        readonly SqlTokenType m_Keyword;
        readonly bool m_IncludeSemicolon;

        public string Name => "ObjectDefinition";

        public bool IsSqlPlusStatement => false;

        /// <summary>
        /// Public and static, so every instance shares this one Declaration state, whatever its
        /// keyword.
        /// </summary>
        public static readonly State Declaration = new State("Declaration");

        public ObjectDefinitionStates(SqlTokenType keyword, bool includeSemicolon)
        {
            m_Keyword = keyword;
            m_IncludeSemicolon = includeSemicolon;
        }

        public IEnumerable<StateTransition> StateTransitions => new[]
        {
            new StateTransition(State.None, Declaration, m_Keyword),
            StateTransition.EndOfStatement(Declaration, m_IncludeSemicolon)
        };

        public IDictionary<State, IEnumerable<InnerTransition>> PossibleInnerTransitions => new Dictionary<State, IEnumerable<InnerTransition>>();
    }
}
