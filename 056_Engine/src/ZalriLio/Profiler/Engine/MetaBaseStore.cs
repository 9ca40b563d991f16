namespace ZalriLio.Profiler.Engine
{
    using System;
    using System.Collections;
    using System.DirectoryServices;
    using System.Diagnostics;
    using System.IO;
    using System.Threading;
    using Microsoft.Win32;

    /// <summary>
    /// MetaBase access wrapper
    /// </summary>
    public sealed class MetaBaseStore
    {
        #region static 

        /// <summary>
        /// The one and only instance of MetaBaseStore
        /// </summary>
        private static MetaBaseStore _value = null;

        /// <summary>
        /// Set only after Init has started the parse thread; Singleton checks it again under a
        /// lock, so Init runs only once.
        /// </summary>
        private static volatile bool _initialized = false;

        private static ManualResetEvent _ready = new ManualResetEvent(false);

        ///<summary>
        /// Retrieve the singleton instance of the MetaBaseStore.  
        ///</summary>
        public static MetaBaseStore Singleton
        {
            get
            {
                if (!_initialized)
                {
                    lock (_ready)
                    {
                        if (!_initialized)
                        {
                            Init();
                        }
                    }
                }
                // Blocks until RunParse has finished the first metabase read, whether it succeeded
                // or threw.
                _ready.WaitOne();
                return _value;
            }
        }

        /// <summary>
        /// Creates the singleton instance of the MetaBaseStore. Should only be called
        /// by Singleton.
        /// </summary>
        public static void Init()
        {
            // The instance is published before the parse thread starts, so _value is never null
            // once _ready is set.
            _value = new MetaBaseStore();

            // It's crucial that this retrieval thread runs at Lowest priority, since it may take
            // a while on sites with many virtual directories and/or a slowish IIS metabase server.
            new Thread(new ThreadStart(_value.RunParse)) { Priority = ThreadPriority.Lowest }.Start();
            _initialized = true;
        }

        #endregion static

        #region instance

        /// <summary>
        /// stores the URLS as they are parsed from the IIS meta base
        /// </summary>
        private Hashtable _hashURLEntryObjects;

        /// <summary>
        /// Keeps track of the host headers we've got in the metabase
        /// </summary>
        private Hashtable _hostHeaderHashtable;

        private bool _enabled;

        private MetaBaseStore()
        {
            _hashURLEntryObjects = new Hashtable();    // stores WebAppEntry
            _hostHeaderHashtable = new Hashtable();
        }

        private void RunParse()
        {
            try
            {
                this.Parse();
            }
            finally
            {
                // Set in finally so readers of Singleton are released even if Parse throws.
                _ready.Set();
            }
        }

        /// <summary>
        /// Rebuild the URL mapping
        /// </summary>
        public void Parse()
        {
            // Set before reading so UrlList and HostHeaderNames do not start a second read of the
            // metabase.
            _enabled = true;
            // Both tables are cleared together so stale URLs and host headers from an earlier read
            // never survive a rebuild.
            _hashURLEntryObjects.Clear();
            _hostHeaderHashtable.Clear();
            ReadMetabase();
        }

        /// <summary>
        /// The list of all the URLS that are managed by this metabase.
        /// </summary>
        public string[] UrlList
        {
            get
            {
                // Only reads here if Parse has not already run; the flag is never reset, so this
                // happens at most once per instance.
                if (!_enabled)
                {
                    _enabled = true;
                    ReadMetabase();
                }

                // Keys are copied out and sorted, so callers get a snapshot that later rebuilds do
                // not change.
                string[] result = new string[_hashURLEntryObjects.Keys.Count];
                _hashURLEntryObjects.Keys.CopyTo(result, 0);
                Array.Sort(result);

                return result;
            }
        }

        public string[] HostHeaderNames
        {
            get
            {
                if (!_enabled)
                {
                    _enabled = true;
                    ReadMetabase();
                }

                string[] result = new string[_hostHeaderHashtable.Keys.Count];
                _hostHeaderHashtable.Keys.CopyTo(result, 0);
                Array.Sort(result);

                return result;
            }
        }

        internal bool ContainsUrl(string url)
        {
            // Hashtable returns null for a missing key instead of throwing, so an unknown URL
            // simply gives false.
            object retObj = _hashURLEntryObjects[url];
            if (retObj == null)
            {
                return false;
            }
            return true;
        }

        internal WebAppEntry FindEntry(string url)
        {
            object retObj = _hashURLEntryObjects[url];
            if (retObj == null)
            {
                return null;
            }
            return retObj as WebAppEntry;
        }

        /// <summary>
        /// Determines an appropriate framework directory.
        /// </summary>
        /// <returns>.NET framework directory</returns>
        /// <remarks>
        /// The algorithm works as follows:
        /// 1. We look for a ScriptMaps entry for .aspx on the root web (W3SVC/1) - and if there is
        /// one, we use that.
        /// 2. Otherwise we assume default by computing the most recent ASP.NET directory
        /// on the machine
        /// </remarks>
        internal string GetDefaultFrameworkDirectory()
        {
            string directory;

            try
            {
                string path = "IIS://localhost/w3svc/1";
                using (DirectoryEntry de = new DirectoryEntry(path))
                {
                    PropertyValueCollection propCollection = de.Properties["ScriptMaps"];

                    foreach (string property in propCollection)
                    {
                        if (property.StartsWith(".aspx"))
                        {
                            // A script map entry is ".aspx," followed by the DLL path and a comma;
                            // skipping 6 characters drops ".aspx,", and the path runs up to the next
                            // comma. For ".aspx,C:\x\aspnet_isapi.dll,1" it yields
                            // "C:\x\aspnet_isapi.dll".
                            string filename = property.Substring(6, property.Substring(6).IndexOf(","));

                            FileVersionInfo version = FileVersionInfo.GetVersionInfo(filename);
                            Logger.WriteLine("DefaultFrameworkDirectory determined from script map for IIS://localhost/w3svc/1");

                            return Path.GetDirectoryName(version.FileName);
                        }
                    }
                }

                Logger.WriteLine("DefaultFrameworkDirectory will be the most recent .NET Framework installed");
                // Reached when the root site has no .aspx script map.
                directory = this.GetMostRecentFrameworkDirectory();
            }
            catch (Exception)
            {
                Logger.WriteLine("DefaultFrameworkDirectory will be the most recent .NET Framework installed");
                directory = this.GetMostRecentFrameworkDirectory();
            }

            return directory;
        }

        internal Version GetDefaultFrameworkVersion()
        {
            Version result;

            try
            {
                string path = "IIS://localhost/w3svc/1";
                Logger.WriteLine("Computing the default framework version; metabase path = {0}", path);

                using (DirectoryEntry de = new DirectoryEntry(path))
                {
                    PropertyValueCollection propCollection = de.Properties["ScriptMaps"];

                    foreach (string property in propCollection)
                    {
                        if (property.StartsWith(".aspx"))
                        {
                            string filename = property.Substring(6, property.Substring(6).IndexOf(","));

                            FileVersionInfo version = FileVersionInfo.GetVersionInfo(filename);
                            // ProductVersion of the mapped DLL is taken as the framework version.
                            Version frameworkVersion = new Version(version.ProductVersion);

                            Logger.WriteLine("DefaultFrameworkVersion determined from script map for IIS://localhost/w3svc/1");

                            return frameworkVersion;
                        }
                    }
                }

                Logger.WriteLine("DefaultFrameworkVersion will be the most recent .NET Framework installed");
                result = this.GetMostRecentFrameworkVersion();
            }
            catch (Exception)
            {
                Logger.WriteLine("DefaultFrameworkVersion will be the most recent .NET Framework installed");
                result = this.GetMostRecentFrameworkVersion();
            }

            return result;
        }


        internal string GetFrameworkDirectory(string url)
        {
            // Throws NullReferenceException for a URL that is not in the table; callers should
            // check ContainsUrl first.
            string path = ((WebAppEntry)_hashURLEntryObjects[url]).GetPath();

            using (DirectoryEntry de = new DirectoryEntry(path))
            {
                PropertyValueCollection propCollection = de.Properties["ScriptMaps"];

                foreach (string property in propCollection)
                {
                    if (property.StartsWith(".aspx"))
                    {
                        // The next line extracts the DLL file name.

                        string filename = property.Substring(6, property.Substring(6).IndexOf(","));
                        string directory = Path.GetDirectoryName(filename);

                        return directory;
                    }
                }
            }


            //otherwise there was no aspx mapping for this DirectoryEntry - then we can simply use the default framework
            //in this case.
            return this.GetDefaultFrameworkDirectory();
        }

        private string GetMostRecentFrameworkDirectory()
        {
            RegistryKey netKey = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\.NETFramework", false);
            // OpenSubKey returns null if the key is absent, and the GetValue call then throws.
            string baseDir = (string)netKey.GetValue("InstallRoot");

            netKey.Close();

            if (baseDir == null)
            {
                throw new Exception("Couldn't locate the .NET base directory");
            }

            //Work out what the most recent framework version is... 
            string[] subDirs = Directory.GetDirectories(baseDir);
            Version maxVersion = null;
            string maxVersionDirectory = string.Empty;

            // Picks the subdirectory whose aspnet_isapi.dll has the highest ProductVersion;
            // directories without the DLL are skipped.
            foreach (string dir in subDirs)
            {
                try
                {
                    FileVersionInfo fileVersion = FileVersionInfo.GetVersionInfo(dir + @"\aspnet_isapi.dll");
                    Version dirVersion = new Version(fileVersion.ProductVersion);

                    if (maxVersion == null)
                    {
                        maxVersion = dirVersion;
                        maxVersionDirectory = Path.GetDirectoryName(fileVersion.FileName);
                    }
                    else if (dirVersion > maxVersion)
                    {
                        maxVersion = dirVersion;
                        maxVersionDirectory = Path.GetDirectoryName(fileVersion.FileName);
                    }
                }
                catch (FileNotFoundException)
                {
                    //This is not an error.  It's just that we've found a subdirectory of the framework
                    //directory that doesn't contain the aspnet_isapi.dll.  So just continue on to the
                    //next subdir.
                }
            }

            // No subdirectory held aspnet_isapi.dll.
            if (maxVersion == null)
            {
                throw new Exception("Couldn't identify .NET framework version");
            }

            return maxVersionDirectory;
        }

        public Version GetMostRecentFrameworkVersion()
        {
            Logger.WriteLine("Computing the most recent framework version");

            RegistryKey netKey = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\.NETFramework", false);
            string baseDir = (string)netKey.GetValue("InstallRoot");

            netKey.Close();

            if (baseDir == null)
            {
                Logger.WriteLine("Couldn't locate the .NET base directory");
                throw new Exception("Couldn't locate the .NET base directory");
            }

            //Work out what the most recent framework version is... 
            string[] subDirs = Directory.GetDirectories(baseDir);
            Version maxVersion = null;

            foreach (string dir in subDirs)
            {
                try
                {
                    FileVersionInfo fileVersion = FileVersionInfo.GetVersionInfo(dir + @"\aspnet_isapi.dll");
                    Version dirVersion = new Version(fileVersion.ProductVersion);

                    if (maxVersion == null)
                    {
                        maxVersion = dirVersion;
                    }
                    else if (dirVersion > maxVersion)
                    {
                        maxVersion = dirVersion;
                    }
                }
                catch (FileNotFoundException)
                {
                    //This is not an error.  It's just that we've found a subdirectory of the framework
                    //directory that doesn't contain the aspnet_isapi.dll.  So just continue on to the
                    //next subdir.
                }
            }

            if (maxVersion == null)
            {
                throw new Exception("Couldn't identify .NET framework version");
            }

            return maxVersion;
        }

        public Version GetFrameworkVersion(string url)
        {
            // Same precondition as GetFrameworkDirectory: the URL must already be in the table.
            string path = ((WebAppEntry)_hashURLEntryObjects[url]).GetPath();

            Logger.WriteLine("Computing the framework version; metabase path = {0}", path);

            using (DirectoryEntry de = new DirectoryEntry(path))
            {
                PropertyValueCollection propCollection = de.Properties["ScriptMaps"];

                foreach (string property in propCollection)
                {
                    if (property.StartsWith(".aspx"))
                    {
                        // The next line extracts the DLL file name.

                        string filename = property.Substring(6, property.Substring(6).IndexOf(","));

                        FileVersionInfo version = FileVersionInfo.GetVersionInfo(filename);
                        Version frameworkVersion = new Version(version.ProductVersion);

                        Logger.WriteLine("Framework version determined from script map {0}", frameworkVersion.ToString());

                        return frameworkVersion;
                    }
                }
            }

            //otherwise there was no aspx mapping for this DirectoryEntry - then we can simply use the default framework
            //in this case.
            Version v = this.GetDefaultFrameworkVersion();
            Logger.WriteLine("Unable to determine .NET Framework version from scriptMaps so using default {0}", v.ToString());
            return v;
        }

        /// <summary>
        /// Slow.
        /// </summary>
        internal void ReadMetabase()
        {
            try
            {
                using (DirectoryEntry de = new DirectoryEntry("IIS://localhost/w3svc"))
                {
                    de.RefreshCache();

                    foreach (DirectoryEntry child in de.Children)
                    {
                        using (child)
                        {
                            string type = child.SchemaClassName.ToLower();

                            // Only enumerate the subdirectories of Web Sites.
                            if (type == "iiswebserver")
                            {
                                ArrayList pathArray = new ArrayList();
                                // appRoots is per site, so the same application root is listed only once
                                // within a site.
                                Hashtable appRoots = new Hashtable();
                                ParseVirtualDirectories(child, pathArray, appRoots, string.Empty);
                                PopulateUpdateInfo(child, pathArray);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        private void PopulateUpdateInfo(DirectoryEntry serverEntry, ArrayList pathArray)
        {
            PropertyValueCollection bindings = serverEntry.Properties["ServerBindings"];
            int state = (int)serverEntry.Properties["ServerState"].Value;
            // Stopped or paused sites are left out of the URL table.
            if (state != 2)    // State 2 is running.
            {
                return;
            }

            // The extra 5 characters skip "/Root" after the site path, so
            // GetFullPath().Substring(pathStart) leaves the part of the URL below the site root.
            int pathStart = serverEntry.Path.Length + 5;
            int bindingsCount = bindings.Count;
            // The metabase entry name of a site is its numeric id, e.g. "1" for W3SVC/1.
            int siteId = Convert.ToInt32(serverEntry.Name);

            foreach (WebAppEntry p in pathArray)
            {
                p.SiteId = siteId;
            }

            // Every binding writes HostName, Port and HostHeader onto the same entries, so the
            // last binding's values stay on them while each binding adds its own URL keys.
            for (int i = 0; i < bindingsCount; i++)
            {
                string bArray = bindings[i].ToString();
                this.PopulateUpdateInfo(bArray, pathArray, pathStart);
            }
        }

        private void PopulateUpdateInfo(string binding, ArrayList pathArray, int pathStart)
        {
            // Bindings look like:
            //  ":80:"
            //  ":80:host1"
            //  ":80:host1.host2"
            //  "127.120.32.105:80:"
            //  "127.120.32.105:80:host1"
            //  "127.120.32.105:80:host1.host2"

            string[] bindingParts = binding.Split(new[] { ':' });
            string serverIp = bindingParts[0];
            // Throws if the port part is not numeric; ReadMetabase swallows the exception, which
            // stops the read at that point.
            int serverPort = Convert.ToInt32(bindingParts[1]);
            string hostHeader = bindingParts[2];
            AddHostHeaderName(hostHeader);

            foreach (WebAppEntry url in pathArray)
            {
                url.HostName = serverIp;
                url.Port = serverPort;
                url.HostHeader = hostHeader;

                // Calculate the three possible meta-base URLs for the web site.
                string urlPath = "http://";
                if (serverIp.Length > 0)
                {
                    string key = urlPath;
                    key += serverIp;

                    if (serverPort != 80)
                    {
                        key += ":" + serverPort;
                    }
                    key += url.GetFullPath().Substring(pathStart);

                    _hashURLEntryObjects[key] = url;
                }
                if (hostHeader.Length > 0)
                {
                    string key = urlPath;
                    key += hostHeader;
                    if (serverPort != 80)
                    {
                        key += ":" + serverPort;
                    }
                    key += url.GetFullPath().Substring(pathStart);

                    _hashURLEntryObjects[key] = url;
                }
                if ((serverIp.Length == 0) && (hostHeader.Length == 0))
                {
                    urlPath += "localhost";
                    if (serverPort != 80)
                    {
                        urlPath += ":" + serverPort;
                    }
                    urlPath += url.GetFullPath().Substring(pathStart);

                    _hashURLEntryObjects[urlPath] = url;
                }
            }
        }

        private void AddHostHeaderName(string hostHeader)
        {
            // Empty host headers are not recorded, and duplicates are stored only once.
            if ((hostHeader.Length != 0) && (_hostHeaderHashtable[hostHeader] == null))
            {
                _hostHeaderHashtable[hostHeader] = true;
            }
        }

        private void ParseVirtualDirectories(DirectoryEntry parent, ArrayList pathArray, Hashtable appRoots, string parentPath)
        {
            foreach (DirectoryEntry child in parent.Children)
            {
                // Upper-cased so schema class names match regardless of case.
                string type = child.SchemaClassName.ToUpper();

                if (type == "IISWEBVIRTUALDIR" || type == "IISWEBDIRECTORY")
                {
                    string physicalPath;
                    if (type == "IISWEBVIRTUALDIR")
                    {
                        physicalPath = (string)child.Properties["Path"].Value;
                    }
                    else
                    {
                        // ASP.NET can't do anything with sub directories that aren't flagged
                        // up as apps so we don't need to worry about then having different
                        // physical path (mappings) since they inherit their parents anyway.
                        physicalPath = Path.Combine(parentPath, child.Name);
                    }

                    string appRoot = (string)child.Properties["AppRoot"].Value;
                    string appPoolId = null;
                    try
                    {
                        // Reading AppPoolId can throw, in which case it stays null.
                        appPoolId = (string)child.Properties["AppPoolId"].Value;
                    }
                    catch
                    {
                        // An exception will occur if AppPoolId is not set (such as if the
                        // metabase is IIS 5).
                    }

                    // We only list each application root once.
                    if (!appRoots.ContainsKey(appRoot))
                    {
                        // Try to determine default name
                        //
                        // We no longer require an 'aspx' mapping on the default document - the only
                        // important thing is that we can determine the default page correctly.   
                        // Some applications have default pages that do not have .aspx, some are
                        // actually .asmx, and some are just directories that need treating as applications.
                        // 
                        bool found = false;

                        string defaultDoc = (string)child.Properties["DefaultDoc"].Value;

                        // Add some defaults - the defaults inherit from the parent site so it's always more likely
                        // that the directory contains the default ASP.NET page file than anything else
                        ArrayList defaults = new ArrayList();
                        // These three names are tried before the site's DefaultDoc list; the first
                        // file found wins and becomes the entry's default page.
                        defaults.Add("WebForm1.aspx");
                        defaults.Add("Service1.asmx");
                        defaults.Add("default.aspx");
                        if (defaultDoc != null)
                        {
                            foreach (string newname in defaultDoc.Split(','))
                            {
                                defaults.Add(newname);
                            }
                        }

                        // Look for the first page that exists.
                        foreach (string filename in defaults)
                        {
                            // Check for the existence of the default document.
                            string defaultFile = Path.Combine(physicalPath, filename);

                            if (File.Exists(defaultFile))
                            {
                                // if we've actually got a valid default file then we go ahead and create the object.
                                WebAppEntry urlObj = new WebAppEntry(child.Path, filename);
                                urlObj.AppPoolId = appPoolId;

                                pathArray.Add(urlObj);
                                // Adding the root only on success lets a later child with the same
                                // AppRoot still be tried.
                                appRoots.Add(appRoot, appRoot);

                                found = true;
                                break;
                            }
                        }

                        //If we didn't find the file and the directory is a valid directory (potentially
                        // containing HTML pages, then we'd like to profile it)
                        if (!found && Directory.Exists(physicalPath))
                        {
                            WebAppEntry urlObject = new WebAppEntry(child.Path);
                            pathArray.Add(urlObject);
                            appRoots.Add(appRoot, appRoot);
                        }
                    }

                    // Find any applications root in sub-directories of this application that
                    // haven't already been listed.
                    if (Directory.Exists(physicalPath))
                    {
                        this.ParseVirtualDirectories(child, pathArray, appRoots, physicalPath);
                    }
                }
            }
        }

        #endregion instance
    }
}
