/*
 * Finds running programs that relate to the given requested installs.
 */
using System.Collections.Generic;

namespace ZalriLio.Installer.Model.Interfaces
{
    public interface IRunningProgramsFinder
    {
        IEnumerable<RunningProgram> FindPrograms(IEnumerable<IRequestedInstall> requestedInstalls);
    }
}
