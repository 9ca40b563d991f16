/*
 * Defines the option enums for a profiling project and two ApplicationDefinition subclasses, one
 * for a desktop program and one for a web application. Both control their own serialization.
 * GetObjectData writes a Version number along with the fields, and the deserializing constructor
 * reads entries that older data may lack with fallbacks. The properties are plain accessors over
 * the fields, except the desktop class's derived ApplicationType and ProcessName.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;


namespace ZalriLio.Profiler.Engine {
    public enum ProfilerType {
        Performance,
        Memory,
        PerformanceFast
    }

    public enum MethodsToProfile {
        AllDebug,
        All,
        CustomInclude,
        CustomExclude,
    }

    public enum AppType {
        Desktop,
        Web,
        COMPlus,
        Service,
        Assembly,
    }

    public enum IISVersion {
        IIS5,
        IIS6,
        IIS7,
        Unknown
    }

    public enum AppPoolIdentityType {
        LocalSystem,
        LocalService,
        NetworkService,
        SpecificUser,
    }

    public enum Win32AppType {
        Standard,
        XBAP
    }

    /// <summary>
    /// Desktop target: an executable path, its parameters and a start path.
    /// </summary>
    [Serializable]
    public sealed class Win32ApplicationDefinition : ApplicationDefinition, ISerializable {
        private string applicationPath;
        private string parameters;
        private string startPath;

        public Win32ApplicationDefinition() {

        }

        public override AppType Type {
            get {
                return AppType.Desktop;
            }
        }

        public Win32ApplicationDefinition( string applicationPath, string parameters ) {
            this.applicationPath = applicationPath;
            this.parameters = parameters;
        }
        public Win32ApplicationDefinition( string applicationPath, string parameters, string startPath ) {
            this.applicationPath = applicationPath;
            this.parameters = parameters;
            this.startPath = startPath;
        }
        #region ISerializable Members

        /// <summary>
        /// Writes format version 2, but the reading constructor never reads Version back and
        /// depends only on which entries exist.
        /// </summary>
        public void GetObjectData( SerializationInfo info, StreamingContext context ) {
            info.AddValue( "Version", 2f );
            info.AddValue( "ApplicationPath", applicationPath );
            info.AddValue( "Parameters", parameters );
            info.AddValue( "StartPath", startPath );
        }

        /// <summary>
        /// Parameters and ApplicationPath must be present or deserialization fails. A missing
        /// StartPath makes GetString throw and is read as an empty string.
        /// </summary>
        public Win32ApplicationDefinition( SerializationInfo info, StreamingContext context ) {
            parameters = info.GetString( "Parameters" );
            applicationPath = info.GetString( "ApplicationPath" );
            try {
                startPath = info.GetString( "StartPath" );
            } catch {
                startPath = "";
            }
        }
        #endregion

        public string ApplicationPath {
            get { return applicationPath; }
            set { applicationPath = value; }
        }

        /// <summary>
        /// For a standard program this is the path itself; for an XBAP it is PresentationHost.exe
        /// in the system directory. The default case is never reached, since ApplicationType only
        /// returns two values.
        /// </summary>
        public string ProcessName {
            get {
                switch ( this.ApplicationType ) {
                    case Win32AppType.Standard:
                        return this.ApplicationPath;

                    case Win32AppType.XBAP:
                        return Path.Combine( System.Environment.SystemDirectory, "PresentationHost.exe" );

                    default:
                        throw new Exception( "Unknown ApplicationType while getting Process Name" );
                }
            }
        }

        public string StartPath {
            get { return startPath; }
            set { startPath = value; }
        }

        public string Parameters {
            get { return parameters; }
            set { parameters = value; }
        }

        /// <summary>
        /// Decided by the path's ending, ignoring case: "Browser.XBAP" gives XBAP and anything else
        /// Standard. A null ApplicationPath throws NullReferenceException here and in ProcessName.
        /// </summary>
        public Win32AppType ApplicationType {
            get {
                if ( this.ApplicationPath.ToLower().EndsWith( ".xbap" ) ) {
                    return Win32AppType.XBAP;
                }	
                return Win32AppType.Standard;
            }
        }
    }

    public enum WebApplicationHostType {
        IIS,
        WebDev
    }

    public enum FrameworkVersion {
        OnePointOne,
        Two,
        Three
    }

    /// <summary>
    /// Web target: host kind, browse URL, disk path, virtual directory, IIS version, worker-process
    /// choice, a port and ASP credentials.
    /// </summary>
    [Serializable]
    public sealed class WebApplicationDefinition : ApplicationDefinition, ISerializable {
        private string machineName;
        /// <summary>
        /// Backs the FrameworkVersion property and starts at Two.
        /// </summary>
        private FrameworkVersion dotNetTwo = FrameworkVersion.Two;
        private WebApplicationHostType hostType;
        private string browseURL;
        private int newPort;
        private string diskPath;
        private string virtualDirectory;
        private IISVersion iisVersion;
        private bool profileInNewWP;
        private string aspUsername;
        private string aspPassword;

        /// <summary>
        /// Defaults to an IIS-hosted application.
        /// </summary>
        public WebApplicationDefinition()
            : this( WebApplicationHostType.IIS ) {
        }

        /// <summary>
        /// Sets every default except two: machineName stays null and dotNetTwo keeps its
        /// initializer value, Two. The deserializing constructor relies on these defaults for data
        /// that lacks the newer entries.
        /// </summary>
        public WebApplicationDefinition( WebApplicationHostType hostType ) {
            this.HostType = hostType;
            this.browseURL = String.Empty;
            this.diskPath = String.Empty;
            this.virtualDirectory = String.Empty;
            this.iisVersion = IISVersion.Unknown;
            this.profileInNewWP = true;
            this.newPort = 8013;
            this.aspUsername = String.Empty;
            this.aspPassword = String.Empty;
        }

        public override AppType Type {
            get {
                return AppType.Web;
            }
        }

        #region ISerializable Members

        /// <summary>
        /// Writes format version 3 with all eleven fields, storing the enum fields as enum values,
        /// which the reader expects only when the version is above 2.9.
        /// </summary>
        public void GetObjectData( SerializationInfo info, StreamingContext context ) {
            info.AddValue( "Version", 3f );
            info.AddValue( "MachineName", this.machineName );
            info.AddValue( "DotNetTwo", this.dotNetTwo );
            info.AddValue( "HostType", this.hostType );
            info.AddValue( "BrowseURL", this.browseURL );
            info.AddValue( "NewPort", this.newPort );
            info.AddValue( "DiskPath", this.diskPath );
            info.AddValue( "VirtualDirectory", this.virtualDirectory );
            info.AddValue( "IISVersion", this.iisVersion );
            info.AddValue( "ProfileInNewWP", this.profileInNewWP );
            info.AddValue( "ASPUsername", this.aspUsername );
            info.AddValue( "ASPPassword", this.aspPassword );
        }

        /// <summary>
        /// Reads any saved version; missing entries keep the defaults set by the host-type
        /// constructor.
        /// </summary>
        public WebApplicationDefinition( SerializationInfo info, StreamingContext context )
            : this( WebApplicationHostType.IIS ) {
            // Read outside any try, so data without MachineName makes the whole deserialization
            // fail.
            machineName = info.GetString( "MachineName" );

            float version;
            try {
                // Data without a Version entry is treated as version 0.
                version = info.GetSingle( "Version" );
            } catch { version = 0; }

            try {
                // Versions above 2.9, such as the 3f written above, read DotNetTwo as an enum.
                // Version 2f or a missing version (0) reads it as a bool, with true giving Two and
                // false OnePointOne. A missing or mistyped entry is caught and leaves Two.
                if ( version > 2.9 ) {
                    this.dotNetTwo = (FrameworkVersion)info.GetValue( "DotNetTwo", typeof( FrameworkVersion ) );
                } else {
                    this.dotNetTwo = info.GetBoolean( "DotNetTwo" ) ? FrameworkVersion.Two : FrameworkVersion.OnePointOne;
                }
            } catch { }

            try {
                // Only data above version 2.9 is read for these nine entries, and older data keeps
                // the constructor defaults (IIS, port 8013, empty strings, Unknown, new worker
                // process on). Reading stops at the first failing entry, keeps those already
                // assigned, and logs the error instead of rethrowing.
                if ( version > 2.9 ) {
                    this.HostType = (WebApplicationHostType)info.GetValue( "HostType", typeof( WebApplicationHostType ) );
                    this.browseURL = info.GetString( "BrowseURL" );
                    this.newPort = info.GetInt32( "NewPort" );
                    this.diskPath = info.GetString( "DiskPath" );
                    this.virtualDirectory = info.GetString( "VirtualDirectory" );
                    this.iisVersion = (IISVersion)info.GetValue( "IISVersion", typeof( IISVersion ) );
                    this.profileInNewWP = info.GetBoolean( "ProfileInNewWP" );
                    this.aspUsername = info.GetString( "ASPUsername" );
                    this.aspPassword = info.GetString( "ASPPassword" );
                }
            } catch ( Exception ex ) {
                Logger.WriteLine( "Exception deserializing project: " + ex.Message );
            }
        }

        #endregion

        public string MachineName {
            get { return machineName; }
            set { machineName = value; }
        }

        /// <summary>
        /// Backed by dotNetTwo and serialized under the DotNetTwo name.
        /// </summary>
        public FrameworkVersion FrameworkVersion {
            get { return dotNetTwo; }
            set { dotNetTwo = value; }
        }

        public WebApplicationHostType HostType {
            get { return hostType; }
            set { hostType = value; }
        }

        public string DiskPath {
            get { return diskPath; }
            set { diskPath = value; }
        }

        public string BrowseURL {
            get { return browseURL; }
            set { browseURL = value; }
        }

        public string VirtualDirectory {
            get { return virtualDirectory; }
            set { virtualDirectory = value; }
        }

        public IISVersion IISVersion {
            get { return iisVersion; }
            set { iisVersion = value; }
        }

        public bool ProfileInNewWP {
            get { return profileInNewWP; }
            set { profileInNewWP = value; }
        }

        public string ASPUsername {
            get { return aspUsername; }
            set { aspUsername = value; }
        }

        public string ASPPassword {
            get { return aspPassword; }
            set { aspPassword = value; }
        }

        /// <summary>
        /// Starts at 8013 unless deserialized data supplies another value.
        /// </summary>
        public int NewPort {
            get { return newPort; }
            set { newPort = value; }
        }
    }
}
