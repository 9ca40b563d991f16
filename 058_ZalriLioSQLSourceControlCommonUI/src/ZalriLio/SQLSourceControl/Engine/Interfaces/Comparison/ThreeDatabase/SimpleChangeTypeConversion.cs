using System;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase
{
    /// <summary>
    /// Folds the many kinds of change onto added, modified, deleted or conflicted.
    /// </summary>
    public static class SimpleChangeTypeConversion
    {
        /// <summary>
        /// A new item, one that exists on one side only as the side being committed, or a new
        /// (even empty) script is Added; a drop, removal or delete is Deleted; a change made both in
        /// the database and in the scripts folder is Conflicted; every other change is Modified.
        /// A ChangeType missing here throws.
        /// </summary>
        public static SimpleChangeType ConvertToSimpleChangeType(this ChangeType changeType)
        {
            switch (changeType)
            {
                case ChangeType.New:
                case ChangeType.ExistsOnlyInDatabase:
                case ChangeType.ExistsLocallyOnly:
                case ChangeType.CompareConfigNew:
                case ChangeType.FilteringConfigNew:
                case ChangeType.FilteringConfigCreatedAutomatically:
                case ChangeType.IgnoredFilteringConfigNew:
                case ChangeType.DataNew:
                case ChangeType.DataFileNew:
                case ChangeType.MigrationScriptNew:
                case ChangeType.MigrationScriptNewButNotRun:
                case ChangeType.MigrationScriptNewAndAlreadyRun:
                case ChangeType.MigrationScriptNewButDifferentNumber:
                case ChangeType.MigrationScriptEmpty:
                case ChangeType.PreDeploymentScriptNew:
                case ChangeType.PostDeploymentScriptNew:
                case ChangeType.PrePostScriptNew:
                    return SimpleChangeType.Added;
                case ChangeType.Edit:
                case ChangeType.ChangedOnlyInDatabase:
                case ChangeType.CompareConfigEdit:
                case ChangeType.CompareConfigAutomaticChanges:
                case ChangeType.FilteringConfigEdit:
                case ChangeType.IgnoredFilteringConfigEdited:
                case ChangeType.DataEdit:
                case ChangeType.DataFileChanged:
                case ChangeType.LegacyMigrationFormat:
                case ChangeType.MigrationScriptEdit:
                case ChangeType.MigrationScriptChangedButNotRun:
                case ChangeType.MigrationScriptChangedAndAlreadyRun:
                case ChangeType.MigrationScriptFormatUpgrade:
                case ChangeType.PreDeploymentScriptEdit:
                case ChangeType.PostDeploymentScriptEdit:
                case ChangeType.PrePostScriptChanged:
                    return SimpleChangeType.Modified;
                case ChangeType.Drop:
                case ChangeType.ExistsOnlyInScriptsFolder:
                case ChangeType.DataRemoval:
                case ChangeType.DataFileDeleted:
                case ChangeType.MigrationScriptDelete:
                case ChangeType.MigrationScriptDeletedButNotRun:
                case ChangeType.MigrationScriptDeletedButAlreadyRun:
                case ChangeType.PreDeploymentScriptDelete:
                case ChangeType.PostDeploymentScriptDelete:
                case ChangeType.PrePostScriptDeleted:
                    return SimpleChangeType.Deleted;
                case ChangeType.ChangedInScriptsFolderAndDatabase:
                case ChangeType.ChangedInScriptsFolderAndDatabaseButIdenticalAfterScriptExecution:
                case ChangeType.DataFileChangedInScriptsFolderAndDatabase:
                case ChangeType.ConflictedKeepMine:
                case ChangeType.ConflictedResolvable:
                case ChangeType.ConflictedTakeSourceControl:
                    return SimpleChangeType.Conflicted;
                default:
                    throw new ArgumentOutOfRangeException("changeType");
            }
        }
    }
}
