using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Ssms.ObjectExplorer;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms.ObjectExplorer
{
    /// <summary>
    /// What the studio's object explorer shows of each database: whether it is linked and how
    /// its objects differ from source control (written from the callers: the view controller,
    /// the dialog launcher and the icon chooser).
    /// </summary>
    public interface IObjectExplorerStateService
    {
        IDatabaseObjectCollection GetDatabase(DatabaseId databaseId);

        bool GetIsLinked(DatabaseId databaseId);

        /// <summary>
        /// May return null when nothing is known about the collection.
        /// </summary>
        DifferenceState GetDifferenceState(IDatabaseObjectCollection databaseObjectCollection);

        void NotifyDatabaseLoading(DatabaseId databaseId);

        /// <summary>
        /// The database's filter rules changed: its objects are shown again under them.
        /// </summary>
        void NotifyDatabaseDifferenceFilterChanged(DatabaseId databaseId, Comparison.TwoDatabase.IDifferenceFilterSet differenceFilterSet);
    }
}
