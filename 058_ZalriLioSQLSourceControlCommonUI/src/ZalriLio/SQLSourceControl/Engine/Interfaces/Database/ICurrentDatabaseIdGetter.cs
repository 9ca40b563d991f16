using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Database
{
    /// <summary>
    /// Gives the id of the database currently selected in the studio, if any.
    /// </summary>
    public interface ICurrentDatabaseIdGetter
    {
        bool TryGetCurrentDatabaseId(out DatabaseId databaseId);
    }
}
