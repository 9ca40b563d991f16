/*
 * Exposes license details read from the Delphi side. The constructor converts the raw type code
 * and the day-count floats through DelphiMarshaller. Afterwards the values can be read publicly
 * but set only inside the assembly, except MachineHash, whose setter is public.
 */
using System;

namespace ZalriLio.SQLBackup.Engine
{
    public class License
    {
        internal License(int licenseType, string serialNumber, float dateInstalled, float dateFirstUsed,
                         string machineHash)
        {
            m_licenseType = DelphiMarshaller.MarshallToLicenseType(licenseType);
            m_serialNumber = serialNumber;
            m_dateFirstUsed = DelphiMarshaller.MarshallToDateTime(dateInstalled);
            m_dateFirstInstalled = DelphiMarshaller.MarshallToDateTime(dateFirstUsed);
            m_machineHash = machineHash;
        }

        /// <summary>
        /// Leaves every field at its default: the zero value of LicenseType, DateTime.MinValue for
        /// both dates, and null strings.
        /// </summary>
        internal License()
        {
        }

        public LicenseType Type
        {
            get { return m_licenseType; }
            internal set { m_licenseType = value; }
        }

        public string SerialNumber
        {
            get { return m_serialNumber; }
            internal set { m_serialNumber = value; }
        }

        public string MachineHash
        {
            get { return m_machineHash; }
            set { m_machineHash = value; }
        }

        public DateTime DateFirstUsed
        {
            get { return m_dateFirstUsed; }
            internal set { m_dateFirstUsed = value; }
        }

        public DateTime DateInstalled
        {
            get { return m_dateFirstInstalled; }
            internal set { m_dateFirstInstalled = value; }
        }

        private DateTime m_dateFirstInstalled;
        private DateTime m_dateFirstUsed;
        private LicenseType m_licenseType;
        private string m_machineHash;
        private string m_serialNumber;
    }
}
