using System.Collections.Generic;
using ZalriLio.Profiler.Base;

namespace ZalriLio.Profiler.IISSupport
{
    // Contains all supported IIS Versions
    public enum IisVersionNumber
    {
        NotInstalled = -1,              // Reserved for client use ONLY.
        Unknown = 0,                    // Will result from unknown registry settings
        IIS50 = 1,                      // Windows 2000
        IIS51 = 2,                      // Windows XP - Professional
        IIS6 = 3,                       // Windows 2003
        IIS7 = 4                        // Windows 6.0
    }

    /// <summary>
    /// Reads out all information that can be obtained from inspecting the installation of IIS.
    /// </summary>
    public interface IIisInspector
    {
        /// <summary>
        /// Gets an IIS version object that represents an uninstalled or unknown version of IIS.  There will be no pre-existing data in the key registry for IIS.
        /// </summary>
        IIisVersionInfo UnknownIisVersionInfo { get;  }

        /// <summary>
        /// Gets an IIS version object that represents no version of IIS present on the machine.  It is a negative cached instance, no verification on the OS that this value is correct will occur.  This means that this should only be used if IsIisSupportedOnInstalledOS returns false.
        /// </summary>
        IIisVersionInfo IisNotInstalledInfo { get;  }
        /// <summary>
        /// Indicates whether IIS is supported on the installed OS.
        /// </summary>
        bool IsIisSupportedOnInstalledOS { get;
        }
        /// <summary>
        /// If IIS support is not enabled, this is a friendly message as to why IIS is not yet supported.
        /// </summary>
        string FriendlyErrorMessage { get;
        }

        /// <summary>
        /// This will indicate whether or not IIS is installed on the machine the client
        /// code is getting information about.  If IIS is not supported on the machine, then
        /// this will throw.
        /// </summary>
        TriState IsIisInstalled { get; }

        /// <summary>
        /// This function will return the IIS version info of the installed version of IIS.  If there is
        /// no installed version of IIS, then the return value will be the <see cref="IIisVersionInfo"/>
        /// that represents no version of IIS.
        /// </summary>
        IIisVersionInfo GetInstalledIisVersionInfo();
        /// <summary>
        /// This function will return a list of all possibly IIS version info objects.  This means that arbitrary
        /// objects may be synthesised without the guarantee of them being correct with registry settings.
        /// This object has the option of returning the detected version of IIS, or simply known version
        /// of IIS (based on the OS detection) in the cases where IIS is not installed.  This means that
        /// this function can simply populate/return a list with a <see cref="IIisVersionInfo"/> whose <see cref="IisVersionNumber"/> is NotInstalled
        /// if there is no IIS installed on a system where it is supported.
        /// </summary>
        IList<IIisVersionInfo> GetAllPossibleIisVersionInfos();
    }
}
