namespace ZalriLio.DalbeBex.Engine.Filter
{
    using System;

    /// <summary>
    ///     Represents a NOT operator in a filter expression
    /// </summary>
    public class NOT<T> : IFilterCondition<T>, IEquatable<IFilterCondition<T>>
    {
        private readonly IFilterCondition<T> m_NotCondition;

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="cond"></param>
        public NOT(IFilterCondition<T> cond)
        {
            m_NotCondition = cond;
        }

        /// <summary>
        ///     Condition being 'NOT'ed
        /// </summary>
        public IFilterCondition<T> NotCondition
        {
            get
            {
                return m_NotCondition;
            }
        }

        #region IFilterCondition<T> Members
        /// <summary>
        ///    <see cref="IFilterCondition{T}.ObjectIncluded(T,T)"/>
        /// </summary>
        /// <param name="objectIn1"></param>
        /// <param name="objectIn2"></param>
        /// <returns></returns>
        public Boolean? ObjectIncluded(T objectIn1, T objectIn2)
        {
            // An undetermined inner result stays undetermined, so NOT never forms a conclusion of
            // its own.
            Boolean? ret = m_NotCondition.ObjectIncluded(objectIn1, objectIn2);
            if (!ret.HasValue)
                return null;
            else
                return !ret.Value;
        }

        /// <summary>
        ///     <see cref="IFilterCondition{T}.Clone(Boolean)"/>
        /// </summary>
        /// <param name="caseSensitive"></param>
        /// <returns></returns>
        public IFilterCondition<T> Clone(Boolean caseSensitive)
        {
            return new NOT<T>(m_NotCondition.Clone(caseSensitive));
        }
        #endregion

        #region "Equality Checks"
        /// <summary>
        ///     Checks two <see cref="NOT{T}"/> conditions for equality
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public Boolean Equals(IFilterCondition<T> other)
        {
            // This is equal only to another NOT whose wrapped condition is equal to this one's.
            return other is NOT<T> not && not.m_NotCondition.Equals(m_NotCondition);
        }

        /// <summary>
        ///     Checks two <see cref="NOT{T}"/> conditions for equality
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override Boolean Equals(Object obj)
        {
            return obj is IFilterCondition<T> other && Equals(other);
        }
        #endregion

        /// <summary>
        ///     Combines the hashcode of the underlying condition with the hashcode of this type.
        /// </summary>
        /// <returns></returns>
        public override Int32 GetHashCode()
        {
            // XOR with the type hash keeps NOT(x) from hashing the same as x.
            return m_NotCondition.GetHashCode() ^ GetType().GetHashCode();
        }

        /// <summary>
        ///     String representation of the operator
        /// </summary>
        /// <returns></returns>
        public override String ToString()
        {
            // The inner condition is always bracketed, so precedence is kept when the text is
            // parsed again.
            return String.Format("NOT ({0})", m_NotCondition);
        }
    }
}
