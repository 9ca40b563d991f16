/*
 * Removes the four SQL Server system databases from a linkable-database sequence, lazily through
 * Where. It uses case-sensitive string equality, so a name such as "Master" is not filtered out.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.CommonUI.LinkableDatabases
{
    internal sealed class SystemDatabasesFilter : IDatabaseFilter
    {
        public IEnumerable<LinkableDatabaseModel> Apply(IEnumerable<LinkableDatabaseModel> databases)
        {
            return databases.Where(d => !IsSystemDatabase(d.DatabaseName));
        }

        private bool IsSystemDatabase(string databaseName)
        {
            return databaseName == "master"
                || databaseName == "tempdb"
                || databaseName == "model"
                || databaseName == "msdb";
        }
    }
}
