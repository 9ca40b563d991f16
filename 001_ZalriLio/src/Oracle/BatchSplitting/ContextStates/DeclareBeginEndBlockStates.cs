/*
 * Tracks a PL/SQL anonymous block from DECLARE or BEGIN, through an optional EXCEPTION section, to
 * its END. The constructor flag picks one of two static transition lists. With the semicolon, END
 * moves to an End state that closes on the following semicolon. Without it, END returns straight
 * to None and the semicolon is left to the enclosing context. An END followed by CASE, IF or LOOP
 * never matches, so those keywords cannot close the block.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.Utils;
using static ZalriLio.Oracle.BatchSplitting.State;
using static ZalriLio.Oracle.Utils.SqlTokenType;

namespace ZalriLio.Oracle.BatchSplitting.ContextStates
{
    class DeclareBeginEndBlockStates : IScriptContextStates
    {
        public string Name { get { return "DeclareBeginEndBlock"; } }
        public bool IsSqlPlusStatement { get { return false; } }

        static readonly State Declare = new State("Declare");
        static readonly State Begin = new State("Begin");
        static readonly State Exception = new State("Exception");
        static readonly State End = new State("End");

        /// <summary>
        /// Both modes share these: a block may open with DECLARE or go straight to BEGIN, and
        /// EXCEPTION is reachable only from Begin.
        /// </summary>
        static readonly IEnumerable<StateTransition> s_CommonStateTransitions = new[]
        {
            new StateTransition(None, Declare, KEYWORD_DECLARE),
            new StateTransition(None, Begin, KEYWORD_BEGIN),
            new StateTransition(Declare, Begin, KEYWORD_BEGIN),
            new StateTransition(Begin, Exception, KEYWORD_EXCEPTION),
        };

        /// <summary>
        /// Chooses between the two transition lists; TriggerDefinitionStates passes false.
        /// </summary>
        readonly bool m_IncludeSemicolon;

        public DeclareBeginEndBlockStates(bool includeSemicolon = true)
        {
            m_IncludeSemicolon = includeSemicolon;
        }

        /// <summary>
        /// This relies on s_CommonStateTransitions being declared above it, because static fields
        /// initialise in textual order and Concat throws on a null source during type
        /// initialisation.
        /// </summary>
        static readonly IEnumerable<StateTransition> s_IncludeSemicolonStateTransitions =
            s_CommonStateTransitions.Concat(
            new[]
            {
                new StateTransition(Begin, End, MatchEndWithoutControlFlow),
                new StateTransition(Exception, End, MatchEndWithoutControlFlow),
                new StateTransition(End, None, SEMICOLON)
            });

        static readonly IEnumerable<StateTransition> s_ExcludeSemicolonStateTransitions =
            s_CommonStateTransitions.Concat(
            new[]
            {
                new StateTransition(Begin, None, MatchEndWithoutControlFlow),
                new StateTransition(Exception, None, MatchEndWithoutControlFlow),
            });

        /// <summary>
        /// This predicate has a side effect: when END is followed by an identifier, it advances the
        /// lexer onto that name, so the next token seen is the semicolon. For example, END IF gives
        /// false, END; gives true without moving, and END blk; moves onto blk and gives true.
        /// </summary>
        static bool MatchEndWithoutControlFlow(SimpleSqlLexer l)
        {
            if (l.Current.Type != KEYWORD_END || l.Peek().Type is (KEYWORD_CASE or KEYWORD_IF or KEYWORD_LOOP))
            {
                return false;
            }

            if (l.Peek().Type == IDENTIFIER)
            {
                l.MoveNext();
            }

            return true;
        }

        public IEnumerable<StateTransition> StateTransitions => m_IncludeSemicolon ? s_IncludeSemicolonStateTransitions : s_ExcludeSemicolonStateTransitions;

        /// <summary>
        /// A new dictionary is built on each read; DECLARE sections may hold nested routines and
        /// BEGIN sections may hold nested blocks and CASEs, whose END does not close the block.
        /// </summary>
        public IDictionary<State, IEnumerable<InnerTransition>> PossibleInnerTransitions => new Dictionary<State, IEnumerable<InnerTransition>>
        {
            {Declare, new[]{ new InnerTransition(new RoutineDefinitionStates(true))}},
            {Begin, new[]{ new InnerTransition(new DeclareBeginEndBlockStates(true)), new InnerTransition(new CaseStates())}},
            {Exception, new[]{ new InnerTransition(new DeclareBeginEndBlockStates(true)), new InnerTransition(new CaseStates())}}
        };
    }
}
