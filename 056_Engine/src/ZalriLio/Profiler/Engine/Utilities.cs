/*
 * Gathers static helpers for the profiler engine. They cover event-log writing that never throws
 * and a check that a web host name refers to this machine. They also cover registry lookup with a
 * default, binary-serialization copies, file hashing and licence classification. Others check that
 * a program is a local .NET executable on a supported runtime, convert the XML report to HTML, and
 * supply a cached, writable temp folder with unique names under it. The only state the helpers
 * share is the cached temp path, which TempPath fills on first use and GetTempFilename reuses.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Xml.Xsl;
using System.ComponentModel;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using ZalriLio.Licensing.Client;
using ZalriLio.Profiler.Transfer;

namespace ZalriLio.Profiler.Engine {
    /// <summary>
    /// These are the outcomes of inspecting an executable. CheckFileVersion turns every one except
    /// DotNetFileAndValidRuntime into an exception.
    /// </summary>
    public enum FileStatus {
        UnableToOpenFile,
        InvalidWin32FileFormat,
        Win32File,
        DotNetFileAndInvalidRuntime,
        DotNetFileAndValidRuntime
    }

    public sealed partial class Utilities {
        public Utilities() {
        }

        /// <summary>
        /// Cache for TempPath: null until the first read, then reused by later reads.
        /// </summary>
        private static string _tempPath;

        //Always use this when we write to the event log.  This writes to the event log via the ANTS Profiler event source.
        public static void SafeEventLogWrite( string message, EventLogEntryType type ) {
            try {
                // A missing or unwritable event source raises Win32Exception or SecurityException,
                // which are swallowed so logging never breaks the caller.
                EventLog.WriteEntry( "ANTS Profiler", message, type );
            } catch ( System.ComponentModel.Win32Exception ) {
            } catch ( System.Security.SecurityException ) {
            }
        }

        /// <summary>
        /// Returns normally if host refers to this machine and throws otherwise. The checks run in
        /// order: loopback names, this machine's DNS names and addresses, IIS host header names,
        /// and last a DNS lookup of host itself, whose addresses must be loopback or local. A name
        /// that DNS cannot resolve makes Dns.GetHostEntry throw before the final message is
        /// reached.
        /// </summary>
        public static void ValidateHostName( string host ) {
            string[] names = MetaBaseStore.Singleton.HostHeaderNames;

            // Lowercased so that the later comparisons, which lowercase their other side, ignore
            // case.
            host = host.ToLower();

            if ( host == "localhost" )
                return;

            if ( host.StartsWith( "127.0.0." ) )
                return;

            string localName = System.Net.Dns.GetHostName();
            IPHostEntry localHostEntry = Dns.GetHostEntry( localName );

            if ( host.ToLower() == localHostEntry.HostName.ToLower() ) {
                foreach ( string alias in localHostEntry.Aliases ) {
                    if ( host == alias.ToLower() )
                        return;
                }
            }

            // Catches IP literals, such as one of this machine's own addresses.
            foreach ( IPAddress address in localHostEntry.AddressList ) {
                if ( address.ToString() == host )
                    return;
            }

            if ( names != null ) {
                // BinarySearch only finds host if HostHeaderNames is lowercase and sorted by the
                // default string comparison.
                if ( Array.BinarySearch( names, host ) >= 0 )
                    return;
            }

            // As a last resort, host is resolved and accepted if any of its addresses is loopback
            // or matches a local address, for example another DNS name that points at this
            // machine.
            IPHostEntry remoteHostEntry = Dns.GetHostEntry( host );

            foreach ( IPAddress address in remoteHostEntry.AddressList ) {
                if ( address.ToString().StartsWith( "127.0.0." ) )
                    return;

                foreach ( IPAddress address2 in localHostEntry.AddressList ) {
                    if ( address2.ToString() == address.ToString() )
                        return;
                }
            }

            string error = string.Format( "Machine {0} is not local. ANTS Profiler cannot profile remote web applications. Please edit your project and choose a local web page.", host );
            throw new Exception( error );
        }


        /// <summary>
        /// Reads a value from the profiler's key under HKLM, opened read-only. A missing key or a
        /// missing value both give defaultValue.
        /// </summary>
        public static object GetRegistryEntry( string valueName, object defaultValue ) {
            RegistryKey key = Registry.LocalMachine.OpenSubKey( @"Software\ZalriLio\ANTS Profiler\3", false );
            if ( key == null )
                return defaultValue;

            object valueObject = key.GetValue( valueName, defaultValue );
            key.Close();

            return valueObject;
        }

        /// <summary>
        /// Makes a deep copy by serializing to bytes and back, so Project and everything it
        /// references must be serializable.
        /// </summary>
        public static Project CreateCopyOfProject( Project project ) {
            byte[] projectAsByteArray = ObjectToBinary( project );
            object projectCopyAsObject = CreateObjectFromBinary( projectAsByteArray, typeof( Project ) );

            return (Project)projectCopyAsObject;
        }

        /// <summary>
        /// An empty array gives a new instance from type's parameterless constructor. Otherwise
        /// type is not consulted, and the result's type comes from the serialized data.
        /// </summary>
        public static object CreateObjectFromBinary( byte[] data, Type type ) {
            if ( data.Length == 0 ) {
                return Activator.CreateInstance( type );
            }

            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf =
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            // The bytes are copied into the stream, which is then rewound because Deserialize
            // reads from the current position.
            MemoryStream ms = new MemoryStream();
            ms.Write( data, 0, data.Length );
            ms.Seek( 0, SeekOrigin.Begin );

            object copiedObject = bf.Deserialize( ms );

            return copiedObject;
        }

        /// <summary>
        /// Produces the bytes CreateObjectFromBinary reads back; ToArray returns only the written
        /// bytes, not the stream's spare capacity.
        /// </summary>
        public static byte[] ObjectToBinary( object instance ) {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf =
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            MemoryStream ms = new MemoryStream();

            bf.Serialize( ms, instance );

            byte[] result = ms.ToArray();
            return result;
        }

        /// <summary>
        /// Returns the file's 16-byte MD5 with HasHash true. Any failure, such as a missing or
        /// unreadable file, gives HasHash false and a null Hash instead of throwing.
        /// </summary>
        public static FileHash GetHashForFile( string fileName ) {
            FileHash result = new FileHash();
            try {
                // The file is opened for reading only and shared with other readers and writers,
                // so a read-only file or one open elsewhere can still be hashed.
                using ( FileStream stream = new FileStream( fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite ) ) {
                    MD5 md5 = new MD5CryptoServiceProvider();
                    byte[] hash = md5.ComputeHash( stream );
                    result.Hash = hash;
                    result.HasHash = true;
                    return result;
                }
            } catch ( Exception ) {
                //no need for any real error handling - if we get an error, then don't save the hash.
                result.Hash = null;
                result.HasHash = false;
                return result;
            }
        }

        private static Licence CurrentLicence {
            get {
                return Licence.GetLicence( 5, "ANTS Profiler", 3, 0 );
            }
        }

        /// <summary>
        /// An active trial or an activated professional edition maps to Professional, and an
        /// activated standard edition to Standard. Everything else, including an expired trial,
        /// maps to Unlicensed. Edition names are compared case-sensitively.
        /// </summary>
        internal static LicenseType CurrentLicenseType {
            get {
                Licence licence = CurrentLicence;

                if ( ( !licence.Activated && licence.TrialStatus == TrialStatus.Current ) ||
                    ( licence.Edition == "professional" && licence.Activated ) ) {
                    return LicenseType.Professional;
                } else if ( licence.Edition == "standard" && licence.Activated ) {
                    return LicenseType.Standard;
                }

                return LicenseType.Unlicensed;
            }
        }

        /// <summary>
        /// Throws unless fileName names an existing local .NET executable on a supported runtime,
        /// so returning normally is the success signal. The checks run in order: empty, remote,
        /// missing, then the executable header status.
        /// </summary>
        public static void CheckFileVersion( string fileName ) {
            if ( fileName == null )
                throw new Exception( "There is no application to profile. Please edit your project and choose a valid application." );

            if ( fileName.Length == 0 )
                throw new Exception( "There is no application to profile. Please edit your project and choose a valid application." );

            // Rejects UNC paths such as \\server\share\app.exe; a path starting with a single
            // backslash is rejected too.
            if ( fileName.StartsWith( "\\" ) ) {
                string error = string.Format( "Application {0} is located on another machine. ANTS Profiler cannot profile remote applications. Please edit your project and choose a local application.", fileName );
                throw new Exception( error );
            }

            if ( !File.Exists( fileName ) )
                throw new FileNotFoundException( "The file '" + fileName + "' wasn't found", fileName );

            PortableExecutableStatus portableExecutableStatus = new PortableExecutableStatus( fileName );
            // DotNetFileAndValidRuntime has no case and falls through to return, the only status
            // that passes.
            switch ( portableExecutableStatus.Status ) {
                case FileStatus.UnableToOpenFile:
                    string error1 = string.Format( "Cannot open the application {0}", fileName );
                    throw new Exception( error1 );
                case FileStatus.InvalidWin32FileFormat:
                    string error2 = string.Format( "The application {0} is not a valid executable", fileName );
                    throw new Exception( error2 );
                case FileStatus.Win32File:
                    string error3 = string.Format( "The application {0} is not a .NET executable", fileName );
                    throw new NotDotNetException( error3 );
                case FileStatus.DotNetFileAndInvalidRuntime:
                    string error4 = string.Format( "The application {0} is using version {1} of the .NET Framework. This version of ANTS Profiler only supports .NET Frameworks 1.0 and 1.1", fileName
                        , portableExecutableStatus.DotNetVersion.ToString() );
                    throw new NotSupportedException( error4 );
            }

            return;
        }

        /// <summary>
        /// Transforms the XML report with the stylesheet that XmlReport.CloseFile writes beside it,
        /// so the XML file's folder must hold that stylesheet first.
        /// </summary>
        public static void CreateHtmlReportFromXmlReport( string xmlFile, string htmlFile ) {
            XslCompiledTransform xslCompiledTransform = new XslCompiledTransform();
            string xslFile = Path.Combine( Path.GetDirectoryName( xmlFile ), XmlReport.ReportStylesheetName );
            xslCompiledTransform.Load( xslFile );
            xslCompiledTransform.Transform( xmlFile, htmlFile );
        }

        /// <summary>
        /// Chosen once and cached: RGTEMP, else a ZalriLio folder under the system temp path,
        /// falling back to the plain temp path if it cannot be created or written.
        /// </summary>
        public static string TempPath {
            get {
                if ( _tempPath == null ) {
                    string temp = System.Environment.GetEnvironmentVariable( "RGTEMP" );
                    if ( temp == null ) {
                        temp = Path.Combine( Path.GetTempPath(), "ZalriLio\\" );
                    }

                    if ( !Directory.Exists( temp ) ) {
                        try {
                            Directory.CreateDirectory( temp );
                        } catch {
                            temp = Path.GetTempPath();
                        }
                    }

                    //Check to see if we have write permissions
                    try {
                        // Write access is proven by creating and deleting a uniquely named file.
                        // Any failure switches to the system temp folder without testing it again.
                        string check = Path.Combine( temp, Guid.NewGuid().ToString() );
                        FileStream stream = null;
                        try {
                            stream = File.Create( check );
                        } finally {
                            if ( stream != null ) {
                                stream.Close();
                                File.Delete( check );
                            }
                        }
                    } catch {
                        temp = Path.GetTempPath();
                    }

                    // The result is cached even when it is the fallback, so later reads skip all
                    // of these checks.
                    _tempPath = temp;
                }
                return _tempPath;
            }
        }

        /// <summary>
        /// Only builds a path: postfix ".xml" gives TempPath plus a new GUID plus ".xml", and no
        /// file is created.
        /// </summary>
        public static string GetTempFilename( string postfix ) {
            string guid = Path.Combine( TempPath, Guid.NewGuid().ToString() + postfix );
            return guid;
        }
    }

    [Serializable]
    public sealed class LicensingException : Exception {
        public LicensingException() {
        }
        public LicensingException( string message ) : base( message ) {
        }
    }
}
