using System;
using Xunit;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.SqlServer.SharedGUI.Services;

namespace Backend.Tests
{
    public class CompareShellLicensingAndVersionTests
    {
        // Licence job: with no licence stored for the product, the compare shell's licensing
        // service reports it unactivated, not Professional and with no serial for update checks,
        // and its management UI activates nothing.
        [Fact]
        public void TheLicensingServiceRefusesAProductWithNoStoredLicence()
        {
            var service = new LicensingService(new ApplicationDetailsService("CompareShell4 " + Guid.NewGuid().ToString("N"), new Version(13, 1)));

            service.ShowManagementUi.Execute(null);

            Assert.False(service.Activated);
            Assert.False(service.IsProEdition);
            Assert.Null(service.SerialNumber);
        }

        // Scripts-folder job: a version read from a folder becomes the list's entry of the same
        // release; an Azure database or an unknown release has no entry.
        [Fact]
        public void AScriptsFolderVersionIsCanonicalOnlyForAListedRelease()
        {
            var list = new SupportedSqlVersionList();

            Assert.Equal("SQL Server 2014", list.CanonicalizeSqlVersion(new SqlVersion(false, new Version(12, 0, 5000), 110)).ToString());
            Assert.Null(list.CanonicalizeSqlVersion(new SqlVersion(true, new Version(12, 0), 120)));
            Assert.Null(list.CanonicalizeSqlVersion(WellKnownSqlVersions.Unknown));
        }
    }
}
