/*
 * Lists the options this item can be installed into.
 */
using System.Collections.Generic;

namespace ZalriLio.Installer.Model.Interfaces
{
    public interface IInstallInto
    {
        IEnumerable<IInstallIntoOption> CanInstallInto { get; }
    }
}
