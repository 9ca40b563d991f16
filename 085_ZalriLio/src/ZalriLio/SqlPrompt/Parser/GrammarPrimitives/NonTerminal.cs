/*
 * Represents a named grammar symbol that has its own DFA, belongs to one SqlGrammar, and is
 * compared and hashed only by GrammarElementID. CanStep decides whether a token type can enter or
 * pass this symbol, using FirstSet, the DFA's accept states and the grammar's keyword check. After
 * an error, the attached IErrorRecoverer supplies the states to resume in. The remaining
 * properties are plain values that callers set and read.
 */
using System;
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Parser.GrammarProcessor;

namespace ZalriLio.SqlPrompt.Parser.GrammarPrimitives
{
    [System.Serializable]
    public class NonTerminal : ITransition, IEquatable<ITransition>
    {
        private IErrorRecoverer _recoverer;

        public IErrorRecoverer Recoverer
        {
            get { return _recoverer; }

            set { _recoverer = value; }
        }
        public NonTerminal(SqlGrammar grammar)
        {
            _grammar = grammar;
        }
        private SqlGrammar _grammar;
        #region Properties

        private int _GrammarElementID;

        public int GrammarElementID
        {
            get
            {
                return _GrammarElementID;
            }
            internal set
            {
                _GrammarElementID = value;
            }
        }

        private string _name;

        public string Name
        {
            get { return _name; }
            internal set { _name = value; }
        }

        private Dfa<int> _dfa;

        /// <summary>
        /// Gets or sets the DFA.
        /// </summary>
        /// <value>The DFA.</value>
        public Dfa<int> Dfa
        {
            get { return _dfa; }
            internal set { _dfa = value; }
        }

        /// <summary>
        /// Gets the grammar.
        /// </summary>
        /// <value>The grammar.</value>
        public SqlGrammar Grammar
        {
            get { return _grammar; }
        }

        /// <summary>
        /// Two transitions are equal when their IDs match, whatever their type or name; null is
        /// never equal.
        /// </summary>
        public bool Equals(ITransition other)
        {
            if (other == null) return false;

            return GrammarElementID == other.GrammarElementID;
        }

        public override string ToString()
        {
            return "[" + Name + "]";
        }

        private Set<int> _firstSet;

        public Set<int> FirstSet
        {
            get { return _firstSet; }
            set { _firstSet = value; }
        }

        /// <summary>
        /// Delegates to Recoverer, which must be set. Check CanErrorRecover first, because a null
        /// recoverer makes this throw.
        /// </summary>
        public virtual IEnumerable<int> RecoveryStates(int currentState)
        {
            return Recoverer.RecoveryStates(currentState);
        }

        public virtual bool CanErrorRecover
        {
            get { return Recoverer != null; }
        }

        /// <summary>
        /// True when the token type is in the first set, when the DFA accept states include 0, or
        /// when the first set holds 29 and the grammar's tokens class the token as a semi-reserved
        /// keyword. FirstSet and Dfa must both be assigned before this is called.
        /// </summary>
        public bool CanStep(int nodeType)
        {
            return _firstSet.Contains(nodeType) 
                || _dfa.Accept.Contains(0) 
                || (_firstSet.Contains(29) && (_grammar.Tokens.IsSemiReservedKeyword(nodeType)));
        }

        private bool _placeHolder;

        public bool IsPlaceholder
        {
            get { return _placeHolder; }
            set { _placeHolder = value; }
        }

        private int _idLevel;

        /// <summary>
        /// Gets or sets the level to parse cross reference scenarios
        /// </summary>
        /// <value>
        /// Integer
        /// </value>
        public int IdLevel
        {
            get { return _idLevel; }
            set { _idLevel = value; }
        }


        private ICollection<SqlPromptObjectType> _rType;

        public ICollection<SqlPromptObjectType> ObjectTypes
        {
            get { return _rType; }
            set { _rType = value; }
        }

        private bool _greedyTransition;

        public bool GreedyTransition
        {
            get { return _greedyTransition; }
            set { _greedyTransition = value; }
        }


        #endregion

        /// <summary>
        /// Two nulls count as equal; otherwise the non-null side's Equals decides, and it returns
        /// false against null.
        /// </summary>
        public static bool Equals(ITransition x, ITransition y)
        {
            if (x == null && y == null)
                return true;

            return ((x != null)) ? x.Equals(y) : y.Equals(x);
        }
        /// <summary>
        /// Hashes the argument, not this instance, by its ID, so the hash agrees with Equals.
        /// </summary>
        public int GetHashCode(ITransition obj)
        {
            return obj.GrammarElementID;
        }
    }
}
