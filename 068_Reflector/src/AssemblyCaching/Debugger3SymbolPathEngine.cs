using App.Resources;
using AppSupport;
using EnvDTE90;
using ZalriLio.Reflector.Addin.Engine;

namespace AssemblyCaching
{
    /// <summary>
    /// Symbol path engine for the newer debugger, which keeps a symbol path and a parallel state
    /// string with one character per entry.
    /// </summary>
    internal class Debugger3SymbolPathEngine : SymbolPathEngine, ISymbolPathEngine
    {
        private readonly Debugger3 debugger3;

        public Debugger3SymbolPathEngine(Debugger3 debugger)
        {
            debugger3 = debugger;
        }

        public bool Available
        {
            // Always available, unlike the older engine, which needs debugging or an open
            // solution.
            get { return true; }
        }

        protected override string SymbolCacheFolder
        {
            get { return debugger3.SymbolCachePath; }
        }

        public void SetSymbolSearchPath(string pathToSet)
        {
            string oldSymPath = debugger3.SymbolPath;
            string oldSymPathState = debugger3.SymbolPathState;
            TryPrependSymbolPath(pathToSet, ref oldSymPath, ref oldSymPathState);
            // sets path
            debugger3.SetSymbolSettings(oldSymPath, oldSymPathState, debugger3.SymbolCachePath,
                debugger3.OnlyLoadSymbolsManually, true);
        }


        public void UnSetSymbolSearchPath(string pathToRemove)
        {
            string symbolPath = debugger3.SymbolPath;
            string symbolState = debugger3.SymbolPathState;
            bool gotSet = TryRemoveSymbolPath(pathToRemove, ref symbolPath, ref symbolState);
            // only unset if didn't remain
            if (gotSet)
                // sets path
                debugger3.SetSymbolSettings(symbolPath, symbolState, debugger3.SymbolCachePath,
                    debugger3.OnlyLoadSymbolsManually, true);
        }

        /// <summary>
        /// Unsetting path (checks if it remains, if some other than reflector path has been written afterwards).
        /// </summary>
        /// <param name="pathToSet">Path to unset.</param>
        /// <param name="aftersymbolPath">Current symbol path.</param>
        /// <param name="afterPdbState">Current State of symbol path.</param>
        /// <returns>True, if path gets unset, otherwise false.</returns>
        internal static bool TryRemoveSymbolPath(string pathToSet, ref string aftersymbolPath, ref string afterPdbState)
        {
            if (!aftersymbolPath.Contains(pathToSet)) return false;
            string[] appendString = new[] { StringTable2.ReadFragment1268Len2(), 
				string.Empty };
            foreach (string stringToAppend in appendString)
            {
                string removeString = pathToSet + stringToAppend;
                if (!aftersymbolPath.Contains(removeString)) continue;
                int indexSearch = aftersymbolPath.IndexOf(removeString);
                int max = indexSearch + removeString.Length;
                // checks for beginning of symbol path to maintain custom symbol path
                string begin = indexSearch == 0 ? string.Empty : aftersymbolPath.Substring(0, indexSearch);
                // remove path
                aftersymbolPath = TempFolders.RemoveRange(aftersymbolPath, indexSearch, max);
                // if path was first but where not only one could be ok; it begins with just remove;
                if (aftersymbolPath.EndsWith(StringTable2.ReadFragment1268Len2())) aftersymbolPath = aftersymbolPath.Substring(0, aftersymbolPath.Length - 1);

                // we need to check how many ; beginning from begin are there, to find the part of the symbol search path afterState
                // that belogns to our path
                int counter = 0;
                int position = 0;
                while (position < begin.Length)
                {
                    // Searching from position + 1 skips a separator at index 0; a result of 0
                    // means none was found.
                    position = 1 + begin.IndexOf(StringTable2.ReadFragment1268Len2(), position + 1);
                    if (position <= 0) break;
                    counter = counter + 1;
                }
                afterPdbState = TempFolders.RemoveRange(afterPdbState, counter, counter + 1);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Setting path.
        /// </summary>
        /// <param name="pathToSet">Path for reflector.</param>
        /// <param name="symbolPath">Current Symbol Path.</param>
        /// <param name="symbolState">Current Symbol State.</param>
        /// <returns>False, when path already has been set, otherwise true.</returns>
        internal static bool TryPrependSymbolPath(string pathToSet, ref string symbolPath, ref string symbolState)
        {
            // If the path sits anywhere other than where the cache folder is, it is removed first
            // so it can be put back at the front.
            if (symbolPath.IndexOf(pathToSet) != symbolPath.IndexOf(TempFolders.GetCacheFolder()))
            {
                // remove path, so can set at first place
                TryRemoveSymbolPath(pathToSet, ref symbolPath, ref symbolState);
            }
            if (symbolPath.Contains(pathToSet)) return false;
            // checks if is first path
            if (symbolPath == string.Empty)
            {
                symbolPath = pathToSet;
                // The state gains one character for the new entry, matching one path entry.
                symbolState = StringTable2.ReadFragment3286Len2();
            }
            else
            {
                symbolPath = pathToSet + StringTable2.ReadFragment1268Len2() + symbolPath;
                symbolState = StringTable2.ReadFragment3286Len2() + symbolState;
            }
            return true;
        }
    }
}
