namespace ZalriLio.Shared.SQL.Server
{
    /// <summary>
    /// SQL Server versions by major version number, so that a build's major version (or a
    /// compatibility level divided by ten) casts directly. Each release is known by its year, its
    /// version number and its compatibility level. SQL2008R2 and SQLLightning are not reached by a
    /// cast: they only name releases in switches.
    /// </summary>
    public enum SQLVersion
    {
        Unknown = -1,
        SQL2008R2 = -2,
        SQLLightning = -3,
        SQL6 = 6,
        SQL7 = 7,
        SQL80 = 8,
        SQL2000 = SQL80,
        Sql2000 = SQL80,
        SQL90 = 9,
        SQL2005 = SQL90,
        Sql2005 = SQL90,
        SQL100 = 10,
        SQL2008 = SQL100,
        Sql2008 = SQL100,
        SQL11 = 11,
        SQL110 = SQL11,
        SQL2012 = SQL11,
        SQL12 = 12,
        SQL120 = SQL12,
        SQL2014 = SQL12,
        SQL13 = 13,
        SQL130 = SQL13,
        SQL2016 = SQL13,
        SQL14 = 14,
        SQL140 = SQL14,
        SQL2017 = SQL14
    }
}
