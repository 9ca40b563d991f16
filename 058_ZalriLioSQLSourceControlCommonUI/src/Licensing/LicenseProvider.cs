/*
 * Adapts the licensing client proxy to the ILicenseProvider interface by passing GetLicense
 * straight through. The constructor rejects a null proxy, and nothing here catches errors or
 * caches results.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using ZalriLio.SQLSourceControl.UI.Services.Licensing;
using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.CommonUI.Licensing
{
    internal sealed class LicenseProvider : ILicenseProvider
    {
        private readonly ILicensingClientProxy m_LicensingClientGui;

        public LicenseProvider(ILicensingClientProxy licensingClientGui)
        {
            if (licensingClientGui == null)
                throw new ArgumentNullException("licensingClientGui");

            m_LicensingClientGui = licensingClientGui;
        }

        public LicenseInfo GetLicense()
        {
            return m_LicensingClientGui.GetLicense();
        }
    }
}
