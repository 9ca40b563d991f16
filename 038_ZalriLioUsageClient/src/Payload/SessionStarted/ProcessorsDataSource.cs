/*
 * Collects CPU details from WMI Win32_Processor instances for a session-started payload.
 * GetDataImpl queries the listed properties and maps each result through GetCpuInfo into a
 * summary/detailed pair. It then splits the pairs into an array of summaries and an array of
 * detailed records. Each property read goes through GetDataSafely, and the base class is set up
 * with a global try/catch that passes errors to the supplied action.
 */
namespace ZalriLio.Usage.Client.Payload.SessionStarted
{
	using System;
	using System.Linq;
	using System.Management;
	using ZalriLio.Usage.Client.Payload.SessionStarted.Windows;

	internal sealed class ProcessorsDataSource : PayloadDataSourceBase
	{
		public ProcessorsDataSource(Action<Exception> onErrorAction) : base(addGlobalTryCatch: true, onErrorAction: onErrorAction)
		{
		}

		protected override PayloadData GetDataImpl()
		{
			var processors = WmiQueryHelper.QueryWmiForMultipleResults(
				"Win32_Processor", new[]{ "NumberOfLogicalProcessors", "MaxClockSpeed", "NumberOfCores",
					"AddressWidth", "Architecture", "Caption", "Name"
				}
			).Select(this.GetCpuInfo).ToArray();

			// Both arrays keep the query order, so index i in each refers to the same processor.
			return new PayloadData(processors.Select(x => x.Summary).ToArray(), processors.Select(x => x.Detailed).ToArray());
		}

		private PayloadData GetCpuInfo(ManagementObject mo)
		{
			// These two values are read once and shared, so the summary and detailed records
			// always carry identical counts and speeds.
			var logicalProcessorCount = GetDataSafely(() => mo["NumberOfLogicalProcessors"]);
			var maxClockSpeed = GetDataSafely(() => mo["MaxClockSpeed"]);

			var summary = new
			{
				LogicalProcessorCount = logicalProcessorCount,
				MaxClockSpeed = maxClockSpeed,
			};

			var detailed = new
			{
				LogicalProcessorCount = logicalProcessorCount,
				MaxClockSpeed = maxClockSpeed,
				NumberOfCores = GetDataSafely(() => mo["NumberOfCores"]),
				AddressWidth = GetDataSafely(() => mo["AddressWidth"]),
				Architecture = this.GetArchitecture(mo),
				Caption = GetDataSafely(() => mo["Caption"]),
				Name = GetDataSafely(() => mo["Name"])
			};

			return new PayloadData(summary, detailed);
		}

		private object GetArchitecture(ManagementObject mo)
		{
			var archNumber = GetDataSafely(() => mo["Architecture"]);
			if (archNumber == null)
				return null;

			// The boxed value is unboxed as ushort, the WMI type for this property; for example, 9
			// yields "x64", while 4, 5, 7, 8 and any other code reach the default.
			switch ((ushort)archNumber)
			{
				case 0: return "x86";
				case 1: return "MIPS";
				case 2: return "Alpha";
				case 3: return "PowerPC";
				case 6: return "ia64";
				case 9: return "x64";
				default:
					return null; // unknown
			}
		}
	}
}
