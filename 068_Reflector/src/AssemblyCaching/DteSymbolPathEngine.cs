using System;
using System.Runtime.InteropServices;
using App.Resources;
using AppSupport;
using EnvDTE80;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.Win32;
using ZalriLio.Reflector.Addin.Engine;

namespace AssemblyCaching
{
    /// <summary>
    /// Symbol path engine for the older debugger, which changes the symbol path by running debugger
    /// commands instead of through a settings API.
    /// </summary>
    internal class DteSymbolPathEngine : SymbolPathEngine, ISymbolPathEngine
    {
        private readonly DTE2 dte2;
        private readonly IIntegrationEngine integrationEngine;
        private readonly IVsDebugger2 vsDebugger2;

        public DteSymbolPathEngine(DTE2 dte2, IIntegrationEngine integrationEngine)
        {
            this.dte2 = dte2;
            this.integrationEngine = integrationEngine;

            IntPtr vsDebugger2Ptr;
            var serviceGuid = new Guid(StringTable2.TextAt203816Len72());
            var interfaceGuid = typeof(IVsDebugger2).GUID;
            ((IComServiceProvider) dte2).QueryService(ref serviceGuid, ref interfaceGuid, out vsDebugger2Ptr);
            if (vsDebugger2Ptr == IntPtr.Zero)
                throw new ApplicationException(StringTable2.TextAt202434Len76());
            vsDebugger2 = Marshal.GetObjectForIUnknown(vsDebugger2Ptr) as IVsDebugger2;
        }

        public bool Available
        {
            // Usable while debugging or with a solution open.
            get { return isDebugging() || integrationEngine.IsSolutionOpen; }
        }

        private bool isDebugging()
        {
            return dte2.Debugger.CurrentMode != EnvDTE.dbgDebugMode.dbgDesignMode;
        }

        protected override string SymbolCacheFolder
        {
            get
            {
                // Reads the cache folder from the current user's registry; null when the key is
                // missing, which makes the base class skip deletion.
                using (var localMachineKey = Registry.CurrentUser.OpenSubKey(StringTable2.ReadFragment201346Len88()))
                {
                    if (localMachineKey != null)
                        return (string)localMachineKey.GetValue(StringTable2.ReadFragment85684Len28());
                    return null;
                }
            }
        }

        /// <summary>
        /// Sends the changed path only when TryAddToSymbolPath reports a change; the follow-up
        /// command also runs only in that case.
        /// </summary>
        public void SetSymbolSearchPath(string pathToSet)
        {
            string symbolPath = GetSymbolSearchPath();
		    bool commandExecuted = true;

			string changedSymbolPath;
			if (TryAddToSymbolPath(pathToSet, symbolPath, out changedSymbolPath))
				dte2.ExecuteCommand(StringTable2.TextAt199946Len46(), ".sympath " + changedSymbolPath);
		    else
			    commandExecuted = false;

		    if (commandExecuted)
			    dte2.ExecuteCommand(StringTable2.TextAt199946Len46(), StringTable2.ReadFragment199448Len22());
		}

		/// <summary>
		/// Checks the given path and the last line of the symbol path.
		/// </summary>
		/// <param name="path">Path to check.</param>
		/// <param name="lastLine">Symbol path; last line must be last part of symbol path, because there the add in "appends" paths.</param>
		/// <param name="changedSymbolPath">A new symbol path, if something has to be changed.</param>
		/// <returns>True, if something has to be changed because of path handling, otherwise false.</returns>
		internal static bool TryAddToSymbolPath(string path, string lastLine, out string changedSymbolPath)
		{
			// if it's the first path, can add the path to write into the text box
			if (lastLine == StringTable2.ReadFragment199292Len30() || 
				lastLine == string.Empty)
			{
				changedSymbolPath = path;
				return true;
			}
			// if it's not the first path, could be other paths (own and from other add-ins)
			// if the own path does not exist, can append it
			if (!lastLine.Contains(path))
			{
				changedSymbolPath = path + StringTable2.ReadFragment1268Len2() + lastLine;
				return true;
			}
			// if the path exists, could be because some non reflector addin added the same path or because
			// the path is contained within a longer, another path (like in the .NET framework case);
			// should always be one of the first positions in the symbol path
			if (lastLine.IndexOf(path) != lastLine.IndexOf(TempFolders.GetCacheFolder())) 
			{
				// first removes possible path, then appends
				string partString = RemoveFromSymbolPath(path, lastLine);
				changedSymbolPath = path + StringTable2.ReadFragment1268Len2() + partString;
				return true;
			}
			changedSymbolPath = lastLine;
			return false;
		}


		/// <summary>
		/// When the symbol path equals the fixed value checked here, no command is sent.
		/// </summary>
		public void UnSetSymbolSearchPath(string pathToRemove)
        {
            string symbolPath = GetSymbolSearchPath();
            if (symbolPath != StringTable2.ReadFragment199292Len30())
            {
				string writePath = RemoveFromSymbolPath(pathToRemove, symbolPath);
                dte2.ExecuteCommand(StringTable2.TextAt199946Len46(), ".sympath " + writePath);
            }
        }

		/// <summary>
		/// Unset the given path from the given symbol path.
		/// </summary>
		/// <param name="pathToRemove">Path to remove.</param>
		/// <param name="symbolPath">Symbol path, from which to remove path.</param>
		/// <returns>New symbol path.</returns>
		internal static string RemoveFromSymbolPath(string pathToRemove, string symbolPath)
		{
			// first maybe path to remove is appended (it's just one string, not many); first seek for path + seperator,
			// then just for path
			for (int pass = 0; pass < 2; pass++)
			{
				string[] appendString = new string[2] { StringTable2.ReadFragment1268Len2(), 
					string.Empty };
				foreach (var stringToAppend in appendString)
				{
					string removeString = pathToRemove + stringToAppend;
					if (symbolPath.Contains(removeString))
					{
						// get index
						int indexStr = symbolPath.IndexOf(removeString);
						int max = indexStr + removeString.Length;
						// remove path
						symbolPath = TempFolders.RemoveRange(symbolPath, indexStr, max);
						// if path was first but where not only one could be ok; it begins with ; then, so just remove;
						if (symbolPath.EndsWith(StringTable2.ReadFragment1268Len2()))
							symbolPath = symbolPath.Substring(0, symbolPath.Length - 1);
						// look if it was maybe only a part of some longer path
						break;
					}
				}
			}
			return symbolPath;
		}

		private string GetSymbolSearchPath()
		{
			string symbolPath;
			string symbolState;

			vsDebugger2.GetSymbolPath(out symbolPath, out symbolState);

			return symbolPath;
		}
    }
}
