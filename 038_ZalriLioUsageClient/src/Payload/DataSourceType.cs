/*
 * Lists the kinds of payload data source that CreateDataSource can be asked to build.
 */
namespace ZalriLio.Usage.Client.Payload
{
    public enum DataSourceType
    {
        /// <summary>
        /// Values are implicit and count up from zero, so reordering members changes their numbers.
        /// </summary>
        Disks,
        Display,
        DotNet,
        DotNetCurrent,
        DotNetFrameworks,
        DotNetPowerShell,
        Hardware,
        HostMachine,
        Localization,
        Memory,
        OperatingSystem,
        ProcessInformation,
        Processors,
        Security,
        SessionStarted,
        Software,
        VirtualizedEnvironment,
        VisualStudio
    }
}
