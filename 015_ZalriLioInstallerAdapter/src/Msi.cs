/*
 * Holds one MSI package's settings and hands out a provider for either a full install or an
 * extraction. Each read of Installer or Extractor builds a new object, and cancellation state
 * lives inside each provider. A caller must therefore keep the instance it started in order to
 * cancel it later.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Installer.Model.Interfaces;
using Directory = ZalriLio.Installer.LongFileName.Directory;

namespace ZalriLio.Installer.Adapter
{
    public class Msi
    {
        readonly IDictionary<string, string> m_AdditionalProperties;
        readonly ICommandLineParameters m_CommandLineParameters;
        readonly bool m_ExtractOnly;
        readonly Guid m_MsiHashGuid;
        readonly string m_MsiName;
        readonly Version m_Version;

        public Msi(string msiName, Guid msiHashGuid, ICommandLineParameters commandLineParameters,
                   IDictionary<string, string> additionalProperties,
                   bool extractOnly, Version version)
        {
            m_MsiName = msiName;
            m_MsiHashGuid = msiHashGuid;
            m_CommandLineParameters = commandLineParameters;
            m_AdditionalProperties = additionalProperties;
            m_ExtractOnly = extractOnly;
            m_Version = version;
        }

        public IInstallationProvider Installer
        {
            get
            {
                return new MsiInstallerAdapter(m_MsiName, m_MsiHashGuid, m_AdditionalProperties, m_ExtractOnly,
                                               m_CommandLineParameters.MsiParameters,
                                               m_CommandLineParameters.QuietMode);
            }
        }

        /// <summary>
        /// The extractor takes only the name, extract directory, MSI parameters and version; the
        /// hash GUID, additional properties and extract-only flag apply to the installer path
        /// alone.
        /// </summary>
        public IInstallationProvider Extractor => new MsiExtractor(m_MsiName, m_CommandLineParameters.ExtractDir, m_CommandLineParameters.MsiParameters, m_Version);
    }
}
