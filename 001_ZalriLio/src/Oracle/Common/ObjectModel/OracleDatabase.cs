namespace ZalriLio.Oracle.Common.ObjectModel
{
    /// <summary>
    /// Database helpers shared by the Oracle tools.
    /// </summary>
    public static class OracleDatabase
    {
        /// <summary>
        /// The release name of a version as a script header shows it, e.g. "Oracle 11g Release 2".
        /// </summary>
        public static string DatabaseVersionToString(DatabaseVersion version)
        {
            switch (version)
            {
                case DatabaseVersion.NineI: return "Oracle 9i";
                case DatabaseVersion.TenG1: return "Oracle 10g Release 1";
                case DatabaseVersion.TenG2: return "Oracle 10g Release 2";
                case DatabaseVersion.ElevenG: return "Oracle 11g Release 1";
                case DatabaseVersion.ElevenG2: return "Oracle 11g Release 2";
                case DatabaseVersion.TwelveC: return "Oracle 12c Release 1";
                case DatabaseVersion.TwelveC102: return "Oracle 12c Release 1 (12.1.0.2)";
                case DatabaseVersion.TwelveC2: return "Oracle 12c Release 2";
                case DatabaseVersion.EighteenC: return "Oracle 18c";
                case DatabaseVersion.EighteenC1: return "Oracle 18c (18.1)";
                case DatabaseVersion.EighteenC3: return "Oracle 18c (18.3)";
                case DatabaseVersion.NineteenC: return "Oracle 19c";
                default: return "Oracle " + (int)version;
            }
        }
    }
}
