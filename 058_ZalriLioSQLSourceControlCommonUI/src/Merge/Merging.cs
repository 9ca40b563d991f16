using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.SQLSourceControl.Engine.Diff.Interfaces;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.ObjectDifferencePane;

namespace ZalriLio.SQLSourceControl.CommonUI.Merge;

/// <summary>
/// Merges a conflicted object by hand: the database's script and source control's go to the merge
/// tool, and the script it saves is run on the database, so that keeping the database's version
/// commits the merged one.
/// </summary>
internal class Merging
{
    readonly IDatabaseViewController m_ViewController;
    readonly IMergeToolFactory m_MergeToolFactory;

    internal Merging(IDatabaseViewController viewController, IMergeToolFactory mergeToolFactory)
    {
        m_ViewController = viewController;
        m_MergeToolFactory = mergeToolFactory;
    }

    /// <summary>
    /// False when no database is selected or the tool saves no merge (it exits with a code other
    /// than 0, or writes no file); throws when no merge tool is installed.
    /// </summary>
    internal bool DoMerge(IConflictedDifference difference)
    {
        if (!m_ViewController.TryGetCurrentDatabaseConnection(out IDatabaseConnection connection))
            return false;
        var mergeTool = m_MergeToolFactory.GetMergeTool();
        if (mergeTool == null)
            throw new InvalidOperationException("No merge tool is installed.");

        List<ComparisonRegion> regions;
        var rows = difference.GetComparisonStrings(out regions);
        var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(folder);
        try
        {
            var databaseFile = Path.Combine(folder, "Database.sql");
            var transientFile = Path.Combine(folder, "SourceControl.sql");
            var outFile = Path.Combine(folder, "Merged.sql");
            File.WriteAllLines(databaseFile, rows.Where(r => r.LeftStringPresent).Select(r => r.LeftString));
            File.WriteAllLines(transientFile, rows.Where(r => r.RightStringPresent).Select(r => r.RightString));
            if (mergeTool.RunAndWaitForExit(databaseFile, transientFile, outFile) != 0 || !File.Exists(outFile))
                return false;
            connection.ServerConnection.ExecuteNonQuery(File.ReadAllText(outFile));
            return true;
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }
}
