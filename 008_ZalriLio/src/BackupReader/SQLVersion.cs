namespace ZalriLio.BackupReader
{
    /// <summary>
    /// Values follow SQL Server's major version numbers, so a header's major version casts
    /// directly.
    /// </summary>
    public enum SQLVersion
    {
        Unknown = -1,
        /// <summary>
        /// Lowest version handled, equal to SqlServer6.
        /// </summary>
        Min = 6,
        SqlServer6 = 6,
        SqlServer7 = 7,
        SqlServer2000 = 8,
        SqlServer2005 = 9,
        SqlServer2008 = 10,
        SqlServer2012 = 11,
        SqlServer2014 = 12,
        SqlServer2016 = 13,
        SqlServer2017 = 14,
        SqlServer2019 = 15,
        SqlServer2022 = 16,


        // Set this to the latest SQL version that you are aware of
        // items with version numbers higher than this will be treated
        // with suspicion asnd have warnings attached - but it wont
        // throw an exception. For extensibility, give this value
        // precedence over values above this level.
        Max = SqlServer2022
    }
}
