namespace ZalriLio.Profiler.OS
{
    /// <summary>
    /// Indicates the different known windows server 2003 edition.
    /// </summary>
    public enum WindowsServer2003Edition
    {
        Unknown,
        DatacenterIA64,
        EnterpriseIA64,
        DatacenterX64,
        EnterpriseX64,
        ComputeCluster,
        Datacenter,
        Enterprise,
        Web,
        Standard
    }
}
