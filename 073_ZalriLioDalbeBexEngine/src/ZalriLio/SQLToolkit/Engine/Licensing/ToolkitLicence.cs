/*
 * Holds a licence key in one of two forms: a temporary key made of "T:" followed by an
 * invariant-culture date, or a serial number checked against a CRC of its leading characters.
 * Valid accepts any temporary key without looking at its date, and otherwise needs both the serial
 * pattern and a matching checksum. ExpiryDate parses the date back out of temporary keys and gives
 * a fixed far-future date for serials, so callers must enforce expiry.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;

namespace ZalriLio.SQLToolkit.Engine.Licensing
{
    internal sealed class ToolkitLicence : License
    {
        private readonly string m_LicenseKey;

        public ToolkitLicence(string licenseKey)
        {
            m_LicenseKey = licenseKey;
        }

        public ToolkitLicence(DateTime expiryDate)
        {
            m_LicenseKey = "T:" + expiryDate.ToString(CultureInfo.InvariantCulture);
        }

        private static uint CRC16(string text)
        {
            const uint polynomial = 0x1021;
            // Works bit by bit over the low 8 bits of each character, most significant bit first.
            // The register is masked to 15 bits before each shift, so the result always fits in 16
            // bits.
            long result = 0;
            foreach (char element in text)
            {
                var intelement = (int) element;
                for (var i = 7; i >= 0; i--)
                {
                    bool shiftResult = ((result & 0x8000) == 0x8000) ^ ((intelement & (1 << i)) != 0);
                    result = (result & 0x7FFF) << 1;
                    if (shiftResult)
                    {
                        result ^= polynomial;
                    }
                }
            }
            return ((uint) result);
        }

        private static bool IsValidNewStyleSerialNumber(string serialNumber)
        {
            serialNumber = serialNumber.ToUpper(CultureInfo.InvariantCulture).Trim();
            var validator = new Regex(@"\d{3}-\d{3}-\d{6}-[0-9A-F]{4}");
            if (validator.IsMatch(serialNumber))
            {
                // The key is upper-cased and trimmed first. The checksum covers its first 14
                // characters, for example "123-456-789012" from "123-456-789012-ABCD", and is
                // formatted as four uppercase hex digits that must end the key.
                string serialWithoutChecksum = serialNumber.Substring(0, 14);
                string checksum = string.Format(CultureInfo.InvariantCulture, "{0:X4}", CRC16(serialWithoutChecksum));

                return serialNumber.EndsWith(checksum);
            }
            return false;
        }

        public bool Valid
        {
            get
            {
                if (string.IsNullOrEmpty(m_LicenseKey))
                {
                    return false;
                }
                return IsTemporary || IsValidNewStyleSerialNumber(m_LicenseKey);
            }
        }

        public bool IsTemporary
        {
            get { return !string.IsNullOrEmpty(m_LicenseKey) && m_LicenseKey.StartsWith("T:"); }
        }

        public DateTime ExpiryDate
        {
            get
            {
                if (!IsTemporary)
                {
                    return new DateTime(2050, 1, 1);
                }
                if (string.IsNullOrEmpty(m_LicenseKey))
                {
                    return DateTime.Now;
                }
                // Substring(2) drops the "T:" prefix. Parsing uses the same invariant culture as
                // the constructor, so the stored date round-trips.
                return DateTime.Parse(m_LicenseKey.Substring(2), CultureInfo.InvariantCulture);
            }
        }

        public override void Dispose()
        {
        }

        public override string LicenseKey
        {
            get { return m_LicenseKey; }
        }
    }
}
