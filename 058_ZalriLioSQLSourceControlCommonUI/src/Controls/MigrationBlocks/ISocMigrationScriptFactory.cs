/*
 * Combines a sequence of database object ids, a change set and a bound database into one
 * SocMigrationScript. Only the ids arrive as an IEnumerable; the other two are single objects.
 */
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.MigrationBlocks;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.MigrationBlocks;

internal interface ISocMigrationScriptFactory
{
    SocMigrationScript CreateScript(
        IEnumerable<DatabaseObjectId> databaseObjectIds,
        IChangeSet changeSet,
        IBoundDatabase database);
}
