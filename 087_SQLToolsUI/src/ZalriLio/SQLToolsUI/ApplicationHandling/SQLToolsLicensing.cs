/*
 * Turns the attached licence into an Edition and answers feature checks from it, counting Trial as
 * professional. Subclasses decide which data sources need the professional edition. Edition is
 * recomputed from the current Licence on every read.
 */
using ZalriLio.Shared.SQL;

namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
    public abstract class SQLToolsLicensing
    {
        private Licensing.Client.Licence m_licence = null;

        public abstract bool RequiresProfessional(IDataSource d);

        public bool IsProfessional()
        {
            return Edition == Edition.Professional || Edition == Edition.Trial;
        }

        public Edition Edition
        {
            get
            {
                // No licence gives Unknown. An unactivated licence counts as Trial only when its
                // TrialStatus is NotStarted, and as Expired otherwise. An activated licence maps
                // its edition name case-insensitively, so "Professional" gives Professional.
                if (m_licence == null)
                    return Edition.Unknown;
                if (!m_licence.Activated)
                {
                    if (m_licence.TrialStatus == Licensing.Client.TrialStatus.NotStarted)
                        return Edition.Trial;
                    return Edition.Expired;
                }
                switch (m_licence.Edition.ToLower())
                {
                    case "standard":
                        return Edition.Standard;
                    case "professional":
                        return Edition.Professional;
                    default:
                        return Edition.Unknown;
                }
            }
        }

        public bool CanCompareToBackup
        {
            get
            {
                return (Edition == Edition.Professional || Edition == Edition.Trial);
            }
        }

        public Licensing.Client.Licence Licence
        {
            get { return m_licence; }
            set { m_licence = value; }
        }
    }
}
