/*
 * Keeps named lists of assembly file locations, one marked active, and moves them between memory,
 * plain list files and configuration sections. Add appends a location to a named list, creating
 * the list on first use and skipping duplicates. LoadAssemblyList reads one list from a text file,
 * while LoadConfiguration and SaveConfiguration round-trip all lists through the Platform,
 * Assemblies and Lists sections. DefaultManager builds a fresh manager by probing framework
 * install folders. It adds each candidate through AddAssemblyList only when every file it names
 * exists and its name is still free, so probe order decides which candidate wins a shared name.
 */
namespace Reflector.Application
{
    using Microsoft.Win32;
    using System;
    using System.Collections;
    using System.Collections.Specialized;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;

    /// <summary>
    /// A named list of assembly locations. Locations is created with the object and has only a
    /// getter, so callers change its contents rather than replace it. Entries are stored as given,
    /// and the code below can store them with unexpanded environment variables such as %SystemRoot%
    /// still in them.
    /// </summary>
    internal sealed class AssemblyList
    {
        // Properties
        public string Name
        {
            get
            { 
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public StringCollection Locations
        {
            get 
            {
                return this.locations;
            }
        }

        // Fields
        private string name = string.Empty;
        private StringCollection locations = new StringCollection();
    }

    /// <summary>
    /// Collection of lists (AssemblyList).
    /// </summary>
    internal sealed class AssemblyListManager
    {
        /// <summary>
        /// Not tied to the contents of lists. Remove leaves this pointing at a list it has just
        /// taken out, and only Clear resets it to null.
        /// </summary>
        private AssemblyList activeList;

        // Methods
        public AssemblyList Add(string name)
        {
            // Always appends a new list, even when one with this name already exists. The indexer
            // then keeps returning the earlier one, so later Add(name, location) calls fill that
            // earlier list.
            AssemblyList list = new AssemblyList();
            list.Name = name;
            lists.Add(list);
            return list;
        }
        /// <summary>
        /// Add Assembly file to the Assembly List
        /// </summary>
        /// <param name="location">Location of the Assembly file.</param>
        public void Add(string name, string location)
        {
            // Looks up the first list with this name and creates it on first use, so callers never
            // have to create a list before adding locations to it.
            AssemblyList list = this[name];
            if (list == null)
            {
                list = this.Add(name);
            }
            for (int i = 0; i < list.Locations.Count; i++)
            {
                // A location counts as a duplicate when it equals a stored entry as written, or
                // that entry after expanding its variables; the incoming location is not expanded.
                // With SystemRoot set to C:\Windows, adding C:\Windows\a.dll after
                // %SystemRoot%\a.dll is skipped, but in the reverse order both are stored. The
                // comparison is case-sensitive.
                if ((location == list.Locations[i]) || (location == Environment.ExpandEnvironmentVariables(list.Locations[i])))
                {
                    return;
                }
            }
            list.Locations.Add(location);
        }

        public void Remove(string name)
        {
            // Scans from the end and stops at the first hit, so when names repeat only the last
            // list with this name is removed. ActiveList is left untouched, even if it referred to
            // that list.
            for (int i = this.lists.Count - 1; i >= 0; i--)
            {
                AssemblyList list = (AssemblyList)this.lists[i];
                if (list.Name == name)
                {
                    this.lists.RemoveAt(i);
                    break;
                }
            }
        }

        public void Add(AssemblyList value)
        {
            // Appends without checking the name, so as with Add(string) two lists can share a
            // name.
            this.lists.Add(value);
        }

        public void Clear()
        {
            this.lists.Clear();
            // Clear is the only member that resets ActiveList, which keeps it from referring to a
            // list no longer held.
            this.activeList = null;
        }

        public AssemblyList ActiveList
        {
            get
            { 
                return this.activeList;
            }
            set
            {
                this.activeList = value;
            }
        }
        public AssemblyList this[string name]
        {
            get
            {
                // Linear search with case-sensitive equality that returns the first list with the
                // name, or null when there is none. AddAssemblyList relies on that null to tell
                // that a name is still free.
                foreach (AssemblyList list in this.lists)
                {
                    if (name == list.Name)
                    {
                        return list;
                    }
                }
                return null;
            }
        }

        public IEnumerator GetEnumerator()
        {
            // Enumerates the lists in insertion order. Calling Add, Remove or Clear during a
            // foreach makes the ArrayList enumerator throw on its next step.
            return this.lists.GetEnumerator();
        }

        public void LoadAssemblyList(string location)
        {
            // Reads one list from a text file holding one location per line. A relative file path
            // is resolved against the current directory, and environment variables are expanded
            // before each check and before opening. If the file does not exist, nothing changes.
            if (!Path.IsPathRooted(Environment.ExpandEnvironmentVariables(location)))
            {
                location = Path.Combine(Environment.CurrentDirectory, Environment.ExpandEnvironmentVariables(location));
            }
            if (File.Exists(Environment.ExpandEnvironmentVariables(location)))
            {
                // The list is named after the file name without extension. Entries from
                // lists\Core.txt go to the list Core, and they merge into an existing list of that
                // name rather than replacing it.
                string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(location);
                using (StreamReader reader = new StreamReader(Environment.ExpandEnvironmentVariables(location)))
                {
                    // Peek returns -1 only at the end of the stream, so every line is read,
                    // including the last one without a line break.
                    while (reader.Peek() != -1)
                    {
                        string path = reader.ReadLine();
                        // Relative lines are resolved against the list file's folder, not the
                        // current directory, and are stored expanded. Rooted lines are stored
                        // exactly as written, variables included.
                        if (!Path.IsPathRooted(Environment.ExpandEnvironmentVariables(path)))
                        {
                            path = Path.Combine(Path.GetDirectoryName(location), Environment.ExpandEnvironmentVariables(path));
                        }
                        this.Add(fileNameWithoutExtension, path);
                    }
                }
                // Set only after all lines are read. If the file had no lines and no list of that
                // name existed before, the indexer finds nothing and ActiveList becomes null.
                this.ActiveList = this[fileNameWithoutExtension];
            }
        }

        /// <summary>
        /// Restores lists in the layout SaveConfiguration writes. An unnamed list is created first
        /// and made active. It holds the assemblies saved without a name and stays active when the
        /// saved active name matches no Platform entry. Lists already present are not cleared
        /// first.
        /// </summary>
        public void LoadConfiguration(IConfigurationManager configurationManager) 
        {
            IConfiguration platform = configurationManager["Platform"];
            IConfiguration configuration = configurationManager["Assemblies"];
            IConfiguration configuration2 = configurationManager["Lists"];
            string property = configuration2.GetProperty("ActiveList", string.Empty);
            this.ActiveList = this.Add(string.Empty);
            int index;
            string str3;
            if (platform.HasProperty("0"))
            {
                // Keys are consecutive invariant-culture numbers from 0, and the loop stops at the
                // first missing key, so entries after a gap are ignored. Each name becomes a new
                // list even when it has no locations. The list whose name equals the saved active
                // name becomes ActiveList, the last one if names repeat.
                for (index = 0; platform.HasProperty(index.ToString(CultureInfo.InvariantCulture)); index++)
                {
                    str3 = platform.GetProperty(index.ToString(CultureInfo.InvariantCulture));
                    AssemblyList list2 = this.Add(str3);
                    if (str3 == property)
                    {
                        this.ActiveList = list2;
                    }
                }
            }
            if (configuration.HasProperty("0"))
            {
                for (index = 0; configuration.HasProperty(index.ToString(CultureInfo.InvariantCulture)); index++)
                {
                    string str4 = configuration.GetProperty(index.ToString(CultureInfo.InvariantCulture));
                    // Entries have the form location|name. For example, a.dll|Core goes to
                    // Add("Core", "a.dll"), which creates Core if Platform did not list it. An
                    // entry with no '|' goes to the unnamed list, and text after a second '|' is
                    // ignored.
                    string[] strArray = str4.Split(new char[] { '|' });
                    this.Add((strArray.Length > 1) ? strArray[1] : string.Empty, strArray[0]);
                }
            }
        }


        /// <summary>
        /// Writes the lists back so that LoadConfiguration can rebuild them. The list at position 0
        /// is not written to Platform, because it is taken to be the unnamed list LoadConfiguration
        /// creates first. Every other list name goes to Platform, and every location of every list
        /// goes to Assemblies under one running key.
        /// </summary>
        public void SaveConfiguration(IConfigurationManager configurationManager)
        {
            IConfiguration platform = configurationManager["Platform"];
            IConfiguration configuration = configurationManager["Assemblies"];
            IConfiguration configuration2 = configurationManager["Lists"];
            // With no active list, the stored ActiveList value is left as it was rather than
            // cleared.
            if (this.ActiveList != null)
            {
                configuration2.SetProperty("ActiveList", this.ActiveList.Name, string.Empty);
            }
            // Both sections are cleared first, so keys left over from a longer earlier save cannot
            // follow the new ones and be read back by the consecutive-key loops in
            // LoadConfiguration.
            platform.Clear();
            configuration.Clear();
            int index = 0;
            for (int i = 0; i < this.lists.Count; i++)
            {
                AssemblyList list = (AssemblyList)this.lists[i];
                // Platform keys are shifted down by one: lists [unnamed, A, B] give Platform 0=A
                // and 1=B.
                if (i > 0)
                {
                    int num3 = i - 1;
                    platform.SetProperty(num3.ToString(CultureInfo.InvariantCulture), list.Name);
                }
                for (int j = 0; j < list.Locations.Count; j++)
                {
                    string str = list.Locations[j];
                    string str2 = list.Name;
                    // The name is appended after '|' only when it is not null or empty. If the
                    // unnamed list holds x.dll and A holds y.dll and z.dll, Assemblies gets
                    // 0=x.dll, 1=y.dll|A and 2=z.dll|A.
                    configuration.SetProperty(index.ToString(CultureInfo.InvariantCulture), str + ((!((str2 == null) || (str2.Length == 0))) ? ("|" + str2) : string.Empty));
                    index++;
                }
            }
        }

        /// <summary>
        /// Builds a new manager on every read, repeating all file-system and registry probing each
        /// time. Probes run in a fixed order, and the first candidate that passes claims its name.
        /// For .NET Framework 3.5, the v3.0 install-folder probe, the Microsoft.NET\v3.0 folder and
        /// the Framework\v3.5 folder are tried in that order.
        /// </summary>
        public static AssemblyListManager DefaultManager
        {
            get
            {
                AssemblyListManager defaultListManager = new AssemblyListManager();

                #region windows sdk
                // These folder strings are shared by several probes below. They keep their
                // variables, which AddAssemblyList expands only when checking.
                string[] framework35SDKDirectories = {
                        @"%ProgramFiles%\Microsoft SDKs\Windows\v7.0A\bin",
                        @"%ProgramFiles%\Microsoft SDKs\Windows\v6.1\bin",
                        @"%ProgramFiles%\Microsoft SDKs\Windows\v6.0a\bin",
                        @"%ProgramFiles%\Microsoft SDKs\Windows\v6.0\bin",
                        @"%ProgramFiles%\Microsoft SDKs\Windows\v5.0\bin",
                        @"%ProgramFiles%\Microsoft SDKs\Windows\v5.0\bin\NETFX 3.0 Tools",
                        @"%ProgramFiles%\Microsoft SDKs\Windows\v5.0\bin\WinFX Tools"
                        };
                #endregion

                #region .net framework 3.5
                string[] framework35TargetVersions = {
                        @"Framework64\v3.0",
                        @"Framework\v3.0",
                        @"Framework\v3.5\WCF\1033"
                    };
                // The last part of the expanded string is a search pattern matched against the
                // folders of its parent directory.
                const string framework35Directory = @"%DOTNETFX_INSTALL_DIR%.net\Framework\v3.0.??.*";
                string fw35dir = Environment.ExpandEnvironmentVariables(framework35Directory);
                if (Directory.Exists(Path.GetDirectoryName(fw35dir)))
                {
                    string[] framework35Directories = Directory.GetDirectories(Path.GetDirectoryName(fw35dir), Path.GetFileName(fw35dir));
                    if (framework35Directories.Length > 0)
                    {
                        // When several folders match, the one whose name has the largest number in
                        // its third dot-separated part is used.
                        string latestV35Dir = GetHighestVersionInThirdComponent(framework35Directories);
                        if (latestV35Dir != null)
                        {
                            ArrayList framework35List = new ArrayList();
                            foreach (string framework35SDKDirectory in framework35SDKDirectories)
                            {
                                framework35List.Add(latestV35Dir + @"\" + framework35SDKDirectory);
                            }
                            // On success the folder is also passed to
                            // SmartReportingHelper.NoteFrameworkPresent. Every later probe follows
                            // the same pattern except the Xbox one.
                            if (defaultListManager.AddAssemblyList(".NET Framework 3.5", framework35List))
                            {
                                SmartReportingHelper.NoteFrameworkPresent(latestV35Dir);
                            }
                        }
                    }
                }
                #endregion

                #region Microsoft.NET - .NET Framework 3.5 (if it is not in place, fallback is still to look into %SystemRoot%\Microsoft.NET\Framework\v3.5)

                #region RTM
                string netFx30Path = System.Environment.ExpandEnvironmentVariables(@"%SystemRoot%\Microsoft.NET\v3.0");
                // Second chance at the .NET Framework 3.5 name. AddAssemblyList returns false at
                // once if the install-folder probe has already claimed it.
                if (Directory.Exists(netFx30Path))
                {
                    var dirs35 = new string[] { 
                        netFx30Path,
                        @"%ProgramFiles%\Microsoft SDKs\Windows\v5.0\bin\WinFX Tools",
                        ""
                    };
                    if (defaultListManager.AddAssemblyList(".NET Framework 3.5", dirs35))
                        SmartReportingHelper.NoteFrameworkPresent(netFx30Path);
                }
                #endregion
                #endregion

                #region Microsoft .NET Framework 2.0, 1.1, 1.0
                const string noAssemblyPath = "";
                string netFx20Path = @"%SystemRoot%\Microsoft.NET\Framework\v2.0.50727";
                // The versioned runtime folder only gates the attempt. The list itself is built
                // from the shared SDK and target strings, and each entry must exist as a file for
                // the list to be added.
                if (Directory.Exists(Environment.ExpandEnvironmentVariables(netFx20Path)))
                {
                    var netFx20Dirs = new ArrayList();
                    netFx20Dirs.AddRange(framework35SDKDirectories);
                    netFx20Dirs.Add(noAssemblyPath);
                    netFx20Dirs.AddRange(framework35TargetVersions);
                    if (defaultListManager.AddAssemblyList(".NET Framework 2.0", netFx20Dirs))
                        SmartReportingHelper.NoteFrameworkPresent(netFx20Path);
                }

                string netFx11Path = @"%SystemRoot%\Microsoft.NET\Framework\v1.1.4322";
                if (Directory.Exists(Environment.ExpandEnvironmentVariables(netFx11Path)))
                {
                    var netFx11Dirs = new ArrayList();
                    netFx11Dirs.AddRange(framework35SDKDirectories);
                    netFx11Dirs.AddRange(framework35TargetVersions);
                    if (defaultListManager.AddAssemblyList(".NET Framework 1.1", netFx11Dirs))
                        SmartReportingHelper.NoteFrameworkPresent(netFx11Path);
                }

                string netFx10Path = @"%SystemRoot%\Microsoft.NET\Framework\v1.0.3705";
                if (Directory.Exists(Environment.ExpandEnvironmentVariables(netFx10Path)))
                {
                    var netFx10Dirs = new ArrayList();
                    netFx10Dirs.AddRange(framework35SDKDirectories);
                    netFx10Dirs.AddRange(framework35TargetVersions);
                    if (defaultListManager.AddAssemblyList(".NET Framework 1.0", netFx10Dirs))
                        SmartReportingHelper.NoteFrameworkPresent(netFx10Path);
                }
                #endregion


                #region Microsoft.NET - FX3.5 (if it is not in place, fallback is still to look into %SystemRoot%\Microsoft.NET\Framework\v3.5)
                // Third chance at the .NET Framework 3.5 name, taken only if neither earlier probe
                // claimed it.
                const string netFW35Path = @"%SystemRoot%\Microsoft.NET\Framework\v3.5";
                if (Directory.Exists(Environment.ExpandEnvironmentVariables(netFW35Path)))
                {
                    var dirs35 = new string[] { 
						netFW35Path,
						@"%ProgramFiles%\Microsoft SDKs\Windows\v5.0\bin\WinFX Tools",
                        @"%ProgramFiles%\Microsoft SDKs\Windows\v6.0\bin",
                        @"%ProgramFiles%\Microsoft SDKs\Windows\v6.0A\bin"
                    };
                    if (defaultListManager.AddAssemblyList(".NET Framework 3.5", dirs35))
                        SmartReportingHelper.NoteFrameworkPresent(netFW35Path);
                }
                #endregion

                #region .NET Compact Framework
                CheckForCompactFramework(defaultListManager);
                #endregion

                #region XNA x86
                CheckForXNAx86(defaultListManager);
                #endregion

                #region XNA Xbox
                CheckForXNAXbox(defaultListManager);
                #endregion

                #region Silverlight
                CheckForSilverlight(defaultListManager);
                #endregion

                #region Mono
                // The root can still hold %LOCALAPPDATA%. It is expanded for the checks, but the
                // paths built from it keep the variable form and are stored that way.
                string monoRootPath = GetMonoRootPath();
                if ((monoRootPath != null) && Directory.Exists(Environment.ExpandEnvironmentVariables(monoRootPath)))
                {
                    DirectoryInfo folder = new DirectoryInfo(Environment.ExpandEnvironmentVariables(monoRootPath));

                    DirectoryInfo[] dirs = folder.GetDirectories("Mono*");
                    // Walks the Mono* folders from last to first as returned. Only Mono-2.0,
                    // Mono-2.10 and Mono-2.6.7 are recognised. Each gets its own list name, such
                    // as Mono Mono-2.10, so the walk order does not change which lists are added.
                    for (int i = dirs.Length - 1; i >= 0; i--)
                    {
                        string monoDirName = dirs[i].Name;
                        string monoPath = Path.Combine(monoRootPath, monoDirName);

                        if (monoDirName == "Mono-2.0" || monoDirName == "Mono-2.10")
                        {
                            string listName = string.Concat("Mono ", dirs[i].Name);
                            string[] monoDirs = new string[] { Path.Combine(monoPath, "mono"),
                                                               Path.Combine(monoPath, "gac-mono"),
                                                               Path.Combine(monoPath, "bin"),
                                                               Path.Combine(monoPath, @"lib\Silverlight\v4.0.50401.0"),
                                                               Path.Combine(monoPath, @"lib\mono\Silverlight"),
                                                               Path.Combine(monoPath, @"lib\mono\GAC"),
                                                               Path.Combine(monoPath, @"lib\Silverlight\gac\v4.0.50724.0\mono") };
                            if (defaultListManager.AddAssemblyList(listName, monoDirs))
                                SmartReportingHelper.NoteFrameworkPresent(monoPath);

                        }
                        else if (dirs[i].Name == "Mono-2.6.7")
                        {
                            // Equal to monoPath for this folder name; this branch differs only in
                            // the subfolders it lists.
                            string path = Path.Combine(monoRootPath, "Mono-2.6.7");

                            string listName = "Mono " + dirs[i].Name;
                            string[] monoDirs = new string[] { 
                                Path.Combine(path, "mono"),
                                Path.Combine(path, "gac-mono"),
                                Path.Combine(path, "bin"),
                                Path.Combine(path, @"lib\Silverlight-v4.50\v4.0.50401.0"),
                                Path.Combine(path, @"lib\mono-silverlight\2.0.5-3.0"),
                                Path.Combine(path, @"lib\mono\2.1"),
                                Path.Combine(path, @"lib\Silverlight-v4.50\gac\v4.0.50401.0\mono")
                            };
                            if (defaultListManager.AddAssemblyList(listName, monoDirs))
                                SmartReportingHelper.NoteFrameworkPresent(path);

                        }

                    }
                }
                #endregion
                return defaultListManager;
            }
        }

        /// <summary>
        /// Several folders map to the same list name. A name is taken by the first folder whose
        /// seven mscorlib.dll files all exist, so later folders with that name count only when
        /// earlier ones are missing or incomplete. The paths start from GetProgramFiles, which is
        /// already expanded.
        /// </summary>
        private static void CheckForCompactFramework(AssemblyListManager defaultListManager)
        {
            // Define the .NET Compact Framework version mapping from .NET Frameworkd version number to framework directory
            DictionaryEntry[] netFrameworkVersionToCompactFrameworkDirectory = new DictionaryEntry[]
            {
                new DictionaryEntry(".NET Compact Framework 1.0",  @"compact framework\1.0"),
                new DictionaryEntry(".NET Compact Framework 2.0",  @"compact framework\2.0 beta"),
                new DictionaryEntry(".NET Compact Framework 2.0",  @"compact framework\2.0"),
                new DictionaryEntry(".NET Compact Framework 3.5",  @"compact framework\3.5"),
                new DictionaryEntry(".NET Compact Framework 3.5",  @"compact framework\3.5.1033"),
                new DictionaryEntry(".NET Compact Framework 3.5",  @"compact framework\v3.5"),
                new DictionaryEntry(".NET Compact Framework 3.7",  @"compact framework\v3.7.1024"),
                new DictionaryEntry(".NET Compact Framework 3.7",  @"compact framework\v3.7.1033")
            };

            string programFiles = GetProgramFiles();

            // Check for the .NET Compact Framework for each version
            foreach (DictionaryEntry entry in netFrameworkVersionToCompactFrameworkDirectory)
            {
                string netFrameworkVersion = (string)entry.Key;
                string netCompactFrameworkRelativeDirectory = (string)entry.Value;
                string netCompactFrameworkAbsoluteDirectory = programFiles + @"\" + netCompactFrameworkRelativeDirectory;

                if (Directory.Exists(Environment.ExpandEnvironmentVariables(netCompactFrameworkAbsoluteDirectory)))
                {
                    string[] directories = new string[] {
                                                            @"WindowsCE\Diagnostics", 
                                                            @"PocketPC\Diagnostics", 
                                                            @"SmartPhone\Diagnostics",
                                                            @"WindowsCE\Retail",
                                                            @"PocketPC\Retail",
                                                            @"SmartPhone\Retail",
                                                            @"PocketPC\MobileDevice"
                                                        };

                    // Add the .NET Compact Framework to the list of assembly directories
                    for (int i = 0; i < directories.Length; i++)
                    {
                        // Each platform subfolder becomes a path to its mscorlib.dll, for example
                        // <compact framework dir>\PocketPC\Retail\mscorlib.dll, because
                        // AddAssemblyList checks for files.
                        directories[i] = Path.Combine(netCompactFrameworkAbsoluteDirectory, directories[i] + @"\mscorlib.dll");
                    }
                    if (defaultListManager.AddAssemblyList(netFrameworkVersion, directories))
                        SmartReportingHelper.NoteFrameworkPresent(netCompactFrameworkAbsoluteDirectory);
                }
            }
        }

        /// <summary>
        /// Prefers ProgramFiles(x86), which 64-bit Windows defines and 32-bit Windows does not, and
        /// falls back to ProgramFiles. Returns null when neither variable is set.
        /// </summary>
        private static string GetProgramFiles()
        {
            string programFiles = System.Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            return programFiles ?? System.Environment.GetEnvironmentVariable("ProgramFiles");
        }

        /// <summary>
        /// Both versions add lists under the name XNA 3.0 x86 for &lt;folder&gt;. Since v3.1 is
        /// tried first, a v3.0 folder yields a list only for a folder kind where v3.1 produced
        /// none.
        /// </summary>
        private static void CheckForXNAx86(AssemblyListManager defaultListManager)
        {
            var programFiles = GetProgramFiles();

            bool[] bXNAversions = { true, false }; //default to XNA 3.1 but add 3.0x
            foreach (bool xnaversion in bXNAversions)
            {
                string[] netVersion = { "Framework", "Framework64", ".NETFramework", "v2.0.50727", "v2.0.x86ret" };

                foreach (string fw in netVersion)
                {
                    // For v3.1 and Framework this gives <Program Files>\Microsoft XNA\XNA Game
                    // Studio\v3.1\References\Framework\x86. Directory.Exists needs no expansion
                    // here because GetProgramFiles already returned an expanded value.
                    var xnaFramework = programFiles + @"\Microsoft XNA\XNA Game Studio\" + (xnaversion ? "v3.1" : "v3.0") + @"\References\" + fw + @"\x86";

                    if (Directory.Exists(xnaFramework))
                    {

                        string[] xnaFwDirs = { xnaFramework + @"\Retail",
                                                 xnaFramework + @"\Debug" };
                        if (defaultListManager.AddAssemblyList("XNA 3.0 x86 for " + fw, xnaFwDirs))
                            SmartReportingHelper.NoteFrameworkPresent(xnaFramework);
                    }
                }
            }


            return;
        }

        private static void CheckForXNAXbox(AssemblyListManager defaultListManager)
        {
            // Check for the Xbox .NET Compact Framework (All directories for Xbox are fixed)

            string xnaxboxpath = @"%SystemRoot%\Microsoft.NET\Framework\v2.0.xboxretail";

            if (Directory.Exists(Environment.ExpandEnvironmentVariables(xnaxboxpath)))
            {
                string[] xnaDirs = {
                                     xnaxboxpath + @"\Retail\mscorlib.dll",
                                     xnaxboxpath + @"\Debug\mscorlib.dll",
                                     xnaxboxpath + @"\RetailXNA\mscorlib.dll",
                                     xnaxboxpath + @"\DebugXNA\mscorlib.dll",
                                     xnaxboxpath + @"\EmbeddedDebug\mscorlib.dll" };

                // The result is ignored, so this probe never calls SmartReportingHelper. The
                // stored entries keep %SystemRoot% unexpanded.
                defaultListManager.AddAssemblyList(".NET Framework 2.0 (Xbox)", xnaDirs);
            }

            return;
        }

        private static void CheckForSilverlight(AssemblyListManager defaultListManager)
        {
            string silverlightPath = GetProgramFiles() + @"\Microsoft Silverlight";
            if (!Directory.Exists(Environment.ExpandEnvironmentVariables(silverlightPath))) return;

            DirectoryInfo folder = new DirectoryInfo(Environment.ExpandEnvironmentVariables(silverlightPath));

            // Each v* folder under the Silverlight install becomes a list such as Silverlight
            // v4.0.50401.0, walked from last to first as returned. The names differ per folder, so
            // the order does not affect which lists are added.
            DirectoryInfo[] dirs = folder.GetDirectories("v*");
            for (int i = dirs.Length - 1; i >= 0; --i)
            {
                try
                {
                    string fxVersion = dirs[i].Name;
                    string fxPath = Path.Combine(silverlightPath, fxVersion);
                    string fxName = "Silverlight " + fxVersion;
                    ArrayList netVersions = new ArrayList();
                    netVersions.Add(Path.Combine(fxPath, "mscorlib.dll"));
                    netVersions.Add(Path.Combine(fxPath, "System.dll"));
                    netVersions.Add(Path.Combine(fxPath, "System.Windows.dll"));
                    netVersions.Add(Path.Combine(fxPath, "System.Core.dll"));
                    netVersions.Add(Path.Combine(fxPath, "System.Net.dll"));
                    netVersions.Add(Path.Combine(fxPath, "System.Xml.dll"));
                    netVersions.Add(Path.Combine(fxPath, "System.Windows.Controls.dll"));
                    netVersions.Add(Path.Combine(fxPath, "System.Windows.Controls.Data.dll"));
                    netVersions.Add(Path.Combine(fxPath, "System.Windows.Controls.Navigation.dll"));
                    netVersions.Add(Path.Combine(fxPath, "System.ComponentModel.DataAnnotations.dll"));
                    // Folders whose names start with v5. need three extra files. The
                    // Layout.Toolkit entry, added after the closing brace on the same line, is
                    // required for every version.
                    if (fxVersion.StartsWith("v5.")) netVersions.AddRange(new string[] {
                        Path.Combine(fxPath, "System.ServiceModel.PollingDuplex.dll"),
                        Path.Combine(fxPath, "System.ServiceModel.PollingDuplex.Internal.dll"),
                        Path.Combine(fxPath, "System.Windows.Data.dll"),
                    }); netVersions.Add(Path.Combine(fxPath, "System.Windows.Controls.Layout.Toolkit.dll"));
                    if (defaultListManager.AddAssemblyList(fxName, netVersions))
                        SmartReportingHelper.NoteFrameworkPresent(fxPath);
                }
                catch (ArgumentException)
                {
                    // May get if Silverlight directory names in the program files
                    // directory ends with a trailing space.
                }
            }
        }

        private static string GetHighestVersionInThirdComponent(string[] framework40Directories)
        {
            string highestv40Dir = null;
            int highestV40 = 0;
            foreach (string v40Dir in framework40Directories)
            {
                string[] split = Path.GetFileName(v40Dir).Split('.');
                try
                {
                    int v40number = int.Parse(split[2]);
                    if (v40number > highestV40)
                    {
                        highestV40 = v40number;
                        highestv40Dir = v40Dir;
                    }
                }
                catch (FormatException)
                {
                }
            }
            return highestv40Dir;
        }

        private static string GetMonoRootPath()
        {
            // Type.GetType finds Mono.Runtime only when running on Mono. In that case the root is
            // the folder above the one holding the core library, and a leading local application
            // data path is rewritten as %LOCALAPPDATA%.
            Type monoRuntimeType = Type.GetType("Mono.Runtime");
            if (monoRuntimeType != null)
            {
                string monoPath = Path.GetDirectoryName(typeof(object).Assembly.Location);
                string appDataLocal = Environment.ExpandEnvironmentVariables(@"%LOCALAPPDATA%");
                if (monoPath.StartsWith(appDataLocal)) monoPath = "%LOCALAPPDATA%" + monoPath.Substring(appDataLocal.Length);
                return Path.GetDirectoryName(monoPath);
            }
            else
            {
                try
                {
                    RegistryKey rootKey = Registry.LocalMachine.OpenSubKey(@"Software\Novell\Mono");
                    if (rootKey != null)
                    {
                        // A value of another type makes the cast throw, and the empty catch turns
                        // that into a null result.
                        string monoVersion = (string)rootKey.GetValue("DefaultCLR");
                        if ((monoVersion != null) && (monoVersion.Length > 0))
                        {
                            // For a DefaultCLR value v, this returns
                            // %LOCALAPPDATA%\Mono-v\lib\mono\2.0 with the variable left
                            // unexpanded.
                            string monoRootPath = Path.Combine(@"%LOCALAPPDATA%", "Mono-" + monoVersion);
                            return Path.Combine(monoRootPath, @"lib\mono\2.0");
                        }
                    }
                }
                catch
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Adds the whole candidate list or nothing. Returns false without changes when the name is
        /// already taken, or when any entry is not an existing file after expanding environment
        /// variables. Otherwise it adds each entry in its original unexpanded form through Add,
        /// which also drops duplicates, and returns true.
        /// </summary>
        private bool AddAssemblyList(string name, ICollection files)
        {
            if (this[name] == null)
            {
                // check for all the files to exist
                string[] array = new string[files.Count];
                files.CopyTo(array, 0);
                int i;
                for (i = 0; i < array.Length; i++)
                {
                    string item = Environment.ExpandEnvironmentVariables(array[i]);
                    if (!File.Exists(item))
                    {
                        break;
                    }
                }
                // i reaches the array length only when the check loop ran without a break, meaning
                // every file exists. An empty collection passes trivially and returns true without
                // creating any list.
                if (i >= array.Length)
                {
                    for (i = 0; i < array.Length; i++)
                    {
                        this.Add(name, array[i]);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// AssemblyList instances in insertion order. Position 0 has a special role in
        /// SaveConfiguration.
        /// </summary>
        private ArrayList lists = new ArrayList();
    }

}
