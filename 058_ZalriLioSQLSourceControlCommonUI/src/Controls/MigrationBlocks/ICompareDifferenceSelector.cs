/*
 * Selects the differences within an ICompareDifferences set that contain the given database object
 * ids. The ids arrive as any IEnumerable.
 */
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.MigrationBlocks;

internal interface ICompareDifferenceSelector
{
    void SelectDifferencesContainingObjects(ICompareDifferences compareDifferences, IEnumerable<DatabaseObjectId> databaseObjectIds);
}
