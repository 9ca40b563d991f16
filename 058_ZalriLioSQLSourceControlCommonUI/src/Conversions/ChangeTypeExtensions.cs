/*
 * Maps each comparison change kind to a localized display label from the engine resources, and
 * orders change kinds by that label. Several kinds share one label: database-only and
 * scripts-folder states become New, Edit or Drop, and data file states become the data labels.
 * Because of this, sorting with CompareByText treats those kinds as equal. Any kind without a case
 * throws ArgumentOutOfRangeException, so a new enum member needs a case here, or sorting and
 * display of that member will fail.
 */
using System;
using ZalriLio.SQLSourceControl.Resources.Engine;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.CommonUI.Conversions
{
    public static class ChangeTypeExtensions
    {
        /// <summary>
        /// Comparison delegate for sorting change kinds by their display label, not by enum value.
        /// It uses string.CompareTo, which compares with the current culture, so the order can
        /// change with the UI language. Example: New and ExistsOnlyInDatabase both map to
        /// ChangeTypeNew, so comparing them returns 0. An unmapped kind on either side throws from
        /// GetNameFor.
        /// </summary>
        public static int CompareByText(ChangeType a, ChangeType b)
        {
            var textA = GetNameFor(a);
            var textB = GetNameFor(b);

            return textA.CompareTo(textB);
        }

        public static string GetNameFor(this ChangeType changeType)
        {
            switch (changeType)
            {
                // A value that exists only in the database is shown with the same label as a plain
                // New.
                case ChangeType.ExistsOnlyInDatabase:
                case ChangeType.New:
                    return EngineStrings.ChangeTypeNew;
                // A change made only on the database side is labelled as an ordinary edit.
                case ChangeType.ChangedOnlyInDatabase:
                case ChangeType.Edit:
                    return EngineStrings.ChangeTypeEdit;
                // A value that exists only in the scripts folder is labelled as a drop.
                case ChangeType.ExistsOnlyInScriptsFolder:
                case ChangeType.Drop:
                    return EngineStrings.ChangeTypeDrop;
                case ChangeType.FilteringConfigNew:
                    return EngineStrings.ChangeTypeFilteringConfigNew;
                case ChangeType.FilteringConfigEdit:
                    return EngineStrings.ChangeTypeFilteringConfigEdit;
                case ChangeType.CompareConfigEdit:
                    return EngineStrings.ChangeTypeCompareConfigEdit;
                case ChangeType.CompareConfigNew:
                    return EngineStrings.ChangeTypeCompareConfigNew;
                case ChangeType.MigrationScriptNew:
                    return EngineStrings.ChangeTypeMigrationScriptNew;
                case ChangeType.MigrationScriptEdit:
                    return EngineStrings.ChangeTypeMigrationScriptEdit;
                case ChangeType.MigrationScriptDelete:
                    return EngineStrings.ChangeTypeMigrationScriptDelete;
                case ChangeType.MigrationScriptFormatUpgrade:
                    return EngineStrings.ChangeTypeMigrationScriptFormatUpgrade;
                case ChangeType.PreDeploymentScriptNew:
                    return EngineStrings.ChangeTypePreDeploymentScriptNew;
                case ChangeType.PreDeploymentScriptEdit:
                    return EngineStrings.ChangeTypePreDeploymentScriptEdit;
                case ChangeType.PreDeploymentScriptDelete:
                    return EngineStrings.ChangeTypePreDeploymentScriptDelete;
                case ChangeType.PostDeploymentScriptNew:
                    return EngineStrings.ChangeTypePostDeploymentScriptNew;
                case ChangeType.PostDeploymentScriptEdit:
                    return EngineStrings.ChangeTypePostDeploymentScriptEdit;
                case ChangeType.PostDeploymentScriptDelete:
                    return EngineStrings.ChangeTypePostDeploymentScriptDelete;
                // The file-based and row-based data kinds are merged in pairs into the three data
                // labels.
                case ChangeType.DataFileNew:
                case ChangeType.DataNew:
                    return EngineStrings.ChangeTypeDataNew;
                case ChangeType.DataFileChanged:
                case ChangeType.DataEdit:
                    return EngineStrings.ChangeTypeDataEdit;
                case ChangeType.DataFileDeleted:
                case ChangeType.DataRemoval:
                    return EngineStrings.ChangeTypeDataRemoval;
                // Conflict states each keep their own label and are not merged.
                case ChangeType.ConflictedResolvable:
                    return EngineStrings.ChangeTypeConflictedResolvable;
                case ChangeType.ConflictedKeepMine:
                    return EngineStrings.ChangeTypeConflictedKeepMine;
                case ChangeType.ConflictedTakeSourceControl:
                    return EngineStrings.ChangeTypeConflictedTakeSourceControl;
                // The string passed here is the parameter name of the exception, not a message.
                default:
                    throw new ArgumentOutOfRangeException("changeType");
            }
        }
    }
}
