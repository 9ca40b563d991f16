using System;
using Microsoft.Win32;
using Xunit;
using ZalriLio.Licensing.Client;

namespace Backend.Tests
{
    /// <summary>
    /// The licensing client: a program asks for its licence (as 073's LicenseLoader asks
    /// for the toolkit's) and gets the state the stored data allows. The activation and
    /// deactivation wizards and the signature check of an offline licence file stand on classes
    /// that read hidden strings and stay out of the build.
    /// </summary>
    public class LicensingClientTests
    {
        private const string Product = "SQL Toolkit";

        [Fact]
        public void ProgramAsksForItsLicence_NoneStored_OtherRevision_OrActivationWithoutItsKey_IsNotLicensed()
        {
            string key = Licence.GetStoreKey(Product, 5, 0);
            Registry.LocalMachine.DeleteSubKeyTree(key, false);

            Licence none = Licence.GetLicence(8, Product, 5, 0);
            Assert.False(none.IsLicensed());
            Assert.Equal(TrialStatus.NotStarted, none.TrialStatus);
            Assert.Equal(0, none.DaysLeftInTrial);

            Licence stored = Licence.CreateLicence(Product, 8, "", "", 5, 0, DateTime.UtcNow, Product);
            stored.Activate(DateTime.UtcNow, "SQLB-TEST", "Pro", 1, "");
            try
            {
                // Stored for another revision: not this program's licence.
                using (RegistryKey store = Registry.LocalMachine.CreateSubKey(key))
                    store.SetValue(Product, Licence.CreateLicence(Product, 7, "", "", 5, 0, DateTime.UtcNow, Product).ToBytes(Product));
                Assert.Equal(TrialStatus.NotStarted, Licence.GetLicence(8, Product, 5, 0).TrialStatus);

                // An activation stored without the signed key that proves it is withdrawn.
                using (RegistryKey store = Registry.LocalMachine.CreateSubKey(key))
                    store.SetValue(Product, stored.ToBytes(Product));
                Licence read = Licence.GetLicence(8, Product, 5, 0);
                Assert.Equal("SQLB-TEST", read.SerialNumber);
                Assert.False(read.Activated);
                Assert.False(read.IsLicensed());
                Assert.Equal(TrialStatus.ExpiredTrial, read.TrialStatus);
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(key, false);
            }
        }

        [Fact]
        public void StoredImage_IsLoadedWithItsPixels()
        {
            // One run of two pixels: 0xFF336699 little-endian, base64 "mWYz/w==" stored without
            // its padding.
            string xml = "<ImageDataCollection><ImageData Resource=\"r\" Width=\"2\" Height=\"1\">"
                + "<DataList NumColors=\"" + (int)System.Drawing.Imaging.PixelFormat.Format32bppArgb + "\" />"
                + "<ImageDataInnerXml>mWYz/w[2]</ImageDataInnerXml></ImageData></ImageDataCollection>";

            using (var image = (System.Drawing.Bitmap)ZalriLio.Licensing.Client.UI.Image2XmlConverter.XmlLoadImage(xml, "r"))
            {
                Assert.NotNull(image);
                Assert.Equal(unchecked((int)0xFF336699), image.GetPixel(1, 0).ToArgb());
            }
        }
    }
}
