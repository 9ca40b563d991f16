namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase
{
    /// <summary>
    /// A kind of object that filter rules apply to; each filter row of the filtering window is for
    /// one.
    /// </summary>
    public interface IFilterType
    {
        /// <summary>
        /// The text of its row in the filtering window.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Schemas are filtered by name only.
        /// </summary>
        bool IsSchemaType { get; }
    }
}
