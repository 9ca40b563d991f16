namespace ZalriLio.Compare.CommonUI.Shared.Model.Data
{
    /// <summary>
    /// One compared column: the left and right columns and where each stands in a result row.
    /// A matching (key) field shows as one column.
    /// </summary>
    public interface IFieldPair
    {
        string LColumnName { get; }

        string RColumnName { get; }

        int OrdinalInResultsLeft { get; }

        int OrdinalInResultsRight { get; }

        bool Matching { get; }

        /// <summary>True when no row may be flagged as different on this field.</summary>
        bool NoRowsDifferent { get; }

        /// <summary>True when rows found on one side only have values in this field.</summary>
        bool HasInsertsOrDeletes { get; }
    }
}
