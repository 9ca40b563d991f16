/*
 * File helpers centred on finding which processes hold a path open. WhoIsLocking opens a Windows
 * Restart Manager session, registers the paths, and calls RmGetList first for the count and then
 * for the process list, ending the session in a finally block. GetLockerProcesses turns those
 * entries into Process objects. TryWhoIsLocking wraps this so that any failure yields an empty
 * list, and GetLockedFileInfo builds a user message from the result and then disposes the
 * processes. ProcessHelper formats the processes into readable lines.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using ZalriLio.SQLPrompt.Utilities.ExtensionMethods;
using ZalriLio.SQLPrompt.Utilities.FrameworkExtensions;
using ZalriLio.SQLPrompt.Utilities.Interop;

namespace ZalriLio.SqlPrompt.Metadata.IO
{
    public static class FileUtils
    {
        #region Constants
        /// <summary>
        /// Cap shared by both RmGetList retry loops. Each loop stops once its counter passes this
        /// value, which allows at most six calls per loop.
        /// </summary>
        private const int c_MaxLockCheckAttempts = 5;
        #endregion
        
        #region Static Functions

        /// <summary>
        /// Replaces each character that Path.GetInvalidFileNameChars reports as invalid with '_',
        /// so "a/b" becomes "a_b". Names with no invalid characters come back unchanged.
        /// </summary>
        public static string SanitizeFileName(string fileName)
        {
            var result = fileName;
            foreach (var illegalChar in Path.GetInvalidFileNameChars())
                result = result.Replace(illegalChar, '_');
            return result;
        }

        public static bool IsFileLocked(IOException exception)
        {
            // True only for the two Win32 error codes 32 and 33 taken from the exception; every
            // other IO failure counts as not locked.
            var errorCode = WinError.GetErrorCodeFromException(exception);
            return errorCode == 33 || errorCode == 32;
        }

        public static string GetLockedFileInfo(IOException exception, string filePath, string action = "touched")
        {
            // An exception that proves a lock passes lockStatusUnknown as false, so a message is
            // produced even when no locker can be found. For any other exception the result is an
            // empty string.
            return IsFileLocked(exception) ? GetLockedFileInfo(false, filePath, action) : string.Empty;
        }

        public static string GetLockedFileInfo(string filePath, string action = "touched")
        {
            // Without an exception the lock is unconfirmed, so an empty string comes back unless
            // at least one locking process is found.
            return GetLockedFileInfo(true, filePath, action);
        }

        private static string GetLockedFileInfo(bool lockStatusUnknown, string filePath, string action = "touched")
        {
            var lockers = TryWhoIsLocking(filePath).ToList();
            var noLockInfo = !lockers.Any();
            if (lockStatusUnknown && noLockInfo)
                return string.Empty;

            var stringBuilder = new StringBuilder("Path \"")
                .Append(filePath)
                .Append("\" is locked by other application(s) or the Windows OS. It cannot be ")
                .Append(action)
                .AppendLine(" at this time.");

            if (noLockInfo)
                stringBuilder.AppendLine("Could not find the locker processes information -- Cannot determine who is locking the path.");
            else
                stringBuilder.Append("Locker Processes (")
                             .Append(lockers.Count)
                             .Append("):")
                             .AppendLine(ProcessHelper.GetProcessDescriptions(lockers));
            // This method owns the Process objects and disposes them after their descriptions are
            // written; the caller receives only the text.
            lockers.ForEach(p => p.Dispose());
            return stringBuilder.ToString();
        }

        public static IEnumerable<Process> TryWhoIsLocking(params string[] paths)
        {
            try
            {
                return WhoIsLocking(paths);
            }
            catch
            {
                // Any failure, including the IOException thrown by WhoIsLocking, is swallowed and
                // reported as no lockers.
                return new List<Process>();
            }
        }

        public static IEnumerable<Process> WhoIsLocking(params string[] paths)
        {
            IEnumerable<Process> lockingProcesses = new List<Process>();
            // Null or empty paths return an empty list before any session is started.
            if (paths == null || !paths.Any())
                return lockingProcesses;

            uint sessionHandle;
            var sessionKey = Guid.NewGuid().ToString();
            var result = InteropHelper.RmStartSession(out sessionHandle, 0, sessionKey);
            if ( result != WinError.ErrorSuccess )
                throw new IOException(String.Format("Could not begin restart session for path(s) '{0}'.  Unable to determine path locker.", paths.ToString(", ")));

            try
            {
                result = InteropHelper.RmRegisterResources(sessionHandle, (uint)paths.Length, paths, 0, null, 0, null);
                if ( result != WinError.ErrorSuccess )
                    throw new IOException(String.Format("Could not register path resource(s) '{0}'.", paths.ToString(", ")));

                uint numberOfAffectedApps = 0;
                uint numberOfAffectedAppsNeeded;
                var rebootReason = InteropHelper.RM_REBOOT_REASON.RmRebootReasonNone;
                var count = 0;
                // The first RmGetList call passes no array and a zero count, so it only reports
                // how many entries are needed. ErrorMoreData means at least one process holds the
                // paths, while ErrorSuccess means none do and the empty list is returned.
                do
                {
                    result = InteropHelper.RmGetList(sessionHandle, out numberOfAffectedAppsNeeded, ref numberOfAffectedApps, null, ref rebootReason);
                    // The loop repeats while more data is reported but stops after the sixth call.
                    // That leaves ErrorMoreData in result, which still leads into the fetch below.
                    if (++count > c_MaxLockCheckAttempts)
                    {
                        // Means we're probably constantly locking the file from within this tool.
                        // We don't care -- there is an outside lock hence our lock.
                        break;
                    }
                } while ( result == WinError.ErrorMoreData );

                if ( result == WinError.ErrorMoreData )
                {
                    count = 0;
                    InteropHelper.RM_PROCESS_INFO[] processInfo;
                    do
                    {
                        // The array is reallocated to the latest needed size on each pass, since
                        // the number of lockers can grow between the size query and this call.
                        processInfo = new InteropHelper.RM_PROCESS_INFO[numberOfAffectedAppsNeeded];
                        numberOfAffectedApps = numberOfAffectedAppsNeeded;
                        result = InteropHelper.RmGetList(sessionHandle, out numberOfAffectedAppsNeeded, ref numberOfAffectedApps, processInfo, ref rebootReason);
                        if (++count > c_MaxLockCheckAttempts)
                        {
                            // Means we're probably constantly locking the file from within this tool.
                            // We don't care -- there is an outside lock hence our lock.
                            break;
                        }
                    }
                    while (result == WinError.ErrorMoreData);

                    // Only a successful fetch yields processes. Still getting ErrorMoreData after
                    // the retry cap, or getting any other code, throws.
                    if ( result == WinError.ErrorSuccess )
                        lockingProcesses = GetLockerProcesses(processInfo);
                    else
                        throw new IOException(String.Format("Could not list processes locking resource(s) '{0}'.", paths.ToString(", ")));
                }
                else if ( result != WinError.ErrorSuccess )
                    throw new IOException(String.Format("Could not list processes locking resource(s) '{0}'. Failed to get size of result.", paths.ToString(", ")));
            }
            finally
            {
                 // Ends the session both on success and when any of the throws above occurs.
                 InteropHelper.RmEndSession(sessionHandle);
            }
            return lockingProcesses;
        }

        private static IEnumerable<Process> GetLockerProcesses(InteropHelper.RM_PROCESS_INFO[] affectedApps)
        {
            var lockingProcesses = new List<Process>(affectedApps.Length);
            for (int i = 0; i < affectedApps.Length; i++)
            {
                // Each entry is handled on its own: a process that has exited or cannot be opened
                // is skipped, and the remaining entries are still collected.
                try
                {
                    var pid = affectedApps[i].Process.dwProcessId;
                    // Matching both the process id and the start time discards an entry whose id
                    // now belongs to a different, newer process.
                    var startTime = affectedApps[i].Process.ProcessStartTime.ToDateTime(false);
                    var process = Process.GetProcessById(pid);

                    try
                    {
                        if (process.StartTime == startTime)
                            lockingProcesses.Add(process);
                    }
                    // For certain system processes, we don't even have permission to know the start time.
                    catch (System.ComponentModel.Win32Exception ex)
                    {
                        // When reading the start time is denied, the process is kept without the
                        // check. Any other Win32 error is rethrown and then dropped by the outer
                        // catch.
                        const int accessDeniedCode = 5;
                        if (ex.NativeErrorCode == accessDeniedCode)
                        {
                            lockingProcesses.Add(process);
                        }
                        else
                            throw;
                    }
                }
                catch
                {
                    // ignored
                }
            }
            return lockingProcesses;
        }

        #endregion
    }

    public static class ProcessHelper
    {
        /// <summary>
        /// With multiline true, every description, the first included, is preceded by a newline, a
        /// tab and "* ". Otherwise the descriptions are joined by "; " with no prefix.
        /// </summary>
        public static string GetProcessDescriptions(IEnumerable<Process> processes, bool multiline = true)
        {
            var delimiter0 = Environment.NewLine + "\t* ";
            return string.Format("{0}{1}", multiline ? delimiter0 : string.Empty, processes.Select(GetProcessDescription).ToString(multiline ? delimiter0 : "; "));
        }

        public static string GetProcessDescription(Process process)
        {
            if (process == null)
                return string.Empty;

            // The bracketed id, such as "[1234]", is passed to ToFixedString with a width of 8 and
            // a space as padding.
            var processId = string.Format("[{0}]", process.Id).ToFixedString(8, ' ', true);
            try
            {
                // HasExited itself can throw Win32Exception. An access-denied error leads to the
                // fallback without the exit check, since that check is what failed.
                if (process.HasExited)
                {
                    return string.Format("{0} Exited", processId);
                }

                try
                {
                    return string.Format(
                        "{0} {1} ({2} - \"{3}\")",
                        processId,
                        process.MainModule.ModuleName,
                        process.MainModule.FileVersionInfo.FileDescription,
                        process.MainModule.FileName);

                }
                catch
                {
                    // Reading MainModule can fail for some processes. The fallback checks for exit
                    // again and otherwise reports only the process name.
                    return GetFallbackDescription(process, processId, checkForExit: true);
                }
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                const int accessDeniedCode = 5;
                if (ex.NativeErrorCode == accessDeniedCode)
                {
                    return GetFallbackDescription(process, processId, checkForExit: false);
                }
                return string.Format("{0} Not accessible", processId);
            }
        }

        private static string GetFallbackDescription(Process process, string processId, bool checkForExit)
        {
            try
            {
                // checkForExit is false when HasExited already threw, so it is not called a second
                // time.
                if (checkForExit && process.HasExited)
                {
                    return string.Format("{0} Exited", processId);
                }
                return string.Format("{0} {1}", processId, process.ProcessName);
            }
            catch
            {
                return string.Format("{0} Not accessible", processId);
            }
        }
    }
}
