/*
 * Handles table work when syncing to a script folder. One method takes a source table, a table to
 * modify and the target's IFeatureChecker; the other builds drops against a target IDatabase. Both
 * report through a ProgressTracker.
 */
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncToFolder {
    internal interface ISyncToScriptTableFeatures {
        void RewriteInlineAsAlters(Options options, Table sourceTable, Table tableToModify, ProgressTracker progressTracker, IFeatureChecker targetFeatures);

        void BuildDrops(Options options, ProgressTracker progressTracker, IDatabase targetDatabase, ScriptDatabaseInformation dbInfo);
    }
}
