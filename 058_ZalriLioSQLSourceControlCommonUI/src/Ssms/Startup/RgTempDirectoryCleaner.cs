/*
 * Deletes old files from the default temp directory on a lowest-priority thread, one minute after
 * BeginCleanup is called. The cutoff is the time since the last Windows shutdown, read from the
 * registry, plus one day. Only the top level is searched. Any failure in reading or listing ends
 * the run with a trace line, while a single file that cannot be deleted is traced and skipped.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using Microsoft.Win32;
using ZalriLio.DalbeBex.Engine.IO;
using ZalriLio.SQLSourceControl.Logging;

namespace ZalriLio.SQLSourceControl.CommonUI.Ssms.Startup
{
    internal static class RgTempDirectoryCleaner
    {
        public static void BeginCleanup()
        {
            var thread = new Thread(Cleanup) {Priority = ThreadPriority.Lowest};
            thread.Start();
        }

        private static void Cleanup()
        {
            TimeSpan delay = TimeSpan.FromMinutes(1);
            try
            {
                Thread.Sleep(delay);
                DeleteFilesOlderThan();
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
        }

        private static void DeleteFilesOlderThan()
        {
            var youngestFileToDelete = GetYoungestFileToDelete();

            var tempDirectory = TemporaryFileManager.DefaultTempPath;
            // CreationTime is in local time, matching the DateTime.Now-based cutoff;
            // subdirectories are not touched.
            var filesToDelete = new DirectoryInfo(tempDirectory).GetFiles("*",SearchOption.TopDirectoryOnly).Where(x => x.CreationTime < youngestFileToDelete);
            foreach (var fileToDelete in filesToDelete)
            {
                try
                {
                    fileToDelete.Delete();
                }
                catch (Exception e)
                {
                    Trace.WriteLine(e);
                }
            }
        }

        private static DateTime GetYoungestFileToDelete()
        {
            // Keep files for a minimum of 1 days
            TimeSpan keepRgFileInternal = TimeSpan.FromDays(1);
            // If the last shutdown was 3 hours ago, the span is 27 hours, so files created before
            // now minus 27 hours are deleted.
            TimeSpan timeTillDelete = Time.SinceLastShutdown().Add(keepRgFileInternal);

            return DateTime.Now.Subtract(timeTillDelete);
        }

        private static class Time
        {
            // Reads the last shut down time from the registry.
            // http://stackoverflow.com/questions/2567694/how-to-obtain-last-windows-shutdown-time-in-c-sharp?lq=1
            public static TimeSpan SinceLastShutdown()
            {
                byte[] time;
                using (var key = Registry.LocalMachine.OpenSubKey("System\\CurrentControlSet\\Control\\Windows"))
                {
                    time = (byte[])key.GetValue("ShutdownTime");
                }

                return DateTime.Now.Subtract((FromByteArray(time)));
            }

            private static DateTime FromByteArray(byte[] val)
            {
                // The first 8 bytes are read as a Windows FILETIME, and FromFileTime converts them
                // to local time.
                return DateTime.FromFileTime(BitConverter.ToInt64(val, 0));
            }
        }
    }
}
