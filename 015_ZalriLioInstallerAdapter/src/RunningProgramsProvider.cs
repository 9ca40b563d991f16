/*
 * Reports running programs that conflict with requested installs, using conflict descriptions
 * derived from the project's products. In quiet or extract mode it skips detection and returns an
 * empty result.
 */
using ZalriLio.Installer.Model;
using ZalriLio.Installer.Model.Interfaces;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.InstallerEngine;

namespace ZalriLio.Installer.Adapter
{
    public class RunningProgramsProvider : IRunningProgramsFinder
    {
        private readonly IEnumerable<PotentialConflicts> m_PotentialConflicts;
        private readonly bool m_suppressed;

        public RunningProgramsProvider(Interfaces.IProjectProvider projectProvider, ICommandLineParameters commandLineParameters)
        {
            var project = projectProvider.GetProject();
            //List of conflicts is generated from products (i.e. .products files)
            //. Each product having multiple potential conflicts, and each product has a 1 to 1 with upgrade code.
            var conflictsHelper = new PotentialConflictsHelper();
            // Stores the lazy query, not a list, so each FindPrograms call rebuilds the conflicts
            // from the products' current state.
            var potentialConflicts = conflictsHelper.GetPotentialConflicts(project.Products);
            m_PotentialConflicts = potentialConflicts;

            // Decided once at construction. Quiet or extract mode never prompts about running
            // programs.
            m_suppressed = commandLineParameters.QuietMode || commandLineParameters.Extract;
        }

        public IEnumerable<RunningProgram> FindPrograms(IEnumerable<IRequestedInstall> requestedInstalls)
        {
            if (!m_suppressed)
            {
                var runningPrograms = RunningProgramFinder.FindProgramsRunning(m_PotentialConflicts, requestedInstalls);
                return runningPrograms;
            }
            return Enumerable.Empty<RunningProgram>();
        }
    }
}
