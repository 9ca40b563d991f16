/*
 * Offers a join condition built from one or more column pairs as a completion candidate, rendered
 * as "column = column" terms joined by AND. The listed text and the inserted text are built from
 * the engine options on first use and cached. Equality compares only the ordered column pairs. The
 * hash is an order-independent XOR of the pair hashes, cached after the first call.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    public class JoinConditionCandidate : AbstractCandidate
    {
        #region Private Fields

        // The cached CompletionName and CompletionText:
        private string  concreteCompletionName = null;
        private string  concreteCompletionText = null;

        // Contains the EngineOptions used to create this instance. This field is
        // used to look up property-values when building the concrete
        // CompletionText and CompletionName values:
        private EngineOptions       options;

        // The type of join to be used when building the CompletionText and
        // CompletionName values:
        private JoinConditionType   jcType;

        // The IList<ColumnPair> provided to the ctor:
        private IList<ColumnPair>   colPairs;

        // Cache the hash code:
        private int     hashCode = 0;
        /// <summary>
        /// calcedHash is kept separately so that a computed hash of zero is still recognised as
        /// cached.
        /// </summary>
        private bool    calcedHash = false;

        #endregion

        #region Internal Constructors

        /// <summary>
        /// At least one pair is required, so the built expression is never empty. The list is kept
        /// by reference, so it must not change afterwards or the cached text and hash would no
        /// longer match it.
        /// </summary>
        internal JoinConditionCandidate(EngineOptions options, JoinConditionType type, IList<ColumnPair> columns)
        {
            if (options == null)
                throw new ArgumentNullException("options");
            if (columns == null)
                throw new ArgumentNullException("columns");
            if (columns.Count < 1)
                throw new ArgumentException("columns");

            this.options = options;
            jcType = type;
            this.colPairs = columns;
        }

        #endregion

        #region Public Properties

        public JoinConditionType JoinConditionType
        {
            get { return jcType; }
        }

        #endregion

        #region Internal Properties

        internal IList<ColumnPair> ColumnPairs
        {
            get { return this.colPairs; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Each pair becomes "&lt;Column1&gt; = &lt;Column2&gt;", with names formatted by
        /// ColumnCandidate.CombineIntoName. Pairs are separated by " and " when reserved words are
        /// forced to lower case and by " AND " in every other casing mode. Two pairs give the form
        /// "&lt;p1c1&gt; = &lt;p1c2&gt; AND &lt;p2c1&gt; = &lt;p2c2&gt;".
        /// </summary>
        private string BuildExpression ( bool encloseInSquare,
                                         bool encloseOperator,
                                         bool qualify )
        {
            StringBuilder buf = new StringBuilder ();

            foreach ( ColumnPair colPair in this.colPairs ) {
                if ( buf.Length > 0 )
                {
                    AutoCasingBehaviour acb = this.options.ReservedWordCasingBehaviour;

                    if (acb == AutoCasingBehaviour.ForceLowerCase)
                        buf.Append (" and ");
                    else
                        buf.Append (" AND ");
                }

                buf.Append (ColumnCandidate.CombineIntoName (
                                        colPair.Column1,
                                        encloseInSquare,
                                        encloseOperator,
                                        qualify ) );
                buf.Append (" = ");
                buf.Append (ColumnCandidate.CombineIntoName (
                                        colPair.Column2,
                                        encloseInSquare,
                                        encloseOperator,
                                        qualify ) );
            }

            return buf.ToString();
        }

        #endregion

        #region AbstractCandidate Overrides

        public override string Name
        {
            // The name used for matching is the same as the completion name.
            get { return this.CompletionName; }
        }

        public override bool HasOwner
        {
            get { return false; }
        }

        public override string Owner
        {
            get { return null; }
        }

        public override string CompletionName
        {
            get
            {
                if (concreteCompletionName == null)
                    concreteCompletionName = this.BuildExpression(false, true, options.QualifyObjectNames);

                return concreteCompletionName;
            }
        }

        public override string CompletionText
        {
            get
            {
                if (concreteCompletionText == null)
                    concreteCompletionText = this.BuildExpression(options.EncloseIdentifiersInSquareBrackets, true, options.QualifyObjectNames);

                return concreteCompletionText;
            }
        }

        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.JoinCondition; }
        }

        public override bool IsSystemObject
        {
            get { return false; }
        }

        #endregion

        #region Overrides of Object

        /// <summary>
        /// The join type and options play no part; two candidates with the same pairs in the same
        /// order are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            JoinConditionCandidate other = obj as JoinConditionCandidate;
            // Uses the overloaded operator below; it returns false here for a null or non-matching
            // obj, since this instance is never null.
            if ( (JoinConditionCandidate) null == other )
                return false;

            if (colPairs.Count != other.colPairs.Count)
            {
                return false;
            }

            for (int i = 0, count = colPairs.Count; i < count; i ++ )
            {
                // Pairs are compared position by position, so the same pairs in a different order
                // are not equal.
                if ( colPairs[i] != other.colPairs[i] )
                {
                    return false;
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            if (! calcedHash)
            {
                int hash = 0;

                foreach (ColumnPair colPair in colPairs)
                {
                    // XOR ignores order, which stays consistent with Equals: equal lists always
                    // produce equal hashes, while reordered lists share a hash without being
                    // equal.
                    hash ^= colPair.GetHashCode();
                }

                hashCode = hash;
                calcedHash = true;
            }

            return hashCode;
        }

        public static bool operator == (JoinConditionCandidate candidate1, JoinConditionCandidate candidate2)
        {
            // Casting to object makes the comparisons below reference checks, so this operator
            // does not call itself.
            object obj1 = candidate1, obj2 = candidate2;

            // True for the same reference or for two nulls.
            if (obj1 == obj2)
                return true;

            if (obj1 == null || obj2 == null)
                return false;

            return candidate1.Equals(candidate2);
        }

        public static bool operator != (JoinConditionCandidate candidate1, JoinConditionCandidate candidate2)
        {
            return !(candidate1 == candidate2);
        }

        #endregion
    }
}
