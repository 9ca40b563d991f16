namespace ZalriLio.SOCCompareInterface
{
    /// <summary>
    /// A database linked to source control, as the comparison tool lists it.
    /// </summary>
    public interface ISOCCompareLinkedDatabase
    {
        string ServerAndInstanceName { get; }

        string DatabaseName { get; }

        bool MigrationsSupported { get; }

        bool MigrationsEnabled { get; }

        ISOCCompareLocation ScriptsLocation { get; }

        ISOCCompareLocation MigrationsLocation { get; }
    }
}
