using System;
using Xunit;
using ZalriLio.Licensing.Client;

namespace Backend.Tests.Licensing
{
    /// <summary>
    /// The licensing client: a program asks for its licence with none stored, and the
    /// state it computes from the licence it gets (trial, days left, or not licensed); then the
    /// trial rules that state rests on, as a stored licence is read back on later days.
    /// </summary>
    public class LicenceStateTests
    {
        private const string Product = "ANTS Profiler";
        private static readonly DateTime Installed = new DateTime(2026, 12, 1, 9, 0, 0, DateTimeKind.Utc);

        private static Licence NewLicence()
        {
            return Licence.CreateLicence(Product, 5, "{6A1C2E44-0000-4000-8000-000000000005}", "", 3, 0, Installed, Product);
        }

        /// <summary>What the registry holds for the product on a later day, read back as the engine reads it.</summary>
        private static Licence StoredAndReadOn(DateTime day)
        {
            return Licence.Load(NewLicence().ToBytes(Product), Product, day);
        }

        [Fact]
        public void NoLicenceStored_NothingLoads_AndTheNewLicenceStartsItsTrial()
        {
            Assert.Null(Licence.Load(null, Product, Installed));
            Assert.Null(Licence.Load(new byte[0], Product, Installed));

            Licence licence = NewLicence();

            Assert.False(licence.Activated);
            Assert.False(licence.RequiresEntitlement());
            Assert.Equal(LicenceStatus.Trial, licence.Status);
            Assert.Equal(TrialStatus.Current, licence.TrialStatus);
            Assert.Equal(Licence.TrialDays, licence.DaysLeftInTrial);
            Assert.True(licence.IsValid(Installed, false));
        }

        [Fact]
        public void TrialCountsDown_ThenGrace_ThenExpired()
        {
            Licence dayTen = StoredAndReadOn(Installed.AddDays(10));
            Assert.Equal(TrialStatus.Current, dayTen.TrialStatus);
            Assert.Equal(Licence.TrialDays - 10, dayTen.DaysLeftInTrial);

            Licence dayAfterEnd = StoredAndReadOn(Installed.AddDays(Licence.TrialDays + 1));
            Assert.Equal(TrialStatus.ExpiredTrial, dayAfterEnd.TrialStatus);
            Assert.Equal(LicenceStatus.EvaluationGrace, dayAfterEnd.Status);
            Assert.Equal(0, dayAfterEnd.DaysLeftInTrial);
            Assert.False(dayAfterEnd.IsValid(Installed.AddDays(Licence.TrialDays + 1), false));
            Assert.True(dayAfterEnd.IsValid(Installed.AddDays(Licence.TrialDays + 1), true));

            Licence weekLater = StoredAndReadOn(Installed.AddDays(Licence.TrialDays + 7));
            Assert.Equal(LicenceStatus.Expired, weekLater.Status);
            Assert.False(weekLater.IsValid(Installed.AddDays(Licence.TrialDays + 7), true));
        }

        [Fact]
        public void ClockSetBeforeTheTrialStarted_EndsTheTrial()
        {
            Licence licence = StoredAndReadOn(Installed.AddDays(-3));

            Assert.Equal(TrialStatus.ExpiredClockWarning, licence.TrialStatus);
            Assert.Equal(LicenceStatus.Expired, licence.Status);
            Assert.Equal(0, licence.DaysLeftInTrial);
        }

        [Fact]
        public void StoredLicence_ReadForAnotherProductOrAltered_DoesNotLoad()
        {
            byte[] stored = NewLicence().ToBytes(Product);

            Assert.Null(Licence.Load(stored, "SQL Toolkit", Installed));

            stored[10] ^= 0x01;
            Assert.Null(Licence.Load(stored, Product, Installed));
        }
    }
}
