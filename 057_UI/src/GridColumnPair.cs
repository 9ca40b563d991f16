/*
 * Bundles a parent and a child grid column collection with a version into one holder whose
 * readonly fields are set once, in the constructor.
 */
using DevExpress.XtraGrid.Columns;
using System;

internal sealed class GridColumnPair {
    public readonly DevExpress.XtraGrid.Columns.GridColumnCollection ParentColumns;
    public readonly DevExpress.XtraGrid.Columns.GridColumnCollection ChildColumns;
    public readonly System.Version FrameworkVersion;
    /// <summary>
    /// Stores each argument as given, with no null checks.
    /// </summary>
    public GridColumnPair(DevExpress.XtraGrid.Columns.GridColumnCollection parentColumns, DevExpress.XtraGrid.Columns.GridColumnCollection childColumns, System.Version frameworkVersion) {
        ParentColumns = parentColumns;
        ChildColumns = childColumns;
        FrameworkVersion = frameworkVersion;
    }
}
