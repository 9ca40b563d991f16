/*
 * Validates an executable path before profiling. It rejects a null or empty name, a path starting
 * with a backslash, and a missing file, in that order. It then classifies the file with
 * PortableExecutableStatus and throws a distinct exception for each unusable status. Any status
 * not listed passes, and the method returns normally.
 */
using System;
using System.IO;
using ZalriLio.Profiler.Application;

namespace ZalriLio.Profiler.Executables
{
    /// <summary>
    /// Class that can check the contents of an executable and validate their configuration and type.
    /// </summary>
    public class ExecutableHelper
    {
        /// <summary>
        /// Check the version of the Common Language Runtime of the Exe to make sure our tool can run it
        /// </summary>
        /// <param name="fileName">full path to the the executable file</param>
        public static void CheckFileVersion(string fileName)
        {
            // Null and empty names are checked separately but give the same message.
            if (fileName == null)
                throw new Exception(
                    "There is no application to profile. Please edit your project and choose a valid application.");
            if (fileName.Length == 0)
                throw new Exception(
                    "There is no application to profile. Please edit your project and choose a valid application.");

            // Any name starting with a backslash, such as \\server\share\app.exe, is rejected as
            // remote before the file system is consulted.
            if (fileName.StartsWith("\\"))
            {
                var message =
                    String.Format(
                        "Application {0} is located on another machine. ANTS Performance Profiler cannot profile remote applications. Please edit your project and choose a local application.",
                        fileName);
                throw new Exception(message);
            }

            if (!File.Exists(fileName))
                throw new FileNotFoundException("The file '" + fileName + "' wasn't found", fileName);

            PortableExecutableStatus portableExecutableStatus = null;
            try
            {
                portableExecutableStatus = new PortableExecutableStatus(fileName);
                // Each listed status throws. Win32File raises NotDotNetException, and
                // DotNetFileAndInvalidRuntime raises NotSupportedException with the reported
                // runtime version, so callers can tell those cases apart by type.
                switch (portableExecutableStatus.Status)
                {
                    case FileStatus.UnableToOpenFile:
                        {
                            var message = String.Format("Cannot open the application {0}", fileName);
                            throw new Exception(message);
                        }
                    case FileStatus.InvalidWin32FileFormat:
                        {
                            var message = String.Format("The application {0} is not a valid executable", fileName);
                            throw new Exception(message);
                        }
                    case FileStatus.Win32File:
                        {
                            var exceptionMessage =
                                String.Format("The application {0} is not a .NET executable", fileName);
                            throw new NotDotNetException(exceptionMessage);
                        }
                    case FileStatus.DotNetFileAndInvalidRuntime:
                        {
                            var message =
                                String.Format(
                                    "The application {0} is using version {1} of the .NET Framework. This version of ANTS Performance Profiler only supports .NET Frameworks 1.0 and 1.1",
                                    fileName, portableExecutableStatus.DotNetVersion);
                            throw new NotSupportedException(message);
                        }
                    default:
                        {
                            // On success the object is disposed here and set to null, so the
                            // finally block does not dispose it a second time.
                            portableExecutableStatus.Dispose();
                            portableExecutableStatus = null;
                            break;
                        }
                }
            }
            finally
            {
                // Non-null only when a status case threw; if the constructor itself threw, the
                // variable is still null and nothing is disposed. Any exception from this Dispose
                // is discarded, so the original exception propagates.
                if (portableExecutableStatus != null)
                    try
                    {
                        portableExecutableStatus.Dispose();
                    }
                    catch (Exception)
                    {
                    }
            }
        }
    }
}
