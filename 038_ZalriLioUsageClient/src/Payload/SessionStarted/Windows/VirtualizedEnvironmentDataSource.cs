/*
 * Reads manufacturer, model and BIOS identifiers from two single-instance WMI classes, and returns
 * the same object as both summary and detailed.
 */
using System.Management;

namespace ZalriLio.Usage.Client.Payload.SessionStarted.Windows
{
    internal sealed class VirtualizedEnvironmentDataSource : PayloadDataSourceBase
    {
        public VirtualizedEnvironmentDataSource(OnDataError onError) : base(true, onError)
        {
        }

        protected override PayloadData GetDataImpl()
        {
            // Both queries throw InvalidOperationException unless exactly one instance comes back.
            // They run outside GetDataSafely, so such a failure propagates out of GetDataImpl.
            var computerWmi = WmiQueryHelper.QueryWmiForSingleResult("Win32_ComputerSystem", new[] { "Manufacturer", "Model" });
            var biosWmi = WmiQueryHelper.QueryWmiForSingleResult("Win32_BIOS", new[] { "Version", "BIOSVersion", "SerialNumber" });


            var virtualization = new
            {
                manufacturer = GetDataSafely(() => (string)computerWmi["Manufacturer"]),
                model = GetDataSafely(() => (string)computerWmi["Model"]),
                version = GetDataSafely(() => (string)biosWmi["Version"]),
                biosVersion = GetDataSafely(() => (string[])biosWmi["BIOSVersion"]),
                serialNumber = GetDataSafely(() => (string)biosWmi["SerialNumber"])
            };

            return new PayloadData(virtualization, virtualization);
        }

    }
}
