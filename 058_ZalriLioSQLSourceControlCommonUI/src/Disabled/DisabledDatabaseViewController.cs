/*
 * Stands in for the database view controller when the feature is disabled. It reports that no
 * database is selected, and every TryGet method sets its out value to null and returns false, so
 * callers that check the return value take their no-database path. Only GetBoundDatabase, which
 * has no Try form, throws instead.
 */
using System;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Diff.Interfaces;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Database;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.CommonUI.Disabled
{
    internal class DisabledDatabaseViewController : IBoundDatabaseGetter, IDatabaseViewController,
        ILinkedDatabaseDetailsGetter, ICurrentDatabaseIdGetter
    {
        public bool DatabaseIsSelected(IDatabaseConnection databaseConnection) => false;

        public bool TryGetCurrentDatabaseId(out DatabaseId databaseId)
        {
            databaseId = null;
            return false;
        }

        public bool TryGetActiveUser(out string activeUser)
        {
            activeUser = null;
            return false;
        }

        public bool TryGetLinkedDatabase(DatabaseId databaseId, out IMigrationsLinkedDatabaseDetails linkedDatabase)
        {
            linkedDatabase = null;
            return false;
        }

        public bool TryGetCurrentLinkedDatabase(out IMigrationsLinkedDatabaseDetails linkedDatabase)
        {
            linkedDatabase = null;
            return false;
        }

        public bool TryGetCurrentBoundDatabase(out IBoundDatabase boundDatabase)
        {
            boundDatabase = null;
            return false;
        }

        /// <summary>
        /// Throws InvalidOperationException on every call, so callers should try
        /// TryGetCurrentBoundDatabase first; in this class that method always returns false.
        /// </summary>
        public IBoundDatabase GetBoundDatabase() => throw new InvalidOperationException();

        public bool TryGetCurrentDatabaseConnection(out IDatabaseConnection databaseConnection)
        {
            databaseConnection = null;
            return false;
        }
    }
}
