namespace ZalriLio.Compare.CommonUI.Shared.Model.Data
{
    /// <summary>
    /// What one side of a compared cell holds.
    /// </summary>
    public enum CellDatatype
    {
        /// <summary>The row has no such side, e.g. the left cells of a row found only on the right.</summary>
        Empty,
        Null,
        Binary,
        Value,

        // The viewer's names: a Missing left cell is read from the right, as an Empty one is when
        // measured, and a String cell shows its value.
        Missing = Empty,
        String = Value
    }
}
