namespace ZalriLio.Oracle.DataCompare.Results
{
    /// <summary>
    /// Represents the type of a comparison result that could have occurred
    /// </summary>
    public enum RowComparisonResultType
    {
        /// <summary>
        /// We don't know what type the result is, or it has not been determined yet, we will want to
        /// run the comparison to verify the row in the source and target.
        /// </summary>
        Undefined,
        /// <summary>
        /// Identical type indicates that the data in both the source and the target is the same and since it is the
        /// same no synchronisation script should be required.
        /// </summary>
        Identical,
        /// <summary>
        /// Only in the source indicates that the data does not exist in the target and will require creating in the
        /// target to resolve the difference.
        /// </summary>
        SourceOnly,
        /// <summary>
        /// Different indicates that the rows (or data) in the target differ from the source data and will need to be
        /// modified to make them the same.
        /// </summary>
        Different,
        /// <summary>
        /// Only in target that the data only exists in the target and has to be removed to resolve the difference.
        /// </summary>
        TargetOnly,
        /// <summary>
        /// Different, SourceOnly and TargetOnly together, as 011's RowIncludeStates reads it; no row has this type.
        /// </summary>
        All
    };
}
