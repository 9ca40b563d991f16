namespace ZalriLio.LogRescue.Scripting
{
/// <summary>
/// The rest of Column (in no file: written from TableScript, which asks it).
/// </summary>
internal partial class Column
{
    /// <summary>
    /// The log held no value for the column's field, so the script cannot write one.
    /// </summary>
    public bool IsUnknown
    {
        get { return _schemaRow.Unknown; }
    }
}
}
