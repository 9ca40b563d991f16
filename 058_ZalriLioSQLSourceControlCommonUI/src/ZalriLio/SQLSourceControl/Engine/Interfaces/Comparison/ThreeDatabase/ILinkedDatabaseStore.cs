using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase
{
    /// <summary>
    /// The stored list of databases linked to source control.
    /// </summary>
    public interface ILinkedDatabaseStore
    {
        bool IsLinked(DatabaseId databaseId);

        /// <summary>Every link (the compare link lists them).</summary>
        IEnumerable<ILinkedDatabase> GetLinkedDatabases();

        /// <summary>Writes the list to disk (the add-in calls this as it shuts down).</summary>
        void Persist();
    }
}
