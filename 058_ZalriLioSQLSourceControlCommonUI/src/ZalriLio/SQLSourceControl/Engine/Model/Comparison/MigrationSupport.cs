namespace ZalriLio.SQLSourceControl.Engine.Model.Comparison
{
    /// <summary>
    /// Which migrations a linked database has: HasV1Location when its link names a migrations
    /// folder of the first format, beside the scripts folder.
    /// </summary>
    public class MigrationSupport
    {
        public MigrationSupport(bool hasV1Location)
        {
            HasV1Location = hasV1Location;
        }

        public bool HasV1Location { get; }
    }
}
