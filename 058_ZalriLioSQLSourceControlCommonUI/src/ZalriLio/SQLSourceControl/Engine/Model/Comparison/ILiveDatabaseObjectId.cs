namespace ZalriLio.SQLSourceControl.Engine.Model.Comparison
{
    /// <summary>
    /// One object of a live database, as an object explorer node stands for it (written from
    /// IconChooser).
    /// </summary>
    public interface ILiveDatabaseObjectId : IDatabaseObjectCollection
    {
        DatabaseId DatabaseId { get; }

        DatabaseObjectId ObjectId { get; }
    }
}
