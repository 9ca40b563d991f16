using System;
using Microsoft.Win32;
using ZalriLio.Licensing.Client.Providers;

namespace ZalriLio.Licensing.Client
{
    public partial class Licence
    {
        /// <summary>The registry key (under HKEY_LOCAL_MACHINE) a product version's licence is stored in.</summary>
        public static string GetStoreKey(string productName, int majorType, int minorType)
        {
            return string.Format(@"SOFTWARE\ZalriLio\Licences\{0}\{1}.{2}", productName, majorType, minorType);
        }

        /// <summary>Stores this licence where GetLicence reads it.</summary>
        public void Save()
        {
            new RegistryProvider().SetValue(RegistryHive.LocalMachine, GetStoreKey(Product, MajorType, MinorType), Product, ToBytes(Product));
        }

        /// <summary>
        /// The licence stored on this machine for a product version, as ToBytes wrote it under
        /// GetStoreKey. With nothing stored, or data that does not load or belongs to another
        /// revision, the product has no licence: its trial has not started and it is not
        /// activated. A stored licence is only good with its signed key checked by the licence
        /// engine, which this build does not have, so one seen here is withdrawn, trial or not.
        /// </summary>
        public static Licence GetLicence(int revision, string productName, int majorType, int minorType)
        {
            DateTime now = DateTime.UtcNow;
            byte[] data = new RegistryProvider().GetValue(RegistryHive.LocalMachine, GetStoreKey(productName, majorType, minorType), productName) as byte[];
            Licence licence = Load(data, productName, now);
            if (licence == null || licence.Revision != revision || licence.MajorType != majorType || licence.MinorType != minorType)
            {
                return new Licence
                {
                    Product = productName,
                    Revision = revision,
                    MajorType = majorType,
                    MinorType = minorType,
                    Location = productName,
                    evaluatedAt = now
                };
            }
            licence.Invalidate(now);
            return licence;
        }
    }
}
