/*
 * Returns the DatabaseId of the current server database.
 */
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.CommonUI.LinkableDatabases;

internal interface ICurrentServerDatabaseIdProvider
{
    DatabaseId GetServerDatabaseId();
}
