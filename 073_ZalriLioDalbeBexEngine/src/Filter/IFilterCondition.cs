using System;

namespace ZalriLio.DalbeBex.Engine.Filter {
    /// <summary>
    /// A null result means this condition has no opinion, so the caller decides from other
    /// conditions. The two objects come from the two data sources and either may be absent.
    /// </summary>
    public interface IFilterCondition<T> : IEquatable<IFilterCondition<T>> {
        /// <summary>
        /// Gets whether or not the named object should be included based on Filter Object Conditions.
        /// </summary>
        /// <param name="objectIn1">The object in the first data source.</param>
        /// <param name="objectIn2">The object in the second data source.</param>
        /// <returns>True if the named object should be included, false if not and null if there
        /// are no conditions to apply</returns>
        bool? ObjectIncluded(T objectIn1, T objectIn2);

        /// <summary>
        /// Returns a deep copy of this object.
        /// </summary>
        /// <returns>A deep copy of the specific filter conditions</returns>
        IFilterCondition<T> Clone(bool caseSensitive);
    }
}
