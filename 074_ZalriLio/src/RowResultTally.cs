/*
 * Tallies which comparison rows count for deployment without storing every row: it keeps a total
 * per row type (Different, In1, In2), a default selected flag per type and a set of exception
 * bookmarks per type. An exception bookmark is a row whose selection is the opposite of its type's
 * default. Counts are derived from these three. In the shown code every default is true, so the
 * exceptions act as deselected rows. Same rows are rejected by Guard.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.SQLDataCompare.Engine.ResultsStore;
using static ZalriLio.SQLDataCompare.Engine.ResultsStore.Row;

[DefaultMember("Item")]
internal class RowResultTally {
    readonly ReadOnlyDictionaryWrapper<RowType, int> totals;
    readonly Dictionary<RowType, bool> defaultSelected = new Dictionary<RowType, bool>();
    readonly MultiValueMap<RowType, long> exceptions = new MultiValueMap<RowType, long>();

    /// <summary>
    /// Negative totals are refused because CountRows subtracts the exception count from them.
    /// </summary>
    internal RowResultTally(int differentRowCount, int sourceOnlyRowCount, int targetOnlyRowCount) {
        if (differentRowCount < 0) {
            throw new ArgumentOutOfRangeException("differentRowCount");
        }
        if (sourceOnlyRowCount < 0) {
            throw new ArgumentOutOfRangeException("sourceOnlyRowCount");
        }
        if (targetOnlyRowCount < 0) {
            throw new ArgumentOutOfRangeException("targetOnlyRowCount");
        }
        totals = new ReadOnlyDictionaryWrapper<RowType, int>(new Dictionary<RowType, int> {
            {RowType.Different, differentRowCount},
            {RowType.In1, sourceOnlyRowCount},
            {RowType.In2, targetOnlyRowCount}
        });
        
        defaultSelected.Add(RowType.Different, true);
        defaultSelected.Add(RowType.In1, true);
        defaultSelected.Add(RowType.In2, true);
    }

    public bool IsCounted(RowType rowResultType, int bookmark) {
        // A bookmark counts when it is absent from the exceptions and its type's default is
        // selected, or when it is present and the default is deselected; this member skips Guard,
        // so Same reaches the dictionary lookup and throws KeyNotFoundException.
        bool itemIsDeselected = !exceptions.EnsureKey(rowResultType).Contains(bookmark);
        return itemIsDeselected == defaultSelected[rowResultType];
    }

    public void SetCounted(RowType rowResultType, int bookmark, bool selected) {
        Guard(rowResultType);

        // A bookmark is stored only when its choice differs from the default; choosing the default
        // removes any stored exception.
        bool invertSelectedness = (selected != defaultSelected[rowResultType]);
        if (invertSelectedness) {
            exceptions.EnsureKey(rowResultType).Add(bookmark);
        } else {
            exceptions.EnsureKey(rowResultType).Remove(bookmark);
        }
    }

    public int TotalCount {
        get {
            return CountRows(RowType.All);
        }
    }

    public int CountRows(RowType rowResultType) {
        Guard(rowResultType);

        if (rowResultType == RowType.All) {
            // All is the sum of the three real types, for example 10 different, 4 source-only and
            // 2 target-only with 3 different rows deselected gives 7 + 4 + 2 = 13.
            return CountRows(RowType.Different) + CountRows(RowType.In1) + CountRows(RowType.In2);
        }

        // With totals of 10 and 3 exceptions, a selected default gives 10 - 3 = 7, while a
        // deselected default gives just the 3 exceptions.
        if (defaultSelected[rowResultType]) {
            // Selected items minus deselected items
            return totals[rowResultType] - exceptions.EnsureKey(rowResultType).Count;
        }

        // Deselected items
        return exceptions.EnsureKey(rowResultType).Count;
    }

    /// <summary>
    /// Copies this tally's exceptions and default flags into the argument, replacing the argument's
    /// own; totals are readonly and stay as they were.
    /// </summary>
    public void CopyFrom(RowResultTally row) {
        if (row == this) {
            throw new ArgumentException("other");
        }

        row.exceptions.Clear();
        foreach (KeyValuePair<RowType, MultiValueMap<RowType, long>.ValueList> rowTypeBookmarks in exceptions) {
            foreach (long bookmark in rowTypeBookmarks.Value) {
                row.exceptions.Add(rowTypeBookmarks.Key, bookmark);
            }
        }

        row.defaultSelected.Clear();
        foreach (KeyValuePair<RowType, bool> rowTypeKeepness in defaultSelected) {
            row.defaultSelected.Add(rowTypeKeepness.Key, rowTypeKeepness.Value);
        }
    }

    static void Guard(RowType rowResultType) {
        if (rowResultType == RowType.Same) {
            throw new ArgumentException("Identical items are not deployed.", "rowResultType");
        }
    }
}
