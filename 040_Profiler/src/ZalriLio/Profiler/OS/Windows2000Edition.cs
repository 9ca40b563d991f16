namespace ZalriLio.Profiler.OS
{
    /// <summary>
    /// Describes the various windows 2000 editions based on the reported product suite.
    /// </summary>
    public enum Windows2000Edition
    {
        Unknown,
        Professional,
        DatacenterServer,
        AdvancedServer,
        Server
    }
}
