namespace ZalriLio.DalbeBex.Engine.Filter {
    /// <summary>
    /// IsValid may change the filter it is given. A false result means repairs were made, so the
    /// caller's filter is no longer the same as before the call.
    /// </summary>
    public interface IFilterValidator {
        /// <summary>
        ///     Checks that a filter satisfies certain conditions.
        ///     If it doesn't, it is changed to satisfy them.
        ///     Conditions include:
        ///     - No two override filters with the same name.
        ///     - No more than one condition with the same text/type combination.
        /// </summary>
        /// <param name="filter">The filter to check.</param>
        /// <returns>Whether the filter was valid.</returns>
        bool IsValid(DifferenceFilter filter);
    }
}
