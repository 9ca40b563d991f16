/*
 * Reads the Windows registry under HKEY_LOCAL_MACHINE through direct advapi32 calls, checking both
 * the 64-bit and the 32-bit registry views. Get32Or64BitRegistryKeyHandle opens the path lazily,
 * 64-bit view first, and yields a handle for each view that opens, so callers get zero, one or two
 * handles. Read32Or64BitRegistryKey returns the first value it can read, and because the handles
 * are produced lazily, returning early means the 32-bit view is never opened.
 * List32Or64BitRegistrySubKeys yields subkey names from both views, so a key present in both
 * appears twice. Each caller closes every handle it receives in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace ZalriLio.SQLDataGenerator.Engine.Utils
{
    internal static class RegistryUtils
    {
        #region regtypes

        /// <summary>
        /// Predefined root key handles given as their Win32 values, cast to pointer-sized handles
        /// for the P/Invoke signatures.
        /// </summary>
        public static UIntPtr HKEY_CURRENT_USER = (UIntPtr)(0x80000001u);
        public static UIntPtr HKEY_LOCAL_MACHINE = (UIntPtr)(0x80000002u);
        public static int KEY_QUERY_VALUE = 0x1;
        /// <summary>
        /// Access masks; KEY_READ is combined with a WOW64 flag to pick the registry view
        /// explicitly rather than the process default.
        /// </summary>
        public static int KEY_READ = 0x20019;
        public static int KEY_SET_VALUE = 0x0002;
        public static int KEY_CREATE_SUB_KEY = 0x0004;
        public static int KEY_ENUMERATE_SUB_KEYS = 0x0008;
        public static int KEY_WOW64_64KEY = 0x0100;
        public static int KEY_WOW64_32KEY = 0x0200;
        #endregion

        /// <summary>
        /// Iterator method: nothing is opened until enumeration starts, and disposing the
        /// enumerator early still runs the finally that closes the current handle.
        /// </summary>
        public static IEnumerable<string> List32Or64BitRegistrySubKeys (string regKeyPath)
        {
            foreach (var hregKey in Get32Or64BitRegistryKeyHandle(regKeyPath))
            {
                try
                {
                    // enumerate the keys below the opened key
                    for (uint index = 0; ; index++)
                    {
                        // enumerate the names of the subkeys
                        var buffer = new StringBuilder(BufferMaxLength);
                        // Reset on each pass because RegEnumKeyEx overwrites this count with the
                        // length of the name it returned.
                        var bufferLength = (uint)buffer.Capacity;
                        long lastWriteTime;

                        // Enumeration stops at the first non-success code, which includes
                        // NoMoreEntries after the last subkey.
                        var returnValue = RegEnumKeyEx(hregKey, index, buffer, ref bufferLength, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, out lastWriteTime);
                        if (returnValue != Success)
                            break;

                        // got another name
                        yield return buffer.ToString();
                    }
                }
                finally
                {
                    RegCloseKey(hregKey);
                }
            }
        }

        /// <summary>
        /// A null valueName reads the key's default value.
        /// </summary>
        public static string Read32Or64BitRegistryKey(string regKeyPath, string valueName = null)
        {
            // there are 2 registry keys to check: the default for this process, and the alternative for a 32/64 bit world
            foreach (var alternateKey in Get32Or64BitRegistryKeyHandle(regKeyPath))
            {
                try
                {
                    // Holds up to BufferMaxLength characters, while the size passed below is in
                    // bytes.
                    var buf = new StringBuilder(BufferMaxLength);
                    // This size is in bytes, two for each of the buffer's characters.
                    var size = (uint)(BufferMaxLength * 2);
                    uint typeval;
                    // The 64-bit view is tried first, so its value wins when both views hold one.
                    if (RegQueryValueEx(alternateKey, valueName, 0, out typeval, buf, ref size) is Success)
                        return buf.ToString();
                }
                finally
                {
                    RegCloseKey(alternateKey);
                }
            }
            // Null when neither view opens or neither holds the value.
            return null;
        }

        private static IEnumerable<UIntPtr> Get32Or64BitRegistryKeyHandle(string regKeyPath)
        {
            // Because this is an iterator, the exception is raised on the first enumeration step,
            // not at the call.
            if (string.IsNullOrEmpty(regKeyPath))
                throw new ArgumentNullException("regKeyPath", "Get32Or64bitRegistryKeyHandle: regKeyPath is null or empty.");

            UIntPtr subKey;
            // initially try the 64 bit key
            if (RegOpenKeyExW(HKEY_LOCAL_MACHINE, regKeyPath, 0, RegistryUtils.KEY_READ | RegistryUtils.KEY_WOW64_64KEY, out subKey) is Success)
            {
                // The caller owns this handle and must close it.
                yield return subKey;
            }
            // see if the key's also present in the 32 bit registry
            if (RegOpenKeyExW(HKEY_LOCAL_MACHINE, regKeyPath, 0, RegistryUtils.KEY_READ | RegistryUtils.KEY_WOW64_32KEY, out subKey) is Success)
            {
                // A second handle for the same path in the 32-bit view, also closed by the caller.
                yield return subKey;
            }
        }

        #region pinvoke

        /// <summary>
        /// Public, so code outside this class that receives a handle can close it.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern int RegCloseKey(UIntPtr hKey);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int RegOpenKeyExW(UIntPtr hKey, string subKey, uint options, int sam, out UIntPtr phkResult);

        [DllImport("advapi32.dll")]
        private static extern int RegEnumKeyEx(UIntPtr hkey, uint index, StringBuilder lpName, ref uint lpcbName, IntPtr reserved, IntPtr lpClass, IntPtr lpcbClass, out long lpftLastWriteTime);

        /// <summary>
        /// Bound explicitly to the Unicode entry point; lpcbData counts bytes, not characters.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "RegQueryValueExW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int RegQueryValueEx(UIntPtr hKey, string lpValueName, int lpReserved, out uint lpType, StringBuilder lpData, ref uint lpcbData);
        #endregion


        /// <summary>
        /// Win32 return codes; zero means success and is the only value the methods above compare
        /// against.
        /// </summary>
        public const int Success = 0;
        public const int FileNotFound = 2;
        public const int AccessDenied = 5;
        public const int InvalidParameter = 87;
        public const int MoreData = 234;
        public const int NoMoreEntries = 259;
        public const int MarkedForDeletion = 1018;
        /// <summary>
        /// Character capacity used for both the subkey name buffer and the value buffer.
        /// </summary>
        public const int BufferMaxLength = 2048;
    }
}
