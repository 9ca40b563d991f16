/*
 * Lazily yields the product codes MSI registers under an upgrade code, asking for one index at a
 * time until the call returns nonzero. The 38-character buffer fits one braced GUID, and each
 * enumeration of the result queries MSI again.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ZalriLio.InstallerEngine.Installed
{
    internal static class MsiRelatedProducts
    {
        public static IEnumerable<Guid> GetRelatedProducts(Guid upgradeCode)
        {
            uint index = 0;
            var buffer = new StringBuilder(38);

            string guidToEnumerate = upgradeCode.ToString("B").ToUpper();
            while (NativeMsiMethods.MsiEnumRelatedProducts(guidToEnumerate, 0, index, buffer) == 0)
            {
                var productGuid = new Guid(buffer.ToString());
                yield return productGuid;
                index++;
            }
        }
    }
}
