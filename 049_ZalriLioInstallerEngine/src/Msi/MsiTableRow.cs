/*
 * Wraps one record fetched from an MSIView and reads its columns as text, using the parent view's
 * column types to choose the native getter. The row owns its record handle and closes it in
 * Dispose or, failing that, in the finalizer.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ZalriLio.InstallerEngine.Msi
{
    /// <summary>
    /// http://msdn.microsoft.com/en-us/library/windows/desktop/aa369191(v=vs.85).aspx
    /// </summary>
    public sealed class MsiTableRow : IDisposable
    {
        private IntPtr m_Handle;
        private readonly MSIView m_Parent;

        [DllImport("msi", CharSet = CharSet.Auto)]
        public static extern int MsiRecordReadStream(IntPtr recordhandle, int field, byte[] dataBuffer, ref int len);

        [DllImport("msi", CharSet = CharSet.Auto)]
        static extern int MsiRecordGetString(IntPtr recordhandle, int Field,
                                             StringBuilder ValueBuffer, ref int length);

        [DllImport("msi")]
        static extern int MsiRecordGetInteger(IntPtr recordhandle, int field);

        [DllImport("msi")]
        static extern int MsiCloseHandle(IntPtr handle);

        internal MsiTableRow(MSIView parent, IntPtr handle)
        {
            m_Handle = handle;
            m_Parent = parent;
        }

        /// <summary>
        /// colId is 0-based while record fields start at 1, hence colId + 1; a colId beyond the
        /// view's column list throws from the List indexer.
        /// </summary>
        public string GetColString(int colId)
        {
            var val = string.Empty;
            var type = m_Parent.ColumnInformation[colId];

            switch (type)
            {
                case MSIView.ColType.String:
                    {
                        var buff = new StringBuilder(256);
                        var size = buff.Capacity;

                        // Any nonzero result, such as a value longer than the 256-character
                        // buffer, leaves val as the empty string.
                        if (MsiRecordGetString(m_Handle, colId + 1, buff, ref size) == 0)
                        {
                            val = buff.ToString();
                        }
                    }
                    break;

                case MSIView.ColType.Long:
                case MSIView.ColType.Short:
                    val = MsiRecordGetInteger(m_Handle, colId + 1).ToString();
                    break;

                case MSIView.ColType.Binary:
                    // Binary and the temporary column types are not read; fixed marker texts are
                    // returned instead.
                    val = "....Binary";
                    break;

                default:
                    val = "**** UNKNOWN ****";
                    break;
            }

            return val.Trim();
        }

        #region IDisposable Members

        public void Dispose()
        {
            if (m_Handle != IntPtr.Zero)
            {
                MsiCloseHandle(m_Handle);
            }
            m_Handle = IntPtr.Zero;
            // Suppressing finalization once the handle is closed keeps the finalizer from running
            // Dispose a second time.
            GC.SuppressFinalize(this);
        }

        #endregion

        ~MsiTableRow()
        {
            Dispose();
        }
    }
}
