/*
 * Fills the running-programs page for the designer from live processes whose main window title
 * contains "Visual Studio", with the checkbox ticked by default.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Installer.Model;

namespace ZalriLio.Installer.UI.ViewModel.DesignTime
{
    public class RunningProgramsViewModel : global::ZalriLio.Installer.UI.ViewModel.RunningProgramsViewModel
    {
        private static IEnumerable<RunningProgram> GetRunningPrograms()
        {
            // Processes without a main window have an empty title, so they are left out.
            var runningProcesses = System.Diagnostics.Process.GetProcesses()
                .Where(p => p.MainWindowTitle.Contains("Visual Studio"));
            var runningPrograms = new List<RunningProgram>();
            foreach (var process in runningProcesses)
            {
                RunningProgram.AddProgramRunning(runningPrograms, null, process, "");
            }
            return runningPrograms;
        }
        public bool RunningProgramsChecked { get; set; } = true;

        /// <summary>
        /// The property initializer queries the processes once, each time an instance is created.
        /// </summary>
        public IEnumerable<RunningProgram> RunningPrograms { get; set; } = GetRunningPrograms();
    }
}
