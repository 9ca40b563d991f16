/*
 * Provides a grid view for difference rows and a static helper that ties a view's sort columns to
 * a byte-array format. The view centres printed rows vertically and replaces the built-in find
 * panel with an empty, zero-size control. RegisterGrid subscribes the helper to a view's
 * EndSorting event and then runs the restore path, so each completed sort serialises the view's
 * sort columns; UnregisterGrid detaches the helper. The format is an Int32 count followed, for
 * each sort column, by its name as a length-prefixed string and its sort order as an Int32.
 * Exceptions along these paths are swallowed.
 */
using System;
using DevExpress.XtraGrid.Controls;
using DevExpress.XtraGrid.Views.Grid;

namespace ZalriLio.SqlServer.SharedGUI.Controls.DifferencesGrid
{
    public class CustomGridView<TDifferenceRow> : SafeGridView
        where TDifferenceRow : BindableRow
    {
        public CustomGridView()
        {
            InitializeComponent();
        }

        public BaseObjectGridControl<TDifferenceRow> AllObjectsControl { get; set; }
        public int GroupingStyle { get; set; }

        /// <summary>
        /// The appearance changes are bracketed by BeginInit and EndInit so the view applies them
        /// as one batch.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize) this).BeginInit();
            AppearancePrint.Preview.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            AppearancePrint.Row.Options.UseTextOptions = true;
            AppearancePrint.Row.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            ((System.ComponentModel.ISupportInitialize) this).EndInit();
        }

        /// <summary>
        ///     Hides the find panel
        /// </summary>
        protected override FindControl CreateFindPanel(object findPanelProperties)
        {
            // The base still creates and returns the find control, but with its children removed
            // and zero size it displays nothing.
            var findControl = base.CreateFindPanel(findPanelProperties);
            findControl.Controls.Clear();
            findControl.Height = 0;
            findControl.Width = 0;
            return findControl;
        }
    }

    internal static class DXGridSortPersister
    {
        /// <summary>
        /// A null view is ignored. The handler is attached before the restore call, so a restore
        /// that throws still leaves sort tracking active.
        /// </summary>
        public static void RegisterGrid(GridView gv)
        {
            if (gv == null)
                return;

            gv.EndSorting += EndSorting;

            try
            {
                DeserializeSortOrder(gv, GridName(gv));
            }
            catch (Exception)
            {
                // Intentionally Ignored
            }
        }

        public static void UnregisterGrid(GridView gv)
        {
            if (gv == null)
                return;

            try
            {
                gv.EndSorting -= EndSorting;
            }
            catch (Exception)
            {
                // Intentionally Ignored
            }
        }

        /// <summary>
        /// The view's Name is the key handed to the save and restore paths, so views that need
        /// separate sort orders need distinct names.
        /// </summary>
        private static string GridName(DevExpress.XtraGrid.Views.Base.BaseView gv)
        {
            return gv.Name;
        }

        /// <summary>
        /// A null array leaves the view unchanged. All entries are parsed before SortInfo is
        /// cleared, so malformed data throws into the catch while the current sort is still intact.
        /// </summary>
        private static void SetSortOrder(DevExpress.XtraGrid.Views.Base.ColumnView gv, byte[] sortOrder)
        {
            if (sortOrder == null)
                return;

            using var ms = new System.IO.MemoryStream(sortOrder);
            try
            {
                var reader = new System.IO.BinaryReader(ms);
                var count = reader.ReadInt32();
                var newSortOrder = new ColumnSortInfo[count];
                for (var i = 0; i < count; i++)
                    newSortOrder[i] = new ColumnSortInfo(reader.ReadString(), (DevExpress.Data.ColumnSortOrder) reader.ReadInt32());

                gv.SortInfo.Clear();
                foreach (var info in newSortOrder)
                {
                    // Columns are matched by Name; stored names with no matching column are
                    // skipped, so the remaining sort columns are still applied.
                    var col = GetColumn(gv, info.Tag);
                    if (col != null)
                    {
                        var newInfo = new DevExpress.XtraGrid.Columns.GridColumnSortInfo(col, info.Order);
                        gv.SortInfo.Add(newInfo);
                    }
                }
            }
            catch (Exception)
            {
                // Intentionally Ignored
            }
            finally
            {
                ms.Close();
            }
        }

        private static DevExpress.XtraGrid.Columns.GridColumn GetColumn(DevExpress.XtraGrid.Views.Base.ColumnView gv, string tag)
        {
            for (var i = 0; i < gv.Columns.Count; i++)
                if (gv.Columns[i].Name == tag)
                    return gv.Columns[i];

            return null;
        }

        /// <summary>
        /// Writes the Int32 count, then each column's name, with null written as an empty string,
        /// and its sort order as an Int32, in SortInfo order.
        /// </summary>
        private static byte[] GetSorderOrder(DevExpress.XtraGrid.Views.Base.ColumnView gv)
        {
            if (gv == null)
                return null;

            using var ms = new System.IO.MemoryStream();
            var writer = new System.IO.BinaryWriter(ms);
            writer.Write(gv.SortInfo.Count);
            for (var i = 0; i < gv.SortInfo.Count; i++)
            {
                writer.Write(gv.SortInfo[i].Column.Name ?? string.Empty);
                writer.Write((int) gv.SortInfo[i].SortOrder);
            }
            writer.Flush();
            ms.Close();
            return ms.GetBuffer();
        }

        private static void SerializeAndSaveSortOrder(DevExpress.XtraGrid.Views.Base.ColumnView gv, string name)
        {
            var byteArray = GetSorderOrder(gv);

            if (byteArray == null || byteArray.Length == 0)
                return;
        }

        private static void DeserializeSortOrder(DevExpress.XtraGrid.Views.Base.ColumnView gv, string name)
        {
            byte[] byteArray = null;

            if (byteArray == null || byteArray.Length == 0)
                return;

            SetSortOrder(gv, byteArray);
        }

        /// <summary>
        /// Senders that are not a GridView are ignored. Exceptions are swallowed so that a failed
        /// save cannot disrupt sorting in the grid.
        /// </summary>
        private static void EndSorting(object sender, EventArgs e)
        {
            if (!(sender is GridView))
                return;

            try
            {
                var gv = (GridView) sender;
                SerializeAndSaveSortOrder(gv, GridName(gv));
            }
            catch (Exception)
            {
                // Intentionally ignored
            }
        }

        /// <summary>
        /// Holds one parsed entry, where Tag is the stored column name and Order is the direction
        /// it is sorted in.
        /// </summary>
        [Serializable]
        private class ColumnSortInfo
        {
            public readonly DevExpress.Data.ColumnSortOrder Order;
            public readonly string Tag;

            public ColumnSortInfo(string tag, DevExpress.Data.ColumnSortOrder order)
            {
                Tag = tag;
                Order = order;
            }
        }
    }
}
