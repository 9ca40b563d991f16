/*
 * One install-into choice: a description and the feature names it selects.
 */
using System.Collections.Generic;

namespace ZalriLio.Installer.Model.Interfaces
{
    public interface IInstallIntoOption
    {
        string Description { get; }
        IEnumerable<string> Features { get; }
    }
}
