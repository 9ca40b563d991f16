namespace ZalriLio.Compare.CommonUI.Shared.Model.Data
{
    /// <summary>
    /// Outcome of comparing one table's data. Only Different and Identical tables have rows to
    /// select; each of Different, Identical, Broken and Excluded is one group in the grid.
    /// </summary>
    public enum DataDifferenceType
    {
        Different,
        Identical,
        /// <summary>The table could not be compared.</summary>
        Broken,
        Excluded,
        TableSchemaDifferent,
        TableNotPresentInRight,

        DataDifferent = Different,
        DataIdentical = Identical,
        NotCompared = Broken
    }
}
