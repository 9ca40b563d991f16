namespace ZalriLio.DalbeBex.Engine.Filter
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Text;

    /// <summary>
    ///  Base class for <see cref="OR{T}"/> and <see cref="AND{T}"/>
    /// </summary>
    [DebuggerDisplay("{ToString()}")]
    [DebuggerTypeProxy(typeof(FilterConditionCollection<>.FilterConditionCollection_DebugView))]
    public abstract class FilterConditionCollection<T> : HashSet<IFilterCondition<T>>, IFilterCondition<T>, IEquatable<IFilterCondition<T>>, IEquatable<FilterConditionCollection<T>>
    {
        #region IFilterCondition<T> Members

        /// <summary>
        ///     Indicates if two objects are, by this condition, included, excluded,
        ///     or no conclusion is formed
        /// </summary>
        /// <remarks>
        ///     A condition hosted within a <see cref="FilterConditionCollection{T}"/> can respond 'null',
        ///     leaving the host to reach its result from its other conditions.
        /// </remarks>
        /// <returns>
        ///     true if the objects are included, false if they are excluded,
        ///     null if no conclusion is reached
        /// </returns>
        public abstract System.Boolean? ObjectIncluded(T o, T o2);

        /// <summary>
        ///     Clone this filter condition
        /// </summary>
        /// <param name="caseSensitive"></param>
        public abstract IFilterCondition<T> Clone(Boolean caseSensitive);
        #endregion

        /// <summary>
        ///     Operator used to join the conditions in the string representation
        /// </summary>
        public abstract String Operator { get; }

        #region Constructors
        /// <summary>
        ///     Default Constructor
        /// </summary>
        protected FilterConditionCollection()
            : base()
        { }

        /// <summary class="code-example">
        ///     Construct collection with the given capacity 
        /// </summary>
        /// <param name="capacity"></param>
        protected FilterConditionCollection(Int32 capacity)
            : base()
        { }

        /// <summary class="code-example">
        ///     Construct using the enumerable characteristics of some other <see cref="IFilterCondition{T}"/> collection.
        /// </summary>
        /// <param name="enumerable"></param>
        protected FilterConditionCollection(IEnumerable<IFilterCondition<T>> enumerable)
            : base(enumerable)
        { }
        #endregion

        #region "Equality Checks"

        /// <summary>
        ///     Properly checks if two different <see cref="IFilterCondition{T}"/> are the same.
        ///     This ensures that if multiple states are being compared, the underlying conditions
        ///     are *entirely* equivalent between the two.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public virtual Boolean Equals(FilterConditionCollection<T> other)
        {
            // Must be the same type
            if (GetType() != other.GetType())
                return false;

            // Must be the same Count
            if (Count != other.Count)
                return false; 

            // The union of two collections of equal size has that same size
            // only when both hold the same conditions.
            Int32 interCount = other.Union(this).Count();

            // Equal counts and a union no larger than this set mean every condition in other is
            // already here. For example, {A,B} against {A,C} gives a union of 3, not 2.
            return interCount == Count;
        }

        /// <summary>
        ///     Equality check against base FilterCondition
        /// </summary>
        /// <param name="ifc"></param>
        /// <returns></returns>
        bool IEquatable<IFilterCondition<T>>.Equals(IFilterCondition<T> ifc)
        {
            // A condition that is not a collection is never equal to a collection, whatever it
            // contains.
            if (ifc is FilterConditionCollection<T> other)
            {
                return Equals(other);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        ///     Forces usage of Equals(FilterConditionCollection) otherwise it will resolve to .NET
        ///     default behaviour via reflection.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override sealed bool Equals(object obj)
        {
            var other = obj as FilterConditionCollection<T>;
            if (other != null)
            {
                return Equals(other);
            }
            else 
            {
                return false;
            }
        }
        #endregion

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Seeding with the type hash keeps an OR and an AND over the same conditions apart.
            // XOR ignores order, which suits a set with no ordering.
            int hashCode = GetType().GetHashCode();
            foreach (IFilterCondition<T> ifc in this)
            {
                hashCode ^= ifc.GetHashCode();
            }
            return hashCode;
        }

        /// <summary>
        ///     String representation of the collection
        /// </summary>
        /// <returns></returns>
        public override String ToString()
        {
            // The operator is padded with spaces, for example " OR ", so that the trailing copy
            // can be trimmed by its length.
            String op = String.Format(" {0} ", Operator);

            StringBuilder description = new StringBuilder();

            foreach (IFilterCondition<T> ifc in this)
            {
                String desc = ifc.ToString();
                // True<T>.Value is compared by reference and left out of the text, because it adds
                // nothing to the expression.
                if (ifc != True<T>.Value)
                {
                    description.AppendFormat("({0})", desc);
                    description.Append(op);
                }
            }
            // This drops the operator left after the last item, so "(a) OR (b) OR " becomes "(a)
            // OR (b)". If every member was True<T>.Value, the result is an empty string.
            if (description.Length > 0)
                description.Length -= op.Length;


            return description.ToString();
        }

        /// <summary>
        /// This gives the debugger a flat array of the members instead of the HashSet internals.
        /// </summary>
        private sealed class FilterConditionCollection_DebugView
        {
            private readonly FilterConditionCollection<T> m_Coll;

            public FilterConditionCollection_DebugView(FilterConditionCollection<T> coll)
            {
                m_Coll = coll;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
            public IFilterCondition<T>[] Items
            {
                get
                {
                    IFilterCondition<T>[] items = new IFilterCondition<T>[m_Coll.Count];
                    m_Coll.CopyTo(items, 0);
                    return items;
                }
            }
        }
    }
}
