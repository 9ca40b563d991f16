/*
 * Describes each processor reported by the WMI Win32_Processor class. GetDataImpl queries seven
 * properties once and turns every instance into a summary and detailed pair with GetCpuInfo. It
 * then splits the pairs into two arrays. GetArchitecture maps the numeric Architecture code to a
 * short name.
 */
using System.Linq;
using System.Management;

namespace ZalriLio.Usage.Client.Payload.SessionStarted.Windows
{
    internal sealed class ProcessorsDataSource : PayloadDataSourceBase
    {
        public ProcessorsDataSource(OnDataError onError) : base(true, onError)
        {
        }

        protected override PayloadData GetDataImpl()
        {
            var processors = WmiQueryHelper.QueryWmiForMultipleResults(
                "Win32_Processor",
                new[]
                { 
                    "NumberOfLogicalProcessors",
                    "MaxClockSpeed",
                    "NumberOfCores",
                    "AddressWidth",
                    "Architecture",
                    "Caption",
                    "Name"
                }).Select(GetCpuInfo).ToArray();
            // Both arrays keep the instance order, so summaries[i] and details[i] describe the
            // same processor.
            var summaries = processors.Select(x=>x.Summary).ToArray();
            var details = processors.Select(x => x.Detailed).ToArray();
            return new PayloadData(summaries, details);
        }

        /// <summary>
        /// The summary keeps the logical processor count and the maximum clock speed. The detailed
        /// view adds cores, address width, architecture, caption and name, each read through
        /// GetDataSafely.
        /// </summary>
        private PayloadData GetCpuInfo(ManagementObject mo)
        {
            var threads = GetDataSafely(() => mo["NumberOfLogicalProcessors"]);
            var maxSpeed = GetDataSafely(() => mo["MaxClockSpeed"]);

            var summary = new
            {
                threads = threads,
                maxSpeedMhz = maxSpeed
            };

            var detailed = new
            {
                threads = threads,
                maxSpeedMhz = maxSpeed,
                cores = GetDataSafely(() => mo["NumberOfCores"]),
                addressWidth = GetDataSafely(() => mo["AddressWidth"]),
                architecture = GetArchitecture(mo),
                caption = GetDataSafely(() => mo["Caption"]),
                name = GetDataSafely(() => mo["Name"])
            };
            return new PayloadData(summary, detailed);
        }

        private object GetArchitecture(ManagementObject mo)
        {
            var wmiValue = GetDataSafely(() => mo["Architecture"]);
            if (wmiValue == null)
            {
                return null;
            }

            // Only codes 0, 1, 2, 3, 6 and 9 are mapped, e.g. 9 gives "x64". Codes 4, 5, 7, 8 and
            // any higher value return null, as does a missing value.
            switch ((ushort)wmiValue)
            {
                case 0: // X86
                    return "x86";
                case 1: // Mips
                    return "MIPS";
                case 2: // ALPHA
                    return "Alpha";
                case 3: // PowerPC
                    return "PowerPC";
                case 6: // Itanium-based systems
                    return "ia64";
                case 9: // x64
                    return "x64";
                default: // Later versions of WMI added more architectures
                    return null;
            }
        }
    }
}
