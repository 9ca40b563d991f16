/*
 * Declares the contract for installing and removing an add-in per Visual Studio version, and for
 * reporting availability, installed versions and their count.
 */
using Reflector;
using System.Collections;
using System.Windows.Forms;

namespace Reflector.AddinInstallation
{
    interface IAddInStall
    {
        bool IsAddinAvailable { get; }

        void Initialize();

        void DoInstallation(VisualStudioVersion vsVersion);
        IDictionary InstalledVersions { get; }
        int InstalledAddinsCount { get; }

        void RemoveInstall(VisualStudioVersion version);
        void RemoveAll();

        bool InstallAll();
    }
}
