/*
 * Rewrites the temporary file paths returned by GetNewTempFile into their short form, using the
 * Win32 GetShortPathName call. The base class still builds the path and handles the create and
 * delete-on-dispose options; this class only converts the returned string.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace ZalriLio.Shared.Utils.IO
{
    public class DosTemporaryFileManager : TemporaryFileManager
    {
        [DllImport("kernel32.dll", EntryPoint = "GetShortPathName")]
        static extern uint GetShortPathName(string lpszLongPath, [Out] StringBuilder lpszShortPath, uint cchBuffer);

        public static string ConvertToShortPathName(string path)
        {
            var buffer = new StringBuilder(1024);
            // A zero return from the API means the conversion failed, and in that case an empty
            // string is returned.
            if (GetShortPathName(path, buffer, (uint)buffer.Capacity) > 0)
            {
                return buffer.ToString();
            }
            return string.Empty;
        }

        public override string GetNewTempFile(string subDir, string extension, bool createFile, bool deleteOnDispose)
        {
            return ConvertToShortPathName(base.GetNewTempFile(subDir, extension, createFile, deleteOnDispose));
        }
    }
}
