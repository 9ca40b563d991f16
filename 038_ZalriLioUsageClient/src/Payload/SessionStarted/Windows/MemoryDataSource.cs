/*
 * Reports physical memory from WMI classes via WmiQueryHelper: total size, one error-correction
 * kind for the machine, and per-module speed and capacity. Each value goes through GetDataSafely,
 * and the per-module list appears only in the detailed view. The error-correction value is
 * collapsed from every memory array into a single answer or null.
 */
using System;
using System.Linq;
using System.Management;

namespace ZalriLio.Usage.Client.Payload.SessionStarted.Windows
{
    internal sealed class MemoryDataSource : PayloadDataSourceBase
    {
        public MemoryDataSource(OnDataError onError) : base(true, onError)
        {
        }

        protected override PayloadData GetDataImpl()
        {
            // The value is the byte count from TotalPhysicalMemory converted to GiB, e.g. 16 for
            // 17179869184 bytes.
            var totalPhysicalMemory = GetDataSafely(GetTotalPhysicalMemory);
            var errorCorrection = GetDataSafely(GetErrorCorrection);
            return new PayloadData(
                new
                {
                    totalGigabytes = totalPhysicalMemory,
                    errorCorrection = errorCorrection
                },
                new
                {
                    totalGigabytes = totalPhysicalMemory,
                    errorCorrection = errorCorrection,
                    memoryInfos = GetDataSafely(GetMemoryInfos)
                });
        }

        private object GetMemoryInfos()
        {
            // Produces one anonymous object per Win32_PhysicalMemory instance, with Speed and
            // Capacity each wrapped in its own GetDataSafely call.
            return WmiQueryHelper.QueryWmiForMultipleResults("Win32_PhysicalMemory", new[] { "Speed", "Capacity" }).Select(GetMemoryInfo).ToArray();
        }

        private object GetMemoryInfo(ManagementObject mo)
        {
            return new
            {
                speedMhz = GetDataSafely(() => mo["Speed"]),
                capacityBytes = GetDataSafely(() => mo["Capacity"]),
            };
        }

        private object GetTotalPhysicalMemory()
        {
            // The single Win32_ComputerSystem object is disposed after the value is read. The
            // division is done in floating point, so a size that is not a whole number of GiB
            // keeps its fraction.
            using (var win32ComputerSystem = WmiQueryHelper.QueryWmiForSingleResult("Win32_ComputerSystem", new[] { "TotalPhysicalMemory" }))
            {
                return (ulong)win32ComputerSystem["TotalPhysicalMemory"] / (1024.0 * 1024 * 1024);
            }
        }

        /// <summary>
        /// Returns a single value for ErrorCorrection, if was able to determine one. Otherwise it returns null.
        /// </summary>
        private object GetErrorCorrection()
        {
            var errorCorrections = GetErrorCorrectionForAllMemoryArrays().ToArray();
            // Distinct also counts null as a value. Arrays reporting "Multi-bit ECC" twice give
            // "Multi-bit ECC", arrays reporting "None" and "Parity" give null, and no arrays at
            // all give null.
            return errorCorrections.Distinct().Count() != 1
                ? null // We can't come up with any strong answer
                : errorCorrections.First();
        }

        private System.Collections.Generic.IEnumerable<object> GetErrorCorrectionForAllMemoryArrays()
        {
            // The overload below turns each array's numeric code into a name or null.
            return WmiQueryHelper.QueryWmiForMultipleResults("Win32_PhysicalMemoryArray", new[] { "MemoryErrorCorrection" }).Select(GetErrorCorrection).ToArray();
        }
        private object GetErrorCorrection(ManagementObject mo)
        {
            var wmiValue = GetDataSafely(() => mo["MemoryErrorCorrection"]);
            if (wmiValue == null)
            {
                return null;
            }

            // The cast requires the WMI value to be boxed as ushort. Codes 0 to 7 get their names,
            // and any other code returns null.
            switch ((ushort)wmiValue)
            {
                case 0: // Reserved
                    return "Reserved";
                case 1: // Other
                    return "Other";
                case 2: // Unknown
                    return "Unknown";
                case 3: // None
                    return "None";
                case 4: // Parity
                    return "Parity";
                case 5: // Single-bit ECC
                    return "Single-bit ECC";
                case 6: // Multi-bit ECC
                    return "Multi-bit ECC";
                case 7: // CRC
                    return "CRC";
                default:
                    return null;
            }
        }
    }
}
