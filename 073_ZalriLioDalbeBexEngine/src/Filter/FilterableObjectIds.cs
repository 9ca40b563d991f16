namespace ZalriLio.DalbeBex.Engine.Filter
{
    /// <summary>
    ///     The filterable ids of both sides of a <see cref="Difference"/>. A side where the object
    ///     does not exist is null.
    /// </summary>
    public class FilterableObjectIds
    {
        public FilterableObjectIds(FilterableObjectId left, FilterableObjectId right)
        {
            Left = left;
            Right = right;
        }

        /// <summary>
        ///     The object in the first data source (<see cref="Difference.ObjectIn1"/>)
        /// </summary>
        public FilterableObjectId Left { get; }

        /// <summary>
        ///     The object in the second data source (<see cref="Difference.ObjectIn2"/>)
        /// </summary>
        public FilterableObjectId Right { get; }
    }
}
