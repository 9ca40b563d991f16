namespace ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase
{
    /// <summary>
    /// One table of the bound database as the static-data grid lists it: whether its data is
    /// tracked, and whether it can be (a table needs a primary key) (written from the callers).
    /// </summary>
    public sealed class TableDataConfigModel
    {
        public TableDataConfigModel(DatabaseObjectId objectId, string primaryKeyName, bool selected, bool inWorkingBase)
        {
            ObjectId = objectId;
            PrimaryKeyName = primaryKeyName;
            Selected = selected;
            InWorkingBase = inWorkingBase;
        }

        public DatabaseObjectId ObjectId { get; }

        public string TableName => ObjectId.Name;

        public string SchemaName => ObjectId.Owner;

        /// <summary>Null when the table has no primary key.</summary>
        public string PrimaryKeyName { get; }

        public bool Enabled => PrimaryKeyName != null;

        public bool Selected { get; set; }

        /// <summary>Whether the table's data is already in the scripts the database was last in step with.</summary>
        public bool InWorkingBase { get; }
    }
}
