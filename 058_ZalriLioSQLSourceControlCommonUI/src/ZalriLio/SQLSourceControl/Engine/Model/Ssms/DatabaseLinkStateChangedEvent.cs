using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.Engine.Model.Ssms
{
    /// <summary>
    /// Sent when a database becomes linked, unlinked or invalid, with the development model of the link (none when unlinked).
    /// </summary>
    public class DatabaseLinkStateChangedEvent
    {
        public DatabaseLinkStateChangedEvent(DatabaseId databaseId, DatabaseLinkStateChange change, DevelopmentModel? devModel)
        {
            DatabaseId = databaseId;
            Change = change;
            DevModel = devModel;
        }

        public DatabaseId DatabaseId { get; }

        public DatabaseLinkStateChange Change { get; }

        public DevelopmentModel? DevModel { get; }
    }
}
