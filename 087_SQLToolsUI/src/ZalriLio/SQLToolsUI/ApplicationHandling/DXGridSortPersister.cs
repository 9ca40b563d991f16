/*
 * Saves a GridView's sort columns to the application options whenever sorting ends, and restores
 * them when the view is registered. The options key is the view's Name, so two views that share a
 * name share one saved sort. Each sort is stored as a 4-byte count, then, for each column, a
 * length-prefixed column name and a 4-byte sort order. On load, columns are matched by Name and
 * any that are missing are skipped. Errors during load, save or unregistering are swallowed, so a
 * corrupt blob or a failed cast never reaches the UI.
 */
using System;
using System.IO;
using DevExpress.Data;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
    public static class DXGridSortPersister
    {
        [Serializable]
        private class SortInfoEntry
        {
            public readonly string ColumnName;
            public readonly ColumnSortOrder SortOrder;

            public SortInfoEntry(string tag, ColumnSortOrder order)
            {
                ColumnName = tag;
                SortOrder = order;
            }
        }

        public static void RegisterGrid(GridView gv)
        {
            if (gv != null)
            {
                // The handler is attached before the load, so later user sorts are saved even when
                // restoring fails.
                gv.EndSorting += GridSortChanged;

                try
                {
                    LoadSortingInfoForGridView(gv, GetGridSortingKey(gv));
                }
                catch (Exception)
                {
                }
            }
        }

        private static string GetGridSortingKey(BaseView gv)
        {
            return gv.Name;
        }

        private static void RestoreSortInfo(ColumnView gv, byte[] filterInfo)
        {
            if (filterInfo == null)
                return;

            using (MemoryStream stream = new MemoryStream(filterInfo))
            {
                try
                {
                    SortInfoEntry[] infos = ReadSortInfos(stream);
                    if (infos != null)
                    {
                        // Existing sorting is cleared only after the whole blob has been read, so
                        // a bad header or truncated data leaves the current sort in place.
                        gv.SortInfo.Clear();

                        foreach (SortInfoEntry info in infos)
                        {
                            GridColumn col = StoredTagToColumnInGridView(gv, info.ColumnName);
                            if (col != null)
                            {
                                GridColumnSortInfo cinfo = new GridColumnSortInfo(col, info.SortOrder);
                                gv.SortInfo.Add(cinfo);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }

                stream.Close();
            }
        }

        private static SortInfoEntry[] ReadSortInfos(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            int count = reader.ReadInt32();
            // Each entry takes at least 5 bytes, a 1-byte name length and a 4-byte order, so a
            // count above the blob's byte length cannot be real data and is rejected.
            if (count < 0 || count > stream.Length)
            {
                return null;
            }

            SortInfoEntry[] infos = new SortInfoEntry[count];
            // A blob that ends early throws EndOfStreamException here, which RestoreSortInfo
            // catches. Bytes after the last entry are never read.
            for (int i = 0; i < count; i++)
            {
                string name = reader.ReadString();
                ColumnSortOrder order = (ColumnSortOrder)reader.ReadInt32();
                infos[i] = new SortInfoEntry(name, order);
            }
            return infos;
        }

        private static GridColumn StoredTagToColumnInGridView(ColumnView gv, string tag)
        {
            for (int iCol = 0; iCol < gv.Columns.Count; iCol++)
            {
                if (gv.Columns[iCol].Name == tag)
                {
                    return gv.Columns[iCol];
                }
            }

            return null;
        }

        private static byte[] StoreSortInfo(ColumnView gv)
        {
            if (gv == null)
            {
                return null;
            }

            using (MemoryStream stream = new MemoryStream())
            {
                SortInfoEntry[] infos = new SortInfoEntry[gv.SortInfo.Count];
                for (int i = 0; i < gv.SortInfo.Count; i++)
                {
                    // Example: one column named "colA" sorted ascending is written as the count 1,
                    // a length byte of 4, the 4 name bytes and the 4-byte order, 13 bytes in all.
                    infos[i] = new SortInfoEntry(gv.SortInfo[i].Column.Name, gv.SortInfo[i].SortOrder);
                }

                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(infos.Length);
                foreach (SortInfoEntry info in infos)
                {
                    writer.Write(info.ColumnName ?? string.Empty);
                    writer.Write((int)info.SortOrder);
                }
                writer.Flush();
                stream.Close();

                // GetBuffer returns the whole underlying array, which can be longer than the bytes
                // written. The reader stops after count entries, so the extra bytes do no harm.
                return stream.GetBuffer();
            }
        }

        public static void UnregisterGrid(GridView gv)
        {
            if (gv != null)
            {
                try
                {
                    gv.EndSorting -= GridSortChanged;
                }
                catch (Exception)
                {
                }
            }
        }

        private static void SaveSortingInfoForGridview(ColumnView gv, string key)
        {
            byte[] filterInfo = StoreSortInfo(gv);
            // StoreSortInfo always writes at least the count, so an unsorted view is saved with a
            // count of 0, and a cleared sort is persisted too.
            if (filterInfo != null && filterInfo.Length > 0)
            {
                ApplicationConfiguration.SavedApplicationOptions.SetBlob(key, filterInfo);
            }
        }

        private static void LoadSortingInfoForGridView(ColumnView gv, string key)
        {
            byte[] filterInfo = ApplicationConfiguration.SavedApplicationOptions.GetBlob(key);
            if (filterInfo!=null && filterInfo.Length > 0)
            {
                RestoreSortInfo(gv, filterInfo);
            }
        }

        private static void GridSortChanged(object sender, EventArgs e)
        {
            try
            {
                // The sender is cast to GridView, and a sender of another type throws
                // InvalidCastException, which is swallowed below.
                GridView biTable = (GridView) sender;
                SaveSortingInfoForGridview(biTable, GetGridSortingKey(biTable));
            }
            catch (Exception)
            {
            }
        }
    }
}
