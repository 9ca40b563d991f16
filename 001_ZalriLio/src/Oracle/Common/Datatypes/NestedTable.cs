namespace ZalriLio.Oracle.Common.Datatypes
{
    /// <summary>
    /// A nested table column: the collection type, and the storage table that holds its rows.
    /// </summary>
    public sealed class NestedTable : ObjectDatatype
    {
        public NestedTable(string typeSchema, string typeName)
            : base(typeSchema, typeName)
        {
        }

        public string NestedTableName { get; set; }

        public string NestedTableOwner { get; set; }

        public bool ReturnAsLocator { get; set; }
    }
}
