/*
 * Runs a SQL query against an open MSI database and yields its result rows. The constructor opens
 * the view, and Execute must run before enumerating. Execute takes no parameters, a record, or
 * strings that fill the query's ? markers. foreach then fetches one MsiTableRow per record until a
 * fetch returns nonzero. Column types are read once on first use and shared by every row through
 * ColumnInformation, which MsiTableRow.GetColString consults. Dispose closes the view and its
 * handle.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace ZalriLio.InstallerEngine.Msi
{
    /// <summary>
    /// http://msdn.microsoft.com/en-us/library/windows/desktop/aa370172(v=vs.85).aspx
    /// </summary>
    public class MSIView : IDisposable
    {
        /// <summary>
        /// Selects whether MsiViewGetColumnInfo returns column names or type strings; only Types is
        /// used here.
        /// </summary>
        public enum MsiColumnInfo
        {
            Names = 0,
            Types = 1
        }

        public enum ColType
        {
            None = 0,
            String = 1,
            Short = 2,
            Long = 3,
            Binary = 4,
            TempString = 5,
            TempInteger = 6,
            TempObject = 7
        }

        private IntPtr m_Handle;
        /// <summary>
        /// Column types in column order, filled lazily and then cached for the view's lifetime.
        /// </summary>
        private List<ColType> m_TableColumns;

        /// <summary>
        /// http://msdn.microsoft.com/en-us/library/windows/desktop/aa370828(v=vs.85).aspx
        /// </summary>
        /// <param name="handle"></param>
        /// <returns></returns>
        [DllImport("msi")]
        static extern MsiErrorCode MsiCloseHandle(IntPtr handle);

        [DllImport("msi")]
        static extern int MsiViewFetch(IntPtr viewhandle, out IntPtr recordhandle);

        [DllImport("msi", CharSet = CharSet.Auto)]
        static extern MsiErrorCode MsiDatabaseOpenView(IntPtr hDatabase, string query, out IntPtr hView);

        [DllImport("msi")]
        static extern MsiErrorCode MsiViewExecute(IntPtr hView, IntPtr hRecord);

        [DllImport("msi")]
        static extern int MsiViewGetColumnInfo(IntPtr viewhandle, MsiColumnInfo eColumnInfo,
                                               out IntPtr recordhandle);

        [DllImport("msi")]
        static extern int MsiRecordGetFieldCount(IntPtr recordhandle);

        [DllImport("msi", CharSet = CharSet.Auto)]
        static extern int MsiRecordGetString(IntPtr recordhandle, int Field, StringBuilder ValueBuffer, ref int length);

        [DllImport("msi")]
        static extern MsiErrorCode MsiViewClose(IntPtr hView);

        public MSIView(MSIDatabase database, string query)
        {
            MsiErrorCode ret = MsiDatabaseOpenView(database.Handle, query, out m_Handle);
            if (ret != MsiErrorCode.Success)
            {
                throw new ZalriLioInstallerException($"Failed to create MSI View {query} on db {database.Handle}. {ret.Describe()}");
            }
        }

        public List<ColType> ColumnInformation
        {
            get
            {
                // Null means the types have not been read yet; a failed read leaves an empty list
                // that is cached too, so later index lookups throw instead of retrying.
                if (m_TableColumns == null)
                {
                    GetColumnTypeInformation();
                }

                return m_TableColumns;
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            MsiViewClose(m_Handle);
            MsiCloseHandle(m_Handle);
            m_Handle = IntPtr.Zero;
        }

        #endregion

        public MsiErrorCode Execute()
        {
            return MsiViewExecute(m_Handle, IntPtr.Zero);
        }

        public MsiErrorCode Execute(MSIRecord record)
        {
            return MsiViewExecute(m_Handle, record.Handle);
        }

        public MsiErrorCode Execute(params string[] args)
        {
            if (args.Length == 0) return Execute();
            // The record is disposed as soon as MsiViewExecute returns, before any rows are
            // fetched; e.g. Execute("ProductCode") fills field 1 for the query's first ? marker.
            using (var record = new MSIRecord(args))
            {
                return Execute(record);
            }
        }

        /// <summary>
        /// The public GetEnumerator lets foreach work on the view directly. Each fetch hands a
        /// fresh record handle to a new MsiTableRow, which owns it, so callers should dispose every
        /// row. Fetching stops at the first nonzero result, normally when no rows remain.
        /// </summary>
        public IEnumerator<MsiTableRow> GetEnumerator()
        {
            IntPtr recHandle;
            while (MsiViewFetch(m_Handle, out recHandle) == 0)
            {
                yield return new MsiTableRow(this, recHandle);
            }
        }

        private void GetColumnTypeInformation()
        {
            m_TableColumns = new List<ColType>();
            IntPtr htype;
            if (MsiViewGetColumnInfo(m_Handle, MsiColumnInfo.Types, out htype) != 0)
            {
                return;
            }

            try
            {
                int cols = MsiRecordGetFieldCount(htype);
                for (int i = 0; i < cols; i++)
                {
                    var typeBuffer = new StringBuilder(256);
                    var size = typeBuffer.Capacity;
                    if (MsiRecordGetString(htype, i + 1, typeBuffer, ref size) == 0)
                    {
                        ColType colType = ColType.None;
                        var buff = typeBuffer.ToString();
                        // The first letter of the type string picks the kind, and upper and lower
                        // case are treated alike for l, s, i and v: "s72" and "L0" give String,
                        // and "v0" gives Binary.
                        switch (buff[0])
                        {
                            case 'l':
                            case 'L':
                            case 's':
                            case 'S':
                                colType = ColType.String;
                                break;
                            case 'i':
                            case 'I':
                                // For integers the digit gives the width: "i2" is Short and "i4"
                                // is Long; any other digit leaves None.
                                if (buff[1] == '2')
                                {
                                    colType = ColType.Short;
                                }
                                else if (buff[1] == '4')
                                {
                                    colType = ColType.Long;
                                }
                                break;
                            case 'V':
                            case 'v':
                                colType = ColType.Binary;
                                break;
                            // g, j and O match only in the case shown; any other letter leaves
                            // None.
                            case 'g':
                                colType = ColType.TempString;
                                break;
                            case 'j':
                                colType = ColType.TempInteger;
                                break;
                            case 'O':
                                colType = ColType.TempObject;
                                break;
                            default:
                                break;
                        }

                        m_TableColumns.Add(colType);
                    }
                    else
                    {
                        // Adding None on a failed read keeps list indices aligned with column
                        // positions, which GetColString relies on.
                        m_TableColumns.Add(ColType.None);
                    }
                }
            }
            finally
            {
                // The type record is closed even if parsing throws.
                MsiCloseHandle(htype);
            }
        }
    }
}
