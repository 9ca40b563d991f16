using System.Collections.Generic;
using ZalriLio.Usage.Client.Payload.SessionStarted;
using ZalriLio.Usage.Client.Payload.SessionStarted.DotNetFramework;
using ZalriLio.Usage.Client.Payload.SessionStarted.Windows;

namespace ZalriLio.Usage.Client.Payload
{
    /// <summary>
    /// Builds each data source by its type. A type with no source here gives null, which the
    /// composite sources report as a null value under that key.
    /// </summary>
    internal sealed class PayloadDataSourceFactory : IPayloadDataSourceFactory
    {
        private static readonly IDictionary<DataSourceType, DataSourceConstructor> s_Constructors =
            new Dictionary<DataSourceType, DataSourceConstructor>
            {
                { DataSourceType.SessionStarted, (factory, onError) => new SessionStartedDataSource(factory, onError) },
                { DataSourceType.HostMachine, (factory, onError) => new HostMachineDataSource(factory, onError) },
                { DataSourceType.Hardware, (factory, onError) => new HardwareDataSource(factory, onError) },
                { DataSourceType.Software, (factory, onError) => new SoftwareDataSource(factory, onError) },
                { DataSourceType.Display, (factory, onError) => new DisplayDataSource(onError) },
                { DataSourceType.Memory, (factory, onError) => new MemoryDataSource(onError) },
                { DataSourceType.Processors, (factory, onError) => new SessionStarted.Windows.ProcessorsDataSource(onError) },
                { DataSourceType.VirtualizedEnvironment, (factory, onError) => new VirtualizedEnvironmentDataSource(onError) },
                { DataSourceType.Localization, (factory, onError) => new LocalizationDataSource(onError) },
                { DataSourceType.OperatingSystem, (factory, onError) => new OperatingSystemDataSource(onError) },
                { DataSourceType.ProcessInformation, (factory, onError) => new ProcessInformationDataSource(factory, onError) },
                { DataSourceType.Security, (factory, onError) => new SecurityDataSource(onError) },
                { DataSourceType.VisualStudio, (factory, onError) => new VisualStudioDataSource(onError) },
            };

        public IPayloadDataSource CreateDataSource(DataSourceType dataSourceType, OnDataError onError)
        {
            DataSourceConstructor constructor;
            return s_Constructors.TryGetValue(dataSourceType, out constructor) ? constructor(this, onError) : null;
        }
    }
}
