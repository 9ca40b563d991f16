/*
 * Loads a native DLL, found by scanning versioned folders under a system-derived root, and calls
 * two of its exports, which produce IAssemblyEnum and IAssemblyCacheStore objects. The constructor
 * resolves the path and loads the module once, keeping its handle. Each Create method resolves its
 * export from that handle and calls it through a delegate. If the Marshal method that builds
 * delegates is not available, it falls back to a static import by DLL name. Dispose frees the
 * module, so it must come after the last Create call.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;
using App.Resources;

namespace AppSupport {
    internal class FusionLoader : IDisposable {
        [DllImport("kernel32.dll",SetLastError=true)]
        private static extern IntPtr LoadLibrary(string fileName);

        [DllImport("kernel32.dll",SetLastError=true)]
        private static extern bool FreeLibrary(IntPtr module);

        [DllImport("kernel32.dll",CharSet=CharSet.Ansi)]
        private static extern IntPtr GetProcAddress(
            IntPtr module,
            string procName);


        /// <summary>
        /// Module handle owned by this instance; it is non-zero once the constructor returns, and
        /// it stays valid until Dispose frees it.
        /// </summary>
        private readonly IntPtr fusionModule;
        

        public FusionLoader() {
            string fusionDllPath = GetFusionDllPath();
            fusionModule = LoadLibrary(fusionDllPath);
            if	(fusionModule == IntPtr.Zero)
            {
                // Read at once after LoadLibrary, because SetLastError on the import preserves
                // this code and a later Win32 call could overwrite it; the message carries both
                // the path and the code.
                int errno = Marshal.GetLastWin32Error();
                throw new ApplicationException
                    (string.Format(StringTable2.ReadTextAt21096Len112(), fusionDllPath, errno));
            }
        }

        static string GetFusionDllPath()
        {
            // The root comes from expanding environment variables in a fixed template, and two
            // fixed subfolders of it are the candidate search directories.
            string systemRoot = Environment.ExpandEnvironmentVariables(StringTable2.ReadTextAt18978Len52());
            string _64Bit = Path.Combine(systemRoot, StringTable2.ReadTextAt17614Len22());
            string _32Bit = Path.Combine(systemRoot, StringTable2.ReadTextAt17306Len18());
            // Pointer size 8 means a 64-bit process, which tries the 64-bit folder first when it
            // exists. If that folder has no match, or the process is 32-bit, the 32-bit folder is
            // searched, and GetDirectories throws DirectoryNotFoundException if it is missing.
            if (Marshal.SizeOf(typeof(IntPtr)) == 8 && (Directory.Exists(_64Bit)))
            {
                string path = FindFusionDllInDirectory(_64Bit);
                if ( path != null ) return path;
            }

            return FindFusionDllInDirectory(_32Bit);
        }

        /// <summary>
        /// Returns the full path of the required file inside the matching subdirectory whose name
        /// yields the highest Version, or null when no subdirectory holds that file.
        /// </summary>
        static string FindFusionDllInDirectory(string directory)
        {
            Version version = null;
            string result = null;
            foreach (string path in Directory.GetDirectories(directory, StringTable2.ReadTextAt151434Len4()))
            {
                string text = Path.Combine(path, StringTable2.ReadTextAt17126Len20());
                if (File.Exists(text))
                {
                    // The version text is whatever follows the last separator in the path; if the
                    // separator is absent, -1 + 1 makes Substring take the whole path. A name that
                    // is not a valid version makes new Version throw, and that exception escapes
                    // the constructor.
                    int num = path.LastIndexOf(StringTable2.ReadTextAt134Len2());
                    string value = path.Substring(num + 1);
                    Version version2 = new Version(value);
                    // Version compares numerically part by part, so a folder ending in 1.10 beats
                    // one ending in 1.2, unlike an ordinary string comparison.
                    if (version == null || version2 > version)
                    {
                        version = version2;
                        result = text;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Resolves the export from the loaded module on every call, and hands back the native int
        /// result and ppEnum unchanged, without checking the result.
        /// </summary>
        public int CreateAssemblyEnum2	(	out	IAssemblyEnum ppEnum,
                              IntPtr pUnkReserved,
                              IAssemblyName pName,
                              DisplayOptions flags,
                              IntPtr pvReserved)
        {
            // Looks up a Marshal method by a name from the string table. When the runtime has it,
            // it is invoked with the export's address and the delegate type, and its result is
            // cast to that delegate.
            MethodInfo getDelegate = typeof(Marshal).GetMethod(StringTable2.ReadTextAt173882Len58());
            if ( getDelegate != null )
            {
            	IntPtr functionPointer = GetProcAddress(fusionModule, StringTable2.ReadTextAt16076Len36());
                CreateAssemblyEnumDelegate createAssemblyEnum = (CreateAssemblyEnumDelegate) getDelegate.Invoke(null, new object[] {functionPointer, typeof(CreateAssemblyEnumDelegate)});
                return createAssemblyEnum(out ppEnum, pUnkReserved, pName, flags, pvReserved);
            }
            // Without that method, this static import binds by DLL name through platform invoke
            // rather than through the fusionModule handle.
            return NativeFusionMethods.CreateAssemblyEnum(out ppEnum, pUnkReserved, pName, flags, pvReserved);
        }
		    
        /// <summary>
        /// Same pattern as CreateAssemblyEnum2 for the cache export: a delegate over the resolved
        /// address when possible, the static import otherwise.
        /// </summary>
        public int CreateAssemblyCache2	(
            out IAssemblyCacheStore ppAsmCache,
            int reserved)
        {
            MethodInfo getDelegate = typeof(Marshal).GetMethod(StringTable2.ReadTextAt173882Len58());
            if ( getDelegate != null )
            {
            	IntPtr functionPointer = GetProcAddress(fusionModule, StringTable2.ReadTextAt15654Len38());

                CreateAssemblyCacheDelegate createAssemblyCache = (CreateAssemblyCacheDelegate) getDelegate.Invoke(null, new object[] {functionPointer, typeof(CreateAssemblyCacheDelegate)});
                return createAssemblyCache(out ppAsmCache, reserved);
            }
            return NativeFusionMethods.CreateAssemblyCache(out ppAsmCache, reserved);
        }

        #region Implementation of IDisposable

        /// <summary>
        /// There is no finalizer, so the module stays loaded unless this is called; the Create
        /// methods must not be called after it, since the handle is not cleared.
        /// </summary>
        public void Dispose()
        {
            FreeLibrary(fusionModule);
        }
        #endregion

        /// <summary>
        /// Static imports used only when the delegate path is unavailable; their parameters match
        /// the delegates below.
        /// </summary>
        private class NativeFusionMethods {
            [DllImport("fusion.dll", EntryPoint="CreateAssemblyEnum")]
            internal static extern int CreateAssemblyEnum	(out IAssemblyEnum ppEnum,
                                                             IntPtr pUnkReserved,
                                                             IAssemblyName pName,
                                                             DisplayOptions flags,
                                                             IntPtr pvReserved);

            [DllImport("fusion.dll", EntryPoint="CreateAssemblyCache")]
            internal static extern int CreateAssemblyCache	(out IAssemblyCacheStore ppAsmCache, int reserved);
        }

        /// <summary>
        /// The delegate shapes must mirror the native exports exactly, because the raw function
        /// pointers are called through them.
        /// </summary>
        private delegate int CreateAssemblyCacheDelegate	(out IAssemblyCacheStore ppAsmCache,
                              Int32 reserved);

        private delegate int CreateAssemblyEnumDelegate	(out IAssemblyEnum ppEnum,
                              IntPtr pUnkReserved, 
                              IAssemblyName pName, DisplayOptions flags, IntPtr pvReserved);
    }
}
