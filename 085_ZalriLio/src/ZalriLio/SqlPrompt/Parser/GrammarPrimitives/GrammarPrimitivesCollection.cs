/*
 * Interns the nonterminals of one SqlGrammar by name and gives each a negative ID whose negation
 * is its slot in a list, so lookup by ID is a plain index. The other classes implement
 * IErrorRecoverer. Each maps the current parse state to the states where parsing may resume: a DFA
 * accept state, a fixed state, or list entries at or after the current state.
 */
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Parser.GrammarProcessor;

namespace ZalriLio.SqlPrompt.Parser.GrammarPrimitives
{
    [System.Serializable]
    public class GrammarPrimitivesCollection
    {
        private SqlGrammar _ownerGrammar;
        /// <summary>
        /// Indexed by negated GrammarElementID, with slot 0 holding a null placeholder.
        /// </summary>
        private IList<NonTerminal> _nonterminals = new List<NonTerminal>();
        /// <summary>
        /// Maps a name to its single instance, so each name is created only once.
        /// </summary>
        private IDictionary<string, NonTerminal> _nonterminalLookup = new Dictionary<string, NonTerminal>();

        public GrammarPrimitivesCollection(SqlGrammar ownerGrammar)
        {
            _ownerGrammar = ownerGrammar;
            // The placeholder makes the first real nonterminal take ID -1 at index 1, which keeps
            // every later index equal to its negated ID.
            _nonterminals.Add(default(ZalriLio.SqlPrompt.Parser.GrammarPrimitives.NonTerminal)); // Nonterminals(0) doesn't exist
        }

        public IList<NonTerminal> NonTerminals
        {
            get
            {
                return _nonterminals;
            }
        }

        public NonTerminal Nonterminals(int i)
        {
            // Takes the ID, not an index: -3 reads slot 3, 0 returns the null placeholder, and a
            // positive value becomes a negative list index and throws.
            return _nonterminals[-i];
        }

        public NonTerminal Nonterminals(string name)
        {
            NonTerminal nt;

            if (_nonterminalLookup.TryGetValue(name, out nt))
            {
                return nt;
            }

            // For an unknown name, create and register the nonterminal; later calls with the same
            // name return this same instance.
            nt = new NonTerminal(_ownerGrammar);

            nt.Name = name;
            // The ID is read from Count before Add. With the placeholder and two nonterminals,
            // Count is 3, so the new one gets -3 and lands at index 3.
            nt.GrammarElementID = -(_nonterminals.Count);

            _nonterminals.Add(nt);
            _nonterminalLookup.Add(nt.Name, nt);

            return nt;
        }
    }

    public class GotoToNextRecoverer : IErrorRecoverer
    {
        private int _semicolon;

        /// <summary>
        /// Initializes a new instance of the <see cref="GotoToNextRecoverer"/> class.
        /// </summary>
        public GotoToNextRecoverer(NonTerminal nt)
        {
            // The resume point is whichever accept state Set.GetFirst enumerates first, or 0 if
            // the accept set is empty.
            _semicolon = nt.Dfa.Accept.GetFirst();
        }

        /// <summary>
        /// Recoveries the states.
        /// </summary>
        public IEnumerable<int> RecoveryStates(int currentState)
        {
            yield return _semicolon;
        }
    }

    public class SelectClausesRecoverer : IErrorRecoverer
    {
        private static int[] _recoveryStates = { 5, 7, 9, 11, 14, 16, 17, 18, 19, 20 };
        private NonTerminal _selectNT;

        public SelectClausesRecoverer(NonTerminal selectNT)
        {
            _selectNT = selectNT;
        }

        public IEnumerable<int> RecoveryStates(int currentState)
        {
            // Yields the listed states not below the current one, in list order; for state 10 that
            // is 11, 14, then 16 through 20.
            foreach (int rs in _recoveryStates) if (rs >= currentState) yield return rs;
        }
    }

    public class UpdateClausesRecoverer : IErrorRecoverer
    {
        private int[] _recoveryStates;

        public UpdateClausesRecoverer(int[] recoveryStates)
        {
            _recoveryStates = recoveryStates;
        }

        public IEnumerable<int> RecoveryStates(int currentState)
        {
            foreach (int rs in _recoveryStates) if (rs >= currentState) yield return rs;
        }
    }

    public class CommaListRecoverer : IErrorRecoverer
    {
        private NonTerminal _updateNT;

        public CommaListRecoverer(NonTerminal updateNT)
        {
            _updateNT = updateNT;
        }

        public IEnumerable<int> RecoveryStates(int currentState)
        {
            // Offers state 5 whatever the current state is.
            yield return 5;
        }
    }
}
