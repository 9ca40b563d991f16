/*
 * A grammar symbol that matches exactly one token type: CanStep accepts a node type only when it
 * equals this terminal's GrammarElementID. Equality and hashing follow the same ID-only rule as
 * NonTerminal, so any two ITransition values with equal IDs compare equal.
 */
using System;

namespace ZalriLio.SqlPrompt.Parser.GrammarPrimitives
{
    public class Terminal : ITransition, IEquatable<ITransition>
    {
        public bool CanStep(int nodeType)
        {
            return _GrammarElementID == nodeType;
        }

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

        public bool Equals(ITransition other)
        {
            if (other == null) return false;

            return GrammarElementID == other.GrammarElementID;
        }

        public override string ToString()
        {
            return "[" + Name + "]";
        }

        /// <summary>
        /// Two nulls are equal; a null x defers to y, whose Equals rejects null.
        /// </summary>
        public static bool Equals(ITransition x, ITransition y)
        {
            if (x == null && y == null)
                return true;

            return ((x != null)) ? x.Equals(y) : y.Equals(x);
        }

        public int GetHashCode(ITransition obj)
        {
            return obj.GrammarElementID;
        }

        #endregion
    }
}
