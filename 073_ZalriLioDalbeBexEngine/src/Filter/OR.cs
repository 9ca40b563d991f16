namespace ZalriLio.DalbeBex.Engine.Filter
{
    using System.Collections.Generic;

    /// <summary>
    ///     Test (at least one) of the underlying conditions is filtered
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class OR<T> : FilterConditionCollection<T>
    {
        /// <summary>
        ///     Default Constructor
        /// </summary>
        public OR()
            : base()
        { }

        /// <summary>
        ///     Create with given capacity
        /// </summary>
        /// <param name="capacity"></param>
        public OR(int capacity)
            : base(capacity)
        { }

        /// <summary>
        ///     Populate based on enumerable object
        /// </summary>
        /// <param name="e"></param>
        public OR(IEnumerable<IFilterCondition<T>> e)
            : base(e)
        { }

        /// <summary>
        ///     Create with a single initial value
        /// </summary>
        /// <param name="value"></param>
        internal OR(IFilterCondition<T> value)
            : base()
        {
            // Being a set, the collection ignores a later Add of an equal condition.
            Add(value);
        }

        #region IFilterCondition<T> Members

        /// <summary>
        ///     Filtered if any condition is filtered
        /// </summary>
        /// <param name="objectIn1"></param>
        /// <param name="objectIn2"></param>
        /// <returns></returns>
        public override bool? ObjectIncluded(T objectIn1, T objectIn2)
        {
            // This becomes true once any member gives a definite answer, whether include or
            // exclude.
            var isIncluded = false;
            foreach (var condition in this)
            {
                // Members may return null; those are ignored unless every member does, in which
                // case the OR returns null.
                var isIncludedThisCondition = condition.ObjectIncluded(objectIn1, objectIn2);
                // If this condition has an opinion which objects to
                // include and not include
                if (isIncludedThisCondition.HasValue == true)
                {
                    // Record that at least one condition reached a conclusion.
                    isIncluded = true;

                    // If this particular condition includes the objects
                    // then we are done.
                    if (isIncludedThisCondition.Value == true)
                        return true;
                }
            }

            // If some condition reached a conclusion but none included the objects,
            // they are excluded; if no condition reached a conclusion, the result
            // is undetermined.
            return isIncluded ? false : (bool?) null;
        }

        /// <inheritdoc />
        public override IFilterCondition<T> Clone(bool caseSensitive)
        {
            // Each member is cloned with the same case sensitivity, so the copy shares no
            // conditions with the original.
            var ret = new OR<T>(Count);
            foreach (var condition in this)
            {
                ret.Add(condition.Clone(caseSensitive));
            }
            return ret;
        }

        #endregion

        /// <inheritdoc />
        public override string Operator
        {
            get { return "OR"; }
        }
    }
}
