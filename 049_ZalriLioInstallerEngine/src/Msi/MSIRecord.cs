/*
 * Builds a native Windows Installer record holding the given strings, as MSIView.Execute does for
 * query parameters, and closes the record handle when disposed.
 */
using System;
using System.Runtime.InteropServices;

namespace ZalriLio.InstallerEngine.Msi
{
    public class MSIRecord : IDisposable
    {
        [DllImport("msi")]
        private static extern MsiErrorCode MsiCloseHandle(IntPtr handle);

        [DllImport("msi")]
        private static extern IntPtr MsiCreateRecord(uint cParams);

        [DllImport("msi", CharSet = CharSet.Auto)]
        private static extern MsiErrorCode MsiRecordSetString(IntPtr hRecord, uint field, string value);

        // http://msdn.microsoft.com/en-us/library/windows/desktop/aa370097(v=vs.85).aspx
        public MSIRecord(params string[] args)
        {
            Handle = MsiCreateRecord((uint)args.Length);
            if (Handle == IntPtr.Zero)
            {
                throw new ZalriLioInstallerException("Failed to create Record");
            }

            // Record fields are numbered from 1, so args[0] goes into field 1 and ("a", "b") fills
            // fields 1 and 2.
            for (uint i = 0; i < args.Length; i++)
            {
                var result = MsiRecordSetString(Handle, i + 1, args[i]);
                if (result != MsiErrorCode.Success)
                {
                    throw new ZalriLioInstallerException($"Failed to set record field [{args[i]}]: " + result.Describe());
                }
            }
        }

        #region IDisposable Members

        public IntPtr Handle { get; private set; }

        /// <summary>
        /// Explicit implementation: Dispose is reached only through IDisposable, e.g. by a using
        /// block.
        /// </summary>
        void IDisposable.Dispose()
        {
            MsiCloseHandle(Handle);
            Handle = IntPtr.Zero;
        }

        #endregion
    }
}
