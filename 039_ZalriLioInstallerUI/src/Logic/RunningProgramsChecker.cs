/*
 * Polls for running programs that affect a fixed set of requested installs and passes each result
 * to a callback until stopped.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Installer.Model;
using ZalriLio.Installer.Model.Interfaces;

namespace ZalriLio.Installer.UI.Logic
{
    public class RunningProgramsChecker
    {
        private readonly Func<IEnumerable<RunningProgram>> m_GetRunningPrograms;
        private readonly Action<IEnumerable<RunningProgram>> m_UpdateRunningPrograms;
        private bool m_Running = true;

        public RunningProgramsChecker(Func<IEnumerable<IRequestedInstall>, IEnumerable<RunningProgram>> getRunningPrograms,
            Action<IEnumerable<RunningProgram>> updateRunningPrograms, IEnumerable<IRequestedInstall> requestedInstalls)
        {
            // The requested installs are captured once, so every poll asks about the same set.
            m_GetRunningPrograms = () => getRunningPrograms(requestedInstalls);
            m_UpdateRunningPrograms = updateRunningPrograms;
        }

        public void Start()
        {
            // Runs on the caller's thread, so the callbacks run there too. Stop takes effect only
            // after the current two-second sleep. Because m_Running is never set back to true, a
            // stopped checker cannot restart.
            while (m_Running)
            {
                m_UpdateRunningPrograms(m_GetRunningPrograms());
                System.Threading.Thread.Sleep(2000);
            }
        }

        public void Stop()
        {
            m_Running = false;
        }
    }
}
