/*
 * Loads, caches and persists the user's application settings, most of them as values under a
 * per-product, per-major-version key in HKEY_CURRENT_USER. The constructor first makes sure the
 * root, Reporting, SQLViewer and UI subkeys exist, then reads settings through the GetValue
 * overloads, which write the supplied default back when a value is missing, so after the first run
 * every setting read that way is present in the registry. Property setters write their value
 * straight back, either through the SetValue overloads or through a direct RegistryKey call, while
 * the form layout and the two recent lists are only written when SaveSettings is called. A static
 * constructor probes machine-wide SQL Server tool keys once to decide which viewers are installed,
 * and the instance constructor uses those flags to correct a stored viewer choice. Options for
 * writing scripts to a folder live in an XML file under local application data instead of the
 * registry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Win32;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.Shared.Utils.IO;
using ZalriLio.Shared.Utils.Registry;
using ZalriLio.Shared.Utils;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Filter;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.SQLToolsUI.Common;
using ZalriLio.SQLToolsUI.DifferencesViewer;
using ZalriLio.Licensing.Client;

using ZalriLio.SQLToolsUI.Synchronization;
using ZalriLio.Update.Client;
using ZalriLio.BackupReader.SqbReader;

namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
    /// <summary>
    /// Holds every setting in a field; getters only return fields and never read the registry, so a
    /// value changed in the registry while the program runs is not seen until a new instance is
    /// built.
    /// </summary>
    public class ApplicationOptions
    {
        /// <summary>
        /// Per-user key path, relative to HKEY_CURRENT_USER, under which the Reporting, SQLViewer,
        /// UI and other subkeys below are placed; set once in the constructor.
        /// </summary>
        private readonly string registryRoot;
        private readonly string sqlViewerRoot;

        private readonly string uiRoot;


        /// <summary>
        /// Runs once, before the class is first used. Each flag stays false when its registry key,
        /// its path value or the executable is missing, and becomes true only when the executable
        /// file is found under the path read from HKEY_LOCAL_MACHINE.
        /// </summary>
        static ApplicationOptions()
        {
            try
            {
                // The client-setup key stores the tools folder in SQLPath, and isqlw.exe is looked
                // for in its Binn subfolder.
                using (RegistryKey sqlRegistry = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\80\Tools\ClientSetup"))
                {
                    if (sqlRegistry != null)
                    {
                        string sqlPath = sqlRegistry.GetValue("SQLPath") as string;
                        if (!string.IsNullOrEmpty(sqlPath))
                        {
                            queryAnalyzerAvailable = File.Exists(Path.Combine(sqlPath, @"Binn\isqlw.exe"));
                        }
                    }
                }
                using (RegistryKey mssql9Registry = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\90\Tools\Shell"))
                {
                    if (mssql9Registry != null)
                    {
                        string mssql9path = mssql9Registry.GetValue("InstallDir") as string;
                        if (!string.IsNullOrEmpty(mssql9path))
                        {
                            ssms2k5Available = File.Exists(Path.Combine(mssql9path, @"SqlWb.exe"));
                        }
                    }
                }
                using (RegistryKey mssql10Registry = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\100\Tools\Shell"))
                {
                    if (mssql10Registry != null)
                    {
                        string mssql10path = mssql10Registry.GetValue("InstallDir") as string;
                        if (!string.IsNullOrEmpty(mssql10path))
                        {
                            ssms2k8Available = File.Exists(Path.Combine(mssql10path, @"Ssms.exe"));
                        }
                    }
                }
            }
            catch
            {
                // Any failure while probing, such as denied access to HKEY_LOCAL_MACHINE, makes
                // all three viewers count as available, so in that case the viewer fallback in the
                // instance constructor leaves the user's choice alone.
                queryAnalyzerAvailable = true;
                ssms2k5Available = true;
                ssms2k8Available = true;
            }
        }

        public string UIRoot
        {
            get { return uiRoot; }
        }

        public string RegistryRoot
        {
            get { return registryRoot; }
        }

        public string SQLViewerRoot
        {
            get { return sqlViewerRoot; }
        }

        public string ReportingRoot
        {
            get { return reportingRoot; }
        }

        /// <summary>
        /// Both lists are replaced by the registry-loaded lists in the constructor; these
        /// initializers only give the fields a value before that.
        /// </summary>
        private readonly RecentScriptedFileList recentScriptFolders = new RecentScriptedFileList();
        private readonly RecentScriptedFileList recentScriptedFiles = new RecentScriptedFileList();

        private readonly string reportingRoot;
        /// <summary>
        /// Kept only in memory by SetBlob and GetBlob; nothing in this class writes it to the
        /// registry or a file, so its entries last only as long as this instance.
        /// </summary>
        private readonly IDictionary<string, byte[]> sqlBackupFileOptions = new Dictionary<string, byte[]>();


        /// <summary>
        /// Order matters: the key paths must be built before ensureRegistryKeysExist, and that must
        /// run before any GetValue call, because GetValue and SetValue open subkeys and use them
        /// without a null check.
        /// </summary>
        public ApplicationOptions()
        {
            // Example: a ProductName of "SQL Tools" with assembly version 5.2 gives
            // Software\ZalriLio\SQL Tools 5, so minor versions share settings while a new major
            // version reads from a new key and starts from the defaults.
            registryRoot = string.Format(@"Software\ZalriLio\{0} {1}", ApplicationConfiguration.ProductName, ApplicationConfiguration.AssemblyVersion.Major);
            sqlViewerRoot = registryRoot + @"\SQLViewer";
            uiRoot = registryRoot + @"\UI";
            this.reportingRoot = registryRoot + @"\Reporting";

            recentScriptFolders = RecentScriptedFileList.LoadFromRegistry(RecentScriptFolderListRegistryKey);
            recentScriptedFiles = RecentScriptedFileList.LoadFromRegistry(RecentScriptedFileListRegistryKey);

            ensureRegistryKeysExist();

            // From here on each GetValue writes its default into the registry when the value is
            // absent, so the first run fills in these settings.
            includeIdenticals = GetValue(this.reportingRoot, "IncludeIdenticals", true);
            launchViewer = GetValue(reportingRoot, "LaunchViewer", true);

            userProg = GetValue(sqlViewerRoot, "UserProg", "isqlw.exe");
            // The %SN%, %DN% and %SF% placeholders are stored literally; this class does not
            // substitute them.
            userArgs = GetValue(sqlViewerRoot, "UserArgs", "-S \"%SN%\" -d \"%DN%\" -E -1 -FU -f \"%SF%\"");

            autoHideSyncProgressBar = GetValue(uiRoot, "AutoHideSyncProgressBar", false);
            autoHideScriptProgressBar = GetValue(uiRoot, "AutoHideScriptProgressBar", false);
            autoHideScriptRegistrationProgressBar = GetValue(uiRoot, "AutoHideScriptRegistrationProgressBar", false);
            showFind = GetValue(uiRoot, "ShowFind", true);
            pivotView = GetValue(uiRoot, "PivotView", false);
            useMaximumTransactionSize = GetValue(uiRoot, "UseMaximumTransactionSize", false);
            maximumTransactionSize = GetValue(uiRoot, "MaximumTransactionSize", 10);
            // The stored int is cast to the enum without a range check, so a number outside the
            // enum is kept as that raw value.
            syncAction = (SynchronizationAction)GetValue(uiRoot, "SynchronizationAction", (int)SynchronizationAction.SynchronizeDatabases);
            // Backed by the registry value named BackupDirectory, which the
            // AutoSaveSyncScriptLocation setter also writes; the default is My
            // Documents\<ProductName>\SQL Scripts\.
            autoSaveSyncScriptLocation = GetValue(uiRoot, "BackupDirectory", Environment.GetFolderPath(Environment.SpecialFolder.Personal) + String.Format(@"\{0}\SQL Scripts\", ApplicationConfiguration.ProductName));
            // Guarantees a trailing backslash so callers can append a file name directly; the fix
            // is applied to the field only and the registry keeps what was stored.
            if (!autoSaveSyncScriptLocation.EndsWith(@"\"))
            {
                autoSaveSyncScriptLocation += @"\";
            }

            launchFolderInExplorer = GetValue(uiRoot, "LaunchFolderInExplorer", false);

            autoSaveSQLScripts = GetValue(uiRoot, "AutoSaveSQLScripts", true);
            checkOutFilesBeforeSync = GetValue(uiRoot, "CheckOutBeforeSync", false);
            backupTargetDB = GetValue(uiRoot, "BackupTargetDB", false);
            backupTargetType = (BackupAction)GetValue(uiRoot, "BackupTargetType", (int)BackupAction.Snapshot);
            recompareAfterSync = GetValue(uiRoot, "RecompareAfterSync", true);
            showProjectChooserAtStartup = GetValue(uiRoot, "ShowProjectChooserAtStartup", false);
            selectedReportTypeIndex = GetValue(reportingRoot, "SelectedReportTypeIndex", 0);
            // The stored int is narrowed to a byte; in the default unchecked context only the low
            // 8 bits survive, so a stored 257 reads as 1.
            projectChooserSortOrder = (byte)GetValue(uiRoot, "ProjectChooserSortOrder", 0);
            includeOnlyObjectsSelectedForSync = GetValue(reportingRoot, "IncludeOnlyObjectsSelectedForSync", true);
            defaultReportName = GetValue(reportingRoot, "DefaultReportName", ApplicationConfiguration.ProductName.Replace(" ", "") + "Report");

            defaultEncoding = (EncodingType)GetValue(uiRoot, "DefaultEncoding", (int)EncodingType.UTF8);
            defaultExportEncoding = (EncodingType)GetValue(uiRoot, "DefaultExportEncoding", (int)EncodingType.UTF8);
            scriptEncodingType = (ScriptEncodingType)GetValue(uiRoot, "ScriptEncodingType", (int)ScriptEncodingType.UTF8);
            filterPanelVisible = GetValue(uiRoot, "FilterPanelVisible", true);
            viewTSQLInGroups = GetValue(uiRoot, "ViewTSQLInGroups", false);
            showLinedDifferences = GetValue(uiRoot, "ShowLineDifferences", false);
            showLineNumbers = GetValue(uiRoot, "ShowLineNumbers", false);
            // The font size enum is stored as an int and cast back without a range check.
            diffsFontSize = (FontSize) GetValue(uiRoot, "DiffsFontSize", (int) FontSize.Medium);
            differencePanelHeight = GetValue(uiRoot, "DifferencePanelHeight", 190);

            // Defaults to an empty string, unlike the other folders here, which default to paths
            // under My Documents.
            defaultScriptsFolder = GetValue(uiRoot, "DefaultScriptsFolder", "");
            defaultSnapshotFolder = GetValue(uiRoot, "DefaultSnapshotFolder", Environment.GetFolderPath(Environment.SpecialFolder.Personal) + string.Format(@"\{0}\", ApplicationConfiguration.ProductName));
            // An empty folder stays empty; any other value gets a trailing backslash in memory
            // only, so C:\Snap becomes C:\Snap\ while the registry still holds C:\Snap.
            if(defaultSnapshotFolder != String.Empty && !defaultSnapshotFolder.EndsWith(@"\"))
            {
                defaultSnapshotFolder += @"\";
            }
            // Built with Path.Combine, so unlike the two folders above these defaults carry no
            // trailing separator.
            defaultReportsFolder = GetValue(uiRoot, "DefaultReportsFolder", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Path.Combine(ApplicationConfiguration.ProductName, "Reports")));
            filterFolder = GetValue(uiRoot, "DefaultFilterFolder", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Path.Combine(ApplicationConfiguration.ProductName, "Filters")));
            backupFilesDirectory = GetValue(uiRoot, "BackupFilesDirectory", "");

            // The registry holds the viewer as 0 to 3 through ViewerTypeAsInt; a missing value is
            // seeded with UserDefined, stored as 2.
            viewerType = ViewerTypeFromInt(GetValue(sqlViewerRoot, "ViewerType", ViewerTypeAsInt(ViewerType.UserDefined)));
            // Only the three built-in viewers are checked, so UserDefined is kept as is. When the
            // chosen built-in viewer is not installed, the first available of Default, SSMS2k5 and
            // QueryAnalyzer replaces it, else UserDefined. Example: stored 1 (SSMS2k5) with only
            // Ssms.exe found yields Default. The replacement is not written back to the registry.
            if ((viewerType == ViewerType.Default && !ssms2k8Available)
                || (viewerType == ViewerType.SSMS2k5 && !ssms2k5Available)
                || (viewerType == ViewerType.QueryAnalyzer && !queryAnalyzerAvailable))
            {
                if (ssms2k8Available)
                {
                    viewerType = ViewerType.Default;
                }
                else if (ssms2k5Available)
                {
                    viewerType = ViewerType.SSMS2k5;
                }
                else
                {
                    viewerType = queryAnalyzerAvailable ? ViewerType.QueryAnalyzer : ViewerType.UserDefined;
                }
            }

            groupingStyle = GetValue(uiRoot, "GroupingStyle", 0);

            ICollection stringsCollection;
            // The UI key was created by ensureRegistryKeysExist, so uiKey is not null here. A
            // MultiString value comes back as string[], which is an ICollection; a value of any
            // other kind makes the as-cast yield null and the history starts empty.
            using (RegistryKey uiKey = Registry.CurrentUser.OpenSubKey(uiRoot, true))
            {
                stringsCollection = uiKey.GetValue("FindHistory", null) as ICollection;
            }
            if (stringsCollection != null)
            {
                findHistory = new string[stringsCollection.Count];
                stringsCollection.CopyTo(findHistory, 0);
            }
            else
            {
                // An empty array rather than null, so callers can enumerate the history without a
                // null check.
                findHistory = new string[] { };
            }

            ICollection stringsCollection2;
            using (RegistryKey uiKey = Registry.CurrentUser.OpenSubKey(uiRoot, true))
            {
                stringsCollection2 = uiKey.GetValue("ProjectFindHistory", null) as ICollection;
            }
            if (stringsCollection2 != null)
            {
                projectFindHistory = new string[stringsCollection2.Count];
                stringsCollection2.CopyTo(projectFindHistory, 0);
            }
            else
            {
                projectFindHistory = new string[] { };
            }

            ICollection stringsCollection3;
            using (RegistryKey uiKey = Registry.CurrentUser.OpenSubKey(uiRoot, true))
            {
                stringsCollection3 = uiKey.GetValue("ProjectDirectoryHistory", null) as ICollection;
            }
            if (stringsCollection3 != null)
            {
                // list may be modified by the user so we have to make a copy
                projectDirectoryHistory = new string[stringsCollection3.Count];
                stringsCollection3.CopyTo(projectDirectoryHistory, 0);
            }
            else
            {
                projectDirectoryHistory = new string[] { };
            }

            string myDocuments = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            // Starting point for the shared project folder: My
            // Documents\<ProductName>\SharedProjects.
            string defaultFolder = Path.Combine(Path.Combine(myDocuments, ApplicationConfiguration.ProductName), "SharedProjects");
            // check if the user had chosen a location in a previous version and use that if possible
            try
            {
                // If that folder is absent but the folder reported by
                // ProjectUtilities.ProjectFolder exists, the older location becomes the default;
                // exceptions from these checks leave defaultFolder as computed above.
                if (!Directory.Exists(defaultFolder) && Directory.Exists(ApplicationConfiguration.ProjectUtilities.ProjectFolder))
                {
                    defaultFolder = ApplicationConfiguration.ProjectUtilities.ProjectFolder;
                }
            }
            catch (IOException)
            {
            }
            catch (ArgumentException)
            {
            }
            catch (NotSupportedException)
            {
            }
            // The stored value takes precedence over defaultFolder. The corrections below change
            // only the field and are not written back, so the registry keeps the user's value.
            projectDirectory = GetValue(uiRoot, "SharedProjectDirectory", defaultFolder);
            try
            {
                if (!Directory.Exists(projectDirectory) && projectDirectory == ApplicationConfiguration.ProjectUtilities.ProjectFolder)
                {
                    // folder using the old setting does not exist
                    // best to use the new one
                    projectDirectory = defaultFolder;
                }
            }
            catch (IOException)
            {
                // Any failure while comparing or probing the stored folder falls back to
                // defaultFolder.
                projectDirectory = defaultFolder;
            }
            catch (ArgumentException)
            {
                projectDirectory = defaultFolder;
            }
            catch (NotSupportedException)
            {
                projectDirectory = defaultFolder;
            }
            try
            {
                // Only a projectDirectory equal to defaultFolder is created automatically; a
                // different missing folder is not created here.
                if (projectDirectory == defaultFolder && !Directory.Exists(projectDirectory))
                {
                    // create if missing
                    try
                    {
                        // The product folder under My Documents is created first, then the project
                        // folder inside it.
                        string appData = Path.Combine(myDocuments, ApplicationConfiguration.ProductName);
                        if (!Directory.Exists(appData))
                        {
                            Directory.CreateDirectory(appData);
                        }
                        Directory.CreateDirectory(projectDirectory);
                    }
                    catch
                    {
                        // use My Documents if user's location is not writeable.
                        projectDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    }
                }
                // A missing folder is replaced here only when defaultFolder exists; if both are
                // missing, the missing path is kept as is.
                if (!Directory.Exists(projectDirectory) && Directory.Exists(defaultFolder))
                {
                    // folder using new setting does not exist.
                    // however, the default folder exists, so just use that.
                    projectDirectory = defaultFolder;
                }
            }
            catch (IOException)
            {
                projectDirectory = defaultFolder;
            }
            catch (ArgumentException)
            {
                projectDirectory = defaultFolder;
            }
            catch (NotSupportedException)
            {
                projectDirectory = defaultFolder;
            }

            // Script-to-folder options are kept as XML at
            // LocalApplicationData\ZalriLio\<ProductName>\WriteToFileOptions.xml, the same path
            // the GlobalScriptDBInfo setter writes.
            string myLocalAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string zalrilioFolder = Path.Combine(Path.Combine(myLocalAppData, "ZalriLio"), ApplicationConfiguration.ProductName);
            string xmlFile = Path.Combine(zalrilioFolder, "WriteToFileOptions.xml");
            if (File.Exists(xmlFile))
            {
                using (StreamReader reader = new StreamReader(xmlFile, Encoding.UTF8))
                {
                    FolderInformationErrors errors;
                    // Parse errors come back in errors and are not inspected; if parsing yields no
                    // object, the null check below supplies an empty one.
                    ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.FolderUtils.TryGetInformationFromXmlFile(reader, out globalScriptDBInfo, out errors);
                }
            }
            // Makes GlobalScriptDBInfo non-null after construction, whether the file was absent or
            // could not be parsed into an object.
            if (globalScriptDBInfo == null)
            {
                globalScriptDBInfo = new ScriptDatabaseInformation();
            }

            // possible that the filterFolder value has not been set yet, check it exists first
            try
            {
                // The filter folder is created if missing; on any of the listed failures the field
                // falls back to projectDirectory, in memory only, while the registry keeps the
                // stored path.
                if (!Directory.Exists(filterFolder))
                {
                    Directory.CreateDirectory(filterFolder);
                }
            }
            catch (IOException)
            {
                filterFolder = projectDirectory;
            }
            catch (ArgumentException)
            {
                filterFolder = projectDirectory;
            }
            catch (NotSupportedException)
            {
                filterFolder = projectDirectory;
            }
            catch (UnauthorizedAccessException)
            {
                filterFolder = projectDirectory;
            }

            // Resolved once here; IsPartnerProgramValid and ExecutePartnerProgram use this cached
            // path, so an install made while the program runs is not seen by this instance.
            partnerProgramLocation = ProgramInstalledLocation.GetExecutableLocation(ApplicationConfiguration.PartnerProgram);
        }

        /// <summary>
        /// Adds the option or replaces an existing one under the same key, so the last call for a
        /// key wins; a null key throws from the dictionary.
        /// </summary>
        internal void SetBlob(string key, byte[] option)
        {
            if (sqlBackupFileOptions.ContainsKey(key))
            {
                sqlBackupFileOptions[key] = option;
                return;
            }
            sqlBackupFileOptions.Add(key, option);
        }

        /// <summary>
        /// Returns a new empty array for an unknown key instead of null, so callers cannot tell an
        /// unknown key from a stored empty option.
        /// </summary>
        internal byte[] GetBlob(string key)
        {
            return sqlBackupFileOptions.ContainsKey(key) ? sqlBackupFileOptions[key] : new byte[] { };
        }

        /// <summary>
        /// Creates any of the four subkeys that is missing, starting with the root; values already
        /// present in existing keys are left untouched.
        /// </summary>
        private void ensureRegistryKeysExist()
        {
            registryKeyExists(registryRoot);
            registryKeyExists(reportingRoot);
            registryKeyExists(sqlViewerRoot);
            registryKeyExists(uiRoot);
        } // ensureRegistryKeysExist


        #region ExecutePartnerProgram and IsPartnerProgramValid
        private readonly string partnerProgramLocation;

        /// <summary>
        /// True when a path was found at construction; the file is not checked again here.
        /// </summary>
        public bool IsPartnerProgramValid
        {
            get
            {
                return !string.IsNullOrEmpty(partnerProgramLocation);
            }
        }

        /// <summary>
        /// Starts the partner program with the given arguments and reports whether a process was
        /// started. Returns false without starting anything when no location is known, and turns
        /// any exception from Process.Start into false.
        /// </summary>
        public bool ExecutePartnerProgram(ProgramArguments[] args)
        {
            if (!IsPartnerProgramValid)
            {
                return false;
            }
            string executable = partnerProgramLocation;
            string arguments = "";
            if ((args != null) && (args.Length > 0))
            {
                StringBuilder arguments_builder = new StringBuilder();

                // Each non-empty name and value is followed by one space and nothing is quoted, so
                // a value containing spaces reaches the program as separate words. Example: ("/s",
                // "srv") and (null, "db") give "/s srv db ". A null element in args throws here,
                // outside the try.
                for (int i = 0; i < args.Length; i++)
                {
                    if (!string.IsNullOrEmpty(args[i].argName))
                    {
                        arguments_builder.Append(args[i].argName);
                        arguments_builder.Append(" ");
                    }
                    if (!string.IsNullOrEmpty(args[i].argValue))
                    {
                        arguments_builder.Append(args[i].argValue);
                        arguments_builder.Append(" ");
                    }
                }
                arguments = arguments_builder.ToString();
            }

            try
            {
                // Process.Start can return null when no new process is started, which is reported
                // as false. The using block only releases this handle; the started program keeps
                // running.
                using (System.Diagnostics.Process myProcess = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(executable, arguments)
                    {
                        WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal
                    }))
                {
                    return myProcess != null;
                }
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Name/value pair for ExecutePartnerProgram; either part may be null or empty and is then
        /// left out of the command line.
        /// </summary>
        public class ProgramArguments
        {
            public string argName;
            public string argValue;

            public ProgramArguments(string argName, string argValue)
            {
                this.argName = argName;
                this.argValue = argValue;
            }
        }
        #endregion

        /// <summary>
        /// Registry path, under HKEY_CURRENT_USER, where SaveSettings stores the main form layout.
        /// </summary>
        public string FormLayoutKey
        {
            get
            {
                return string.Format("{0}\\UIFormLayout", registryRoot);
            }
        }

        /// <summary>
        /// Writes the state that setters do not persist on their own: the main form layout and both
        /// recent lists. Each write has its own try so a failure in one still lets the others run,
        /// and every failure is dropped silently.
        /// </summary>
        internal void SaveSettings()
        {
            try
            {
                ApplicationConfiguration.MainForm.FormLayout.PersistToRegistry(FormLayoutKey, true);
            }
            catch
            {
            }

            try
            {
                recentScriptFolders.PersistToRegistry(RecentScriptFolderListRegistryKey);
            }
            catch
            {
            }

            try
            {
                recentScriptedFiles.PersistToRegistry(RecentScriptedFileListRegistryKey);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Must stay equal to the key passed to LoadFromRegistry in the constructor, since
        /// SaveSettings writes the list back under it.
        /// </summary>
        string RecentScriptedFileListRegistryKey
        {
            get { return string.Format(@"{0}\RecentScriptedFileList", registryRoot); }
        }

        string RecentScriptFolderListRegistryKey
        {
            get { return string.Format(@"{0}\RecentScriptFolderList", registryRoot); }
        }

        public RecentScriptedFileList RecentScriptFolders
        {
            get { return recentScriptFolders; }
        }

        public RecentScriptedFileList RecentScriptedFiles
        {
            get { return recentScriptedFiles; }
        }

        /// <summary>
        /// Opens the key read-only just to test for it and creates it under HKEY_CURRENT_USER only
        /// when absent.
        /// </summary>
        private static void registryKeyExists(string keyName)
        {
            using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(keyName))
            {
                if (rk == null)
                {
                    using (RegistryKey newKey = Registry.CurrentUser.CreateSubKey(keyName))
                    {
                        newKey.Close();
                    }
                    return;
                }
                rk.Close();
            }
        } // registryKeyExists

        private bool autoHideSyncProgressBar;

        /// <summary>
        /// Shares its field and its AutoHideSyncProgressBar registry value with the
        /// AutoHideSyncProgressBar property, so setting either one changes both.
        /// </summary>
        public bool AutoHideComparisonProgressBar
        {
            get { return autoHideSyncProgressBar; }
            set
            {
                // Like most setters here, writes to the registry only when the value changes, so
                // repeated assignments of the same value cause no registry access.
                if (autoHideSyncProgressBar != value)
                {
                    autoHideSyncProgressBar = value;
                    SetValue(uiRoot, "AutoHideSyncProgressBar", autoHideSyncProgressBar);
                }
            }
        }

        private int maximumTransactionSize;

        public int MaximumTransactionSize
        {
            get { return maximumTransactionSize; }
            set
            {
                if (maximumTransactionSize != value)
                {
                    maximumTransactionSize = value;
                    // Stored as a DWORD with a loaded default of 10; no range is enforced, so zero
                    // or negative values are stored as given.
                    SetValue(uiRoot, "MaximumTransactionSize", maximumTransactionSize);
                }
            }
        }

        private bool useMaximumTransactionSize;

        public bool UseMaximumTransactionSize
        {
            get { return useMaximumTransactionSize; }
            set
            {
                if (useMaximumTransactionSize != value)
                {
                    useMaximumTransactionSize = value;
                    SetValue(uiRoot, "UseMaximumTransactionSize", useMaximumTransactionSize);
                }
            }
        }


        public bool AutoHideSyncProgressBar
        {
            get { return autoHideSyncProgressBar; }
            set
            {
                if (autoHideSyncProgressBar != value)
                {
                    autoHideSyncProgressBar = value;
                    SetValue(uiRoot, "AutoHideSyncProgressBar", autoHideSyncProgressBar);
                }
            }
        }

        private SynchronizationAction syncAction;

        public SynchronizationAction SyncAction
        {
            get { return syncAction; }
            set
            {
                if (syncAction != value)
                {
                    syncAction = value;
                    // The enum is stored as its int value and read back by the cast in the
                    // constructor.
                    SetValue(uiRoot, "SynchronizationAction", (int)syncAction);
                }
            }
        }

        private bool launchFolderInExplorer;

        public bool LaunchFolderInExplorer
        {
            get { return launchFolderInExplorer; }
            set
            {
                if (launchFolderInExplorer != value)
                {
                    launchFolderInExplorer = value;
                    SetValue(uiRoot, "LaunchFolderInExplorer", launchFolderInExplorer);
                }
            }
        }

        private bool autoSaveSQLScripts;

        public bool AutoSaveSQLScripts
        {
            get { return autoSaveSQLScripts; }
            set
            {
                if (autoSaveSQLScripts != value)
                {
                    autoSaveSQLScripts = value;
                    SetValue(uiRoot, "AutoSaveSQLScripts", autoSaveSQLScripts);
                }
            }
        }

        private bool checkOutFilesBeforeSync;

        public bool CheckOutFilesBeforeSync
        {
            get { return checkOutFilesBeforeSync; }
            set
            {
                if (checkOutFilesBeforeSync != value)
                {
                    checkOutFilesBeforeSync = value;
                    SetValue(uiRoot, "CheckOutBeforeSync", checkOutFilesBeforeSync);
                }
            }
        }

        private BackupAction backupTargetType;

        public BackupAction BackupTargetType
        {
            get { return backupTargetType; }
            set
            {
                if (backupTargetType != value)
                {
                    backupTargetType = value;
                    SetValue(uiRoot, "BackupTargetType", (int)backupTargetType);
                }
            }
        }

        private bool backupTargetDB;

        public bool BackupTargetDB
        {
            get { return backupTargetDB; }
            set
            {
                if (backupTargetDB != value)
                {
                    backupTargetDB = value;
                    SetValue(uiRoot, "BackupTargetDB", backupTargetDB);
                }
            }
        }


        private bool showProjectChooserAtStartup;

        public bool ShowProjectChooserAtStartup
        {
            get { return showProjectChooserAtStartup; }
            set
            {
                if (showProjectChooserAtStartup != value)
                {
                    showProjectChooserAtStartup = value;
                    SetValue(uiRoot, "ShowProjectChooserAtStartup", showProjectChooserAtStartup);
                }
            }
        }

        private bool recompareAfterSync;

        public bool RecompareAfterSync
        {
            get { return recompareAfterSync; }
            set
            {
                if (recompareAfterSync != value)
                {
                    recompareAfterSync = value;
                    SetValue(uiRoot, "RecompareAfterSync", recompareAfterSync);
                }
            }
        }

        private bool autoHideScriptProgressBar;

        public bool AutoHideScriptProgressBar
        {
            get { return autoHideScriptProgressBar; }
            set
            {
                if (autoHideScriptProgressBar != value)
                {
                    autoHideScriptProgressBar = value;
                    SetValue(uiRoot, "AutoHideScriptProgressBar", autoHideScriptProgressBar);
                }
            }
        }

        private bool autoHideScriptRegistrationProgressBar;

        public bool AutoHideScriptRegistrationProgressBar
        {
            get { return autoHideScriptRegistrationProgressBar; }
            set
            {
                if (autoHideScriptRegistrationProgressBar != value)
                {
                    autoHideScriptRegistrationProgressBar = value;
                    SetValue(uiRoot, "AutoHideScriptRegistrationProgressBar", autoHideScriptRegistrationProgressBar);
                }
            }
        }


        private int differencePanelHeight;

        public int DifferencePanelHeight
        {
            get { return differencePanelHeight; }
            set
            {
                if (differencePanelHeight != value)
                {
                    differencePanelHeight = value;
                    SetValue(uiRoot, "DifferencePanelHeight", value);
                }
            }
        }


        private EncodingType defaultEncoding;

        public EncodingType DefaultEncoding
        {
            get { return defaultEncoding; }
            set
            {
                // Unlike the change-checked setters, this one writes on every assignment, even
                // when the value is unchanged.
                defaultEncoding = value;
                SetValue(uiRoot, "DefaultEncoding", (int)defaultEncoding);
            }
        }


        private EncodingType defaultExportEncoding;

        public EncodingType DefaultExportEncoding
        {
            get { return defaultExportEncoding; }
            set
            {
                defaultExportEncoding = value;
                SetValue(uiRoot, "DefaultExportEncoding", (int)defaultExportEncoding);
            }
        }


        private ScriptEncodingType scriptEncodingType;

        public ScriptEncodingType ScriptEncodingType
        {
            get { return scriptEncodingType; }
            set
            {
                scriptEncodingType = value;
                SetValue(uiRoot, "ScriptEncodingType", (int)scriptEncodingType);
            }
        }


        private bool showFind;

        public bool ShowFind
        {
            get { return showFind; }
            set
            {
                if (showFind != value)
                {
                    showFind = value;
                    SetValue(uiRoot, "ShowFind", showFind);
                }
            }
        }

        private bool pivotView;

        public bool PivotView
        {
            get { return pivotView; }
            set
            {
                if (pivotView != value)
                {
                    pivotView = value;
                    SetValue(uiRoot, "PivotView", pivotView);
                }
            }
        }


        private string autoSaveSyncScriptLocation;

        public string AutoSaveSyncScriptLocation
        {
            get { return autoSaveSyncScriptLocation; }
            set
            {
                autoSaveSyncScriptLocation = value;
                // Writes the BackupDirectory value read by the constructor; the value is stored as
                // given, and the trailing backslash is only added again on the next load.
                SetValue(uiRoot, "BackupDirectory", value);
            }
        }


        private bool includeIdenticals;

        public bool IncludeIdenticals
        {
            get { return includeIdenticals; }
            set
            {
                includeIdenticals = value;
                SetValue(reportingRoot, "IncludeIdenticals", includeIdenticals);
            }
        }

        private string defaultReportName;

        public string DefaultReportName
        {
            get { return defaultReportName; }
            set
            {
                defaultReportName = value;
                SetValue(reportingRoot, "DefaultReportName", defaultReportName);
            }
        }

        private bool includeOnlyObjectsSelectedForSync;

        public bool IncludeOnlyObjectsSelectedForSynchronization
        {
            get { return includeOnlyObjectsSelectedForSync; }
            set
            {
                includeOnlyObjectsSelectedForSync = value;
                SetValue(reportingRoot, "IncludeOnlyObjectsSelectedForSync", includeOnlyObjectsSelectedForSync);
            }
        }

        private int selectedReportTypeIndex;

        public int SelectedReportTypeIndex
        {
            get { return selectedReportTypeIndex; }
            set
            {
                selectedReportTypeIndex = value;
                SetValue(reportingRoot, "SelectedReportTypeIndex", selectedReportTypeIndex);
            }
        }

        private bool launchViewer;

        public bool LaunchViewer
        {
            get { return launchViewer; }
            set
            {
                launchViewer = value;
                SetValue(reportingRoot, "LaunchViewer", value);
            }
        }

        private string userProg;

        public string UserProg
        {
            get { return userProg; }
            set
            {
                // Double quotes at either end are stripped from the field only, so a quoted
                // C:\Tools\x.exe is held as C:\Tools\x.exe while the registry keeps the quotes and
                // the constructor loads them back unstripped. A null value throws from Trim.
                userProg = value.Trim(new char[] { '"' });
                SetValue(sqlViewerRoot, "UserProg", value);
            }
        }

        private string userArgs;

        public string UserArgs
        {
            get { return userArgs; }
            set
            {
                userArgs = value;
                SetValue(sqlViewerRoot, "UserArgs", value);
            }
        }

        private ViewerType viewerType;

        public ViewerType ViewerType
        {
            get { return viewerType; }
            set
            {
                viewerType = value;
                // Stored through ViewerTypeAsInt; no availability check is made here, so an
                // uninstalled viewer can be chosen and is only corrected when a new instance is
                // constructed.
                SetValue(sqlViewerRoot, "ViewerType", ViewerTypeAsInt(value));
            }
        }



        private bool filterPanelVisible;

        public bool FilterPanelVisible
        {
            get { return filterPanelVisible; }
            set
            {
                filterPanelVisible = value;
                SetValue(uiRoot, "FilterPanelVisible", value);
            }
        }

        private bool viewTSQLInGroups;

        public bool ViewTSQLInGroups
        {
            get { return viewTSQLInGroups; }
            set
            {
                if (viewTSQLInGroups != value)
                {
                    viewTSQLInGroups = value;
                    SetValue(uiRoot, "ViewTSQLInGroups", value);
                }
            }
        }

        private string filterFolder;

        public string FilterFolder
        {
            get { return filterFolder; }
            set
            {
                filterFolder = value;
                // Uses the DefaultFilterFolder value read by the constructor; the folder itself is
                // not created here.
                SetValue(uiRoot, "DefaultFilterFolder", value);
            }
        }


        private String[] findHistory;

        public string[] FindHistory
        {
            get { return findHistory; }
            set
            {
                // The registry is written before the copy, so a null value throws from SetValue
                // before the field changes. The field gets a copy, so later changes to the
                // caller's array do not affect it, but the getter hands out the stored array
                // itself.
                using (RegistryKey uiKey = Registry.CurrentUser.OpenSubKey(uiRoot, true))
                {
                    uiKey.SetValue("FindHistory", value, RegistryValueKind.MultiString);
                }
                findHistory = new string[value.Length];
                value.CopyTo(findHistory, 0);
            }
        }

        private string[] projectFindHistory;

        /// <summary>
        /// The getter returns the internal array as IList&lt;string&gt;: it is fixed size, so Add
        /// or Remove throw NotSupportedException, and replacing an element alters the cached
        /// history without writing it to the registry.
        /// </summary>
        public IList<string> ProjectFindHistory
        {
            get { return projectFindHistory; }
            set
            {
                // Copies first and writes that copy, so the registry and the field hold the same
                // snapshot of value.
                projectFindHistory = new string[value.Count];
                value.CopyTo(projectFindHistory, 0);
                using (RegistryKey uiKey = Registry.CurrentUser.OpenSubKey(uiRoot, true))
                {
                    uiKey.SetValue("ProjectFindHistory", projectFindHistory, RegistryValueKind.MultiString);
                }
            }
        }

        private bool showLineNumbers;

        public bool ShowLineNumbers
        {
            get { return showLineNumbers; }
            set
            {
                showLineNumbers = value;
                SetValue(uiRoot, "ShowLineNumbers", value);
            }
        }

        private bool showLinedDifferences;

        public bool ShowLineDifferences
        {
            get { return showLinedDifferences; }
            set
            {
                showLinedDifferences = value;
                SetValue(uiRoot, "ShowLineDifferences", value);
            }
        }

        private FontSize diffsFontSize;

        public FontSize DiffsFontSize
        {
            get { return diffsFontSize; }
            set
            {
                diffsFontSize = value;
                SetValue(uiRoot, "DiffsFontSize", (int)value);
            }
        }

        private byte projectChooserSortOrder;

        public byte ProjectChooserSortOrder
        {
            get { return projectChooserSortOrder; }
            set
            {
                if (projectChooserSortOrder != value)
                {
                    projectChooserSortOrder = value;
                    // The byte is widened to int so it is stored as a DWORD, matching the int read
                    // in the constructor.
                    SetValue(uiRoot, "ProjectChooserSortOrder", (int)projectChooserSortOrder);
                }
            }
        }

        private int groupingStyle;

        public int GroupingStyle
        {
            get { return groupingStyle; }
            set
            {
                groupingStyle = value;
                SetValue(uiRoot, "GroupingStyle", value);
            }
        }


        private string projectDirectory;

        public string ProjectDirectory
        {
            get { return projectDirectory; }
            set
            {
                // Null is turned into an empty string because RegistryKey.SetValue rejects a null
                // value.
                if (value == null)
                {
                    value = string.Empty;
                }
                projectDirectory = value;
                SetValue(uiRoot, "SharedProjectDirectory", value);
            }
        }

        /// <summary>
        /// Computed on each call and never created or stored. Uses a Projects subfolder of My
        /// Documents\&lt;ProductName&gt;, not the SharedProjects folder the constructor starts
        /// from, and switches to ProjectUtilities.ProjectFolder when Projects is missing but that
        /// folder exists or when a check throws.
        /// </summary>
        public static string DefaultProjectDirectory
        {
            get
            {
                string myDocuments = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                string projectDirectory = Path.Combine(Path.Combine(myDocuments, ApplicationConfiguration.ProductName), "Projects");
                try
                {
                    if (!Directory.Exists(projectDirectory) && Directory.Exists(ApplicationConfiguration.ProjectUtilities.ProjectFolder))
                    {
                        projectDirectory = ApplicationConfiguration.ProjectUtilities.ProjectFolder;
                    }
                }
                catch (IOException)
                {
                    projectDirectory = ApplicationConfiguration.ProjectUtilities.ProjectFolder;
                }
                catch (ArgumentException)
                {
                    projectDirectory = ApplicationConfiguration.ProjectUtilities.ProjectFolder;
                }
                catch (NotSupportedException)
                {
                    projectDirectory = ApplicationConfiguration.ProjectUtilities.ProjectFolder;
                }
                return projectDirectory;
            }
        }

        private string[] projectDirectoryHistory;

        /// <summary>
        /// Same contract as ProjectFindHistory: the getter exposes the fixed-size internal array,
        /// and the setter copies the list and stores it as a MultiString.
        /// </summary>
        public IList<string> ProjectDirectoryHistory
        {
            get { return projectDirectoryHistory; }
            set
            {
                projectDirectoryHistory = new string[value.Count];
                value.CopyTo(projectDirectoryHistory, 0);
                using (RegistryKey uiKey = Registry.CurrentUser.OpenSubKey(uiRoot, true))
                {
                    uiKey.SetValue("ProjectDirectoryHistory", projectDirectoryHistory, RegistryValueKind.MultiString);
                }
            }
        }

        private string defaultSnapshotFolder;

        public string DefaultSnapshotFolder
        {
            get { return defaultSnapshotFolder; }
            set
            {
                // Written as REG_SZ only when changed; unlike the load, no trailing backslash is
                // added, so the value keeps the form the caller passes until the next
                // construction.
                if (defaultSnapshotFolder != value)
                {
                    defaultSnapshotFolder = value;
                    using (RegistryKey uiKey = Registry.CurrentUser.OpenSubKey(uiRoot, true))
                    {
                        uiKey.SetValue("DefaultSnapshotFolder", defaultSnapshotFolder, RegistryValueKind.String);
                    }
                }
            }
        }


        private string defaultScriptsFolder;

        public string DefaultScriptsFolder
        {
            get { return defaultScriptsFolder; }
            set
            {
                // Null is ignored and leaves both the field and the registry unchanged.
                if (value == null)
                {
                    return;
                }
                if (defaultScriptsFolder != value)
                {
                    defaultScriptsFolder = value;
                    using (RegistryKey uiKey = Registry.CurrentUser.OpenSubKey(uiRoot, true))
                    {
                        uiKey.SetValue("DefaultScriptsFolder", defaultScriptsFolder, RegistryValueKind.String);
                    }
                }
            }
        }

        private string defaultReportsFolder;

        public string DefaultReportsFolder
        {
            get { return defaultReportsFolder; }
            set
            {
                if (value == null)
                {
                    return;
                }
                if (defaultReportsFolder != value)
                {
                    defaultReportsFolder = value;
                    using (RegistryKey uiKey = Registry.CurrentUser.OpenSubKey(uiRoot, true))
                    {
                        uiKey.SetValue("DefaultReportsFolder", defaultReportsFolder, RegistryValueKind.String);
                    }
                }
            }
        }


        private string backupFilesDirectory;

        public string BackupFilesDirectory
        {
            get { return backupFilesDirectory; }
            set
            {
                if (value == null)
                {
                    return;
                }
                if (backupFilesDirectory != value)
                {
                    backupFilesDirectory = value;
                    using (RegistryKey uiKey = Registry.CurrentUser.OpenSubKey(uiRoot, true))
                    {
                        uiKey.SetValue("BackupFilesDirectory", backupFilesDirectory, RegistryValueKind.String);
                    }
                }
            }
        }


        /// <summary>
        /// Every SetValue overload writes under HKEY_CURRENT_USER and uses the opened key without a
        /// null check, so the key must already exist. A string is stored as REG_SZ.
        /// </summary>
        private static void SetValue(string registryRoot, string name, string value)
        {
            using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(registryRoot, true))
            {
                rk.SetValue(name, value);
            }
        }

        private static void SetValue(string registryRoot, string name, byte[] value)
        {
            using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(registryRoot, true))
            {
                rk.SetValue(name, value, RegistryValueKind.Binary);
            }
        }

        /// <summary>
        /// A bool is stored as a DWORD of 1 or 0, the form the bool GetValue reads back.
        /// </summary>
        private static void SetValue(string registryRoot, string name, bool value)
        {
            using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(registryRoot, true))
            {
                rk.SetValue(name, value ? 1 : 0);
            }
        }


        private static void SetValue(string registryRoot, string name, int value)
        {
            using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(registryRoot, true))
            {
                rk.SetValue(name, value);
            }
        }

        /// <summary>
        /// When the value is missing, the default is first written through SetValue on a separate
        /// writable handle and then read back through rk, so what is returned is what is now
        /// stored. Example: on a first run with no UserProg value, isqlw.exe is stored and
        /// returned.
        /// </summary>
        private static string GetValue(string registryRoot, string name, string defaultAction)
        {
            using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(registryRoot))
            {
                if (rk.GetValue(name) == null)
                {
                    SetValue(registryRoot, name, defaultAction);
                }
                return (string)rk.GetValue(name);
            }
        }

        private static byte[] GetValue(string registryRoot, string name, byte[] defaultAction)
        {
            using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(registryRoot))
            {
                if (rk.GetValue(name) == null)
                {
                    SetValue(registryRoot, name, defaultAction);
                }
                return (byte[])rk.GetValue(name);
            }
        }

        private static bool GetValue(string registryRoot, string name, bool defaultAction)
        {
            using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(registryRoot))
            {
                if (rk.GetValue(name) == null)
                {
                    SetValue(registryRoot, name, defaultAction);
                }
                // Expects a DWORD; a value of another kind, such as a string entered by hand,
                // makes the cast throw InvalidCastException. Any nonzero number reads as true.
                return (int)rk.GetValue(name) != 0;
            }
        }

        private static int GetValue(string registryRoot, string name, int defaultAction)
        {
            using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(registryRoot))
            {
                if (rk.GetValue(name) == null)
                {
                    SetValue(registryRoot, name, defaultAction);
                }
                // Also expects a DWORD; enum settings pass through here and are cast by the
                // caller.
                return (int)rk.GetValue(name);
            }
        }

        /// <summary>
        /// Non-null after construction; the setter saves each new value to WriteToFileOptions.xml.
        /// </summary>
        private ScriptDatabaseInformation globalScriptDBInfo;

        public ScriptDatabaseInformation GlobalScriptDBInfo
        {
            get { return globalScriptDBInfo; }
            // Each assignment overwrites the XML file in UTF-8, creating the folder first if
            // needed. value must not be null, because GetXml is called on it after the field is
            // already set.
            set
            {
                globalScriptDBInfo = value;
                string myLocalAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                string zalrilioFolder = Path.Combine(Path.Combine(myLocalAppData, "ZalriLio"), ApplicationConfiguration.ProductName);
                if (!Directory.Exists(zalrilioFolder))
                {
                    Directory.CreateDirectory(zalrilioFolder);
                }
                string xmlFile = Path.Combine(zalrilioFolder, "WriteToFileOptions.xml");
                using (StreamWriter writer = new StreamWriter(xmlFile, false, Encoding.UTF8))
                {
                    writer.Write(globalScriptDBInfo.GetXml());
                }
            }
        }

        /// <summary>
        /// Set only by the static constructor; false unless the executable was found or the probe
        /// failed.
        /// </summary>
        static private readonly bool queryAnalyzerAvailable;
        static private readonly bool ssms2k5Available;
        static private readonly bool ssms2k8Available;

        static public bool QueryAnalyzerAvailable
        {
            get { return queryAnalyzerAvailable; }
        }

        static public bool SSMS2k5Available
        {
            get { return ssms2k5Available; }
        }

        static public bool SSMS2k8Available
        {
            get { return ssms2k8Available; }
        }

        /// <summary>
        /// Inverse of ViewerTypeAsInt for 0 to 3; any other number, including the -1 that
        /// ViewerTypeAsInt returns for an unlisted value, maps to Default.
        /// </summary>
        private static ViewerType ViewerTypeFromInt(int value)
        {
            switch (value)
            {
                case (0): return ViewerType.QueryAnalyzer;
                case (1): return ViewerType.SSMS2k5;
                case (2): return ViewerType.UserDefined;
                case (3): return ViewerType.Default;
            }
            return ViewerType.Default;
        }

        /// <summary>
        /// These numbers are what the registry stores, so changing them alters how existing
        /// settings are read back by ViewerTypeFromInt.
        /// </summary>
        private static int ViewerTypeAsInt(ViewerType value)
        {
            switch (value)
            {
                case ViewerType.QueryAnalyzer: return 0;
                case ViewerType.SSMS2k5: return 1;
                case ViewerType.UserDefined: return 2;
                case ViewerType.Default: return 3;
            }

            return -1;
        }
    }
}
