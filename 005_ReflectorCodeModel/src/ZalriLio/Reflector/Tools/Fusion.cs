using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;

namespace ZalriLio.Reflector.Tools
{
	/// <summary>
	/// Class for accessing the fusion fuctions in a safe way. Fusion is unmanaged code, so the code here
	/// loads the latest fusion.dll found in the framework folder and has its own methods for accessing fusion.
	/// </summary>
	internal class Fusion : IDisposable
	{
		/// <summary>
		/// Handle from LoadLibrary; it stays valid until Dispose frees it, so the Create methods
		/// must not be called after Dispose.
		/// </summary>
		private readonly IntPtr m_Dll;

		/// <summary>
		/// Load the appropriate fusion dll for this system.
		/// </summary>
		public Fusion()
		{
			// The full path is loaded so the chosen framework's fusion.dll is used rather than
			// whichever one the default search order would find.
			string fusionDllLocation = FusionDllLocation();
			m_Dll = LoadLibrary(fusionDllLocation);

			// LoadLibrary returns zero on failure; SetLastError on its import keeps the Win32
			// error readable here.
			if (m_Dll == IntPtr.Zero)
			{
				int lastError = Marshal.GetLastWin32Error();
				throw new ApplicationException(string.Format("There was an error during dll loading : {0}, error - {1}",
															 fusionDllLocation, lastError));
			}
		}

		/// <summary>
		/// Returns the location of the appropriate fusion.dll for this system.
		/// </summary>
		private static string FusionDllLocation()
		{
			// Looks under the Windows folder for the Microsoft.NET tree holding the Framework and
			// Framework64 folders.
			string netDirectory = Environment.ExpandEnvironmentVariables("%systemroot%\\Microsoft.NET");
			string framework64 = Path.Combine(netDirectory, "Framework64");
			string framework = Path.Combine(netDirectory, "Framework");
			string fusionDllLocation = null;
			// An 8-byte IntPtr means a 64-bit process, which can only load the 64-bit fusion.dll,
			// so Framework64 is tried first.
			if (Marshal.SizeOf(typeof(IntPtr)) == 8 && Directory.Exists(framework64))
				fusionDllLocation = LatestFusionInFrameworkFolder(framework64);
			// Falls back to the 32-bit folder when the process is 32-bit, Framework64 is missing
			// or holds no fusion.dll; returns null if neither has one.
			return fusionDllLocation ?? LatestFusionInFrameworkFolder(framework);
		}

		/// <summary>
		/// Returns the fusion.dll path from the highest-versioned "v*" subfolder that has one, or
		/// null if none does.
		/// </summary>
		private static string LatestFusionInFrameworkFolder(string frameworkFolder)
		{
			Version latestVersion = null;
			string fusionDllLocation = null;
			foreach (string folder in Directory.GetDirectories(frameworkFolder, "v*"))
			{
				string fusionDllPath = Path.Combine(folder, "fusion.dll");
				if (File.Exists(fusionDllPath))
				{
					// The text after the last "v" is the version, e.g. "...\Framework\v4.0.30319"
					// gives 4.0.30319; a name that is not a valid version makes new Version throw.
					int endIndex = folder.LastIndexOf("v");
					string folderVersion = folder.Substring(endIndex + 1);
					var version = new Version(folderVersion);
					// Compares parsed versions rather than folder names, so v10.0 ranks above v4.0
					// even though it sorts lower as text.
					if (latestVersion == null || version > latestVersion)
					{
						latestVersion = version;
						fusionDllLocation = fusionDllPath;
					}
				}
			}
			return fusionDllLocation;
		}

		/// <summary>
		/// Imports the functions directly from the native fusion library.
		/// </summary>
		private class NativeFusion
		{
			/// <summary>
			/// Fallback binding to fusion.dll by name, used only when the delegate route is
			/// unavailable; this may resolve to a different fusion.dll than the one loaded by path.
			/// </summary>
			[DllImport("fusion.dll")]
			internal static extern int CreateAssemblyEnum(out IAssemblyEnum ppEnum, IntPtr pUnkReserved, IAssemblyName pName,
														  AssemblyCacheFlags flags,
														  IntPtr pvReserved);

			[DllImport("fusion.dll")]
			internal static extern int CreateAssemblyCache(out IAssemblyCache ppAsmCache, int reserved);
		}

		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern IntPtr LoadLibrary(string dllFilePath);

		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern bool FreeLibrary(IntPtr dllPointer);

		[DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
		private static extern IntPtr GetProcAddress(IntPtr dllPointer, string functionName);

		/// <summary>
		/// For executing the CreateAssemblyEnum function that has been loaded by LoadLibrary()
		/// </summary>
		/// <returns>the integer returned by the fusion function</returns>
		public int CreateAssemblyEnum(out IAssemblyEnum ppEnum, IntPtr pUnkReserved, IAssemblyName pName,
									  AssemblyCacheFlags flags,
									  IntPtr pvReserved)
		{
			// Found through reflection so the code still runs where this Marshal method is absent;
			// in that case the static import is used instead.
			MethodInfo methodInfo = typeof(Marshal).GetMethod("GetDelegateForFunctionPointer", new Type[] {typeof (IntPtr), typeof (Type)});
			if (methodInfo != null)
			{
				// The pointer comes from the loaded library, so the call goes to the exact
				// fusion.dll chosen in FusionDllLocation.
				var procAddress = GetProcAddress(m_Dll, "CreateAssemblyEnum");
				var createAssemblyEnum =
					(CreateAssemblyEnumDelegate) methodInfo.Invoke(null, new object[] {procAddress, typeof (CreateAssemblyEnumDelegate)});
				return createAssemblyEnum(out ppEnum, pUnkReserved, pName, flags, pvReserved);
			}
			return NativeFusion.CreateAssemblyEnum(out ppEnum, pUnkReserved, pName, flags, pvReserved);
		}

		/// <summary>
		/// For executing the CreateAssemblyCache function that has been loaded by LoadLibrary()
		/// </summary>
		/// <returns>the integer returned by the fusion function</returns>
		public int CreateAssemblyCache(out IAssemblyCache ppAsmCache, int reserved)
		{
			// Same lookup as in CreateAssemblyEnum, here for CreateAssemblyCache.
			MethodInfo methodInfo = typeof(Marshal).GetMethod("GetDelegateForFunctionPointer", new Type[] {typeof (IntPtr), typeof (Type)});
			if (methodInfo != null)
			{
				var procAddress = GetProcAddress(m_Dll, "CreateAssemblyCache");
				var createAssemblyCache =
					(CreateAssemblyCacheDelegate)
					methodInfo.Invoke(null, new object[] {procAddress, typeof (CreateAssemblyCacheDelegate)});
				return createAssemblyCache(out ppAsmCache, reserved);
			}
			return NativeFusion.CreateAssemblyCache(out ppAsmCache, reserved);
		}

		/// <summary>
		/// Signatures must match the native exports exactly, since the function pointers are called
		/// through them.
		/// </summary>
		private delegate int CreateAssemblyEnumDelegate(out IAssemblyEnum ppEnum, IntPtr pUnkReserved, IAssemblyName pName, AssemblyCacheFlags flags,
									  IntPtr pvReserved);
		private delegate int CreateAssemblyCacheDelegate(out IAssemblyCache ppAsmCache, int reserved);

		public void Dispose()
		{
			// Frees the library loaded in the constructor; COM objects obtained from it should not
			// be used once it is unloaded.
			FreeLibrary(m_Dll);
		}
	}
}
