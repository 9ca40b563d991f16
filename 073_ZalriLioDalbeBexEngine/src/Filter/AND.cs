namespace ZalriLio.DalbeBex.Engine.Filter
{
    using System.Collections.Generic;

    /// <summary>
    ///     Test all of the underlying conditions include the objects
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class AND<T> : FilterConditionCollection<T>
    {
        public AND()
            : base()
        { }

        public AND(int capacity)
            : base(capacity)
        { }

        public AND(IEnumerable<IFilterCondition<T>> e)
            : base(e)
        { }

        #region IFilterCondition<T> Members

        /// <summary>
        ///     Excluded as soon as one condition excludes; members with no opinion (null) are
        ///     passed over, and when no member has an opinion the AND has none either.
        /// </summary>
        public override bool? ObjectIncluded(T objectIn1, T objectIn2)
        {
            var hasConclusion = false;
            foreach (var condition in this)
            {
                var isIncludedThisCondition = condition.ObjectIncluded(objectIn1, objectIn2);
                if (isIncludedThisCondition.HasValue)
                {
                    hasConclusion = true;
                    if (!isIncludedThisCondition.Value)
                        return false;
                }
            }
            return hasConclusion ? true : (bool?)null;
        }

        /// <inheritdoc />
        public override IFilterCondition<T> Clone(bool caseSensitive)
        {
            var ret = new AND<T>(Count);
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
            get { return "AND"; }
        }
    }
}
