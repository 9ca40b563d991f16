using Xunit;
using ZalriLio.Profiler.Engine;
using ZalriLio.Profiler.Transfer;

namespace Backend.Tests.Profiler
{
    /// <summary>
    /// The licence check every profiling start goes through: on a machine where no licence was
    /// ever installed the engine counts as unlicensed, which StartProfiler refuses.
    /// </summary>
    public class LicenceCheckTests
    {
        [Fact]
        public void MachineWithoutLicenceIsUnlicensed()
        {
            Assert.Equal(LicenseType.Unlicensed, Utilities.CurrentLicenseType);
            Assert.Equal(LicenseType.NoLicense, Utilities.CurrentLicenseType);
        }
    }
}
