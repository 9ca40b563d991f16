/*
 * Declares the flag values and the sequential info record that the fusion assembly-cache
 * interfaces take and fill when the global assembly cache is walked and queried.
 */
using System;
using System.Runtime.InteropServices;

namespace ZalriLio.Reflector.Tools
{
    [Flags]
    internal enum AssemblyCacheFlags
    {
        GAC = 2,
    }

    internal struct AssemblyInfo
    {
        public int cbAssemblyInfo;
        public int assemblyFlags;
        public long assemblySizeInKB;
        [MarshalAs(UnmanagedType.LPWStr)] public string currentAssemblyPath;
        /// <summary>
        /// Path buffer length in characters; the GAC enumerator sets it to 1024 and pads the path
        /// string to that length.
        /// </summary>
        public int cchBuf; // size of path buf.
    }

    [Flags]
    internal enum AssemblyNameDisplayFlags
    {
        VERSION = 0x01,
        CULTURE = 0x02,
        PUBLIC_KEY_TOKEN = 0x04,
        PROCESSORARCHITECTURE = 0x20,
        RETARGETABLE = 0x80,
        ALL = VERSION | CULTURE | PUBLIC_KEY_TOKEN | PROCESSORARCHITECTURE | RETARGETABLE
    }
}
