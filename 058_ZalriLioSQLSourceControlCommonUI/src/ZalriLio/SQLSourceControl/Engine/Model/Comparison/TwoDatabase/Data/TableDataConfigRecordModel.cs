namespace ZalriLio.SQLSourceControl.Engine.Model.Comparison.TwoDatabase.Data
{
    /// <summary>
    /// One table's static-data choice as the link's data config stores it (written from the callers).
    /// </summary>
    public sealed class TableDataConfigRecordModel
    {
        public TableDataConfigRecordModel(DatabaseObjectId objectId, bool selected, bool inWorkingBase)
        {
            ObjectId = objectId;
            Selected = selected;
            InWorkingBase = inWorkingBase;
        }

        public DatabaseObjectId ObjectId { get; }

        public bool Selected { get; }

        public bool InWorkingBase { get; }
    }
}
