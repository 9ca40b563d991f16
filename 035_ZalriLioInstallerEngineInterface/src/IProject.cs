/*
 * A project: its title, the products it installs, and EULA content as raw bytes.
 */
using System.Collections.Generic;

namespace ZalriLio.InstallerEngine.Interfaces
{
    public interface IProject
    {
        IEnumerable<IEngineProduct> Products { get; }
        string Title { get; }
        byte[] EULA { get; }
    }
}
