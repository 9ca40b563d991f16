/*
 * Reads properties of an installed MSI product by its product code, passed as an upper-case braced
 * GUID; a failed read is logged and yields an empty string.
 */
using System;
using System.ComponentModel;
using System.Text;
using ZalriLio.Installer.Logging;

namespace ZalriLio.InstallerEngine.Installed
{
    public sealed class InstalledMsiProperties
    {
        private static readonly ILog s_Log = LogManager.GetLogger("InstalledMsiProperties");

        private Guid m_ProductCode;

        public InstalledMsiProperties(Guid productCode)
        {
            m_ProductCode = productCode;
        }

        public string LocalPackage => GetMsiProductInfo(m_ProductCode.ToString("B").ToUpper(), "LocalPackage");

        public VersionId Version
        {
            get
            {
                string strVersion = GetMsiProductInfo(m_ProductCode.ToString("B").ToUpper(), "VersionString");
                VersionId v;
                // An empty or malformed version string falls back to a default VersionId instead
                // of throwing.
                if (!VersionId.TryParse(strVersion, out v))
                {
                    v = new VersionId();
                }
                return v;
            }
        }

        private string GetMsiProductInfo(string productCode, string propertyName)
        {
            int productValue = 0;

            // The first call passes no buffer, so MSI reports only the value's length; on success
            // or code 234, that length plus one for the terminating null sizes the buffer for the
            // second call.
            int r = NativeMsiMethods.MsiGetProductInfo(productCode, propertyName, null, ref productValue);
            if (r == 0 || r == 234)
            {
                productValue = productValue + 1; // add 1 -- for null at the end

                var buff = new StringBuilder(productValue);

                r = NativeMsiMethods.MsiGetProductInfo(productCode, propertyName, buff, ref productValue);
                if (r == 0)
                {
                    return buff.ToString();
                }
            }

            s_Log.Error(new Win32Exception(r));
            return "";
        }
    }
}
