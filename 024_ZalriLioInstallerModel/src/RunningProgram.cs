/*
 * Describes a process, or a bare window title, that may need closing, along with the files it
 * holds open. AddProgramRunning either extends an entry the caller already has or builds a new one
 * from a Process and appends it to the caller's list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

namespace ZalriLio.Installer.Model
{
    /// <summary>
    /// This class represents anything that could be running which the installer might want to close.
    /// This is needed to close Visual Studio
    /// </summary>
    public sealed class RunningProgram
    {
        private RunningProgram(Process process, string fileNames)
        {
            Name = process.ProcessName;
            FileName = Name + ".exe";
            // Reading the module can fail for some processes. Any of the caught exceptions keeps
            // the fallback, so for a process named "app", FileName stays "app.exe".
            try
            {
                WindowTitle = process.MainWindowTitle;
            }
            catch (PlatformNotSupportedException) { }
            try
            {
                FileName = process.MainModule.FileName;
            }
            catch (PlatformNotSupportedException) { }
            catch (NotSupportedException) { }
            catch (System.ComponentModel.Win32Exception) { }
            catch (InvalidOperationException) { }

            FileNamesInUse = new List<string> { fileNames };
            ProcessId = process.Id;
            try
            {
                // Any failure while reading the icon leaves Icon null instead of ending
                // construction.
                Icon = Icon.ExtractAssociatedIcon(process.MainModule.FileName);
            }
            catch (Exception)
            {
                Icon = null;
            }
        }

        /// <summary>
        /// Only the title is set: ProcessId is 0, and FileName, Name, Icon and FileNamesInUse stay
        /// null, so DisplayName shows the title.
        /// </summary>
        public RunningProgram(string windowTitle)
        {
            WindowTitle = windowTitle;
        }

        public int ProcessId { get; }
        public string FileName { get; }
        public string Name { get; }
        public string WindowTitle { get; }
        public List<string> FileNamesInUse { get; }
        public string DisplayName
        {
            get { return string.IsNullOrEmpty(WindowTitle) ? FileName : WindowTitle; }
        }
        public Icon Icon { get; }

        public static RunningProgram AddProgramRunning(
            IList<RunningProgram> progs,
            RunningProgram previousProg,
            Process process,
            string fileName)
        {
            // is the same program as the last one, just add the filename as another one of it's open files
            if (previousProg != null)
            {
                // A non-null previous entry takes the file name; process is ignored and progs is
                // unchanged. The returned entry can be passed back on the next call to add more
                // files to it.
                previousProg.AddFileName(fileName);
                return previousProg;
            }
            var p = new RunningProgram(process, fileName);
            progs.Add(p);
            return p;
        }

        public override string ToString()
        {
            return FileName;
        }

        private void AddFileName(string fileName)
        {
            FileNamesInUse.Add(fileName);
        }
    }
}
