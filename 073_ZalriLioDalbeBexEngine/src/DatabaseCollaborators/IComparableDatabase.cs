namespace ZalriLio.DalbeBex.Engine.DatabaseCollaborators
{
    using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects;
    using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security;

    /// <summary>
    /// Database object abstraction for Compare. A database that can be the subject of a comparison. 
    /// </summary>
    public interface IComparableDatabase : IDatabaseObjects, IVersionedDatabase
    {
        /// <summary>
        /// Total number of objects in the database
        /// </summary>
        int TotalObjectCount { get; }

        /// <summary>
        /// Gets the collection of database objects for the specified database object type
        /// </summary>
        /// <typeparam name="T">The database object type</typeparam>
        /// <returns>The collection of database objects</returns>
        Engine.IDatabaseObjects<T> GetDatabaseObjects<T>() where T : IDatabaseObject;
    }
}
